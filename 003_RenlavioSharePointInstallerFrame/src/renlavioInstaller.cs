using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Configuration.Install;
using System.Xml.Serialization;
using System.Windows.Forms;

namespace Renlavio.SharePoint.InstallerFramework
{
    /// <summary>
    /// Marks this class for discovery by the installer tooling, so Install, Rollback and Uninstall
    /// are called as custom actions of the package.
    /// </summary>
    [RunInstaller(true)]
    public class renlavioInstaller : Installer
    {
        /// <summary>
        /// Passed to every progress form as its event source name, so entries from all three
        /// actions share one source.
        /// </summary>
        private const string evSource = "Windows SharePoint Services 3";

        /// <summary>
        /// Encapsulates the operations required for installing any layouts, image resource files, ascx files, aspx pages, css styling files)
        /// </summary>
        public override void Install(System.Collections.IDictionary stateSaver)
        {            
            // Declared outside the try so the finally block can dispose the form even when
            // construction or the dialog itself throws.
            ProgressInstallForm progress = null;
            try
            {
                //First we load the Install Progress UI form where we can run again all the custom actions within the global process
                //The ProgressInstallForm is a simple UI form where all custom actions get ready to be executed in its GUI thread
                //every action is executed in order to show its progress status for SharePoint solution installations

                //Retrieve the engine libs MSI installation root folder
                string folder = Context.Parameters["Folder"];
                // The form runs the chosen action on its own GUI thread; this method only wires it
                // up and blocks in ShowDialog until it closes.
                progress = new ProgressInstallForm();
                progress.Dir = folder;
                progress.EvSource = evSource;
                // The form receives the installer's state dictionary; Rollback and Uninstall below
                // only act when it holds a "step" entry greater than zero.
                progress.StateSaver = stateSaver;
                
                //load installation actions, how it has been overriden we pass the real function to be loaded in the load form
                progress.Action = new ProgressInstallForm.installAction(progress.Install);
                //ask for pre-requiestments to be checked in this Action (Install)             
                progress.NeedCheckPrerequistites = true;
                //run install setup in the GUI thread
                progress.ShowDialog();
                // Errors raised inside the form's action are stored rather than thrown, so they
                // are rethrown here to reach the installer and make the install fail.
                if (progress.LastResult != null)
                {
                    // The rethrow leaves this method through the catch below, which rethrows
                    // again, so the failure still reaches the caller.
                    throw progress.LastResult;
                }
            }
            catch (Exception e)
            {
                //we throw again the exception in order to be caught posteriously by the msiexec process so it forces a rollback if needed
                throw e;
            }
            finally
            {
                // Null when the form constructor itself failed, so there is nothing to dispose.
                if (progress != null)
                {
                    progress.Dispose();
                    progress = null;
                }
            }
        }

        /// <summary>
        /// Encapsulates the operations required for rolling back in the event of installation failure (such as removing any layouts, image resource files, ascx files, aspx pages, css styling files, post-build event data, or anything else that is needed for installation required to be undone)
        /// </summary>
        public override void Rollback(System.Collections.IDictionary savedState)
        {
            // Without a saved "step" there is nothing recorded to undo, so rollback does nothing.
            if (savedState.Contains("step"))
            {
                // The cast requires the stored value to be a boxed float; any other type throws
                // InvalidCastException here, outside the try.
                float step = (float)savedState["step"];
                //run the opposite action if the step is not equal to zero
                if (step > 0.0f)
                {
                    // Same form wiring as Install, but bound to the Rollback action with the saved
                    // state.
                    ProgressInstallForm progress = null;
                    try
                    {
                        //First we load the Install Progress UI form where we can run again all the custom actions within the global process
                        //The ProgressInstallForm is a simple UI form where all custom actions get ready to be executed in its GUI thread
                        //every action is executed in order to show its progress status for SharePoint solution installations

                        //Retrieve the engine libs MSI installation root folder
                        string folder = Context.Parameters["Folder"];
                        progress = new ProgressInstallForm();
                        progress.Dir = folder;
                        progress.EvSource = evSource;
                        progress.StateSaver = savedState;
                        //load installation actions, how it has been overriden we pass the real function to be loaded in the load form
                        progress.Action = new ProgressInstallForm.installAction(progress.Rollback);
                        //pre-requiestments are not checked in this Action (Rollback)             
                        progress.NeedCheckPrerequistites = false;
                        //run install setup in the GUI thread
                        progress.ShowDialog();
                        // As in Install, a failure during rollback is rethrown so the installer
                        // sees it.
                        if (progress.LastResult != null)
                        {
                            throw progress.LastResult;
                        }
                    }
                    catch (Exception e)
                    {
                        //we throw again the exception in order to be caught posteriously by the msiexec process
                        throw e;
                    }
                    finally
                    {
                        if (progress != null)
                        {
                            progress.Dispose();
                            progress = null;
                        }
                    }
                }
            }

        }

        /// <summary>
        /// Encapsulates the operations required for uninstallation (such as removing any layouts, image resource files, ascx files, aspx pages, css styling files, post-build event data, or anything else that is needed for installation required to be undone)
        /// </summary>
        public override void Uninstall(System.Collections.IDictionary savedState)
        {
            // Same guard as Rollback: nothing to remove when no step was recorded or it is zero or
            // below.
            if (savedState.Contains("step"))
            {
                // The same float cast as in Rollback, also outside the try, so a wrong type here
                // is not swallowed by the catch below.
                float step = (float)savedState["step"];
                //run the opposite action if the step is not equal to zero
                if (step > 0.0f)
                {
                    ProgressInstallForm progress = null;
                    try
                    {
                        //First we load the Install Progress UI form where we can run again all the custom actions within the global process
                        //The ProgressInstallForm is a simple UI form where all custom actions get ready to be executed in its GUI thread
                        //every action is executed in order to show its progress status for SharePoint solution installations

                        //Retrieve the engine libs MSI installation root folder
                        string folder = Context.Parameters["Folder"];
                        progress = new ProgressInstallForm();
                        progress.Dir = folder;
                        progress.EvSource = evSource;
                        progress.StateSaver = savedState;
                        //load installation actions, how it has been overriden we pass the real function to be loaded in the load form
                        progress.Action = new ProgressInstallForm.installAction(progress.Uninstall);
                        //pre-requiestments are not checked in this Action (Uninstall)             
                        progress.NeedCheckPrerequistites = false;
                        //run install setup in the GUI thread
                        progress.ShowDialog();
                        // This throw is caught just below and discarded, so a failed removal never
                        // stops the uninstall.
                        if (progress.LastResult != null)
                        {
                            throw progress.LastResult;
                        }
                    }
                    catch (Exception)
                    {
                        //Ignore exception in Uninstall
                    }
                    finally
                    {
                        if (progress != null)
                        {
                            progress.Dispose();
                            progress = null;
                        }
                    }
                }
            }

        }
    }
}
