/*
 * Runs the program from its arguments in one of two modes, chosen in the constructor from the
 * first argument and stored as the global run mode. Process then dispatches to ProcessShell or
 * ProcessConsole. ProcessShell signs the single file named by the second argument into a sibling
 * ".signed" file, with a progress window and a profile picker. ProcessConsole reads "/key value"
 * pairs to start the service, start folder rules, or sign one input into a given output with a
 * named profile. Both signing paths end in Sign, which picks a PDF, Word or Excel slot by
 * lowercase extension and writes the result.
 */
using System;
using System.IO;
using CyraLor.slots;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Xml;
using NLog;
using CyraLor.classes;
using System.Threading;

namespace CyraLor
{
    class CommandLine
    {
        private static NLog.Logger logger = LogManager.GetCurrentClassLogger();

        /// <summary>
        /// Outcome codes returned by Process. Several console problems only log a message and still
        /// return SUCCESS.
        /// </summary>
        public enum RESULT
        {
            SUCCESS,
            FILE_NOT_EXIST,
            WRONG_PARAMETERS,
            WRONG_EXTENSION,
            EXCEPTION_ERROR
        }

        /// <summary>
        /// Mode picked by the constructor. It is UNDEFINED only when no arguments were given.
        /// </summary>
        public enum CMDTYPE
        {
            SHELL,
            CONSOLE,
            UNDEFINED
        }

        /// <summary>
        /// Raw arguments. This stays null when the constructor received an empty array, and Process
        /// returns before any use in that case.
        /// </summary>
        private string[] m_args;

        private CMDTYPE m_cmdType;

        /// <summary>
        /// Reports whether the file can be opened for reading while other handles may still read or
        /// write it. An IOException, which covers a missing file or a lock held by another process,
        /// is logged and gives false. Other exception types propagate to the caller.
        /// </summary>
        private static bool FileNotInUse(string filename)
        {
            try
            {
                using (File.Open(filename, FileMode.Open, FileAccess.Read, FileShare.ReadWrite)) { return true; }
            }
            catch (IOException ex)
            {
                logger.AuditError(ex);
                return false;
            }
        }

        /// <summary>
        /// The first argument must equal "SHELL" exactly, case included. Any other non-empty array,
        /// for example ["/inp", "a.pdf"], selects console mode. The run mode is stored globally
        /// here, before Process runs.
        /// </summary>
        public CommandLine(string[] args)
        {
            if (args.Length == 0)
            {
                m_cmdType = CommandLine.CMDTYPE.UNDEFINED;
            }
            else
            {
                m_args = args;
                if (args[0] == "SHELL")
                {
                    m_cmdType = CommandLine.CMDTYPE.SHELL;
                    CTLocalSettings.SetRunMode(RUN_MODE.SHELL);
                }
                else
                {
                    m_cmdType = CommandLine.CMDTYPE.CONSOLE;
                    CTLocalSettings.SetRunMode(RUN_MODE.CMD);
                }
            }
        }

        /// <summary>
        /// Dispatches on the mode. The final return is reached only if m_cmdType holds a value that
        /// neither branch handles.
        /// </summary>
        public CommandLine.RESULT Process()
        {
            if (m_cmdType == CommandLine.CMDTYPE.UNDEFINED)
                return RESULT.WRONG_PARAMETERS;

            if (m_cmdType == CommandLine.CMDTYPE.SHELL)
                return ProcessShell();
            else if (m_cmdType == CommandLine.CMDTYPE.CONSOLE)
                return ProcessConsole();

            return RESULT.EXCEPTION_ERROR;
        }

