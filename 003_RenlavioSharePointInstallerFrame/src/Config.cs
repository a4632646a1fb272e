using System.Collections.Generic;

namespace Renlavio.SharePoint.InstallerFramework
{
    /// <summary>
    /// The root of the settings file Config.xml, read and written by Utils through the XML
    /// serializer.
    /// </summary>
    public class Config
    {
        private List<SolutionElement> solutions = new List<SolutionElement>();

        /// <summary>
        /// The solutions in install order; rollback and uninstall remove them last first.
        /// </summary>
        public List<SolutionElement> Solutions
        {
            get { return solutions; }
            set { solutions = value; }
        }
    }
}
