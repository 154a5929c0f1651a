/*
 * Loads a whole file into a MemoryStream positioned at 0 and returns an ErrorNumbers code, with
 * the stream as an out value that is left null on failure.
 */
using System;
using System.IO;

namespace CyraLor.classes
{
    internal static class FileToMemory
    {
        /// <summary>
        /// Logging object
        /// </summary>
        private static NLog.Logger logger = NLog.LogManager.GetCurrentClassLogger();

        public static ErrorNumbers LoadFile(string filePath, out MemoryStream fileMemoryBuffer)
        {
            fileMemoryBuffer = null;

            try
            {
                var memStream = new MemoryStream();
                // FileShare.ReadWrite lets the file open even while another process has it open
                // for reading or writing.
                using (var fileStream = File.Open(
                    filePath, FileMode.Open, FileAccess.Read, FileShare.ReadWrite))
                {
                    //Set the Length of the memory stream and read the bytes directly
                    //into its internal byte array
                    memStream.SetLength(fileStream.Length);
                    // SetLength sizes the internal buffer first, so a single Read fills it
                    // directly.
                    fileStream.Read(memStream.GetBuffer(), 0, (int)fileStream.Length);
                    memStream.Seek(0, SeekOrigin.Begin);
                }

                fileMemoryBuffer = memStream;
                return ErrorNumbers.Success;
            }
            catch (OutOfMemoryException ex)
            {
                // This specific catch comes before the general one, so running out of memory gets
                // its own code instead of FailedToReadFromFile.
                logger.AuditError(ex);
                return ErrorNumbers.OutOfMemory;
            }
            catch (Exception ex)
            {
                logger.AuditError(ex);
                return ErrorNumbers.FailedToReadFromFile;
            }
        }
    }
}