        /// <summary>
        /// Signs one file into output and returns whether it worked. On failure both streams are
        /// closed and an output file that was not there before is deleted. An extension other than
        /// the three handled ones does nothing and returns true.
        /// </summary>
        private bool Sign(string extension, string input, string output, string profileName)
        {
            MemoryStream plainStream = null;
            MemoryStream signStream = null;
            // The input is loaded before the try, so an exception from loading propagates to the
            // caller instead of being turned into false.
            FileToMemory.LoadFile(input, out plainStream);
            signStream = new MemoryStream();
            // Recorded before signing so that the cleanup deletes only an output this call
            // created, never a file that was already there.
            bool outputExisted = File.Exists(output);
            bool success = true;
            try
            {
                switch (extension)
                {
                    case ".pdf":
                        // PDF signing reads plainStream and writes into the separate signStream,
                        // and signStream's bytes become the output.
                        PdfSlot pdfSlot = new PdfSlot(output, null, plainStream, signStream, null, profileName, true);
                        logger.AuditDebug("PDF Slot created");
                        var pdfstatus = pdfSlot.TrySign();
                        if (pdfstatus != ErrorNumbers.No_Error)
                        {
                            success = false;
                        }
                        else
                        { File.WriteAllBytes(output, signStream.ToArray()); }
                        break;

                    case ".docx":
                        // The Word and Excel slots get plainStream as both source and destination.
                        // After a successful TrySign, that same stream is what gets written to the
                        // output.
                        WordSlot wslot = new WordSlot(input, null, plainStream, plainStream, null, profileName, true);
                        var wordstatus = wslot.TrySign();
                        if (wordstatus != ErrorNumbers.No_Error)
                        {
                            success = false;
                        }
                        else
                        { File.WriteAllBytes(output, plainStream.ToArray()); }
                        break;

                    case ".xlsx":
                        ExcelSlot xslot = new ExcelSlot(input, null, plainStream, plainStream, null, profileName, true);
                        var excelstatus = xslot.TrySign();
                        if (excelstatus != ErrorNumbers.No_Error)
                        {
                            success = false;
                        }
                        else
                        { File.WriteAllBytes(output, plainStream.ToArray()); }
                        break;

                }
            }
            catch (Exception ex)
            {
                // Any exception, including one from File.WriteAllBytes, is logged and turned into
                // a false result.
                logger.Error(ex);
                success = false;
            }

            if (!success)
            {
                if (plainStream != null)
                    if (plainStream.CanRead)
                        plainStream.Close();

                if (signStream != null)
                    if (signStream.CanWrite)
                        signStream.Close();

                if (!outputExisted && File.Exists(output))
                    File.Delete(output);
            }

            return success;
        }

        private RESULT ProcessShell()
        {
            logger.AuditDebug("ProcessShell");
            // The license singleton is created first and asked after a 100 ms pause whether it can
            // sign. The answer is only logged, and the flow continues either way.
            CLicense.Instance();

            System.Threading.Thread.Sleep(100);
            if (CLicense.Instance().CanSign())
            {
                logger.AuditDebug("License approved");
            }
            else
            {
                logger.AuditDebug("Invalid license");
            }

            PluginLoader.Instance().LoadPlugins();

            SigningProcess process = new SigningProcess();
            // The progress window is created here but shown only later by Run. Every exit inside
            // the try below calls Stop on it.
            SigningProcess.instance.textLabel.Text = Program.s_ResourceManager.GetString("SIGNING_A_FILE_PLEASE_WAIT");

            // At least two arguments are needed: "SHELL" and the input path.
            if (m_args.Length < 2)
            {
                return CommandLine.RESULT.WRONG_PARAMETERS;
            }

            string input = m_args[1];
            if (!File.Exists(input))
            {
                return CommandLine.RESULT.FILE_NOT_EXIST;
            }

            string output = string.Empty;
            // Lowercased so that ".PDF" matches too. ChangeExtension replaces only the last
            // extension, so "C:\docs\report.pdf" becomes "C:\docs\report.signed.pdf". documenttype
            // is the profile type used for the config lookup and the certificate check.
            string extension = Path.GetExtension(input).ToLower();
            string documenttype = string.Empty;
            switch (extension)
            {
                case ".pdf":
                    output = Path.ChangeExtension(input, ".signed.pdf");
                    documenttype = "pdf";
                    break;

                case ".docx":
                    output = Path.ChangeExtension(input, ".signed.docx");
                    documenttype = "word";
                    break;

                case ".xlsx":
                    output = Path.ChangeExtension(input, ".signed.xlsx");
                    documenttype = "excel";
                    break;

                default:
                    return CommandLine.RESULT.WRONG_EXTENSION;
            }

            try
            {
                XmlDocument config = SafeXML.LoadXML(CTLocalSettings.GetLocalConfigPath());
                // Selects profile elements anywhere in the local config whose type attribute
                // equals documenttype.
                XmlNodeList profiles = config.SelectNodes("//profile[@type='" + documenttype + "']");

                string profileName = null;
                // Exactly one matching profile is used without asking, while zero or several open
                // the picker. A profile element with no name attribute throws here and ends in the
                // catch below.
                if (profiles.Count == 1)
                {
                    profileName = profiles[0].Attributes["name"].Value;
                }
                else
                {
                    SelectProfile selectProfile = new SelectProfile();
                    selectProfile.Init(documenttype);
                    if (selectProfile.ShowDialog() == DialogResult.OK)
                    {
                        profileName = selectProfile.m_selectedProfile;
                    }
                    else
                    {
                        // Cancelling the picker stops the progress window and still reports
                        // SUCCESS.
                        process.Stop();
                        return RESULT.SUCCESS;
                    }
                }

                var status = CardActions.Instance().CheckForCertificate(profileName, documenttype);
                // A failed certificate check shows the mapped message and falls through to SUCCESS
                // without signing.
                if (status != ErrorNumbers.No_Error)
                {
                    Error2Message.ShowError(status);
                }
                else
                {
                    // The progress window is started before Sign so that it is visible while
                    // signing runs.
                    process.Run();

                    // A signing failure returns EXCEPTION_ERROR.
                    if (!Sign(extension, input, output, profileName))
                    {
                        process.Stop();
                        return RESULT.EXCEPTION_ERROR;
                    }
                }
                process.Stop();
                return RESULT.SUCCESS;
            }
            catch (Exception ex)
            {
                // Errors from loading the config, choosing a profile or checking the certificate
                // are logged, shown to the user and reported as EXCEPTION_ERROR.
                logger.AuditError(ex);
                process.Stop();
                Message.Show(ex.Message);

                return RESULT.EXCEPTION_ERROR;
            }
        }

