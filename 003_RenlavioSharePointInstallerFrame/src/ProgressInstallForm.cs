using System;
using System.Collections;
using System.Collections.Generic;
using System.Configuration.Install;
using System.Diagnostics;
using System.Windows.Forms;

namespace Renlavio.SharePoint.InstallerFramework
{
    /// <summary>
    /// Runs one installer action on its own GUI thread once it is shown, with the prerequisite
    /// checks, a progress bar over the solutions and a status line, then closes itself. Errors are
    /// kept in LastResult for the caller to rethrow, never thrown out of the form.
    /// </summary>
    public partial class ProgressInstallForm : Form
    {
        public delegate void installAction();

        private string dir;

        private string evSource;

        private IDictionary stateSaver;

        private installAction action;

        private bool needCheckPrerequistites;

        private Exception lastResult;

        public ProgressInstallForm()
        {
            InitializeComponent();
        }

        /// <summary>
        /// The install folder holding Config.xml and the solution files, ending in a path separator.
        /// </summary>
        public string Dir
        {
            get { return dir; }
            set { dir = value; }
        }

        public string EvSource
        {
            get { return evSource; }
            set { evSource = value; }
        }

        /// <summary>
        /// Install records in its "step" entry how many solutions are installed; Rollback and
        /// Uninstall remove that many.
        /// </summary>
        public IDictionary StateSaver
        {
            get { return stateSaver; }
            set { stateSaver = value; }
        }

        public installAction Action
        {
            get { return action; }
            set { action = value; }
        }

        public bool NeedCheckPrerequistites
        {
            get { return needCheckPrerequistites; }
            set { needCheckPrerequistites = value; }
        }

        public Exception LastResult
        {
            get { return lastResult; }
        }

        /// <summary>
        /// Adds and deploys the solutions of Config.xml in order.
        /// </summary>
        public void Install()
        {
            Config config = LoadConfig();
            progressBar.Maximum = config.Solutions.Count;
            SolutionInstaller installer = new SolutionInstaller();
            for (int i = 0; i < config.Solutions.Count; i++)
            {
                SolutionElement solution = config.Solutions[i];
                if (!installer.InstallSolution(dir, solution.WspFileName, solution.GuidSolution, solution.SiteScoped))
                {
                    throw new InstallException(string.Format("Deployment job of solution {0} not finished after 5 minutes", solution.WspFileName));
                }
                stateSaver["step"] = (float)(i + 1);
                Report(solution.WspFileName + " installed", i + 1);
            }
        }

        /// <summary>
        /// Retracts and removes the solutions that Install recorded, last first.
        /// </summary>
        public void Rollback()
        {
            int step = (int)(float)stateSaver["step"];
            Config config = LoadConfig();
            progressBar.Maximum = step;
            SolutionInstaller installer = new SolutionInstaller();
            for (int i = step - 1; i >= 0; i--)
            {
                SolutionElement solution = config.Solutions[i];
                installer.UnInstallsolution(solution.GuidSolution, solution.SiteScoped);
                Report(solution.WspFileName + " removed", step - i);
            }
        }

        public void Uninstall()
        {
            Rollback();
        }

        private Config LoadConfig()
        {
            Utils.workingdir = dir;
            return Utils.LoadConfig();
        }

        private void Report(string message, int done)
        {
            statusLabel.Text = message;
            progressBar.Value = done;
            EventLog.WriteEntry(evSource, message, EventLogEntryType.Information);
            Refresh();
        }

        /// <summary>
        /// Runs one prerequisite check into the list: a check that returns false or throws fails,
        /// and a throw's message is shown in its place. A failed check's name joins failed.
        /// </summary>
        private void Check(string name, Func<bool> check, List<string> failed)
        {
            CheckItem item;
            try
            {
                item = new CheckItem(name, check());
            }
            catch (Exception ex)
            {
                item = new CheckItem(ex.Message, false);
            }
            if (!item.isOk)
            {
                failed.Add(name);
            }
            checksListBox.Items.Add((item.isOk ? "OK: " : "Failed: ") + item.data);
            Refresh();
        }

        private void ProgressInstallForm_Shown(object sender, EventArgs e)
        {
            try
            {
                if (needCheckPrerequistites)
                {
                    List<string> failed = new List<string>();
                    Check("Windows SharePoint Services 3 installed", delegate { return SolutionInstaller.IsWSSInstalled; }, failed);
                    Check("Farm administrator", delegate { return SolutionInstaller.IsAdmin; }, failed);
                    Check("SharePoint Timer service running", delegate { return SolutionInstaller.IsTimerRunning; }, failed);
                    // The action runs only when every check passed.
                    if (failed.Count > 0)
                    {
                        throw new InstallException("Prerequisite checks failed: " + string.Join(", ", failed.ToArray()));
                    }
                }
                action();
            }
            catch (Exception ex)
            {
                lastResult = ex;
                statusLabel.Text = ex.Message;
                EventLog.WriteEntry(evSource, ex.ToString(), EventLogEntryType.Error);
            }
            Close();
        }
    }
}
