using CyraLor.classes;
using System;
using System.Diagnostics;
using System.IO;
using System.Threading;
using Xunit;

namespace Security.Tests.CyraLor
{
    /// <summary>
    /// A running folder rule: the monitor takes the files dropped into the input folder and the
    /// signing queue signs them in order into the output folder ("Default" pdf profile with the
    /// throwaway certificate of DesktopFixture).
    /// </summary>
    public class FolderSignTests : IClassFixture<NorroBex.DesktopFixture>
    {
        static string NewFolder() => Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), "foldersign-" + Guid.NewGuid().ToString("N"))).FullName;

        static byte[] Pdf()
        {
            using (var ms = new MemoryStream())
            {
                var document = new iTextSharp.text.Document();
                iTextSharp.text.pdf.PdfWriter.GetInstance(document, ms);
                document.Open();
                document.Add(new iTextSharp.text.Paragraph("folder rule"));
                document.Close();
                return ms.ToArray();
            }
        }

        static void WaitFor(Func<bool> done)
        {
            var watch = Stopwatch.StartNew();
            while (!done() && watch.Elapsed < TimeSpan.FromSeconds(30))
                Thread.Sleep(200);
        }

        static FolderSignRule Rule(string name, bool continueOnError)
        {
            return new FolderSignRule { ruleName = name, inputFolder = NewFolder(), outputFolder = NewFolder(), errorFolder = NewFolder(), type = "pdf", profile = "Default", continueOnError = continueOnError };
        }

        [Fact]
        public void DroppedFilesAreSignedInTheOrderTheyCame()
        {
            FolderSignRule rule = Rule("two files", true);
            Assert.Equal(global::CyraLor.ErrorNumbers.Success, FolderSign.StartMonitorFolder(rule));
            Assert.Equal(global::CyraLor.ErrorNumbers.RuleIsAlreadyRunning, FolderSign.StartMonitorFolder(rule));
            File.WriteAllBytes(Path.Combine(rule.inputFolder, "first.pdf"), Pdf());
            Thread.Sleep(50);
            File.WriteAllBytes(Path.Combine(rule.inputFolder, "second.pdf"), Pdf());

            string first = Path.Combine(rule.outputFolder, "first.pdf"), second = Path.Combine(rule.outputFolder, "second.pdf");
            WaitFor(() => File.Exists(first) && File.Exists(second));
            FolderSign.StopMonitorFolder(rule.ruleName);

            Assert.True(File.GetLastWriteTimeUtc(first) <= File.GetLastWriteTimeUtc(second));
            Assert.Single(new iTextSharp.text.pdf.PdfReader(second).AcroFields.GetSignatureNames());
            Assert.Empty(Directory.GetFiles(rule.inputFolder));
        }

        [Fact]
        public void AFileThatFailsGoesToTheErrorFolderOrBackToTheInputFolder()
        {
            FolderSignRule goOn = Rule("go on", true), stop = Rule("stop", false);
            FolderSign.StartMonitorFolder(goOn);
            FolderSign.StartMonitorFolder(stop);
            File.WriteAllText(Path.Combine(goOn.inputFolder, "broken.pdf"), "not a pdf");
            File.WriteAllText(Path.Combine(stop.inputFolder, "broken.pdf"), "not a pdf");

            WaitFor(() => File.Exists(Path.Combine(goOn.errorFolder, "broken.pdf")));
            Assert.True(File.Exists(Path.Combine(goOn.errorFolder, "broken.pdf")));
            WaitFor(() => File.Exists(Path.Combine(stop.inputFolder, "broken.pdf")));
            Thread.Sleep(2 * FolderSign.PollInterval);
            Assert.True(File.Exists(Path.Combine(stop.inputFolder, "broken.pdf")));
            Assert.Empty(Directory.GetFiles(stop.outputFolder));
            FolderSign.CloseThreads();
        }
    }
}
