/*
 * Runs folder-signing rules: each rule gets a background thread that polls its input folder. The
 * thread moves the oldest file that can be opened exclusively into a per-rule temp folder, builds
 * a signing slot for the rule's type and queues it. It then blocks on the rule's syncHandle until
 * the queue signals, so a rule handles one file at a time. s_monitors maps rule names to threads
 * and is the lock for s_stopping. Stopping marks the thread, which exits at its next loop check,
 * so the file in progress is finished first.
 */
using CyraLor.slots;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;

namespace CyraLor.classes
{
    /// <summary>
    /// Folder monitoring: one thread per running rule polls the rule's input folder, moves each new
    /// file to a working folder and queues the slot of the rule's type on the SigningQueue, then
    /// waits for the queue to finish it (the rule's syncHandle) before taking the next file.
    /// </summary>
    public static class FolderSign
    {
        private static NLog.Logger logger = NLog.LogManager.GetLogger("FolderSign");
        /// <summary>
        /// Rule name to its monitor thread; a name is present only while the rule is counted as
        /// running.
        /// </summary>
        private static readonly Dictionary<string, Thread> s_monitors = new Dictionary<string, Thread>();
        /// <summary>
        /// Threads told to stop. Keyed by thread, not rule name, so a rule restarted under the same
        /// name gets a fresh thread that this mark does not affect.
        /// </summary>
        private static readonly HashSet<Thread> s_stopping = new HashSet<Thread>();

        public const int PollInterval = 1000;

        public static ErrorNumbers StartMonitorFolder(FolderSignRule rule)
        {
            if (!CLicense.Instance().CanFolderSign())
            {
                logger.AuditError($"The license does not permit folder signing, rule {rule.ruleName} is not started.");
                return ErrorNumbers.InsufficientLicenseType;
            }

            lock (s_monitors)
            {
                if (s_monitors.ContainsKey(rule.ruleName))
                {
                    logger.AuditError($"Rule {rule.ruleName} is already running.");
                    return ErrorNumbers.RuleIsAlreadyRunning;
                }
                // The output folder must exist up front. A missing input folder is allowed,
                // because the monitor just keeps polling until it appears.
                if (!Directory.Exists(rule.outputFolder))
                {
                    logger.AuditError($"Rule {rule.ruleName}: output folder {rule.outputFolder} does not exist.");
                    return ErrorNumbers.OutputFolderDoesNotExist;
                }

                // Lets the rule stop itself through its event; Monitor's finally removes this
                // handler.
                rule.OnStopRule += StopMonitorFolder;
                // Background threads do not keep the process alive. The thread is stored before
                // Start so that a monitor failing at once still finds its own entry to remove.
                Thread monitor = new Thread(() => Monitor(rule)) { IsBackground = true, Name = "FolderSign " + rule.ruleName };
                s_monitors[rule.ruleName] = monitor;
                monitor.Start();
            }
            logger.AuditDebug($"Monitoring {rule.inputFolder} (rule {rule.ruleName}).");
            return ErrorNumbers.Success;
        }

        /// <summary>
        /// Stops one rule; the file being signed is finished first.
        /// </summary>
        public static void StopMonitorFolder(string ruleName)
        {
            lock (s_monitors)
            {
                if (s_monitors.ContainsKey(ruleName))
                {
                    // No interrupt: the thread sees the mark on its next Stopping check. Removing
                    // the name at once lets the same rule be started again while the old thread is
                    // still finishing.
                    s_stopping.Add(s_monitors[ruleName]);
                    s_monitors.Remove(ruleName);
                    logger.AuditDebug($"Rule {ruleName} stopped.");
                }
            }
        }

        public static void CloseThreads()
        {
            lock (s_monitors)
            {
                // The keys are copied first because StopMonitorFolder removes entries while the
                // loop runs. The nested lock is allowed because C# locks are re-entrant on the
                // same thread.
                foreach (string ruleName in s_monitors.Keys.ToList())
                {
                    StopMonitorFolder(ruleName);
                }
            }
        }

        /// <summary>
        /// Returns when every running rule has stopped: a command-line /rules run lasts as long as
        /// its rules.
        /// </summary>
        public static void WaitForMonitors()
        {
            while (true)
            {
                Thread monitor;
                lock (s_monitors)
                {
                    monitor = s_monitors.Values.FirstOrDefault();
                }
                if (monitor == null)
                {
                    return;
                }
                // Join runs outside the lock so that other threads can stop rules meanwhile.
                // Stopped or failed monitors leave the map, so the loop ends once the map is
                // empty.
                monitor.Join();
            }
        }

        /// <summary>
        /// Whether the calling monitor was told to stop (a restarted rule gets a new monitor).
        /// </summary>
        private static bool Stopping()
        {
            lock (s_monitors)
            {
                return s_stopping.Contains(Thread.CurrentThread);
            }
        }

