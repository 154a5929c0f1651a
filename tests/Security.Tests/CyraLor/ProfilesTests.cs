/*
 * Tests how profiles are stored in the local config.xml and how a store certificate is used
 * through CardActions. The constructor keeps the file's text and replaces the file with a single
 * xps profile named Other, and Dispose writes the kept text back, so every test starts from that
 * one profile. The tests save and reload the string fields of every profile type, query names and
 * existence, and drive the XPS editor's private save handler through reflection. One test puts a
 * generated certificate and its key into Mono's user store, checks lookup and a PKCS#7 signature
 * through CapiCardActions, and removes both in finally.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Security.Cryptography;
using System.Security.Cryptography.X509Certificates;
using System.Text;
using System.Windows.Forms;
using System.Xml;
using CyraLor;
using CyraLor.classes;
using Org.BouncyCastle.Cms;
using Org.BouncyCastle.Crypto;
using Org.BouncyCastle.Crypto.Parameters;
using Org.BouncyCastle.Security;
using Xunit;

namespace Security.Tests.CyraLor
{
    // Profiles live in the local config.xml (of the tests' user folder; its shipped content is put
    // back after each test) and certificates in the user's store.
    public class ProfilesTests : IDisposable
    {
        /// <summary>
        /// The type names passed to GetProfile; the round-trip test saves and reloads one profile
        /// of each.
        /// </summary>
        static readonly string[] Types = { "pdf", "pdf envelope", "word", "excel", "powerpoint", "xml", "xps", "openoffice", "detached" };

        readonly string m_shipped;

        public ProfilesTests()
        {
            UserFolder.Init();
            string path = CTLocalSettings.GetLocalConfigPath();
            m_shipped = File.ReadAllText(path);
            var doc = new XmlDocument();
            // The only starting profile is an xps named Other, which is why the xps node count
            // below is 2 and the xps name lists start with Other.
            doc.LoadXml("<root><profile type=\"xps\" name=\"Other\"><certificate>x</certificate></profile></root>");
            SafeXML.SaveXML(doc, path);
        }

        public void Dispose()
        {
            var doc = new XmlDocument();
            doc.LoadXml(m_shipped);
            SafeXML.SaveXML(doc, CTLocalSettings.GetLocalConfigPath());
        }

        [Fact]
        public void EveryTypeSavesAndLoadsItsFields_SavingAgainReplacesTheNode()
        {
            foreach (string type in Types)
            {
                ProfileXML cached = null;
                // Two rounds per type: the second save under the same name must replace the first
                // node, not add a new one.
                foreach (string round in new[] { "1", "2" })
                {
                    ProfileXML profile = ProfileXML.GetProfile("New", type);
                    // Each writable string field, constants excluded, gets its name plus the
                    // round; for example, a field named certificate holds certificate2 in round 2,
                    // so a loaded value shows which field and which save it came from.
                    foreach (FieldInfo f in profile.GetType().GetFields().Where(f => f.FieldType == typeof(string) && !f.IsLiteral))
                        f.SetValue(profile, f.Name + round);
                    // The name contains < and &, which must be escaped in the XML and come back
                    // intact when read.
                    profile.name = "P<&" + type;
                    profile.Save();

                    // The node count for this type must be 1 after every save, or 2 for xps
                    // because Other is also there.
                    XmlNodeList nodes = SafeXML.LoadXML(CTLocalSettings.GetLocalConfigPath()).SelectNodes("//profile[@type='" + type + "']");
                    Assert.Equal(type == "xps" ? 2 : 1, nodes.Count);
                    XmlNode node = nodes.Cast<XmlNode>().Single(n => n.Attributes["name"].Value == profile.name);
                    ProfileXML loaded = ProfileXML.GetProfile(profile.name, type);
                    // Each load must return a new object, so a profile cached in round 1 cannot
                    // hide the values saved in round 2.
                    Assert.NotSame(cached, loaded);
                    cached = loaded;
                    Assert.NotEmpty(node.ChildNodes);
                    // Each child element must hold its field's value from this round; the NotEmpty
                    // check above keeps this loop from passing with nothing to check.
                    foreach (XmlNode child in node.ChildNodes)
                        Assert.Equal(child.Name + round, loaded.GetType().GetField(child.Name).GetValue(loaded));
                }
            }
        }

        [Fact]
        public void ProfileNamesAndExistenceFollowTheConfig()
        {
            var xml = new XMLProfileXML { name = "Mine", sigLevel = "XMLDsig" };
            xml.Save();
            // Names are kept per type: xml has only Mine, xps still has only Other, and word has
            // none.
            Assert.Equal(new[] { "Mine" }, ProfileXML.GetProfileNames("xml"));
            Assert.Equal(new[] { "Other" }, XpsProfileXML.GetProfileNames());
            Assert.Empty(ProfileXML.GetProfileNames("word"));
            Assert.True(ProfileXML.DoesProfileExist("Mine"));
            Assert.True(ProfileXML.DoesProfileExist("Other"));
            // DoesProfileExist looks across all types but matches the name's case, so "mine" is
            // not found.
            Assert.False(ProfileXML.DoesProfileExist("mine"));
            // GetProfile matches on name and type together, and Mine exists only as xml.
            Assert.Null(ProfileXML.GetProfile("Mine", "xps"));
        }

        [Fact]
        public void XpsEditorSavesANewProfileWithTheRestrictionLeftAsItIs()
        {
            // The editor's Save refreshes the profiles window, so one is open (its constructor sets m_instance).
            using (new ManageProfiles())
            using (var editor = new XpsProfileControl())
            {
                // "New" starts a blank profile; the name is then set in the private text box, and
                // the private click handler is invoked directly, as a button press would do.
                editor.SetProfile("New");
                const BindingFlags flags = BindingFlags.NonPublic | BindingFlags.Instance;
                ((TextBox)typeof(XpsProfileControl).GetField("profileTextBox", flags).GetValue(editor)).Text = "Fresh";
                typeof(XpsProfileControl).GetMethod("SaveButton_Click", flags).Invoke(editor, new object[] { null, EventArgs.Empty });
                // A restriction left untouched must be saved as None.
                Assert.Equal("None", XpsProfileXML.GetXpsProfile("Fresh").restriction);
            }
        }

        [Fact]
        public void XpsEditorSavesAndReopensAProfileNamedWithAnApostrophe()
        {
            using (new ManageProfiles())
            using (var editor = new XpsProfileControl())
            {
                const BindingFlags flags = BindingFlags.NonPublic | BindingFlags.Instance;
                editor.SetProfile("New");
                ((TextBox)typeof(XpsProfileControl).GetField("profileTextBox", flags).GetValue(editor)).Text = "John's";
                typeof(XpsProfileControl).GetMethod("SaveButton_Click", flags).Invoke(editor, new object[] { null, EventArgs.Empty });
                // The saved profile is reopened and saved again; this must not add a second entry,
                // so the names stay Other followed by the new one.
                editor.SetProfile("John's");
                typeof(XpsProfileControl).GetMethod("SaveButton_Click", flags).Invoke(editor, new object[] { null, EventArgs.Empty });
                Assert.Equal(new[] { "Other", "John's" }, XpsProfileXML.GetProfileNames());
            }
        }


        [Fact]
        public void CardActionsFindsTheStoreCertificateAndItsPkcs7SignatureVerifies()
        {
            // Returns a BouncyCastle certificate together with its key pair, which is used both to
            // fill the store and to verify signatures.
            var cert = TestCertificate.Create("Profiles Test Signer", out AsymmetricCipherKeyPair pair);

            // Into the user's store as Mono keeps it (what certmgr -add does): the certificate, and its
            // key in the key container named by the hex hash of the certificate's signed part.
            string container = string.Concat(DigestUtilities.CalculateDigest("SHA256", cert.GetTbsCertificate()).Select(b => b.ToString("X2")));
            // PersistKeyInCsp true keeps the imported key in the named container after the
            // provider is disposed.
            using (var key = new RSACryptoServiceProvider(new CspParameters { KeyContainerName = container }))
            {
                key.ImportParameters(DotNetUtilities.ToRSAParameters((RsaPrivateCrtKeyParameters)pair.Private));
                key.PersistKeyInCsp = true;
            }
            var store = new X509Store(StoreName.My, StoreLocation.CurrentUser);
            store.Open(OpenFlags.ReadWrite);
            store.Add(new X509Certificate2(cert.GetEncoded()));
            store.Close();
            // Mono keeps the certificates it has read in memory; drop them so the store is read again
            // with the key, as a new process reads it.
            Type manager = AppDomain.CurrentDomain.GetAssemblies().First(a => a.GetName().Name == "Mono.Security").GetType("Mono.Security.X509.X509StoreManager");
            object stores = manager.GetProperty("CurrentUser").GetValue(null);
            object personal = stores.GetType().GetProperty("Personal").GetValue(stores);
            // Clears Mono's cached Personal store.
            personal.GetType().GetMethod("Clear").Invoke(personal, null);

            try
            {
                string thumbprint = new X509Certificate2(cert.GetEncoded()).Thumbprint;
                CardActions actions = CardActions.Instance();
                // Without the PKCS#11 setting, Instance() must return CapiCardActions.
                Assert.IsType<CapiCardActions>(actions);
                CertContainer listed = actions.GetCertificates().Single(c => c.Thumbprint == thumbprint);
                Assert.False(string.IsNullOrEmpty(listed.m_cryptographicProviderName));
                // IsDeviceConencted is true for a profile that names the stored thumbprint and
                // false for one that names 00.
                Assert.True(actions.IsDeviceConencted(new DetachedProfileXML { certificate = thumbprint }));
                Assert.False(actions.IsDeviceConencted(new DetachedProfileXML { certificate = "00" }));
                Assert.Equal(cert.SubjectDN.ToString(), actions.GetCertificateDN(thumbprint));

                byte[] content = Encoding.UTF8.GetBytes("content to sign");
                SHA256 sha = SHA256.Create();
                // SignPkcs7 receives the SHA-256 hash of the content, not the content itself, and
                // the signature is later verified with the content supplied separately.
                byte[] p7 = actions.SignPkcs7(actions.GetCertificate(thumbprint), sha.ComputeHash(content), null, sha, false, null);
                bool Verifies(byte[] data)
                {
                    // The content is passed in alongside the signed data, so verification
                    // recomputes its digest; a CmsException also counts as a failed check.
                    SignerInformation signer = new CmsSignedData(new CmsProcessableByteArray(data), p7).GetSignerInfos().GetSigners().Cast<SignerInformation>().Single();
                    try { return signer.Verify(cert); } catch (CmsException) { return false; }
                }
                Assert.True(Verifies(content));
                Assert.False(Verifies(Encoding.UTF8.GetBytes("other")));
            }
            finally
            {
                // The certificate and its key leave the user's store again.
                store.Open(OpenFlags.ReadWrite);
                store.Remove(new X509Certificate2(cert.GetEncoded()));
                store.Close();
                // Reopening the same container with PersistKeyInCsp false deletes the key when the
                // provider is disposed.
                using (var key = new RSACryptoServiceProvider(new CspParameters { KeyContainerName = container }))
                    key.PersistKeyInCsp = false;
            }
        }
    }
}
