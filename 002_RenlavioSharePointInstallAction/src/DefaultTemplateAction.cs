using System.Collections;
using System.Configuration.Install;
using System.ComponentModel;
using Renlavio.SharePoint.InstallerFramework;
using System;

namespace Renlavio.SharePoint.InstallAction
{
    [RunInstaller(true)]
    public class DefaultTemplateAction : Installer
    {
        /// <summary>
        /// Install only proceeds if the ViewSelector template holds the standard menu tag. Any
        /// other state throws, so the installer fails rather than editing a template whose shape is
        /// unknown. Every occurrence of the tag prefix is swapped, and the backup file name carries
        /// the install time.
        /// </summary>
        public override void Install(IDictionary stateSaver)
        {
            //Get the template manager
            DefaultTemplateManager manager = new DefaultTemplateManager();

            //Check if the required namespace exists
            bool registerExists = manager.RegisterTagNamespaceExist("RenlavioViewPermission", "Renlavio.SharePoint.SPViewPermissionSetting, Version=1.0.0.0, Culture=neutral, PublicKeyToken=ff7b91f6a8ac16d4", "Renlavio.SharePoint.SPViewPermissionSetting");

            //Add register required namespace
            if (!registerExists)
            {
                // The prefix is added only when missing, so running install again does not
                // register it twice. The swapped template depends on this prefix being registered.
                manager.AddRegisterTagNamespace("RenlavioViewPermission", "Renlavio.SharePoint.SPViewPermissionSetting, Version=1.0.0.0, Culture=neutral, PublicKeyToken=ff7b91f6a8ac16d4", "Renlavio.SharePoint.SPViewPermissionSetting");
            }

            //Check if the view selector manager template exists
            if (manager.RenderingTemplateExists("ViewSelector"))
            {
                //Get the template
                string templateControl = manager.GetRenderingTemplate("ViewSelector");

                //Check if the view selector manager exists
                if (templateControl.Contains("<SharePoint:ViewSelectorMenu"))
                {
                    //Replace the default view selector manager for new view selector manager
                    string templateControlReplace = templateControl.Replace("<SharePoint:ViewSelectorMenu", "<RenlavioViewPermission:ViewPermissionSelectorMenu");

                    //Alter the rendering template
                    manager.AlterRenderingTemplate("ViewSelector", templateControlReplace);

                    //Save the changes with an extension
                    manager.Save(string.Format("DefaultTemplates.ascx.{0}", DateTime.Now.ToString("yyyyMMdd.hhmmss")));
                }
                else
                {
                    // This is reached when the template exists but has no standard menu tag, for
                    // example after an earlier install already swapped it.
                    throw new Exception("Install is not able to update SharePoint manager file. The ViewSelector manager is not standard.");
                }
            }
            else
            {
                // This throws when the shared template file has no ViewSelector template to
                // change.
                throw new Exception("Install is not able to update SharePoint manager file. The ViewSelector manager doesn't exist.");
            }
        }

        /// <summary>
        /// Uninstall is lenient. A missing prefix, template or custom tag is skipped without error,
        /// and the file is saved only when the tag was put back, with no dated copy.
        /// </summary>
        public override void Uninstall(IDictionary savedState)
        {
            //Get the template manager
            DefaultTemplateManager manager = new DefaultTemplateManager();

            //Check if the required namespace exists
            bool registerExists = manager.RegisterTagNamespaceExist("RenlavioViewPermission", "Renlavio.SharePoint.SPViewPermissionSetting, Version=1.0.0.0, Culture=neutral, PublicKeyToken=ff7b91f6a8ac16d4", "Renlavio.SharePoint.SPViewPermissionSetting");

            //Remove register required namespace
            if (registerExists)
            {
                // The prefix is removed only if present, mirroring the check on install.
                manager.RemoveRegisterTagNamespace("RenlavioViewPermission", "Renlavio.SharePoint.SPViewPermissionSetting, Version=1.0.0.0, Culture=neutral, PublicKeyToken=ff7b91f6a8ac16d4", "Renlavio.SharePoint.SPViewPermissionSetting");
            }

            //Check if the view selector manager template exists
            if (manager.RenderingTemplateExists("ViewSelector"))
            {
                //Get the template
                string templateControl = manager.GetRenderingTemplate("ViewSelector");

                //Check if the view selector manager exists
                if (templateControl.Contains("<RenlavioViewPermission:ViewPermissionSelectorMenu"))
                {
                    //Replace the new view selector manager for default view selector manager
                    string templateControlReplace = templateControl.Replace("<RenlavioViewPermission:ViewPermissionSelectorMenu", "<SharePoint:ViewSelectorMenu");

                    //Alter the rendering template
                    manager.AlterRenderingTemplate("ViewSelector", templateControlReplace);

                    //Save the control
                    manager.Save();
                }
            }
        }
    }
}
