using System;
using System.Collections.ObjectModel;
using System.Configuration.Install;
using System.IO;
using Microsoft.SharePoint.Administration;
using Microsoft.Win32;
using System.Threading;
using System.ServiceProcess;

namespace Renlavio.SharePoint.InstallerFramework
{
    /// <summary>
    /// Adds, deploys, retracts and removes farm solutions through the local farm, blocking until
    /// each timer job reports its result.
    /// </summary>
    public class SolutionInstaller
    {
        /// <summary>
        /// Matches WaitSolutionBatchResult so the wait can be run through BeginInvoke and
        /// EndInvoke.
        /// </summary>
        public delegate bool WaitSolutionBatchResultDelegate(SPSolution solution, SPSolutionOperationResult typeResult);
        /// <summary>
        /// Installs the WSP Solution into the farm solutions store
        /// </summary>
        /// <param name="file">WSP Solution path as string</param>
        public bool InstallSolution(string dir, string file, string guid, bool isSiteScoped)
        {
            SPFarm localFarm = SPFarm.Local;

            // The file must exist before anything touches the farm; otherwise an InstallException
            // names the full path.
            if (File.Exists(Path.Combine(dir, file)))
            {
                // Throws FormatException when guid is not a valid GUID string.
                SPSolution solution = localFarm.Solutions[new Guid(guid)];

                // If solution is not already ADDED ==> add it 
                // Else user will choose to do the whole update
                // In this case, we don't do the update remove the file part
                if (solution == null)
                {

                    // Only adds when the id is unknown; an already added solution is deployed
                    // again without re-adding the file.
                    solution = localFarm.Solutions.Add(Path.Combine(dir, file));
                }

                // Solution was added with success, will update.
                if (solution != null)
                {
                    // An existing job for this solution is cleared first, so the new deployment is
                    // not blocked by it.
                    if (solution.JobExists)
                    {
                        RemoveExistingJob(solution);
                    }

                    if (isSiteScoped == true)
                    {
                        // Site scoped solutions are deployed to every web application in the farm,
                        // with a forced deploy.
                        solution.Deploy(GetImmediateJobTime(), true, GetAllWebApps(), true);
                    }
                    else
                    {
                        solution.Deploy(GetImmediateJobTime(), true, true);
                    }

                    WaitSolutionBatchResultDelegate waitSolutionBatchResult = new WaitSolutionBatchResultDelegate(this.WaitSolutionBatchResult);

                    // EndInvoke right after BeginInvoke blocks this thread, so the wait is
                    // synchronous in effect; the result is false after five minutes without
                    // success.
                    IAsyncResult ar = waitSolutionBatchResult.BeginInvoke(solution, SPSolutionOperationResult.DeploymentSucceeded, null, null);

                    return waitSolutionBatchResult.EndInvoke(ar);
                }
                else
                {
                    throw new InstallException(string.Format("Unable to add solution {0} with id {1}", file, guid));
                }
            }
            else
            {
                throw new InstallException(string.Format("File {0} not found in :{1}", file, Path.Combine(dir, file)));
            }

        }

        /// <summary>
        /// Uninstall and removes the WSP Solution From the farm solutions store
        /// </summary>
        /// <param name="guid">WSP Solution id as string</param>        
        public bool UnInstallsolution(string guid, bool isSiteScoped)
        {
            SPFarm localFarm = SPFarm.Local;
            // Throws FormatException for an invalid guid string, before any farm change.
            SPSolution solution = localFarm.Solutions[new Guid(guid)];
            if (solution != null)
            {
                if (solution.JobExists)
                {
                    RemoveExistingJob(solution);
                }
                
                if (solution.Deployed)
                {
                    if (isSiteScoped == true)
                    {
                        // Retraction covers all web applications, mirroring how site scoped
                        // solutions are deployed.
                        solution.Retract(GetImmediateJobTime(), GetAllWebApps());
                    }
                    else
                    {
                        solution.Retract(GetImmediateJobTime());
                    }

                    WaitSolutionBatchResultDelegate waitSolutionBatchResult = new WaitSolutionBatchResultDelegate(this.WaitSolutionBatchResult);

                    IAsyncResult ar = waitSolutionBatchResult.BeginInvoke(solution, SPSolutionOperationResult.RetractionSucceeded, null, null);

                    // The retraction job did not complete succesfully, terminate the retraction attempt
                    if (!waitSolutionBatchResult.EndInvoke(ar))
                    {                        
                        // The wait gives up after five minutes, matching this message.
                        throw new InstallException("Retraction job not finished after 5 minutes");
                    }

                    // Delete comes only after retraction is confirmed, so a failed retraction
                    // leaves the solution in the store.
                    solution.Delete();
                    return true;                    
                }
                else
                {
                    // A solution that is added but not deployed is reported as an error, not
                    // deleted.
                    throw new InstallException(string.Format("Solution with id {0} is not deployed and cannot be retracted", guid));
                }
            }
            else
            {
                throw new InstallException(string.Format("Solution with id {0} is not installed and cannot be uninstalled", guid));
            }

        }

