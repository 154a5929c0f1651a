/*
 * Signs a file as a detached, attached or enveloping signature, or, in extract mode, checks or
 * unpacks an existing signed file. A detached profile drives it, and its string flags choose the
 * path. Sign first runs the gates each mode needs: connection and password, the ".signed"
 * extension for extraction, certificate lookup and licence state. It then starts a timer and hands
 * the streams to DetachedSignature helpers. Enveloping work goes through XmlDocument and is
 * written to OutputStream as UTF-8, while other positions let SignMsg or ExtractMsg write the
 * stream directly. Clean deletes a file derived from OutputFileName, chosen by the same mode
 * flags.
 */
using System;
using System.Linq;
using System.IO;
using System.Runtime.CompilerServices;
using CyraLor.classes;
using NLog;
using CyraLor;
using System.Xml;
using System.Security.Cryptography.X509Certificates;
using System.Text;

namespace CyraLor.slots
{
    class DetachedSlot : Slot
    {
        private static Logger logger = LogManager.GetLogger("DetachedSlot");
        /// <summary>
        /// Profile settings read by Sign; the flags are strings, with toExtract "1" taking the
        /// extraction path and "0" the signing path with a certificate, and useTsa and useEmail
        /// compared against "1".
        /// </summary>
        private DetachedProfileXML m_profile;
        /// <summary>
        /// Looks the profile up through the Profile name passed on to the base class.
        /// </summary>
        public DetachedSlot(string inputFile, string outputFile, MemoryStream inputStream, MemoryStream outputStream, FolderSignRule rule, string profile, bool showSuccessSignDlg = true)
            : base(inputFile, outputFile, inputStream, outputStream, rule, profile, showSuccessSignDlg) {
            m_profile = DetachedProfileXML.GetDetachedProfile(Profile);
        }

        /// <summary>
        /// Uses the given profile object directly and passes string.Empty as the profile name to
        /// the base; Sign's log calls and Clean's lookup read Profile rather than this instance.
        /// </summary>
        public DetachedSlot(string inputFile, string outputFile, MemoryStream inputStream, MemoryStream outputStream, FolderSignRule rule, DetachedProfileXML profileInstance, bool showSuccessSignDlg = true)
            : base(inputFile, outputFile, inputStream, outputStream, rule, string.Empty, showSuccessSignDlg)
        {
            m_profile = profileInstance;
        }


