/*
 * Test helpers for document signing: throwaway RSA certificates made through TestCertificate, an
 * in-process RFC 3161 time-stamp authority served by HttpListener, and a separate checker for OPC
 * package signatures. LocalTsa answers each request with a response from BouncyCastle's generator
 * and numbers its tokens by a counter that tests can read. VerifyOpc follows the package's origin
 * relationship to each signature part and checks its XML signature. It then recomputes every
 * manifest digest itself, applying the relationship transform to relationship parts before
 * canonicalising and hashing them.
 */
using Org.BouncyCastle.Asn1.X509;
using Org.BouncyCastle.Crypto;
using Org.BouncyCastle.Crypto.Generators;
using Org.BouncyCastle.Crypto.Operators;
using Org.BouncyCastle.Math;
using Org.BouncyCastle.Pkcs;
using Org.BouncyCastle.Security;
using Org.BouncyCastle.Tsp;
using Org.BouncyCastle.Utilities.Collections;
using Org.BouncyCastle.X509;
using System;
using System.IO;
using System.IO.Packaging;
using System.Linq;
using System.Net;
using System.Security.Cryptography;
using System.Security.Cryptography.Xml;
using System.Threading;
using System.Xml;
using X509Certificate2 = System.Security.Cryptography.X509Certificates.X509Certificate2;
using X509KeyStorageFlags = System.Security.Cryptography.X509Certificates.X509KeyStorageFlags;

namespace Security.Tests.CyraLor
{
    /// <summary>Throwaway certificates, a timestamp server on 127.0.0.1 and an OPC signature checker.</summary>
    static class DocSignHelpers
    {
        static readonly SecureRandom random = new SecureRandom();

        static AsymmetricCipherKeyPair Keys()
        {
            var kpg = new RsaKeyPairGenerator();
            kpg.Init(new KeyGenerationParameters(random, 1024));
            return kpg.GenerateKeyPair();
        }

        /// <summary>A self-signed signing certificate with its private key, made for the test.</summary>
        public static X509Certificate2 SigningCert()
        {
            var keys = Keys();
            return TestCertificate.WithKey(TestCertificate.SelfSigned(keys, "CN=Throwaway Test Signer, O=Example Test"), keys);
        }

        /// <summary>An RFC 3161 timestamp server on 127.0.0.1; dispose stops it.</summary>
        public sealed class LocalTsa : IDisposable
        {
            readonly HttpListener listener = new HttpListener();
            public string Url { get; }
            /// <summary>
            /// Counts the requests answered. It is incremented with Interlocked on the listener's
            /// callback thread and used as each token's serial number, so the first token gets 1.
            /// </summary>
            public int Requests;
            readonly TimeStampResponseGenerator responses;

            public LocalTsa()
            {
                var keys = Keys();
                var cert = TestCertificate.SelfSigned(keys, "CN=Local Test TSA", KeyPurposeID.id_kp_timeStamping);
                // Tokens are signed with SHA-256 under the policy OID given here and carry the TSA
                // certificate, so a client can find the signer.
                var tokens = new TimeStampTokenGenerator(keys.Private, cert, TspAlgorithms.Sha256, "1.2.3.4.1");
                tokens.SetCertificates(CollectionUtilities.CreateStore(new[] { cert }));
                // Requests are accepted for any digest in BouncyCastle's allowed set.
                responses = new TimeStampResponseGenerator(tokens, TspAlgorithms.Allowed);
                // A port free now (another run on this machine may hold any fixed one).
                var free = new System.Net.Sockets.TcpListener(IPAddress.Loopback, 0);
                free.Start();
                int port = ((IPEndPoint)free.LocalEndpoint).Port;
                free.Stop();
                // HttpListener prefixes must end with "/", hence the trailing slash.
                Url = "http://127.0.0.1:" + port + "/tsa/";
                listener.Prefixes.Add(Url);
                listener.Start();
                // Only one request is awaited at a time; OnRequest waits for the next one after it
                // answers.
                listener.BeginGetContext(OnRequest, null);
            }

            void OnRequest(IAsyncResult ar)
            {
                try
                {
                    // Once Dispose closes the listener, EndGetContext throws and the catch ends
                    // the loop. Any other exception while answering also stops further waiting, so
                    // later requests go unanswered.
                    var ctx = listener.EndGetContext(ar);
                    var body = new MemoryStream();
                    ctx.Request.InputStream.CopyTo(body);
                    // The request counter gives the serial number and the current UTC time the
                    // token time.
                    byte[] answer = responses.Generate(new TimeStampRequest(body.ToArray()), BigInteger.ValueOf(Interlocked.Increment(ref Requests)), DateTime.UtcNow).GetEncoded();
                    ctx.Response.ContentType = "application/timestamp-reply";
                    ctx.Response.OutputStream.Write(answer, 0, answer.Length);
                    ctx.Response.Close();
                    listener.BeginGetContext(OnRequest, null);
                }
                catch (Exception) { }
            }

            public void Dispose() { listener.Close(); }
        }