        private static void Monitor(FolderSignRule rule)
        {
            // Each rule has its own work folder under the temp path, named by the rule.
            string workFolder = Path.Combine(Path.GetTempPath(), "CyraLor", rule.ruleName);
            Directory.CreateDirectory(workFolder);
            try
            {
                while (!Stopping())
                {
                    // Takes the oldest file by last write time, with the name breaking ties, and
                    // skips files still being written. A missing input folder is treated like an
                    // empty one.
                    string file = Directory.Exists(rule.inputFolder) ? Directory.GetFiles(rule.inputFolder).OrderBy(f => File.GetLastWriteTimeUtc(f)).ThenBy(f => f).FirstOrDefault(IsComplete) : null;
                    if (file == null)
                    {
                        Thread.Sleep(PollInterval);
                        continue;
                    }

                    string tmpFile = Path.Combine(workFolder, Path.GetFileName(file));
                    // File.Move fails when the destination exists, so a leftover working copy with
                    // the same name is deleted first.
                    File.Delete(tmpFile);
                    File.Move(file, tmpFile);
                    Slot slot = CreateSlot(rule, tmpFile);
                    if (slot == null)
                    {
                        // A file that cannot be loaded or has an unknown rule type goes to the
                        // error handler, and the loop moves on without waiting on syncHandle.
                        rule.OnSignError(tmpFile);
                        continue;
                    }
                    SigningQueue.Instance().Add(slot);
                    // Blocks until the signing queue signals this rule, so only one file per rule
                    // is in the queue at a time.
                    rule.syncHandle.WaitOne();
                }
            }
            catch (Exception ex)
            {
                logger.AuditError(ex, $"Rule {rule.ruleName} stopped on an error.");
                lock (s_monitors)
                {
                    // Removes the entry only if it still points to this thread, so a monitor
                    // already replaced by a restart of the same rule is left in place.
                    if (s_monitors.TryGetValue(rule.ruleName, out Thread monitor) && monitor == Thread.CurrentThread)
                    {
                        s_monitors.Remove(rule.ruleName);
                    }
                }
            }
            finally
            {
                rule.OnStopRule -= StopMonitorFolder;
                lock (s_monitors)
                {
                    // Dropping the mark keeps s_stopping from growing with every stopped rule.
                    s_stopping.Remove(Thread.CurrentThread);
                }
            }
        }

        /// <summary>
        /// A file still being written cannot be opened for exclusive reading.
        /// </summary>
        private static bool IsComplete(string file)
        {
            try
            {
                // FileShare.None fails while another process has the file open. Only IOException
                // means "not ready"; other exceptions, such as UnauthorizedAccessException, reach
                // Monitor's catch and stop the rule.
                using (File.Open(file, FileMode.Open, FileAccess.Read, FileShare.None)) { }
                return true;
            }
            catch (IOException)
            {
                return false;
            }
        }

        /// <summary>
        /// The slot of the rule's type (the types EditFolder offers), signing the working copy into
        /// the output folder.
        /// </summary>
        private static Slot CreateSlot(FolderSignRule rule, string tmpFile)
        {
            // A load failure returns null, and Monitor then reports the file to the rule's error
            // handler.
            if (FileToMemory.LoadFile(tmpFile, out MemoryStream input) != ErrorNumbers.Success)
            {
                return null;
            }

            // The output keeps the input's file name in the rule's output folder; the pdf envelope
            // and detached cases change it below.
            string output = Path.Combine(rule.outputFolder, Path.GetFileName(tmpFile));
            Slot slot;
            switch (rule.type)
            {
                case "pdf":
                    slot = new PdfSlot(tmpFile, output, input, new MemoryStream(), rule, rule.profile, false);
                    break;
                case "word":
                    slot = new WordSlot(tmpFile, output, input, input, rule, rule.profile, false);
                    break;
                case "excel":
                    slot = new ExcelSlot(tmpFile, output, input, input, rule, rule.profile, false);
                    break;
                case "pdf envelope":
                    // The envelope is always a PDF: "a.docx" is written as "a.pdf".
                    slot = new PdfContainerSlot(tmpFile, Path.ChangeExtension(output, ".pdf"), input, new MemoryStream(), rule, rule.profile, false);
                    break;
                case "detached":
                    // The output name depends on the signature position set in the rule's detached
                    // profile.
                    slot = new DetachedSlot(tmpFile, DetachedOutputName(output, DetachedProfileXML.GetDetachedProfile(rule.profile).signaturePosition), input, new MemoryStream(), rule, rule.profile, false);
                    break;
                default:
                    logger.AuditError($"Rule {rule.ruleName}: unknown type {rule.type}.");
                    return null;
            }
            // The slot keeps the path of the working copy in the temp folder.
            slot.TmpFileName = tmpFile;
            return slot;
        }

        /// <summary>
        /// The names DetachedSign gives: Attached keeps the extension and adds ".signed", Detached
        /// gives ".sig", XML ".xml" and Enveloping ".signed" in place of the extension.
        /// </summary>
        private static string DetachedOutputName(string output, string signaturePosition)
        {
            // For "report.pdf": Attached gives "report.pdf.signed", Detached gives "report.sig",
            // XML gives "report.xml" and Enveloping gives "report.signed". Any other position
            // leaves the name unchanged.
            switch (signaturePosition)
            {
                case "Attached": return output + ".signed";
                case "Detached": return Path.ChangeExtension(output, ".sig");
                case "XML": return Path.ChangeExtension(output, ".xml");
                case "Enveloping": return Path.ChangeExtension(output, ".signed");
                default: return output;
            }
        }
    }
}
