/*
 * Runs BriraTro.exe with the real HOME on a file that holds only a PDF header. The fixture has
 * already registered the user and saved profiles for its certificate. The trial licence must be
 * refused with exit code 3, and no output may be written. ConfigSnapshot restores config.xml after
 * each test.
 */
using System;
using System.IO;
using Xunit;

namespace Security.Tests.BriraTro
{
    /// <summary>
    /// BriraTro over the desktop beside it, with the user registered (PdfSigningFixture registers him).
    /// </summary>
    public class LicenceRefusalTests : IClassFixture<CyraLor.PdfSigningFixture>, IDisposable
    {
        readonly CyraLor.ConfigSnapshot config = new CyraLor.ConfigSnapshot();

        public LicenceRefusalTests(CyraLor.PdfSigningFixture f)
        {
            f.SaveProfiles(f.Cert.Thumbprint);
        }

        public void Dispose() => config.Dispose();

        [Fact]
        public void TodaysTrialIsRefusedTheAutomationLicenceWithExitCode3()
        {
            string pdf = Path.GetTempFileName();
            File.WriteAllText(pdf, "%PDF-1.4");
            Assert.Equal(3, BriraTroTests.Run(Path.Combine(BriraTroTests.OutputDir, "BriraTro.exe"), "/inp \"" + pdf + "\" /out \"" + pdf + ".out\" /profile Default", out string output));
            Assert.Contains("only with the automation version", output);
            Assert.False(File.Exists(pdf + ".out"));
            File.Delete(pdf);
        }
    }
}
