// A stand-in for SharePoint's farm API (Microsoft.SharePoint.Administration), not SharePoint itself:
// one farm per process, kept in memory, holding only the members that SolutionInstaller calls and the
// web applications that a solution is deployed to. Its timer runs each job at once, so no job waits in
// the timer service.
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO;
using System.Security.Principal;
using System.Xml;

namespace Microsoft.SharePoint.Administration
{
    public enum SPSolutionOperationResult { None, DeploymentSucceeded, RetractionSucceeded }

    public enum SPRunningJobStatus { None, Initialized }

    /// <summary>
    /// The farm of this process.
    /// </summary>
    public class SPFarm
    {
        private static readonly SPFarm local = new SPFarm();

        private readonly SPSolutionCollection solutions = new SPSolutionCollection();

        private readonly SPTimerService timerService = new SPTimerService();

        public static SPFarm Local
        {
            get { return local; }
        }

        public SPSolutionCollection Solutions
        {
            get { return solutions; }
        }

        public SPTimerService TimerService
        {
            get { return timerService; }
        }

        /// <summary>
        /// Whether the process runs as this machine's administrator (root under Mono).
        /// </summary>
        public bool CurrentUserIsAdministrator()
        {
            return new WindowsPrincipal(WindowsIdentity.GetCurrent()).IsInRole(WindowsBuiltInRole.Administrator);
        }
    }

    /// <summary>
    /// The farm's solution store, by solution id.
    /// </summary>
    public class SPSolutionCollection
    {
        private readonly Dictionary<Guid, SPSolution> solutions = new Dictionary<Guid, SPSolution>();

        /// <summary>
        /// Null when the farm holds no solution with this id.
        /// </summary>
        public SPSolution this[Guid id]
        {
            get
            {
                SPSolution solution;
                solutions.TryGetValue(id, out solution);
                return solution;
            }
        }

        /// <summary>
        /// Takes the .wsp file to be its manifest.xml text: the SolutionId attribute of its Solution
        /// element is the id, and the file's name is the solution's name.
        /// </summary>
        public SPSolution Add(string path)
        {
            XmlDocument manifest = new XmlDocument();
            manifest.Load(path);
            Guid id = new Guid(manifest.DocumentElement.GetAttribute("SolutionId"));
            SPSolution solution = new SPSolution(id, Path.GetFileName(path));
            solutions.Add(id, solution);
            return solution;
        }

        internal void Remove(Guid id)
        {
            solutions.Remove(id);
        }
    }

    public class SPSolution
    {
        private readonly Guid id;

        private readonly string name;

        private bool deployed;

        private SPSolutionOperationResult lastOperationResult;

        private readonly Collection<SPWebApplication> deployedWebApplications = new Collection<SPWebApplication>();

        internal SPSolution(Guid id, string name)
        {
            this.id = id;
            this.name = name;
        }

        public string Name
        {
            get { return name; }
        }

        /// <summary>
        /// Whether the timer service holds a job whose title names this solution.
        /// </summary>
        public bool JobExists
        {
            get
            {
                foreach (SPJobDefinition job in SPFarm.Local.TimerService.JobDefinitions)
                {
                    if (job.Title != null && job.Title.Contains(name))
                    {
                        return true;
                    }
                }
                return false;
            }
        }

        public SPRunningJobStatus JobStatus
        {
            get { return SPRunningJobStatus.None; }
        }

        public bool Deployed
        {
            get { return deployed; }
        }

        public SPSolutionOperationResult LastOperationResult
        {
            get { return lastOperationResult; }
        }

        public Collection<SPWebApplication> DeployedWebApplications
        {
            get { return deployedWebApplications; }
        }

        public void Deploy(DateTime jobTime, bool installAssemblies, bool force)
        {
            deployed = true;
            lastOperationResult = SPSolutionOperationResult.DeploymentSucceeded;
        }

        public void Deploy(DateTime jobTime, bool installAssemblies, Collection<SPWebApplication> webApplications, bool force)
        {
            foreach (SPWebApplication webApplication in webApplications)
            {
                deployedWebApplications.Add(webApplication);
            }
            Deploy(jobTime, installAssemblies, force);
        }

        public void Retract(DateTime jobTime)
        {
            deployed = false;
            lastOperationResult = SPSolutionOperationResult.RetractionSucceeded;
        }

        public void Retract(DateTime jobTime, Collection<SPWebApplication> webApplications)
        {
            foreach (SPWebApplication webApplication in webApplications)
            {
                deployedWebApplications.Remove(webApplication);
            }
            Retract(jobTime);
        }

        /// <summary>
        /// Takes the solution out of the farm.
        /// </summary>
        public void Delete()
        {
            SPFarm.Local.Solutions.Remove(id);
        }
    }

    public class SPTimerService
    {
        private readonly List<SPJobDefinition> jobDefinitions = new List<SPJobDefinition>();

        public List<SPJobDefinition> JobDefinitions
        {
            get { return jobDefinitions; }
        }
    }

    public class SPJobDefinition
    {
        private string title;

        public string Title
        {
            get { return title; }
            set { title = value; }
        }

        public void Delete()
        {
            SPFarm.Local.TimerService.JobDefinitions.Remove(this);
        }
    }

    public class SPWebApplication
    {
    }

    /// <summary>
    /// A web service of the farm, central administration's or the content one; its web applications
    /// start empty and a caller may fill them.
    /// </summary>
    public class SPWebService
    {
        private static readonly SPWebService administrationService = new SPWebService();

        private static readonly SPWebService contentService = new SPWebService();

        private readonly List<SPWebApplication> webApplications = new List<SPWebApplication>();

        public static SPWebService AdministrationService
        {
            get { return administrationService; }
        }

        public static SPWebService ContentService
        {
            get { return contentService; }
        }

        public List<SPWebApplication> WebApplications
        {
            get { return webApplications; }
        }
    }
}