        static byte[] Read(PackagePart part)
        {
            var ms = new MemoryStream();
            using (var s = part.GetStream(FileMode.Open, FileAccess.Read)) s.CopyTo(ms);
            return ms.ToArray();
        }

        /// <summary>
        /// Checks every signature of an OPC package: the SignedXml signature, and each manifest
        /// digest recomputed from the part (relationship parts through the relationship transform).
        /// Returns the number of signatures; throws when one fails.
        /// </summary>
        public static int VerifyOpc(byte[] file)
        {
            using (var package = Package.Open(new MemoryStream(file), FileMode.Open, FileAccess.Read))
            {
                // Single throws unless the package has exactly one origin relationship.
                var origin = package.GetRelationshipsByType("http://schemas.openxmlformats.org/package/2006/relationships/digital-signature/origin").Single();
                var originPart = package.GetPart(PackUriHelper.ResolvePartUri(new Uri("/", UriKind.Relative), origin.TargetUri));
                int count = 0;
                foreach (var rel in originPart.GetRelationshipsByType("http://schemas.openxmlformats.org/package/2006/relationships/digital-signature/signature"))
                {
                    // Whitespace must be kept as loaded, or the signed bytes would differ and
                    // SignedXml's check would fail.
                    var doc = new XmlDocument { PreserveWhitespace = true };
                    doc.Load(new MemoryStream(Read(package.GetPart(PackUriHelper.ResolvePartUri(originPart.Uri, rel.TargetUri)))));
                    var signed = new SignedXml(doc);
                    signed.LoadXml(doc.DocumentElement);
                    // Without a key argument, CheckSignature uses the key found in the signature's
                    // KeyInfo.
                    if (!signed.CheckSignature())
                        throw new CryptographicException("SignedXml check failed");
                    var ns = new XmlNamespaceManager(doc.NameTable);
                    ns.AddNamespace("ds", SignedXml.XmlDsigNamespaceUrl);
                    foreach (XmlElement reference in doc.SelectNodes("//ds:Manifest/ds:Reference", ns))
                    {
                        var uri = reference.GetAttribute("URI");
                        // Each manifest URI is expected to carry a query after '?', which is cut
                        // off to name the part; a URI without '?' makes Substring throw.
                        byte[] data = Read(package.GetPart(new Uri(uri.Substring(0, uri.IndexOf('?')), UriKind.Relative)));
                        // The Ids from RelationshipReference and the types from
                        // RelationshipsGroupReference together form the filter. A non-empty list
                        // marks a relationship part that was signed through the relationship
                        // transform.
                        var ids = reference.SelectNodes(".//*[local-name()='RelationshipReference']").Cast<XmlElement>().Select(e => e.GetAttribute("SourceId")).ToList();
                        ids.AddRange(reference.SelectNodes(".//*[local-name()='RelationshipsGroupReference']").Cast<XmlElement>().Select(e => e.GetAttribute("SourceType")));
                        if (ids.Count > 0)
                        {
                            var rels = new XmlDocument();
                            rels.Load(new MemoryStream(data));
                            // Every relationship whose Id or Type is not listed is removed.
                            foreach (var r in rels.DocumentElement.ChildNodes.OfType<XmlElement>().Where(e => !ids.Contains(e.GetAttribute("Id")) && !ids.Contains(e.GetAttribute("Type"))).ToList())
                                rels.DocumentElement.RemoveChild(r);
                            // The kept relationships are ordered by Id in ordinal order and given
                            // TargetMode "Internal" where it is missing, as the OPC relationship
                            // transform requires.
                            var kept = rels.DocumentElement.ChildNodes.OfType<XmlElement>().OrderBy(e => e.GetAttribute("Id"), StringComparer.Ordinal).ToList();
                            rels.DocumentElement.RemoveAll();
                            foreach (var r in kept)
                            {
                                if (!r.HasAttribute("TargetMode")) r.SetAttribute("TargetMode", "Internal");
                                rels.DocumentElement.AppendChild(r);
                            }
                            // The canonical XML of the rebuilt relationships, not the raw part, is
                            // what gets hashed.
                            var c14n = new XmlDsigC14NTransform();
                            c14n.LoadInput(rels);
                            data = ((MemoryStream)c14n.GetOutput(typeof(Stream))).ToArray();
                        }
                        var alg = reference.SelectSingleNode("ds:DigestMethod/@Algorithm", ns).Value;
                        // An algorithm URI ending in "sha256" selects SHA-256; any other URI is
                        // taken as SHA-1.
                        var hash = alg.EndsWith("sha256") ? (HashAlgorithm)SHA256.Create() : SHA1.Create();
                        if (Convert.ToBase64String(hash.ComputeHash(data)) != reference.SelectSingleNode("ds:DigestValue", ns).InnerText)
                            throw new CryptographicException("digest of " + uri + " differs");
                    }
                    // One count per signature part checked; an origin with no signature
                    // relationships gives 0.
                    count++;
                }
                return count;
            }
        }
    }
}
