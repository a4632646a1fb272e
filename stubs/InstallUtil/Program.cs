// A stand-in for the installer host (InstallUtil, the Windows Installer's custom-action runner), not
// the host itself: `mono InstallUtil.exe [/u] [/Name=Value ...] ASSEMBLY.dll` creates each public
// Installer of the assembly marked [RunInstaller(true)], sets its Context from the /Name=Value
// arguments and calls Install (then Rollback with the same state when Install throws) or, with /u,
// Uninstall. It keeps no state between runs.
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Configuration.Install;
using System.IO;
using System.Reflection;

namespace InstallUtil
{
    public static class Program
    {
        public static int Main(string[] args)
        {
            bool uninstall = false;
            string assemblyPath = null;
            List<string> parameters = new List<string>();
            foreach (string arg in args)
            {
                if (arg.Equals("/u", StringComparison.OrdinalIgnoreCase))
                {
                    uninstall = true;
                }
                else if (arg.StartsWith("/"))
                {
                    // Mono's InstallContext keeps a leading '/' in the key, so it is taken off here.
                    parameters.Add(arg.Substring(1));
                }
                else
                {
                    assemblyPath = arg;
                }
            }

            foreach (Type type in Assembly.LoadFrom(Path.GetFullPath(assemblyPath)).GetExportedTypes())
            {
                RunInstallerAttribute runInstaller = (RunInstallerAttribute)Attribute.GetCustomAttribute(type, typeof(RunInstallerAttribute));
                if (!type.IsSubclassOf(typeof(Installer)) || type.IsAbstract || runInstaller == null || !runInstaller.RunInstaller)
                {
                    continue;
                }
                Installer installer = (Installer)Activator.CreateInstance(type);
                installer.Context = new InstallContext(null, parameters.ToArray());
                if (uninstall)
                {
                    Console.WriteLine("Uninstall: {0}", type.FullName);
                    installer.Uninstall(new Hashtable());
                    continue;
                }
                Hashtable state = new Hashtable();
                Console.WriteLine("Install: {0}", type.FullName);
                try
                {
                    installer.Install(state);
                }
                catch (Exception e)
                {
                    Console.WriteLine("Install failed: {0}", e.Message);
                    Console.WriteLine("Rollback: {0}", type.FullName);
                    installer.Rollback(state);
                    return 1;
                }
            }
            return 0;
        }
    }
}