        public override ErrorNumbers Sign()
        {
            string cn = "";
            X509Certificate2 cert = null;
            
            // Extraction needs no signing key, so the connection and password check runs only
            // outside extract mode.
            if (m_profile.toExtract != "1")
            {
                ErrorNumbers errToReturn = CheckConnectionAndPassword(m_profile);
                if (errToReturn != ErrorNumbers.Success)
                {
                    return errToReturn;
                }
            }

            // Extraction accepts only inputs whose extension is ".signed", compared
            // case-insensitively, so "doc.SIGNED" passes and "doc.p7s" returns InvalidCMS.
            if (m_profile.toExtract.Equals("1") && !Path.GetExtension(InputFileName).ToLower().Equals(".signed"))
            {
                return ErrorNumbers.InvalidCMS;
            }

            // Only toExtract "0" loads the certificate; its CN is kept for the log lines written
            // after signing.
            if (m_profile.toExtract.Equals("0"))
            {
                cert = GetCertificate(m_profile.certificate);

                if (cert == null)
                {
                    return ErrorNumbers.CertificateNotFound;
                }

                logger.AuditDebug("Certificate found!");

                cn = GetCertificateCN(cert);
            }

            // The licence check gets the certificate found just above.
            if(!m_profile.toExtract.Equals("1"))
            {
                ErrorNumbers errToReturn = CheckLicenseState(cert);
                if (errToReturn != ErrorNumbers.Success)
                {
                    return errToReturn;
                }
            }



            // Timing starts after the gates, so log entries measure only the signing or extraction
            // work.
            TimeMeasure tm = new TimeMeasure();
            tm.Start();

           
            if(m_profile.toExtract.Equals("1"))
            {
                // An enveloping input is only verified here; a failed check returns InvalidCMS
                // without a log entry, and a passing one writes nothing to OutputStream in this
                // method.
                if(m_profile.signaturePosition == "Enveloping")
                {
                    if (!DetachedSignature.VerifyGovilEnveloping(InputStream))
                    {
                        return ErrorNumbers.InvalidCMS;
                    }
                }
                else
                {
                    // ExtractMsg's numeric result is cast to ErrorNumbers; any non-success is
                    // logged and reported as FileIsCorrupt.
                    ErrorNumbers retVal = (ErrorNumbers)DetachedSignature.ExtractMsg(InputStream, OutputStream);

                    if (retVal != ErrorNumbers.Success)
                    {
                        logger.Sign(Path.GetFileName(InputFileName), "", Profile, "Failed to extract message", tm.Stop());
                        return ErrorNumbers.FileIsCorrupt;
                    }
                }

                logger.Sign(Path.GetFileName(InputFileName), "", Profile, "", tm.Stop());
                return ErrorNumbers.Success;
            }

            try
            {
                // If the input already parses as signed XML, the user picks how to add this
                // signature; otherwise the raw bytes are wrapped in a new enveloping signature.
                if (m_profile.signaturePosition == "Enveloping")
                {
                    byte[] inputContent = InputStream.ToArray();
                    byte[] data = null;

                    try
                    {
                        using (MemoryStream ms = new MemoryStream(inputContent))
                        {
                            XmlDocument xmlDoc = new XmlDocument();
                            // Keeps whitespace nodes as loaded, so the re-serialised OuterXml
                            // carries the same whitespace as the input.
                            xmlDoc.PreserveWhitespace = true;
                            xmlDoc.Load(ms);


                            //No validation needed, let him multisign this enveloping = more valid
                            if (DetachedSignature.IsGovILSigned(xmlDoc))
                            {
                                // Choice Id 1 adds a parallel signature and Id 2 signs over the
                                // existing one; any other result leaves data null, so the fresh
                                // enveloping path below runs.
                                Message.ChoiceInfo c = Message.ShowChoices("בחר סוג חתימה", new Message.ChoiceInfo[] {
                                new Message.ChoiceInfo(1, "חתימה במקביל"),
                                new Message.ChoiceInfo(2, "חתימה על חתימה") }, System.Windows.Forms.RightToLeft.Yes);

                                if (c.Id == 1)
                                {
                                    XmlDocument retDoc = DetachedSignature.SignEnvelopingParallel(xmlDoc, cert, m_profile.digestAlgorithm);
                                    data = UTF8Encoding.UTF8.GetBytes(retDoc.OuterXml);
                                    OutputStream.Write(data, 0, data.Length);
                                }

                                if (c.Id == 2)
                                {
                                    XmlDocument retDoc = DetachedSignature.SignEnvelopingOntop(xmlDoc, cert, m_profile.digestAlgorithm);
                                    data = UTF8Encoding.UTF8.GetBytes(retDoc.OuterXml);
                                    OutputStream.Write(data, 0, data.Length);
                                }
                            }
                        }
                    }
                    catch (Exception ex)
                    {
                        // Reached for input that is not XML or when a multi-sign call throws; data
                        // stays null and the input is signed as new below.
                        logger.Info("Document is not multisigned XMLDSIG.");
                    }

                    if(data == null)
                    {
                        // Wraps the raw bytes with the input's file name and extension, e.g.
                        // "a.pdf" and ".pdf" for C:\in\a.pdf.
                        XmlDocument retDoc = DetachedSignature.SignEnveloping(inputContent, cert, m_profile.digestAlgorithm, Path.GetFileName(InputFileName), Path.GetExtension(InputFileName));
                        data = UTF8Encoding.UTF8.GetBytes(retDoc.OuterXml);
                        OutputStream.Write(data, 0, data.Length);
                    }
                }
                else
                {
                    // Attached or detached signing writes straight to OutputStream; TSA is used
                    // only when useTsa is "1", and every non-success code comes back as
                    // DigestAlgorithmIsNotSupported.
                    ErrorNumbers retVal = (ErrorNumbers)DetachedSignature.SignMsg(InputStream, OutputStream, m_profile.digestAlgorithm, m_profile.signaturePosition, cert, m_profile.useTsa == "1", m_profile.tsaServer);
                    if (retVal != ErrorNumbers.Success)
                        return ErrorNumbers.DigestAlgorithmIsNotSupported;
                }
            }
            catch (Exception ex)
            {
                // Failures are logged with elapsed time 0 and reported as SigningProcessError.
                logger.Error(ex, "Error (SignDetached)", "Error in signing a detached file.");
                logger.Sign(Path.GetFileName(InputFileName), cn, Profile, ex.Message, 0);
                return ErrorNumbers.SigningProcessError;
            }

            logger.Sign(Path.GetFileName(InputFileName), cn, Profile, "", tm.Stop());
            // Counts the signing in the licence only after success; extraction has already
            // returned and never reaches this.
            CLicense.Instance().Update();
            
            if (m_profile.useEmail == "1")
            {
                // Rewinds so the mailer reads the signed output from its start.
                OutputStream.Seek(0, SeekOrigin.Begin);
                MailSender m = new MailSender();
                // Attachment name is the input folder and base name plus the profile's extension,
                // so C:\in\report.pdf with ".p7s" gives C:\in\report.p7s.
                String fileToSend = Path.Combine(Path.GetDirectoryName(InputFileName), Path.GetFileNameWithoutExtension(InputFileName) + m_profile.extension);
                m.SendMail(fileToSend, OutputStream, m_profile.mailAccount);
            }
            
                return ErrorNumbers.Success;
        }

        /// <summary>
        /// Picks the file to delete by the profile's mode; delete errors are audited and not
        /// rethrown.
        /// </summary>
        public override void Clean()
        {
            // Reloads the profile by name rather than using m_profile.
            DetachedProfileXML profile = ProfileXML.GetProfile(Profile, "detached") as DetachedProfileXML;
            if (profile.toExtract != "1")
            {
                if (profile.signaturePosition == "Attached" || profile.signaturePosition == "Detached")
                {
                    // Drops the last extension, so C:\out\a.pdf.p7s gives C:\out\a.pdf.
                    string fileToDelete = Path.Combine(Path.GetDirectoryName(OutputFileName), Path.GetFileNameWithoutExtension(OutputFileName));

                    try
                    {
                        File.Delete(fileToDelete);
                    }
                    catch (Exception ex)
                    {
                        ClassExtensions.AuditError(logger, ex);
                    }
                }
            }
            else //to-extract..
            {
                // In extract mode the target is OutputFileName with ".signed" appended.
                string fileToDelete = OutputFileName + ".signed";

                try
                {
                    File.Delete(fileToDelete);
                }
                catch (Exception ex)
                {
                    ClassExtensions.AuditError(logger, ex);
                }
            }
        }
    }

}
