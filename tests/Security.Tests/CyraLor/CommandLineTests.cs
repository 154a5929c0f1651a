/*
 * Calls CommandLine.Process in this process with the arguments Program.Main would pass it, after
 * the fixture saves profiles for its certificate. Both cases end in EXCEPTION_ERROR. The PDF case
 * routes NLog messages into memory to find the licence refusal, and the xlsx case checks that the
 * output file is left as it was.
 */
using System.Diagnostics;
using System.IO;
using CyraLor;
using Xunit;

namespace Security.Tests.CyraLor
{
    // CyraLor.exe /inp a.pdf /out b.pdf /profile Default [/password x], as Program.Main hands it on.
    public class CommandLineTests : IClassFixture<PdfSigningFixture>
    {
        readonly PdfSigningFixture f;

        public CommandLineTests(PdfSigningFixture fixture)
        {
            f = fixture;
            f.SaveProfiles(f.Cert.Thumbprint);
        }

        static byte[] NewPdf() => PdfSigningTests.NewPdf();

        [Fact]
        public void CommandLine_Inp_ReachesTheLicenceAndLogsItsRefusal_LockedOutputIsReleased()
        {
            var log = new NLog.Targets.MemoryTarget { Layout = "${message}" };
            NLog.Config.SimpleConfigurator.ConfigureForTargetLogging(log, NLog.LogLevel.Trace);
            string dir = Path.Combine(Path.GetTempPath(), "pdf-cmd-" + Process.GetCurrentProcess().Id);
            Directory.CreateDirectory(dir);
            string input = Path.Combine(dir, "a.pdf"), output = Path.Combine(dir, "b.pdf");
            File.WriteAllBytes(input, NewPdf());
            // The output file is held open with FileShare.None for the whole Process call.
            using (new FileStream(output, FileMode.Create, FileAccess.ReadWrite, FileShare.None))
                Assert.Equal(CommandLine.RESULT.EXCEPTION_ERROR, new CommandLine(new[] { "/inp", input, "/out", output, "/profile", "Signer", "/password", "x" }).Process());
            Assert.True(File.Exists(output));
            // The logged error must match the value CanSignCert itself returns for the fixture's
            // certificate.
            Assert.Contains("TrySign , Error = " + CLicense.Instance().CanSignCert(f.Cert), log.Logs);
            Assert.Contains("Signing failed!", log.Logs);
        }

        [Fact]
        public void CommandLine_Inp_XlsxSigningFails_OutputThatWasThereIsKept()
        {
            string dir = Path.Combine(Path.GetTempPath(), "xlsx-cmd-" + Process.GetCurrentProcess().Id);
            Directory.CreateDirectory(dir);
            string input = Path.Combine(dir, "a.xlsx"), output = Path.Combine(dir, "b.xlsx");
            File.WriteAllText(input, "new");
            // The existing output must still read "kept" after the signing fails.
            File.WriteAllText(output, "kept");
            Assert.Equal(CommandLine.RESULT.EXCEPTION_ERROR, new CommandLine(new[] { "/inp", input, "/out", output, "/profile", "Signer" }).Process());
            Assert.Equal("kept", File.ReadAllText(output));
        }
    }
}
