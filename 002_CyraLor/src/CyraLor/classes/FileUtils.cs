using System.IO;

namespace CyraLor.classes
{
    static class FileUtils
    {
        /// <summary>
        /// Checks if a given file is locked and used by someone else
        /// </summary>
        /// <param name="file">File to check</param>
        /// <returns>If the file is locked (true) or not (false)</returns>
        public static bool IsFileLocked(this FileInfo file)
        {
            // OpenOrCreate creates a missing file as empty and reports it as not locked. Only an
            // IOException yields true; other exceptions propagate.
            FileStream stream = null;

            try
            {
                stream = file.Open(FileMode.OpenOrCreate, FileAccess.Read, FileShare.None);
            }
            catch (IOException)
            {
                //the file is unavailable because it is:
                //still being written to
                //or being processed by another thread
                //or does not exist (has already been processed)
                return true;
            }
            finally
            {
                if (stream != null)
                    stream.Close();
            }

            //file is not locked
            return false;
        }

    }
}
