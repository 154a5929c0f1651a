using System.IO;
using Xunit;

namespace Security.Tests.BriraTro
{
    /// <summary>
    /// BriraTro over the desktop beside it, with the user registered (DesktopFixture).
    /// </summary>
    public class LicenceRefusalTests : IClassFixture<NorroBex.DesktopFixture>
    {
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
