/*
 * Runs BriraTro.exe under mono as a child process and checks its exit code and standard output.
 * "/?" gives 1 and the usage text. A copy of the exe that has only its two libraries beside it
 * gives 2 and a load failure. Run is shared with LicenceRefusalTests.
 */
using System;
using System.Diagnostics;
using System.IO;
using Xunit;

namespace Security.Tests.BriraTro
{
    /// <summary>
    /// BriraTro.exe run as a process, the way it is started from a console.
    /// </summary>
    public class BriraTroTests
    {
        internal static readonly string OutputDir = AppDomain.CurrentDomain.BaseDirectory;

        /// <summary>
        /// Each call gives a new empty folder, used as HOME so that the process sees no user
        /// settings left by other runs.
        /// </summary>
        static string NewHome() => Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), "brira-" + Guid.NewGuid().ToString("N"))).FullName;

        internal static int Run(string exe, string args, out string output, string home = null)
        {
            // Standard output is read to the end before WaitForExit, so a full pipe cannot stall
            // the child while the test waits.
            var info = new ProcessStartInfo("mono", "\"" + exe + "\" " + args) { UseShellExecute = false, RedirectStandardOutput = true, WorkingDirectory = Path.GetDirectoryName(exe) };
            if (home != null)
                info.EnvironmentVariables["HOME"] = home;
            using (var process = Process.Start(info))
            {
                output = process.StandardOutput.ReadToEnd();
                process.WaitForExit();
                return process.ExitCode;
            }
        }

        [Fact]
        public void HelpPrintsUsageAndExitsWithArgsError()
        {
            Assert.Equal(1, Run(Path.Combine(OutputDir, "BriraTro.exe"), "/?", out string output, NewHome()));
            Assert.Contains("BriraTro /inp <filename> /out <filename> /profile", output);
        }

        [Fact]
        public void WithoutTheDesktopApplicationInitFailsWithExitCode2()
        {
            // Only these three files are copied, so the signing library the exe loads from the
            // desktop application is missing in this folder.
            string dir = Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), "brira-alone-" + Guid.NewGuid().ToString("N"))).FullName;
            foreach (string file in new[] { "BriraTro.exe", "NorroBex.dll", "NLog.dll" })
                File.Copy(Path.Combine(OutputDir, file), Path.Combine(dir, file));

            Assert.Equal(2, Run(Path.Combine(dir, "BriraTro.exe"), "/inp a.pdf /out b.pdf /profile Default", out string output, NewHome()));
            Assert.Contains("Failed to load signing library", output);
            Directory.Delete(dir, true);
        }
    }
}
