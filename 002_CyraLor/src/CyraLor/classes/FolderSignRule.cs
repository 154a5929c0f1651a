/*
 * Represents one folder-signing rule read by name from the local XML settings, and decides what
 * happens to a temporary file when signing it fails. GetRule builds an instance from a rule
 * element's attributes, and RuleExists checks for that element first, because GetRule assumes it
 * is present. OnSignError either returns the file to the input folder and raises OnStopRule so
 * listeners can stop the rule, or, when continueOnError is set, moves it to the error folder.
 */
using NLog;
using NLog.Config;
using NLog.Targets;
using System;
using System.IO;
using System.Runtime;
using System.Security;
using System.Security.Cryptography;
using System.Security.Cryptography.X509Certificates;
using System.ServiceModel.Configuration;
using System.Threading;
using System.Windows.Forms;
using System.Xml;
using ClosedXML.Excel;
using Microsoft.Ink;
using Microsoft.Win32;
using MimeKit;
using MimeKit.Cryptography;
using MailKit.Net.Smtp;
using MailKit.Security;
using Org.BouncyCastle.Asn1;
using Org.BouncyCastle.Cms;
using Org.BouncyCastle.Asn1.Cms;
using Org.BouncyCastle.Security;
using Org.BouncyCastle.X509;
using Org.BouncyCastle.Asn1.X509;
using Org.BouncyCastle.Crypto;
using CTHooks;

namespace CyraLor.classes
{
    public class FolderSignRule
    {
        private static NLog.Logger logger = NLog.LogManager.GetLogger("FolderSignRule");

        public string inputFolder;
        public string outputFolder;
        public string type;
        public string profile;
        public string ruleName;
        public string errorFolder;
        public bool continueOnError;

        public delegate void OnStopRuleDelegate(string ruleName);
        public event OnStopRuleDelegate OnStopRule;

        /// <summary>
        /// Auto-reset and initially unsignaled: each Set releases a single waiting thread, and then
        /// the handle resets itself.
        /// </summary>
        public EventWaitHandle syncHandle { get; set; } = new EventWaitHandle(false, EventResetMode.AutoReset);
        /// <summary>
        /// With continueOnError false, the file goes back to inputFolder under its own name and the
        /// rule is stopped. With it true, the file moves to errorFolder only when that folder
        /// exists, and otherwise stays where it is. Any IO failure, such as a file already at the
        /// destination, is logged and not rethrown.
        /// </summary>
        public void OnSignError(string tmpFileName)
        {
            try
            {

                if (!continueOnError)
                {
                    if (File.Exists(tmpFileName))
                    {
                        string outFile = Path.Combine(inputFolder, Path.GetFileName(tmpFileName));
                        File.Move(tmpFileName, outFile);
                    }
                    OnStopRule?.Invoke(ruleName);
                }
                else
                {
                    if (Directory.Exists(errorFolder))
                    {
                        string outFile = Path.Combine(errorFolder, Path.GetFileName(tmpFileName));
                        File.Move(tmpFileName, outFile);
                    }
                }
            }
            catch (Exception e)
            {
                logger.AuditError(e);
            }
        }

        /// <summary>
        /// Reloads the config on every call. The node and its inputFolder, outputFolder, type and
        /// profile attributes must exist, or a NullReferenceException follows. continueOnError
        /// stays false when absent, empty or not a valid boolean, and errorFolder stays null when
        /// absent.
        /// </summary>
        public static FolderSignRule GetRule(string ruleName)
        {
            XmlDocument doc = SafeXML.LoadXML(CTLocalSettings.GetLocalConfigPath());
            FolderSignRule rule = new FolderSignRule();
            XmlNode node = doc.SelectSingleNode("//rule[@name='" + ruleName + "']");
            rule.inputFolder = node.Attributes["inputFolder"].Value;
            rule.outputFolder = node.Attributes["outputFolder"].Value;
            rule.type = node.Attributes["type"].Value;
            rule.profile = node.Attributes["profile"].Value;
            rule.continueOnError = false;
            if (node.Attributes["continueOnError"] != null && !string.IsNullOrEmpty(node.Attributes["continueOnError"].Value))
            {
                bool.TryParse(node.Attributes["continueOnError"].Value, out rule.continueOnError);
            }
            if (node.Attributes["errorFolder"] != null)
            {
                rule.errorFolder = node.Attributes["errorFolder"].Value;
            }
            
            rule.ruleName = ruleName;
            return rule;
        }

        public static bool RuleExists(string ruleName)
        {
            XmlDocument doc = SafeXML.LoadXML(CTLocalSettings.GetLocalConfigPath());
            XmlNode node = doc.SelectSingleNode("//rule[@name='" + ruleName + "']");
            if (node == null)
                return false;
            else
                return true;
        }
    }
}
