/*
 * Emails a signed file to recipients chosen by per-account rules in the local XML settings,
 * through either Outlook or an SMTP server. SendMail checks the license, shows a status text on
 * the signing window, looks up the named mail account, and runs each of its mailRule elements
 * against the file name to collect addresses. The file bytes are written to a temporary folder
 * under their original name, so the attachment keeps that name. Failures are logged and passed to
 * every IFailedMail plugin through ApplyFailure, and the signing window is stopped once the mail
 * step ends.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Security;
using System.Security.Cryptography;
using System.Text;
using System.Text.RegularExpressions;
using System.Windows.Forms;
using System.Xml;
using MimeKit;
using Reflection = System.Reflection;
using MimeKit.Cryptography;
using MailKit.Net.Smtp;
using MailKit.Security;
using System.Dynamic;
using CTHooks;
using ReflectionBinder = Microsoft.CSharp.RuntimeBinder.Binder;

namespace CyraLor.classes
{
    public class MailSender
    {
        private static NLog.Logger logger = NLog.LogManager.GetLogger("MailSender");

        public delegate void stringDelegate(string message);

        /// <summary>
        /// Called through SigningProcess.instance.Invoke in SendMail rather than directly.
        /// </summary>
        public void SetMessage(string message)
        {
            SigningProcess.instance.textLabel.Text = message;
        }
        /// <summary>
        /// Builds one description from the exception and its inner exception, such as "Send failed,
        /// Connection refused". It hands that description, with the bare file name and the current
        /// time, to every IFailedMail plugin, and logs the mail with status 0; the Outlook path
        /// logs successes with 1.
        /// </summary>
        private void ApplyFailure(Exception e, string filename, string toAddress, string fromAddress)
        {
            logger.AuditError(e);
            string description = e.Message;
            if (e.InnerException != null)
                description += ", " + e.InnerException.Message;
            foreach (var plugin in PluginLoader.Instance().GetPlugins("IFailedMail"))
            {
                ((IFailedMail)plugin).FailedToSendMail(Path.GetFileName(filename), DateTime.Now, description);
            }
            logger.Email(Path.GetFileName(filename), toAddress, fromAddress, 0, description);
        }
        public void SendMail(string filename, MemoryStream fileStream, string mailAccount)
        {
            logger.AuditDebug($"SendMail");
            // A stream that cannot be written is replaced by a writable copy of its bytes, rewound
            // to the start; later steps read it only through ToArray.
            if (!fileStream.CanWrite)
            {
                MemoryStream ms = new MemoryStream();
                ms.Write(fileStream.ToArray(), 0, fileStream.ToArray().Length);
                ms.Seek(0, SeekOrigin.Begin);
                fileStream = ms;
            }
            // Returns before the try blocks, so without the license no status text is shown and
            // SigningProcess is not stopped.
            if (!CLicense.Instance().CanSendMail())
            {
                Message.Show(Program.s_ResourceManager.GetString("AVAILABLE_IN_PROFESSIONAL_LICENSE_ONLY"));
                return;
            }
            logger.AuditDebug($"License is ok");
            // A failure to show the status text is only logged, so the mail is still attempted.
            try
            {
                if (SigningProcess.instance != null)
                {
                    var param = "Sending email ...";
                    Delegate d = new stringDelegate(SetMessage);
                    SigningProcess.instance.Invoke(d, new object[] { param });
                }
            }
            catch (Exception e)
            {
                logger.AuditError(e);
            }
            try
            {
                XmlDocument doc = SafeXML.LoadXML(CTLocalSettings.GetLocalConfigPath());
                // The account is chosen by its name attribute. An unknown account returns quietly,
                // though the finally below still stops SigningProcess.
                XmlNode mailNode = doc.SelectSingleNode("//mail[@name='" + mailAccount + "']");

                if (mailNode == null)
                    return;
                logger.AuditDebug($"Got a send mail account: " + mailAccount);

                List<string> emailRecipientList = new List<string>();
                XmlNodeList mailRules = mailNode.SelectNodes("mailRule");
                foreach (XmlNode rule in mailRules)
                {
                    var expression = rule.Attributes["expression"].Value;
                    var value = rule.Attributes["value"].Value;
                    var email = rule.Attributes["email"].Value;

                    // A rule with a blank expression or value adds its email without testing the
                    // file name.
                    if (expression.Trim().Length == 0 || value.Trim().Length == 0)
                    {
                        if (!emailRecipientList.Contains(email))
                        {
                            logger.AuditDebug($"Adding to email recipient: " + email);
                            emailRecipientList.Add(email);
                            continue;
                        }
                    }
                    // Matching is case-insensitive and uses the file name without its folder. A
                    // rule fires when any capturing group, not the whole match, equals value
                    // exactly. For expression ^([A-Z]+)_ and value INV, the name INV_42.pdf gives
                    // group 1 = INV and adds the email, while an expression with no groups never
                    // adds anyone. An invalid pattern throws out of SendMail.
                    Regex r = new Regex(expression, RegexOptions.IgnoreCase);
                    Match m = r.Match(Path.GetFileName(filename));
                    bool isFound = false;
                    if (m.Groups.Count > 1)
                    {
                        for (int i = 1; i < m.Groups.Count; i++)
                        {
                            if (m.Groups[i].Value == value)
                            {
                                isFound = true;
                                break;
                            }
                        }
                        if (isFound && email.Length > 0 && !emailRecipientList.Contains(email))
                        {
                            logger.AuditDebug($"Adding to email recipient: " + email);
                            emailRecipientList.Add(email);
                        }
                    }
                }
                // With no recipients, the file is logged against NONE with status 0, and each
                // IFailedMail plugin gets Mismatch rather than FailedToSendMail.
                if (emailRecipientList.Count == 0)
                {
                    logger.Email(Path.GetFileName(filename), "NONE", "NONE", 0, "No Match");
                    foreach (var plugin in PluginLoader.Instance().GetPlugins("IFailedMail"))
                    {
                        ((IFailedMail)plugin).Mismatch(Path.GetFileName(filename), DateTime.Now, "No matches");
                    }
                    return;
                }
                else
                {
                    logger.AuditDebug($"Email addresses list is not empty");
                }


                //open file to disk
                string tmpFileName = string.Empty;
                string tmpFileDirName = string.Empty;
                // The useOutlook attribute must be present; any letter case of "true" selects
                // Outlook, and anything else selects SMTP.
                if (mailNode.Attributes["useOutlook"].Value.ToLower().Equals("true"))
                {
                    try
                    {
                        var outlookApp = new Microsoft.Office.Interop.Outlook.Application();
                        Microsoft.Office.Interop.Outlook.MailItem item;
                        item = (Microsoft.Office.Interop.Outlook.MailItem)outlookApp.CreateItem(Microsoft.Office.Interop.Outlook.OlItemType.olMailItem);

                        // When RemoveParagraphTagsFromEmailBody is set, every tag is stripped, so
                        // <p>Hello</p> becomes Hello; the SMTP path applies the same rule.
                        item.HTMLBody = CTLocalSettings.RemoveParagraphTagsFromEmailBody ? Regex.Replace(mailNode.Attributes["body"].Value, "<[^>]*>", string.Empty) : mailNode.Attributes["body"].Value;
                        string name = Path.GetFileName(filename);
                        // Places the attachment just after the body text, and gives it the
                        // original file name as its display name instead of the temporary path.
                        int position = item.Body.Length + 1;
                        int attType = (int)Microsoft.Office.Interop.Outlook.OlAttachmentType.olByValue;
                        createTempFile(filename, fileStream, out tmpFileName, out tmpFileDirName);
                        item.Attachments.Add(tmpFileName, attType, position, name);
                        Microsoft.Office.Interop.Outlook.Recipients recipients = item.Recipients;

                        item.Subject = mailNode.Attributes["subject"].Value;
                        foreach (string recipient in emailRecipientList)
                            recipients.Add(recipient).Resolve();


                        item.Send();

                        // After the send, the file and then its directory are removed; the
                        // directory holds only that file, so a non-recursive Delete is enough.
                        recipients = null;
                        item = null;
                        outlookApp = null;
                        File.Delete(tmpFileName);
                        Directory.Delete(tmpFileDirName);

                        foreach (string recipient in emailRecipientList)
                            logger.Email(Path.GetFileName(filename), recipient, "", 1, "");

                    }
                    catch (Exception e)
                    {
                        // The recipient list cannot be empty here, because an empty list returned
                        // earlier, so index 0 exists.
                        this.ApplyFailure(e, filename, emailRecipientList[0], "");
                    }
                }
                else
                {
                    try
                    {
                        string smtp = mailNode.Attributes["smtp"].Value;
                        // A missing or non-numeric port throws here and is reported through
                        // ApplyFailure like any send error.
                        int port = int.Parse(mailNode.Attributes["port"].Value);
                        string username = mailNode.Attributes["username"].Value;
                        string from = mailNode.Attributes["from"].Value;


                        InternetAddressList toList = new InternetAddressList();

                        foreach (string recipient in emailRecipientList)
                            toList.Add(new MailboxAddress(recipient, recipient));

                        var emailBody = CTLocalSettings.RemoveParagraphTagsFromEmailBody ? Regex.Replace(mailNode.Attributes["body"].Value, "<[^>]*>", string.Empty) : mailNode.Attributes["body"].Value;
                        var message = new MimeMessage();
                        // The sender's display name is the part of the from address before the
                        // first '@', or the whole string if it has none.
                        message.From.Add(new MailboxAddress(from.Split('@')[0], from));
                        message.To.AddRange(toList);
                        message.Subject = mailNode.Attributes["subject"].Value;

                        var builder = new BodyBuilder();
                        builder.HtmlBody = emailBody;
                        createTempFile(filename, fileStream, out tmpFileName, out tmpFileDirName);
                        builder.Attachments.Add(tmpFileName);
                        message.Body = builder.ToMessageBody();
                        using (SmtpClient client = new SmtpClient())
                        {
                            // Credentials are used only when a username is set and ssl is "true".
                            // The password attribute holds Base64 of a DPAPI blob protected for
                            // the current Windows user, so it decrypts only under that account,
                            // and the plain bytes are read as ASCII. SecureSocketOptions.Auto lets
                            // MailKit choose SSL or STARTTLS from the port and server, and the
                            // IsSecure check refuses to authenticate over a connection that stayed
                            // plain.
                            if (mailNode.Attributes["username"].Value.Trim().Length > 0 &&
                                mailNode.Attributes["ssl"].Value.ToLower() == "true")
                            {
                                byte[] encodedPasswordBytes = Convert.FromBase64String(mailNode.Attributes["password"].Value);
                                byte[] decodedPasswordBytes = ProtectedData.Unprotect(encodedPasswordBytes, null,
                                       DataProtectionScope.CurrentUser);
                                string user_password = Encoding.ASCII.GetString(decodedPasswordBytes);
                                //Connect to SMTP server use port option to define port as desired
                                client.Connect(smtp, port, SecureSocketOptions.Auto);
                                if (!client.IsSecure)
                                    throw new InvalidOperationException("A secure connection to the SMTP server could not be established.");
                                //Authenticate with the stored credentials
                                client.Authenticate(username, user_password);
                            }
                            else
                            {
                                client.Connect(smtp, port, SecureSocketOptions.None);
                            }
                            //Send Message
                            client.Send(message);
                            // close the connection
                            client.Disconnect(true);
                        }
                    }
                    catch (Exception e)
                    {
                        this.ApplyFailure(e, filename, emailRecipientList[0], mailNode.Attributes["from"].Value);
                    }
                    finally
                    {
                        // Runs after success or failure and removes the temporary folder together
                        // with the file inside it; a failure here is only logged.
                        try
                        {
                            if (tmpFileDirName.Length > 0 && Directory.Exists(tmpFileDirName))
                                Directory.Delete(tmpFileDirName, true);
                        }
                        catch (Exception e)
                        {
                            logger.AuditError(e);
                        }
                    }
                }
            }
            finally
            {
                // Stops the signing window on every path past the license check, including the
                // early returns and any exception from rule matching.
                if (SigningProcess.instance != null)
                {
                    SigningProcess.instance.Stop();
                }
            }
        }

        /// <summary>
        /// Path.GetTempFileName creates an empty temp file and returns its path. Appending a random
        /// number from 0 to 9999 gives a separate path for the directory, where the bytes are
        /// written under the original file name.
        /// </summary>
        private void createTempFile(string filename, MemoryStream fileStream, out string tmpFileName, out string tmpFileDir)
        {
            Random rnd = new Random(DateTime.Now.Millisecond);
            tmpFileDir = Path.GetTempFileName() + rnd.Next(10000);
            Directory.CreateDirectory(tmpFileDir);
            tmpFileName = Path.Combine(tmpFileDir, Path.GetFileName(filename));
            File.WriteAllBytes(tmpFileName, fileStream.ToArray());
        }
    }
}
