/*
 * Checks the program's start-up state in the temporary user folder that UserFolder.Init prepares.
 * It covers the seeded files, the settings read from the shipped ini and config.xml, the upgrade
 * of a local config that lacks xmlVersion, and the loading of embedded resources. Init sets the
 * folder up once per run, so every test here shares it.
 */
using System.IO;
using System.IO.Compression;
using System.Security.Cryptography.X509Certificates;
using System.Xml;
using CyraLor.classes;
using Xunit;

namespace Security.Tests.CyraLor
{
    public class StartupTests
    {
        [Fact]
        public void CheckLocalSettingsSeedsTheUserFolderAndReadsTheShippedSettings()
        {
            string folder = UserFolder.Init();

            Assert.Equal(Path.Combine(folder, "config.xml"), CTLocalSettings.GetLocalConfigPath());
            Assert.True(File.Exists(Path.Combine(folder, "nlog.config")));
            Assert.True(File.Exists(Path.Combine(folder, "images", "signature.png")));

            // CyraLor.ini beside the exe
            Assert.Equal("OFFLINE", CTLocalSettings.GetLocalSettingsLicenseType());
            Assert.Equal(PAD_TYPE.BAMBOO_MOUSE, CTLocalSettings.GetPadType());
            Assert.False(CTLocalSettings.UsePkcs11());
            Assert.Equal("signature.png", CTLocalSettings.GetDefaultImage());
            Assert.Equal("1.0", CTVersion.GetVersion());
            Assert.StartsWith("http://127.0.0.1", CTLocalSettings.LicenseUrl());

            // the user's config.xml: one "Default" profile per document type, no certificate
            XmlDocument config = SafeXML.LoadXML(CTLocalSettings.GetLocalConfigPath());
            // Each of these nine document types needs a Default profile. A missing certificate
            // element and an empty one both pass, through the ?? "".
            foreach (string type in new[] { "pdf", "pdf envelope", "detached", "word", "excel", "powerpoint", "xml", "xps", "openoffice" })
            {
                XmlNode profile = config.SelectSingleNode("//profile[@type='" + type + "'][@name='Default']");
                Assert.NotNull(profile);
                Assert.Equal("", profile.SelectSingleNode("certificate")?.InnerText ?? "");
            }
            Assert.Equal("127.0.0.1", config.SelectSingleNode("//webservice").Attributes["ip"].Value);
            Assert.False(CTLocalSettings.AllowSessionPasswords);
        }

        [Fact]
        public void LocalConfigWithoutXmlVersionIsUpgradedToTheShippedOne()
        {
            UserFolder.Init();
            // A random temporary file is upgraded instead of the user's config.xml, so the shared
            // folder stays as the other tests expect it.
            string local = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName() + ".xml");
            File.WriteAllText(local, "<root><profile type=\"pdf\" name=\"Default\" /></root>");
            // The previous run mode is restored in finally, even when VerifyConfigVersion throws,
            // so later tests keep it.
            RUN_MODE mode = CTLocalSettings.GetRunMode();
            CTLocalSettings.SetRunMode(RUN_MODE.CMD);   // an error goes to the error output, not to a message box
            try { CTVersion.VerifyConfigVersion(local); }
            finally { CTLocalSettings.SetRunMode(mode); }

            var shipped = new XmlDocument();
            shipped.Load(CTLocalSettings.GetGlobalConfigPath());
            var upgraded = new XmlDocument();
            upgraded.Load(local);
            // The ?. turns a missing xmlVersion into a failing assertion rather than a
            // NullReferenceException.
            Assert.Equal(shipped.SelectSingleNode("//xmlVersion").InnerText, upgraded.SelectSingleNode("//xmlVersion")?.InnerText);
        }

        [Fact]
        public void EmbeddedResourcesLoad()
        {
            var demo = new X509Certificate2(global::CyraLor.Resources1.VelladexTrustDemoPFX, "");
            Assert.True(demo.HasPrivateKey);
            // Lowercasing makes the subject check case-insensitive.
            Assert.DoesNotContain("velladex", demo.Subject.ToLowerInvariant());

            // The template resource is read as a zip archive, and its xl/workbook.xml must name
            // all three log sheets.
            using (var zip = new ZipArchive(new MemoryStream(global::CyraLor.Resources1.template)))
            using (var reader = new StreamReader(zip.GetEntry("xl/workbook.xml").Open()))
            {
                string workbook = reader.ReadToEnd();
                foreach (string sheet in new[] { "AuditLog", "SignLog", "EmailsLog" })
                    Assert.Contains("name=\"" + sheet + "\"", workbook);
            }
            Assert.NotNull(global::CyraLor.Resources1.button_grad);
            // The format placeholder {0} is part of the expected text.
            Assert.Equal("Recipient rules of {0}", global::CyraLor.Program.s_ResourceManager.GetString("MAIL_RULES"));
        }
    }
}
