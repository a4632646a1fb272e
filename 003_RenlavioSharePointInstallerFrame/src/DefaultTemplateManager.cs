using System.IO;
using System.Text.RegularExpressions;
using Microsoft.Win32;

namespace Renlavio.SharePoint.InstallerFramework
{
    /// <summary>
    /// Reads and edits SharePoint's shared control templates file, DefaultTemplates.ascx in the 12
    /// hive, as text: its Register directives and its rendering templates.
    /// </summary>
    public class DefaultTemplateManager
    {
        /// <summary>
        /// One Register directive; its attributes are read as ASP.NET reads them, names in any case
        /// and order, any spacing, values in double or single quotes.
        /// </summary>
        private static readonly Regex registerDirective = new Regex(@"<%@\s*Register\b(?<attributes>.*?)%>", RegexOptions.IgnoreCase | RegexOptions.Singleline);

        private string fileName;

        private string content;

        /// <summary>
        /// Finds the 12 hive from the Location that SharePoint setup writes beside the key that
        /// SolutionInstaller.IsWSSInstalled reads, and reads DefaultTemplates.ascx under it.
        /// </summary>
        public DefaultTemplateManager()
        {
            using (RegistryKey key = Registry.LocalMachine.OpenSubKey(@"SOFTWARE\Microsoft\Shared Tools\Web Server Extensions\12.0"))
            {
                fileName = Path.Combine((string)key.GetValue("Location"), "TEMPLATE", "CONTROLTEMPLATES", "DefaultTemplates.ascx");
            }
            content = File.ReadAllText(fileName);
        }

        public bool RegisterTagNamespaceExist(string tagPrefix, string assembly, string nameSpace)
        {
            return FindRegisterTagNamespace(tagPrefix, assembly, nameSpace) != null;
        }

        /// <summary>
        /// Adds the directive on a line of its own after the last Register directive.
        /// </summary>
        public void AddRegisterTagNamespace(string tagPrefix, string assembly, string nameSpace)
        {
            MatchCollection directives = registerDirective.Matches(content);
            Match last = directives[directives.Count - 1];
            int lineEnd = content.IndexOf('\n', last.Index + last.Length) + 1;
            string newLine = content[lineEnd - 2] == '\r' ? "\r\n" : "\n";
            content = content.Insert(lineEnd, string.Format("<%@ Register TagPrefix=\"{0}\" Assembly=\"{1}\" Namespace=\"{2}\" %>{3}", tagPrefix, assembly, nameSpace, newLine));
        }

        /// <summary>
        /// Removes the directive with its line.
        /// </summary>
        public void RemoveRegisterTagNamespace(string tagPrefix, string assembly, string nameSpace)
        {
            Match directive = FindRegisterTagNamespace(tagPrefix, assembly, nameSpace);
            int lineStart = content.LastIndexOf('\n', directive.Index) + 1;
            int lineEnd = content.IndexOf('\n', directive.Index + directive.Length) + 1;
            content = content.Remove(lineStart, lineEnd - lineStart);
        }

        public bool RenderingTemplateExists(string id)
        {
            return FindRenderingTemplate(id).Success;
        }

        /// <summary>
        /// The content between the template's opening and closing tags.
        /// </summary>
        public string GetRenderingTemplate(string id)
        {
            return FindRenderingTemplate(id).Groups["content"].Value;
        }

        public void AlterRenderingTemplate(string id, string templateContent)
        {
            Group old = FindRenderingTemplate(id).Groups["content"];
            content = content.Substring(0, old.Index) + templateContent + content.Substring(old.Index + old.Length);
        }

        public void Save()
        {
            File.WriteAllText(fileName, content);
        }

        /// <summary>
        /// Keeps the file as it was read under backupFileName in the same folder, then saves.
        /// </summary>
        public void Save(string backupFileName)
        {
            File.Copy(fileName, Path.Combine(Path.GetDirectoryName(fileName), backupFileName));
            Save();
        }

        /// <summary>
        /// The Register directive with these three attributes, or null.
        /// </summary>
        private Match FindRegisterTagNamespace(string tagPrefix, string assembly, string nameSpace)
        {
            foreach (Match directive in registerDirective.Matches(content))
            {
                string attributes = directive.Groups["attributes"].Value;
                if (HasAttribute(attributes, "TagPrefix", tagPrefix) && HasAttribute(attributes, "Assembly", assembly) && HasAttribute(attributes, "Namespace", nameSpace))
                {
                    return directive;
                }
            }
            return null;
        }

        private static bool HasAttribute(string attributes, string name, string value)
        {
            return Regex.IsMatch(attributes, @"\b(?i:" + name + @")\s*=\s*(""|')" + Regex.Escape(value) + @"\1");
        }

        private Match FindRenderingTemplate(string id)
        {
            Regex template = new Regex(@"<SharePoint:RenderingTemplate\b[^>]*\bID\s*=\s*[""']" + Regex.Escape(id) + @"[""'][^>]*>(?<content>.*?)</SharePoint:RenderingTemplate\s*>", RegexOptions.IgnoreCase | RegexOptions.Singleline);
            return template.Match(content);
        }
    }
}