        private RESULT ProcessConsole()
        {
            // Plugins are loaded before any argument is read, so every console branch has them.
            PluginLoader.Instance().LoadPlugins();

            logger.AuditDebug("Parsing console arguments...");

            Dictionary<string, string> args = new Dictionary<string, string>();

            // A single argument becomes a key with an empty value, for example "/service".
            // Otherwise arguments are read as pairs, so ["/inp", "a.pdf", "/out", "b.pdf"] gives
            // {"/inp": "a.pdf", "/out": "b.pdf"}. Keys are lowercased but values are not. An
            // argument in key position without a leading slash is skipped together with the one
            // after it, and a repeated key keeps its last value.
            if (m_args.Length == 1)
            {
                args[m_args[0].ToLower()] = "";
            }
            else
            {
                for (int i = 0; i < m_args.Length; i += 2)
                {
                    if (m_args[i].StartsWith("/"))
                    {
                        args[m_args[i].ToLower()] = i + 1 < m_args.Length ? m_args[i + 1] : "";
                    }
                }
            }

            logger.AuditDebug("Console arguments parsed successfully");
            // Branches are tried in order and only one runs, so /service wins over /rules, and
            // /rules wins over /inp.
            if (args.ContainsKey("/service"))
            {
                logger.AuditDebug("Starting a service");
                // Hands the process to the Windows service controller through ServiceBase.Run,
                // which blocks while the service runs.
                VelladexTrustService.ActivateService();
            }
            else if (args.ContainsKey("/rules"))
            {
                try
                {
                    // /passwords is a comma-separated list. Each entry loses its first and last
                    // characters and the rest is split on ':' into csp, profile and password, so
                    // "(a:b:c)" yields a, b and c. A malformed entry throws, which skips that
                    // entry and all later ones but not the rules below.
                    if (args.ContainsKey("/passwords"))
                    {
                        string[] CertsPasswords = args["/passwords"].Split(',');
                        foreach (var CertPass in CertsPasswords)
                        {
                            string rule = CertPass.Substring(1, CertPass.Length - 2);
                            string[] certinfo = rule.Split(':');
                            string csp = certinfo[0];
                            string profile = certinfo[1];
                            string password = certinfo[2];

                            var prof = ProfileXML.GetProfile(profile, csp);
                            // Each password is set on the card and also cached for the session.
                            CardActions.Instance().SetCertificatePassword(prof.certificate, prof.csp, password);

                            PasswordsCache.SetCertificatePassword(prof.certificate, password, PasswordsCache.PasswordPolicyEnum.USE_FOR_SESSION);
                        }
                    }
                }
                catch (Exception ex)
                {
                    logger.Error(ex, "Wrong passwords parameter...");
                }


                // Rule names are separated by '|'. An unknown name is reported on the console and
                // the other rules still start.
                string[] rules = args["/rules"].Split('|');                
                foreach (string rule in rules)
                {
                    if (FolderSignRule.RuleExists(rule))
                    {
                        FolderSign.StartMonitorFolder(FolderSignRule.GetRule(rule));
                    }
                    else
                    {
                        System.Console.WriteLine("Rule {0} does not exist", rule);
                    }
                }
                // Called once, after every rule has been started.
                FolderSign.WaitForMonitors();
            }
            else if (args.ContainsKey("/inp"))
            {
                // Each missing requirement below only logs a message, and the method still returns
                // SUCCESS. Only a bad extension, a password failure or a signing failure return an
                // error code.
                if (File.Exists(args["/inp"]))
                {
                    if (args.ContainsKey("/out"))
                    {
                        if (args.ContainsKey("/profile"))
                        {
                            if (ProfileXML.DoesProfileExist(args["/profile"]))
                            {
                                // Clears attributes such as read-only on the input before signing.
                                File.SetAttributes(args["/inp"], FileAttributes.Normal);

                                string extension = Path.GetExtension(args["/inp"]);
                                string documenttype = string.Empty;
                                logger.AuditDebug("Processing extension: " + extension);
                                // The extension keeps its original case in the log and is
                                // lowercased for both this switch and Sign.
                                switch (extension.ToLower())
                                {
                                    case ".pdf":
                                        documenttype = "pdf";
                                        break;

                                    case ".docx":
                                        documenttype = "word";
                                        break;

                                    case ".xlsx":
                                        documenttype = "excel";
                                        break;

                                    default:
                                        return CommandLine.RESULT.WRONG_EXTENSION;
                                }

                                // The profile is looked up by name and document type, but Sign
                                // itself receives only the profile name.
                                var profile = ProfileXML.GetProfile(args["/profile"], documenttype);

                                if (args.ContainsKey("/password"))
                                {
                                    // The password is cached before it is set on the card. A
                                    // CTDException here therefore returns EXCEPTION_ERROR with the
                                    // cache already updated.
                                    PasswordsCache.SetCertificatePassword(profile.certificate, args["/password"], PasswordsCache.PasswordPolicyEnum.USE_CARD_POLICY);
                                    try
                                    {
                                        CardActions.Instance().SetCertificatePassword(profile.certificate, profile.csp, args["/password"]);
                                    }
                                    catch (CTDException ex)
                                    {
                                        logger.Error(ex, "Failed to set password.");
                                        return RESULT.EXCEPTION_ERROR;
                                    }
                                }

                                logger.AuditDebug("Signing...");
                                if (Sign(extension.ToLower(), args["/inp"], args["/out"], args["/profile"]))
                                {
                                    logger.AuditDebug("Signing succesfull!");
                                }
                                else
                                {
                                    logger.AuditDebug("Signing failed!");
                                    return RESULT.EXCEPTION_ERROR;
                                }
                                // check if the file has been flushed to the output folder
                                logger.AuditDebug("Waiting for data to be flushed");
                                // Polls every 50 ms until the output can be opened, and ends at
                                // once if the output does not exist. FileNotInUse logs each failed
                                // open.
                                while (File.Exists(args["/out"]) && !FileNotInUse(args["/out"]))
                                {
                                    System.Threading.Thread.Sleep(50);
                                }
                                logger.AuditDebug("File is not in use");
                            }
                            else
                            {
                                logger.AuditDebug("Profile does not exist!");
                            }
                        }
                        else
                        {
                            logger.AuditDebug("Please specify profile");
                            logger.AuditDebug("Missing profile name");
                        }
                    }
                    else
                    {
                        logger.AuditDebug("Please specify the output path");
                        logger.AuditDebug("Missing output path");
                    }
                }
                else
                {
                    logger.AuditDebug("Input file does not exist");
                    logger.AuditDebug("Input file does not exist!");
                }
            }
            else
            {
                logger.AuditDebug("Please specify input file");
                logger.AuditDebug("Missing input file...");
            }

            return CommandLine.RESULT.SUCCESS;
        }
    }
}
