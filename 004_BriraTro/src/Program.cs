/*
 * Runs a command-line document signer that either signs one file or starts folder monitoring under
 * a named rule. Main first parses switch/value pairs into the static dictionary, then initialises
 * a Signer, checks its automation license and checks that the UI application is closed, stopping
 * with a distinct exit code at the first failure. With "/rule" it starts monitoring under a
 * system-wide named mutex and waits for a key press. With "/inp" it picks a signing call by file
 * extension, reads the whole input into memory and writes the signed bytes to the "/out" path.
 * Unhandled exceptions are printed and also written to a file under the application data folder.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using NorroBex;

namespace BriraTro
{
    /// <summary>
    /// Exit codes returned by Main. It also returns -1, which is outside this enum, for an
    /// unsupported input extension and when another instance already holds the monitoring mutex.
    /// </summary>
    public enum CMD_RES
    {
        SUCCESS = 0,
        ARGS_ERROR = 1,
        SIGN_LIB_LOAD_ERROR = 2,
        LICENSE_ERROR = 3,
        FOLDER_SIGNING_ERROR = 4,
        FAILED_TO_SIGN = 5,
        PERMISSIONS_ERROR = 6
    }

    class Program
    {
        /// <summary>
        /// Filled by ParseArgs and read by Main. Keys keep their leading slash and are matched
        /// case-sensitively, so "/INP" would not be found.
        /// </summary>
        private static Dictionary<string, string> m_parameters = new Dictionary<string, string>();


        private static void PrintUsage()
        {
            var color = Console.ForegroundColor;
            Console.ForegroundColor = ConsoleColor.Green;
            Console.WriteLine("Usage:");
            Console.ForegroundColor = ConsoleColor.White;
            Console.WriteLine("BriraTro /inp <filename> /out <filename> /profile <outname> [/password <password>]");
            Console.WriteLine("BriraTro /rule <rule> [/password <password>]");
            Console.ForegroundColor = ConsoleColor.Green;
            Console.WriteLine("Examples:");
            Console.ForegroundColor = ConsoleColor.White;
            Console.WriteLine("1. BriraTro /inp \"c:\\test.pdf\" /out \"c:\\out.pdf\" /profile Default /password 1234");
            Console.WriteLine("2. BriraTro /rule ruleName [/password 1234] ");
            Console.ForegroundColor = color;
        }

        /// <summary>
        /// Returns false only for a lone "/?" or "-h", which Main turns into ARGS_ERROR. Otherwise
        /// any argument starting with "/" that has a following argument is stored with it, so "/inp
        /// a.pdf /out b.pdf" yields {"/inp":"a.pdf", "/out":"b.pdf"}. A repeated switch makes
        /// Dictionary.Add throw, and that exception goes to the unhandled-exception handler.
        /// </summary>
        private static bool ParseArgs(string[] args)
        {
            if (args.Length == 1)
            {
                if (args[0].Trim() == "/?" || args[0].Trim() == "-h")
                {
                    PrintUsage();
                    return false;
                }
            }
            // Every index is scanned, values included. A value that itself starts with "/" is also
            // stored as a key when another argument follows it.
            for (int i = 0; ; i++)
            {
                if (args.Length < i + 1)
                    break;
                if (args[i].StartsWith("/") && (args.Length >= i + 2))
                {
                    m_parameters.Add(args[i], args[i + 1]);
                }
            }
            return true;
        }


        private static bool FileNotInUse(string filename)
        {
            try
            {
                using (File.Open(filename, FileMode.Open, FileAccess.Read, FileShare.ReadWrite))
                {
                    return true;
                }
            }
            catch (IOException)
            {
                return false;
            }
        }

        private static MemoryStream LoadFileToMemory(string filename)
        {
            MemoryStream ms = new MemoryStream();
            var b = File.ReadAllBytes(filename);
            ms.Write(b, 0, b.Length);
            ms.Seek(0, SeekOrigin.Begin);
            return ms;
        }

        private static void WriteLog(bool verbose, string text)
        {
            if (verbose)
                Console.WriteLine(text);
        }

        private static void WriteError(string text)
        {
            // The previous colour is saved and restored so that later output keeps the caller's
            // colour.
            var color = Console.ForegroundColor;
            Console.ForegroundColor = ConsoleColor.Red;
            Console.WriteLine(text);
            Console.ForegroundColor = color;
        }

        private static void WriteSuccess(string text)
        {
            var color = Console.ForegroundColor;
            Console.ForegroundColor = ConsoleColor.Green;
            Console.WriteLine(text);
            Console.ForegroundColor = color;
        }

        /// <summary>
        /// Builds a message from the outer exception, the inner exception message if there is one,
        /// and the stack trace, then prints it and saves it to a file.
        /// </summary>
        private static void CurrentDomain_UnhandledException(object sender, UnhandledExceptionEventArgs e)
        {
            string path = Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData);
            // The path joins the platform separator with a literal backslash before the file name.
            string errorFilePath = path + Path.DirectorySeparatorChar.ToString() + "CyraLor" + @"\exception.txt";
            var exception = (Exception)e.ExceptionObject;
            string errorStr = "Unhandled Exception\n";
            errorStr += (exception.Message + "\n");
            if (exception.InnerException != null)
            {
                errorStr += (exception.InnerException.Message + "\n");
            }
            errorStr += (exception.StackTrace);
            // Any failure while printing or writing is swallowed, for example when the folder does
            // not exist, so the handler itself does not throw.
            try
            {
                Console.WriteLine(errorStr);
                File.WriteAllText(errorFilePath, errorStr);
            }
            catch { }
        }

        static int Main(string[] args)
        {

            // Registered before parsing, so an exception from ParseArgs is also reported.
            AppDomain.CurrentDomain.UnhandledException += CurrentDomain_UnhandledException;
            if (!ParseArgs(args))
                return (int)CMD_RES.ARGS_ERROR;
            // Read from the raw arguments rather than the dictionary, because a trailing "/v" has
            // no value and is never stored.
            var verbose = args.Contains("/v");


            Signer signer = new Signer();

            // Init comes before the license and UI checks, which are made on the same initialised
            // Signer.
            if (signer.Init() != Result.RESULT_OK)
            {
                WriteError("Failed to load signing library");
                return (int)CMD_RES.SIGN_LIB_LOAD_ERROR;
            }
            if (signer.CheckAutomationLicense() != Result.RESULT_OK)
            {
                WriteError("Signing from command line is available only with the automation version of the product.");
                return (int)CMD_RES.LICENSE_ERROR;
            }

            //check if the UI is open, if it is open warn the user
            if (!signer.CheckCtdUiClosed())
            {
                WriteError("Close the CTD UI application before working with the CTD Automation API.");
                return (int)CMD_RES.PERMISSIONS_ERROR;
            }
            // When both switches are given, "/rule" wins and "/inp" is ignored.
            if (m_parameters.ContainsKey("/rule"))
            {
                string password = string.Empty;
                if (m_parameters.ContainsKey("/password"))
                    password = m_parameters["/password"];

                bool createdOrOpenedNew;
                // The mutex is named, so it is shared across processes. If createdOrOpenedNew is
                // false, another process already created it, and this one exits with -1 instead of
                // starting a second monitor.
                var mutex = new Mutex(true, "CTFolderSigningMutex", out createdOrOpenedNew);
                if (!createdOrOpenedNew)
                {
                    WriteLog(true, "Already running...");
                    return -1;
                }
                GC.KeepAlive(mutex);

                Result res = signer.StartFolderMonitoring(m_parameters["/rule"], password);
                // The mutex is released as soon as the start call returns, not when monitoring
                // stops.
                mutex.ReleaseMutex();
                if (res == Result.RESULT_OK)
                {
                    WriteSuccess("Successfully started folder monitoring");
                    Console.WriteLine("Press any key to stop.");
                    // Monitoring keeps running only while this call blocks; after the key press,
                    // control falls through to the SUCCESS return.
                    Console.ReadKey();
                }
                else
                {
                    WriteError("Failed to start folder signing: " + res.ToString());
                    return (int)CMD_RES.FOLDER_SIGNING_ERROR;
                }
            }
            else if (m_parameters.ContainsKey("/inp"))
            {
                if (File.Exists(m_parameters["/inp"]))
                {
                    // The extension is lower-cased before matching, so "Report.PDF" maps to "pdf".
                    // Any other extension returns -1 without printing a message.
                    var ext = Path.GetExtension(m_parameters["/inp"]);
                    var profileType = string.Empty;
                    switch (ext.ToLower())
                    {
                        case ".pdf":
                            profileType = "pdf";
                            break;
                        case ".docx":
                            profileType = "word";
                            break;
                        case ".xlsx":
                            profileType = "excel";
                            break;
                        default:
                            return -1;
                    }

                    if (m_parameters.ContainsKey("/out"))
                    {
                        if (m_parameters.ContainsKey("/profile"))
                        {

                            try
                            {
                                // Resets the input's attributes, such as read-only, to Normal. A
                                // failure here is ignored and signing still goes ahead.
                                File.SetAttributes(m_parameters["/inp"], FileAttributes.Normal);
                            }
                            catch { }
                            WriteLog(verbose, "Profile type: " + profileType);

                            string password = string.Empty;
                            if (m_parameters.ContainsKey("/password"))
                                password = m_parameters["/password"];

                            // signed stays null unless a Sign call sets it. The PDF call sets it
                            // through out, while the Word and Excel calls take it by ref.
                            byte[] signed = null;
                            Result res = Result.RESULT_OK;
                            switch (profileType)
                            {
                                case "pdf":
                                    // Only the file name, without its directory, is passed
                                    // alongside the bytes.
                                    res = signer.SignPDF(File.ReadAllBytes(m_parameters["/inp"]), m_parameters["/profile"], password, Path.GetFileName(m_parameters["/inp"]), out signed);
                                    break;
                                case "word":
                                    res = signer.SignWord(File.ReadAllBytes(m_parameters["/inp"]), m_parameters["/profile"], password, Path.GetFileName(m_parameters["/inp"]), ref signed);
                                    break;
                                case "excel":
                                    res = signer.SignExcel(File.ReadAllBytes(m_parameters["/inp"]), m_parameters["/profile"], password, Path.GetFileName(m_parameters["/inp"]), ref signed);
                                    break;
                                default:
                                    break;
                            }

                            if (res == Result.RESULT_OK)
                            {
                                try
                                {
                                    // Any write failure, whatever its cause, is reported as
                                    // PERMISSIONS_ERROR.
                                    File.WriteAllBytes(m_parameters["/out"], signed);
                                }
                                catch (Exception)
                                {
                                    WriteError("Could not write output file.");
                                    return (int)CMD_RES.PERMISSIONS_ERROR;
                                }
                                WriteSuccess("Successfully signed document");
                            }
                            else
                            {
                                WriteError("Failed to sign: " + res.ToString());
                                return (int)CMD_RES.FAILED_TO_SIGN;
                            }
                        }
                        else
                        {
                            WriteError("Profile was not specified!");
                            return (int)CMD_RES.ARGS_ERROR;
                        }

                    }
                    else
                    {
                        WriteError("Not output file was specified!");
                        return (int)CMD_RES.ARGS_ERROR;
                    }
                }
                else
                {
                    WriteError("Input file does not exist!");
                    return (int)CMD_RES.ARGS_ERROR;
                }

            }
            else
            {
                WriteError("No input file was specified!");
                return (int)CMD_RES.ARGS_ERROR;
            }
            // Reached after a signed file is written or after folder monitoring is stopped by a
            // key press.
            return (int)CMD_RES.SUCCESS;
        }
    }
}
