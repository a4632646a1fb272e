/*
 * Tests the SharePoint installer library from several sides: a config round-trip through
 * Utils.SaveConfig and Utils.LoadConfig, direct install and uninstall through SolutionInstaller
 * against SPFarm.Local, a full install driven by ProgressInstallForm and then undone by Uninstall
 * with the same state table, and the abort when the registry lacks the SharePoint value. Every
 * test reads one install folder, copied once per process, and shares the farm and registry, so
 * tests run one at a time.
 */
using System;
using System.Collections;
using System.Configuration.Install;
using System.IO;
using Microsoft.SharePoint.Administration;
using Microsoft.Win32;
using Renlavio.SharePoint.InstallerFramework;
using Xunit;

namespace Renlavio.Tests
{
    public class InstallerFrameworkTests
    {
        /// <summary>
        /// CopyStub returns a lower-case path ending in a separator, so both "Folder=" +
        /// installFolder and Path.Combine give the right file paths.
        /// </summary>
        private static readonly string installFolder = TestMachine.CopyStub("install");

        /// <summary>
        /// The form test expects the farm to hold a solution under this id after installing from
        /// installFolder.
        /// </summary>
        private static readonly Guid farmSolutionId = new Guid("6b1c7f0e-3a2d-4c59-9e8b-1f4a2d7c5e31");

        private static readonly Guid siteSolutionId = new Guid("c2e94a57-8d13-4f6b-a0c7-5b3e9d2f8a64");

        private static renlavioInstaller NewInstaller()
        {
            renlavioInstaller installer = new renlavioInstaller();
            // Folder is the only parameter given, so the installer finds the stub solutions there.
            installer.Context = new InstallContext(null, new[] { "Folder=" + installFolder });
            return installer;
        }

        [Fact]
        public void SaveConfigThenLoadConfigGivesBackTheSolutionsInOrder()
        {
            // A new unique folder per run, so LoadConfig can read only what this test saved.
            Utils.workingdir = Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString())).FullName + Path.DirectorySeparatorChar;
            Config config = new Config();
            // The names are out of alphabetical order, so a loader that sorted them would fail the
            // index-by-index checks.
            foreach (string name in new[] { "b.wsp", "a.wsp" })
            {
                SolutionElement solution = new SolutionElement();
                solution.WspFileName = name;
                solution.GuidSolution = Guid.NewGuid().ToString();
                // Only a.wsp is site scoped, so both true and false must survive the round-trip.
                solution.SiteScoped = name == "a.wsp";
                config.Solutions.Add(solution);
            }

            Utils.SaveConfig(config);
            Config loaded = Utils.LoadConfig();

            Assert.Equal(2, loaded.Solutions.Count);
            for (int i = 0; i < 2; i++)
            {
                Assert.Equal(config.Solutions[i].WspFileName, loaded.Solutions[i].WspFileName);
                Assert.Equal(config.Solutions[i].GuidSolution, loaded.Solutions[i].GuidSolution);
                Assert.Equal(config.Solutions[i].SiteScoped, loaded.Solutions[i].SiteScoped);
            }
        }

        [Fact]
        public void InstallSolutionDeploysAndUnInstallsolutionRetractsAndRemoves()
        {
            SolutionInstaller installer = new SolutionInstaller();
            SPWebApplication content = new SPWebApplication();
            // Registers a web application so the site-scoped deploy has a target, which the next
            // asserts look for.
            SPWebService.ContentService.WebApplications.Add(content);

            Assert.True(installer.InstallSolution(installFolder, "RenlavioSiteSolution.wsp", siteSolutionId.ToString(), true));
            SPSolution solution = SPFarm.Local.Solutions[siteSolutionId];
            Assert.True(solution.Deployed);
            Assert.Contains(content, solution.DeployedWebApplications);

            // The solution object read before removal is still checked, and the farm lookup must
            // then give null.
            Assert.True(installer.UnInstallsolution(siteSolutionId.ToString(), true));
            Assert.False(solution.Deployed);
            Assert.Empty(solution.DeployedWebApplications);
            Assert.Null(SPFarm.Local.Solutions[siteSolutionId]);
        }

        [Fact]
        public void SolutionInstallerRefusesAMissingFileAndAnUnknownSolution()
        {
            SolutionInstaller installer = new SolutionInstaller();

            InstallException missing = Assert.Throws<InstallException>(() => installer.InstallSolution(installFolder, "Missing.wsp", Guid.NewGuid().ToString(), false));
            // The error message must name the full missing path.
            Assert.Contains(Path.Combine(installFolder, "Missing.wsp"), missing.Message);
            // A fresh random id is known to no installed solution.
            Assert.Throws<InstallException>(() => installer.UnInstallsolution(Guid.NewGuid().ToString(), false));
        }

        [Fact]
        public void FormInstallDeploysTheSolutionsAndUninstallRemovesThem()
        {
            Hashtable state = new Hashtable();
            using (ProgressInstallForm form = new ProgressInstallForm())
            {
                form.Dir = installFolder;
                form.EvSource = "Renlavio tests";
                form.StateSaver = state;
                form.Action = new ProgressInstallForm.installAction(form.Install);
                // With the check off, the registry value does not decide this install.
                form.NeedCheckPrerequistites = false;
                form.ShowDialog();
                // A null LastResult after the dialog closes means the install reported no error.
                Assert.Null(form.LastResult);
            }
            // The boxed value must be the float 2f; an int 2 would not be equal.
            Assert.Equal(2f, state["step"]);
            Assert.True(SPFarm.Local.Solutions[farmSolutionId].Deployed);
            Assert.True(SPFarm.Local.Solutions[siteSolutionId].Deployed);

            // The state filled by the form tells Uninstall what to remove.
            NewInstaller().Uninstall(state);

            Assert.Null(SPFarm.Local.Solutions[farmSolutionId]);
            Assert.Null(SPFarm.Local.Solutions[siteSolutionId]);
        }

        [Fact]
        public void InstallStopsAtTheWssCheckWhenSharePointIsNotInstalled()
        {
            using (RegistryKey key = TestMachine.WebServerExtensions())
            {
                // Passing false means no throw when the value is already absent.
                key.DeleteValue("SharePoint", false);
            }

            InstallException e = Assert.Throws<InstallException>(() => NewInstaller().Install(new Hashtable()));

            Assert.Contains("Windows SharePoint Services 3 installed", e.Message);
            // The failed check must leave no solution installed.
            Assert.Null(SPFarm.Local.Solutions[farmSolutionId]);
        }
    }
}
