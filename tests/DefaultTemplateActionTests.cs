/*
 * Checks an install action against a copied hive. Install swaps the view selector menu in
 * DefaultTemplates.ascx and keeps one copy of the old text. A second install, or a run where the
 * template is missing, is refused. Uninstall brings back the original text even after the added
 * directive has been rewritten.
 */
using System;
using System.Collections;
using System.IO;
using System.Text.RegularExpressions;
using Microsoft.Win32;
using Renlavio.SharePoint.InstallAction;
using Xunit;

namespace Renlavio.Tests
{
    public class DefaultTemplateActionTests
    {
        /// <summary>
        /// Lays a copy of the hive stand-in where the registry's Location points, and returns its
        /// DefaultTemplates.ascx.
        /// </summary>
        private static string LayHive()
        {
            string hive = TestMachine.CopyStub("12");
            using (RegistryKey key = TestMachine.WebServerExtensions())
            {
                // DefaultTemplateManager joins Location with TEMPLATE, CONTROLTEMPLATES and
                // DefaultTemplates.ascx, which is the path returned below.
                key.SetValue("Location", hive);
            }
            return Path.Combine(hive, "TEMPLATE", "CONTROLTEMPLATES", "DefaultTemplates.ascx");
        }

        private static string[] Copies(string file)
        {
            // Any other file in the template's folder counts as a copy, so the assertions see the
            // backups that an action leaves there.
            return Array.FindAll(Directory.GetFiles(Path.GetDirectoryName(file)), name => name != file);
        }

        [Fact]
        public void InstallSwapsTheMenuKeepingADatedCopyAndUninstallGivesTheFileBack()
        {
            string file = LayHive();
            string original = File.ReadAllText(file);

            new DefaultTemplateAction().Install(new Hashtable());

            string installed = File.ReadAllText(file);
            Assert.Single(Regex.Matches(installed, @"<%@ Register TagPrefix=""RenlavioViewPermission"""));
            Assert.Contains("<RenlavioViewPermission:ViewPermissionSelectorMenu ID=\"ViewSelectorMenu\"", installed);
            Assert.DoesNotContain("<SharePoint:ViewSelectorMenu", installed);
            string[] copies = Copies(file);
            // The copy's name is the template's name followed by a dot, eight digits, a dot and
            // six digits.
            Assert.Matches(@"DefaultTemplates\.ascx\.\d{8}\.\d{6}$", Assert.Single(copies));
            Assert.Equal(original, File.ReadAllText(copies[0]));

            new DefaultTemplateAction().Uninstall(new Hashtable());

            Assert.Equal(original, File.ReadAllText(file));
            // Uninstall gives the text back without deleting the copy or adding another.
            Assert.Single(Copies(file));
        }

        [Fact]
        public void InstallRefusesAMenuThatIsNotStandardOrATemplateThatIsMissing()
        {
            string file = LayHive();
            new DefaultTemplateAction().Install(new Hashtable());
            string installed = File.ReadAllText(file);

            // The first install already took out the standard menu, so a second install must throw
            // and leave the file unchanged.
            Exception notStandard = Assert.Throws<Exception>(() => new DefaultTemplateAction().Install(new Hashtable()));
            Assert.EndsWith("is not standard.", notStandard.Message);
            Assert.Equal(installed, File.ReadAllText(file));

            // Renaming the template's ID leaves nothing for the action to find, which it reports
            // as a missing template.
            File.WriteAllText(file, installed.Replace("ID=\"ViewSelector\"", "ID=\"Other\""));
            Exception missing = Assert.Throws<Exception>(() => new DefaultTemplateAction().Install(new Hashtable()));
            Assert.EndsWith("doesn't exist.", missing.Message);
        }

        [Fact]
        public void UninstallReadsTheDirectiveInAnyCaseOrderAndSpacing()
        {
            string file = LayHive();
            string original = File.ReadAllText(file);
            new DefaultTemplateAction().Install(new Hashtable());
            string installed = File.ReadAllText(file);
            int start = installed.IndexOf("<%@ Register TagPrefix=\"RenlavioViewPermission\"");
            // The +2 keeps the closing %> in the cut, so Replace swaps the whole directive.
            string directive = installed.Substring(start, installed.IndexOf("%>", start) + 2 - start);
            // The rewrite mixes the case of the names, reorders the attributes, puts spaces around
            // one =, uses single quotes and leaves no space before %>, and uninstall must still
            // find it.
            File.WriteAllText(file, installed.Replace(directive, "<%@register namespace=\"Renlavio.SharePoint.SPViewPermissionSetting\"  tagprefix = 'RenlavioViewPermission' ASSEMBLY=\"Renlavio.SharePoint.SPViewPermissionSetting, Version=1.0.0.0, Culture=neutral, PublicKeyToken=ff7b91f6a8ac16d4\"%>"));

            new DefaultTemplateAction().Uninstall(new Hashtable());

            // The directive was removed with its line, so nothing of the install is left.
            Assert.Equal(original, File.ReadAllText(file));
        }
    }
}
