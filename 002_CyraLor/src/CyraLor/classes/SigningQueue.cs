using CyraLor.slots;
using System;
using System.Collections.Concurrent;
using System.IO;
using System.Threading;

namespace CyraLor.classes
{
    /// <summary>
    /// The one signing queue of the folder rules: a background thread signs the queued slots one at
    /// a time, in the order they came. A signed file goes to the slot's output file; a failure is
    /// handed to the rule (back to the input folder or to the error folder). Either way the rule's
    /// monitor is released to take its next file.
    /// </summary>
    public class SigningQueue
    {
        private static NLog.Logger logger = NLog.LogManager.GetLogger("SigningQueue");
        private static SigningQueue s_instance;
        private static readonly object s_lock = new object();

        private readonly BlockingCollection<Slot> m_slots = new BlockingCollection<Slot>();
        private volatile bool m_stopThread;

        public static SigningQueue Instance()
        {
            lock (s_lock)
            {
                if (s_instance == null || s_instance.m_stopThread)
                {
                    s_instance = new SigningQueue();
                    new Thread(s_instance.Run) { IsBackground = true, Name = "SigningQueue" }.Start();
                }
                return s_instance;
            }
        }

        /// <summary>
        /// Setting it to true ends the queue's thread after the slot being signed; slots still
        /// waiting are not signed.
        /// </summary>
        public bool StopThread
        {
            get { return m_stopThread; }
            set
            {
                m_stopThread = value;
                if (value)
                {
                    m_slots.CompleteAdding();
                }
            }
        }

        public void Add(Slot slot)
        {
            m_slots.Add(slot);
        }

        private void Run()
        {
            foreach (Slot slot in m_slots.GetConsumingEnumerable())
            {
                if (m_stopThread)
                {
                    break;
                }
                Sign(slot);
            }
        }

        private static void Sign(Slot slot)
        {
            try
            {
                logger.AuditDebug($"Signing {slot.TmpFileName} ({slot.Rule.ruleName})");
                ErrorNumbers result = slot.TrySign();
                if (result == ErrorNumbers.Success)
                {
                    File.WriteAllBytes(slot.OutputFileName, slot.OutputStream.ToArray());
                    File.Delete(slot.TmpFileName);
                    slot.Completed();
                    logger.AuditDebug($"Signed into {slot.OutputFileName}");
                }
                else
                {
                    logger.AuditError($"Failed to sign {slot.TmpFileName}: {result}");
                    slot.Rule.OnSignError(slot.TmpFileName);
                }
            }
            catch (Exception ex)
            {
                logger.AuditError(ex, "Failed to sign " + slot.TmpFileName);
                slot.Rule.OnSignError(slot.TmpFileName);
            }
            finally
            {
                slot.Rule.syncHandle.Set();
            }
        }
    }
}
