using System;
using System.IO;
using System.Linq;
using System.Security.Cryptography;
using System.Security.Cryptography.X509Certificates;
using System.Security.Cryptography.Xml;
using System.ServiceModel;
using System.Text;
using System.Xml;
using CyraLor;
using CyraLor.classes;
using Org.BouncyCastle.X509;
using Xunit;

namespace Security.Tests.CyraLor
{
    // The WCF sign service as the program opens it from config.xml, called by a net.tcp client on
    // 127.0.0.1 (the port set in config.xml). The Default profiles use the demo certificate, which the trial may not sign with.
    public class WebServiceTests : IDisposable
    {
        static readonly string Folder = UserFolder.Init();
        readonly string m_config = File.ReadAllText(CTLocalSettings.GetLocalConfigPath());

        public void Dispose()
        {
            WebService.StopWCFHosting();
            var demo = new X509Certificate2(global::CyraLor.Resources1.VelladexTrustDemoPFX, "");
            foreach (StoreName name in new[] { StoreName.My, StoreName.Root })
                using (var store = new X509Store(name, StoreLocation.CurrentUser))
                {
                    store.Open(OpenFlags.ReadWrite);
                    store.Remove(demo);
                }
            var doc = new XmlDocument();
            doc.LoadXml(m_config);
            SafeXML.SaveXML(doc, CTLocalSettings.GetLocalConfigPath());
            ProfileXML.ClearCache();
        }

        [Fact]
        public void ServiceListsProfilesRefusesTheTrialAndVerifiesSignatures()
        {
            LicenceTests.Licence();
            // Into the user's stores as Mono keeps them (what certmgr -add does): the key under the hex
            // SHA-256 of the certificate's signed part, then the certificate; Mono's cached copy of the
            // store is dropped so it is read again with the key.
            var demo = new X509Certificate2(global::CyraLor.Resources1.VelladexTrustDemoPFX, "", X509KeyStorageFlags.Exportable);
            var monoSecurity = AppDomain.CurrentDomain.GetAssemblies().First(a => a.GetName().Name == "Mono.Security");
            string container = string.Concat(SHA256.Create().ComputeHash(new X509CertificateParser().ReadCertificate(demo.RawData).GetTbsCertificate()).Select(b => b.ToString("X2")));
            var pair = Activator.CreateInstance(monoSecurity.GetType("Mono.Security.Cryptography.KeyPairPersistence"), new CspParameters { KeyContainerName = container }, ((RSA)demo.PrivateKey).ToXmlString(true));
            pair.GetType().GetMethod("Save").Invoke(pair, null);
            foreach (StoreName name in new[] { StoreName.My, StoreName.Root })
                using (var store = new X509Store(name, StoreLocation.CurrentUser))
                {
                    store.Open(OpenFlags.ReadWrite);
                    store.Add(new X509Certificate2(demo.RawData));
                }
            object stores = monoSecurity.GetType("Mono.Security.X509.X509StoreManager").GetProperty("CurrentUser").GetValue(null);
            object personal = stores.GetType().GetProperty("Personal").GetValue(stores);
            personal.GetType().GetMethod("Clear").Invoke(personal, null);
            XmlDocument config = SafeXML.LoadXML(CTLocalSettings.GetLocalConfigPath());
            config.SelectSingleNode("//webservice").Attributes["isEnabled"].Value = "1";
            // A free port instead of the shipped 8001, which another run on this machine may hold.
            var free = new System.Net.Sockets.TcpListener(System.Net.IPAddress.Loopback, 0);
            free.Start();
            string port = ((System.Net.IPEndPoint)free.LocalEndpoint).Port.ToString();
            free.Stop();
            config.SelectSingleNode("//webservice").Attributes["port"].Value = port;
            SafeXML.SaveXML(config, CTLocalSettings.GetLocalConfigPath());
            PDFProfileXML pdf = PDFProfileXML.GetPDFProfile("Default");
            pdf.certificate = demo.Thumbprint;
            pdf.Save();
            DetachedProfileXML detached = DetachedProfileXML.GetDetachedProfile("Default");
            detached.certificate = demo.Thumbprint;
            detached.Save();

            // As after the program's start: the first call opens the start-up status window on a UI
            // thread of its own, and Mono's X11 driver crashes when it paints while the next test opens a window.
            typeof(WebService).GetField("m_isFirstRun", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Static).SetValue(null, false);
            WebService.InitializeWCFHosting();
            var binding = new NetTcpBinding(SecurityMode.None) { MaxReceivedMessageSize = int.MaxValue };
            var factory = new ChannelFactory<WebService.ISignService>(binding, "net.tcp://127.0.0.1:" + port + "/SignService");
            WebService.ISignService service = factory.CreateChannel();
            try
            {
                Assert.Contains(service.GetProfilesList("pdf"), p => p.ProfileName == "Default" && p.IsConnected);
                Assert.Equal(ErrorNumbers.LicenseExpiredOrDeactivated, service.SignPDF(Encoding.ASCII.GetBytes("%PDF-1.4"), "Default", "", "a.pdf").ResCode);
                Assert.Equal(ErrorNumbers.LicenseExpiredOrDeactivated, service.SignPlain(Encoding.ASCII.GetBytes("text"), "Default", "", "a.txt").ResCode);

                var xml = new XmlDocument();
                xml.LoadXml("<doc><amount>100</amount></doc>");
                var signed = new SignedXml(xml) { SigningKey = demo.PrivateKey };
                var reference = new Reference("");
                reference.AddTransform(new XmlDsigEnvelopedSignatureTransform());
                signed.AddReference(reference);
                signed.KeyInfo.AddClause(new KeyInfoX509Data(demo));
                signed.ComputeSignature();
                xml.DocumentElement.AppendChild(xml.ImportNode(signed.GetXml(), true));
                Assert.True(service.VerifyPlain(Encoding.UTF8.GetBytes(xml.OuterXml), "Default", "a.xml"));
                Assert.False(service.VerifyPlain(Encoding.UTF8.GetBytes(xml.OuterXml.Replace("100", "900")), "Default", "a.xml"));

                // The stamp image set through the service is stored where the PDF slot reads images from.
                var png = new MemoryStream();
                global::CyraLor.Resources1.signatureEU.Save(png, System.Drawing.Imaging.ImageFormat.Png);
                var details = new WebService.ProfileDetails { base64EncodedImage = Convert.ToBase64String(png.ToArray()), left = 10, top = 20, width = 100, height = 50, page = 1 };
                Assert.Equal(ErrorNumbers.Success, service.SetProfileData("pdf", "Default", details).ResCode);
                string image = PDFProfileXML.GetPDFProfile("Default").image;
                Assert.True(File.Exists(Path.Combine(CTLocalSettings.GetConfigDir(), "images", Path.GetFileName(image))));
            }
            finally
            {
                factory.Abort();
            }
        }
    }
}
