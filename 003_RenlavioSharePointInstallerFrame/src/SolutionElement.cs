/*
 * Holds one solution entry for the installer: a WSP file name, a solution id kept as a string, and
 * a site-scope flag. Utils registers this type with the XmlSerializer for Config.
 */
using System.Xml.Serialization;

namespace Renlavio.SharePoint.InstallerFramework
{
    public class SolutionElement
    {
        private string wspFileName;

        private string guidSolution;

        private bool siteScoped;

        public bool SiteScoped
        {
            get { return siteScoped; }
            set { siteScoped = value; }
        }

        public string GuidSolution
        {
            get { return guidSolution; }
            set { guidSolution = value; }
        }

        public string WspFileName
        {
            get { return wspFileName; }
            set { wspFileName = value; }
        }
    }
}