        /// <summary>
        /// Wait for a SPSolution operation retirn an expected result type
        /// </summary>
        /// <param name="solution"></param>
        /// <param name="typeResult"></param>
        /// <returns></returns>
        protected bool WaitSolutionBatchResult(SPSolution solution, SPSolutionOperationResult typeResult)
        {
            DateTime dt = DateTime.Now;

            // Polls every 100 ms for up to five minutes, about 3000 checks, returning true on the
            // first match.
            while (DateTime.Now - dt < TimeSpan.FromMinutes(5))
            {
                if (solution.LastOperationResult == typeResult)
                {
                    return true;
                }

                Thread.Sleep(100);
            }
            return false;
        }

        protected static void RemoveExistingJob(SPSolution solution)
        {
            // An Initialized job means one is already under way; it is reported as an error
            // instead of being deleted.
            if (solution.JobStatus == SPRunningJobStatus.Initialized)
            {
                throw new InstallException("Another deployment job for this solution is currently running.");
            }

            SPJobDefinition job = GetSolutionJob(solution);
            if (job != null)
            {
                job.Delete();
                // Short pause after deleting the job before the caller starts the next operation.
                Thread.Sleep(500);
            }
        }


        private static SPJobDefinition GetSolutionJob(SPSolution solution)
        {
            SPFarm localFarm = SPFarm.Local;
            SPTimerService svc = localFarm.TimerService;
            foreach (SPJobDefinition job in svc.JobDefinitions)
            {
                // Matches the first job whose title contains the solution name, so another job
                // with a title that includes that name can be picked and deleted.
                if (job.Title != null && job.Title.Contains(solution.Name))
                {                    
                    return job;
                }
            }
            return null;
        }

        /// <summary>
        ///  Return that datetime to trigger imidiate deployment.
        /// </summary>
        /// <returns></returns>
        protected static DateTime GetImmediateJobTime()
        {
            // A time one day in the past, so the timer service treats the job as already due and
            // runs it at once.
            return (DateTime.Now - TimeSpan.FromDays(1));

        }
        #region Properties

        /// <summary>
        /// Checks if WSS is installed by checking the registry on the machine for the Version 3 key
        /// </summary>
        /// <returns>True or Exception</returns>
        public static bool IsWSSInstalled
        {
            get
            {
                // Only the registry key for version 12.0 is checked.
                string path = @"SOFTWARE\Microsoft\Shared Tools\Web Server Extensions\12.0";
                try
                {

                    using (RegistryKey key = Registry.LocalMachine.OpenSubKey(path))
                    {
                        if (key != null)
                        {
                            object sharePointVal = key.GetValue("SharePoint");
                            // Returns false, not an exception, when the key or value is missing or the
                            // value is not "Installed".
                            if (sharePointVal != null && sharePointVal.Equals("Installed"))
                            {
                                return true;
                            }
                        }
                    }
                    return false;
                }
                catch (System.Security.SecurityException ex)
                {
                    throw new InstallException("Access deined. Could not read the Windows Registry key '" + path + "'", ex);
                }
            }
        }

        /// <summary>
        /// Checks if the account has farm admin privileges
        /// </summary>
        /// <returns>True or Exception</returns>
        public static bool IsAdmin
        {
            get
            {
                try
                {
                    // A failed farm connection surfaces as NullReferenceException, mapped to a
                    // database message below.
                    if (SPFarm.Local.CurrentUserIsAdministrator())
                    {
                        return true;
                    }
                    return false;
                }
                catch (NullReferenceException)
                {
                    throw new InstallException("SharePoint was unable to connect to the database server.");
                }
                catch (Exception ev)
                {
                    throw new InstallException(ev.Message, ev);
                }
            }
        }

        /// <summary>
        /// Stop/Start the current SharePoint Timer Service try to recycle the SharePojnt Timer Service
        /// </summary>
        /// <returns>true or raise Exception</returns>
        public static bool IsTimerRunning
        {
            // Despite the name this getter restarts the timer service: stops it when running, then
            // starts it, waiting up to 60 seconds each way.
            get
            {
                try
                {
                    TimeSpan timeout = new TimeSpan(0, 0, 60);
                    using (ServiceController spTimerService = new ServiceController("SPTimerV3"))
                    {
                        if (spTimerService.Status == ServiceControllerStatus.Running)
                        {
                            spTimerService.Stop();
                            spTimerService.WaitForStatus(ServiceControllerStatus.Stopped, timeout);
                        }
                        spTimerService.Start();
                        spTimerService.WaitForStatus(ServiceControllerStatus.Running, timeout);
                        return true;
                    }
                }
                catch (Exception ex)
                {

                    // Any failure, including a wait timeout, becomes an InstallException, so the
                    // getter returns only true.
                    throw new InstallException(ex.Message, ex);
                }
            }
        }

        /// <summary>
        /// Returns a collection of all the web applications found in the farm.
        /// </summary>
        /// <returns>Collection of web apps</returns>
        public static Collection<SPWebApplication> GetAllWebApps()
        {
            // Copies the web applications of central administration and of the content service into
            // a new collection so it can be passed to Deploy and Retract.
            Collection<SPWebApplication> waCollection = new Collection<SPWebApplication>();
            foreach (SPWebApplication webApp in SPWebService.AdministrationService.WebApplications)
            {
                waCollection.Add(webApp);
            }
            foreach (SPWebApplication webApp in SPWebService.ContentService.WebApplications)
            {
                waCollection.Add(webApp);
            }
            return waCollection;
        }
        #endregion
    }
}
