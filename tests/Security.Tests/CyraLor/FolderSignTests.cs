/*
 * Runs folder rules end to end: StartMonitorFolder watches each rule's input folder, and dropped
 * PDFs pass through the one SigningQueue. Results are read from the rule folders and from NLog
 * lines kept in memory. The fixture's profiles are saved again for each test, and Dispose stops
 * the monitor threads before it disposes the config snapshot. WaitFor returns quietly on timeout,
 * so a stall shows up as a failed assertion.
 */
using CyraLor;
using CyraLor.classes;
using CyraLor.slots;
using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Threading;
using Xunit;

namespace Security.Tests.CyraLor
{
    /// <summary>
    /// Folder rules running: the monitor takes each file dropped into the input folder and the one
    /// signing queue signs them in the order they came. The pdf profile "Signer" is on the
    /// throwaway certificate of PdfSigningFixture, which today's trial refuses at the slot's
    /// licence check.
    /// </summary>
    public class FolderSignTests : IClassFixture<PdfSigningFixture>, IDisposable
    {
        readonly ConfigSnapshot config = new ConfigSnapshot();
        readonly PdfSigningFixture f;

        public FolderSignTests(PdfSigningFixture fixture)
        {
            f = fixture;
            f.SaveProfiles(f.Cert.Thumbprint);
        }

        public void Dispose()
        {
            FolderSign.CloseThreads();
            config.Dispose();
        }

        static string NewFolder() => Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), "foldersign-" + Guid.NewGuid().ToString("N"))).FullName;

        /// <summary>
        /// Each rule gets its own new input, output and error folders and signs with the pdf
        /// profile "Signer".
        /// </summary>
        static FolderSignRule Rule(string name, bool continueOnError) => new FolderSignRule { ruleName = name, inputFolder = NewFolder(), outputFolder = NewFolder(), errorFolder = NewFolder(), type = "pdf", profile = "Signer", continueOnError = continueOnError };

        /// <summary>
        /// Polls every 100 ms for at most 30 seconds.
        /// </summary>
        static void WaitFor(Func<bool> done)
        {
            var watch = Stopwatch.StartNew();
            while (!done() && watch.Elapsed < TimeSpan.FromSeconds(30))
                Thread.Sleep(100);
        }

        [Fact]
        public void EachDroppedFileIsTakenInTurnAndStopsAtTheLicenceCheck()
        {
            var log = new NLog.Targets.MemoryTarget { Layout = "${logger}|${message}" };
            // Every log line at Trace or above is kept as "logger|message" for the checks below.
            NLog.Config.SimpleConfigurator.ConfigureForTargetLogging(log, NLog.LogLevel.Trace);
            FolderSignRule goOn = Rule("go on", true), stop = Rule("stop", false);
            Assert.Equal(ErrorNumbers.Success, FolderSign.StartMonitorFolder(goOn));
            Assert.Equal(ErrorNumbers.RuleIsAlreadyRunning, FolderSign.StartMonitorFolder(goOn));
            Assert.Equal(ErrorNumbers.Success, FolderSign.StartMonitorFolder(stop));
            // Dropped already older: the running monitor may take a file as soon as it appears.
            string first = Path.Combine(NewFolder(), "first.pdf");
            File.WriteAllBytes(first, PdfSigningTests.NewPdf());
            // Written elsewhere with its write time a minute back and then moved in whole, so the
            // monitor never finds it half written.
            File.SetLastWriteTimeUtc(first, DateTime.UtcNow.AddMinutes(-1));
            File.Move(first, Path.Combine(goOn.inputFolder, "first.pdf"));
            File.WriteAllBytes(Path.Combine(goOn.inputFolder, "second.pdf"), PdfSigningTests.NewPdf());
            File.WriteAllBytes(Path.Combine(stop.inputFolder, "third.pdf"), PdfSigningTests.NewPdf());

            // Waits until both go-on files are in the error folder, the stop rule has logged its
            // failure and third.pdf is back in its input folder.
            WaitFor(() => Directory.GetFiles(goOn.errorFolder).Length == 2 && log.Logs.Any(l => l.Contains("Failed to sign") && l.Contains("third.pdf")) && File.Exists(Path.Combine(stop.inputFolder, "third.pdf")));
            // Two more poll intervals let any further monitor pass run before the folders are
            // checked.
            Thread.Sleep(2 * FolderSign.PollInterval);

            // continueOnError: to the error folder; otherwise back to the input folder, and the rule stops.
            Assert.Equal(new[] { "first.pdf", "second.pdf" }, Directory.GetFiles(goOn.errorFolder).Select(Path.GetFileName).OrderBy(n => n));
            Assert.True(File.Exists(Path.Combine(stop.inputFolder, "third.pdf")));
            Assert.Empty(Directory.GetFiles(goOn.outputFolder).Concat(Directory.GetFiles(stop.outputFolder)));
            string[] signing = log.Logs.Where(l => l.StartsWith("SigningQueue|Signing ")).ToArray();
            Assert.True(Array.FindIndex(signing, l => l.Contains("first.pdf")) < Array.FindIndex(signing, l => l.Contains("second.pdf")));
            // The slot's logged error must be the code that the licence gives for this
            // certificate.
            Assert.Contains("CyraLor.slots.Slot|TrySign , Error = " + CLicense.Instance().CanSignCert(f.Cert), log.Logs);
            // The failure stopped this rule, so starting it again returns Success instead of
            // RuleIsAlreadyRunning.
            Assert.Equal(ErrorNumbers.Success, FolderSign.StartMonitorFolder(stop)); // it was stopped, so it starts again
        }

        [Fact]
        public void TheQueueWritesEachSignedFileToItsOutputInOrder()
        {
            FolderSignRule rule = Rule("queue", true);
            // The stamp image is signature.png in the images folder under UserFolder.Init(),
            // passed as base64.
            string png = Convert.ToBase64String(File.ReadAllBytes(Path.Combine(UserFolder.Init(), "images", "signature.png")));
            var slots = new[] { "first.pdf", "second.pdf" }.Select(name =>
            {
                string tmp = Path.Combine(rule.inputFolder, name);
                File.WriteAllBytes(tmp, PdfSigningTests.NewPdf());
                var stamp = new PDFImageProfileXML { base64Image = png, left = "10", top = "10", width = "50", height = "50", page = "1" };
                // Each slot reads an in-memory copy but names the input-folder file as
                // TmpFileName; the empty input folder checked at the end shows those files are
                // removed.
                return new PdfImageSlot(tmp, Path.Combine(rule.outputFolder, name), new MemoryStream(File.ReadAllBytes(tmp)), new MemoryStream(), stamp, false) { Rule = rule, TmpFileName = tmp };
            }).ToArray();
            var signed = new System.Collections.Concurrent.ConcurrentQueue<string>();
            foreach (Slot slot in slots)
            {
                // Records output names in the order FileSigned is raised.
                slot.FileSigned += s => signed.Enqueue(Path.GetFileName(s.OutputFileName));
                SigningQueue.Instance().Add(slot);
            }

            WaitFor(() => signed.Count == 2);
            Assert.Equal(new[] { "first.pdf", "second.pdf" }, signed.ToArray());
            Assert.All(slots, s => Assert.Contains("/Subtype/Image", System.Text.Encoding.ASCII.GetString(File.ReadAllBytes(s.OutputFileName))));
            Assert.Empty(Directory.GetFiles(rule.inputFolder));
        }
    }
}
