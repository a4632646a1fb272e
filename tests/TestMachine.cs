using System;
using System.IO;
using Microsoft.Win32;
using Xunit;

// The farm stand-in, Utils.workingdir and the registry are process-wide, so no two tests run at once.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Renlavio.Tests
{
    /// <summary>
    /// Keeps Mono's registry of this test process in a temp folder, so it must be touched before
    /// the first registry access, and lays stand-in folders in temp folders.
    /// </summary>
    public static class TestMachine
    {
        static TestMachine()
        {
            Environment.SetEnvironmentVariable("MONO_REGISTRY_PATH", Path.Combine(Path.GetTempPath(), "renlavio-registry-" + Guid.NewGuid()));
        }

        /// <summary>
        /// The key that SolutionInstaller.IsWSSInstalled and DefaultTemplateManager read.
        /// </summary>
        public static RegistryKey WebServerExtensions()
        {
            return Registry.LocalMachine.CreateSubKey(@"SOFTWARE\Microsoft\Shared Tools\Web Server Extensions\12.0");
        }

        /// <summary>
        /// Copies a folder of stubs/, laid beside the tests, to a new temp folder and returns its
        /// path, ending in a separator. The path is in lower case, as Mono's InstallContext
        /// lower-cases the parameters' values too.
        /// </summary>
        public static string CopyStub(string name)
        {
            string source = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, name);
            string target = Path.Combine(Path.GetTempPath(), "renlavio-" + Guid.NewGuid()).ToLowerInvariant();
            foreach (string file in Directory.GetFiles(source, "*", SearchOption.AllDirectories))
            {
                string copy = target + file.Substring(source.Length);
                Directory.CreateDirectory(Path.GetDirectoryName(copy));
                File.Copy(file, copy);
            }
            return target + Path.DirectorySeparatorChar;
        }
    }
}
