using Org.BouncyCastle.Tsp;
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Packaging;
using System.Linq;
using System.Net;
using System.Security;
using System.Security.Cryptography;
using System.Security.Cryptography.X509Certificates;
using System.Security.Cryptography.Xml;
using System.Text;
using System.Xml;

namespace DocSign
{
    /// <summary>
    /// Open Packaging Conventions signatures (signature origin part, XML-DSig over the parts and the
    /// relationships, certificate embedded), enveloped XML signatures, and the XAdES properties of both.
    /// </summary>
    internal static class OpcSignature
    {
        private const string DsigNs = SignedXml.XmlDsigNamespaceUrl;
        private const string XadesNs = "http://uri.etsi.org/01903/v1.3.2#";
        private const string MdssiNs = "http://schemas.openxmlformats.org/package/2006/digital-signature";
        private const string RelsNs = "http://schemas.openxmlformats.org/package/2006/relationships";
        private const string OriginRelType = "http://schemas.openxmlformats.org/package/2006/relationships/digital-signature/origin";
        private const string SignatureRelType = "http://schemas.openxmlformats.org/package/2006/relationships/digital-signature/signature";
        private const string OriginContentType = "application/vnd.openxmlformats-package.digital-signature-origin";
        private const string SignatureContentType = "application/vnd.openxmlformats-package.digital-signature-xmlsignature+xml";
        private const string RelsContentType = "application/vnd.openxmlformats-package.relationships+xml";
        private const string CoreContentType = "application/vnd.openxmlformats-package.core-properties+xml";
        private const string AnnotationsContentType = "application/vnd.ms-package.annotations+xml";
        private const string RelationshipTransformUrl = "http://schemas.openxmlformats.org/package/2006/RelationshipTransform";
        private const string SignedPropertiesType = "http://uri.etsi.org/01903#SignedProperties";
        private const string PackageSignatureId = "idPackageSignature";

        /// <summary>Finds references to elements of the signature's own objects, which are not in the signed document.</summary>
        private class ObjectsSignedXml : SignedXml
        {
            private readonly XmlDocument objects;
            public ObjectsSignedXml(XmlDocument document, XmlDocument objects) : base(document) { this.objects = objects; }
            public override XmlElement GetIdElement(XmlDocument document, string idValue)
            {
                return base.GetIdElement(document, idValue) ?? base.GetIdElement(objects, idValue);
            }
        }

        public static SignatureState Sign(Stream stream, X509Certificate2 cert, SIGLEVEL level, string sigMethodUri, string tsaUrl, string officeComments,
            bool office, XpsRestrictions restrictions, string[] intentLocation, bool resignedLater, bool replace)
        {
            stream.Seek(0, SeekOrigin.Begin);
            Package package = Package.Open(stream, FileMode.Open, FileAccess.ReadWrite);

            // The signature origin part and a new signature part related from it.
            Uri root = new Uri("/", UriKind.Relative);
            PackageRelationship originRel = package.GetRelationshipsByType(OriginRelType).FirstOrDefault();
            PackagePart origin;
            if (originRel == null)
            {
                origin = package.CreatePart(new Uri("/_xmlsignatures/origin.sigs", UriKind.Relative), OriginContentType);
                package.CreateRelationship(new Uri("_xmlsignatures/origin.sigs", UriKind.Relative), TargetMode.Internal, OriginRelType);
            }
            else
            {
                origin = package.GetPart(PackUriHelper.ResolvePartUri(root, originRel.TargetUri));
            }
            if (replace)
            {
                foreach (PackageRelationship rel in origin.GetRelationshipsByType(SignatureRelType).ToList())
                {
                    Uri old = PackUriHelper.ResolvePartUri(origin.Uri, rel.TargetUri);
                    if (package.PartExists(old))
                        package.DeletePart(old);
                    origin.DeleteRelationship(rel.Id);
                }
            }
            int n = 1;
            Uri sigUri;
            while (package.PartExists(sigUri = new Uri("/_xmlsignatures/sig" + n + ".xml", UriKind.Relative)))
                n++;
            // Readers of the relationship transform differ on whitespace between the elements of a
            // relationship part; touching the relationships makes the package write each part again without it.
            Uri placeholder = new Uri("/_xmlsignatures", UriKind.Relative);
            package.DeleteRelationship(package.CreateRelationship(placeholder, TargetMode.Internal, SignatureRelType).Id);
            foreach (PackagePart part in package.GetParts().Where(p => p.ContentType != RelsContentType && p.GetRelationships().Any()).ToList())
                part.DeleteRelationship(part.CreateRelationship(placeholder, TargetMode.Internal, SignatureRelType).Id);
            PackagePart sigPart = package.CreatePart(sigUri, SignatureContentType);
            // Targets relative to the source, as readers that follow the relationships by name expect.
            origin.CreateRelationship(new Uri("sig" + n + ".xml", UriKind.Relative), TargetMode.Internal, SignatureRelType);
            // Writes the relationship parts, whose bytes are signed below.
            package.Flush();

            string digestUri = DigestUri(sigMethodUri);
            Func<PackagePart, bool> isSigned = p => p.ContentType != OriginContentType && p.ContentType != SignatureContentType && p.ContentType != RelsContentType
                && (p.ContentType != CoreContentType || (restrictions & XpsRestrictions.CoreMetadata) != 0)
                && (p.ContentType != AnnotationsContentType || (restrictions & XpsRestrictions.Annotations) != 0);
            List<PackagePart> parts = package.GetParts().ToList();

            StringBuilder manifest = new StringBuilder("<Manifest>");
            foreach (PackagePart part in parts.Where(isSigned))
                AppendReference(manifest, part.Uri.OriginalString + "?ContentType=" + part.ContentType, string.Empty, digestUri, Digest(digestUri, ReadPart(part)));

            // Relationships of the package and of the signed parts, through the relationship transform.
            List<Tuple<Uri, Uri, IEnumerable<PackageRelationship>>> sources = new List<Tuple<Uri, Uri, IEnumerable<PackageRelationship>>>();
            sources.Add(Tuple.Create(root, new Uri("/_rels/.rels", UriKind.Relative), (IEnumerable<PackageRelationship>)package.GetRelationships()));
            foreach (PackagePart part in parts.Where(p => isSigned(p) || (p == origin && (restrictions & XpsRestrictions.SignatureOrigin) != 0)))
                sources.Add(Tuple.Create(part.Uri, PackUriHelper.GetRelationshipPartUri(part.Uri), (IEnumerable<PackageRelationship>)part.GetRelationships()));
            foreach (var source in sources)
            {
                List<string> ids = source.Item3.Where(r => source.Item1 == origin.Uri || r.TargetMode == TargetMode.External || TargetIsSigned(package, source.Item1, r, isSigned))
                    .Select(r => r.Id).ToList();
                if (ids.Count == 0 || !package.PartExists(source.Item2))
                    continue;
                string transforms = "<Transforms><Transform Algorithm=\"" + RelationshipTransformUrl + "\">"
                    // The origin's relationships are signed by type, so that one more signature breaks this one.
                    + (source.Item1 == origin.Uri ? "<mdssi:RelationshipsGroupReference xmlns:mdssi=\"" + MdssiNs + "\" SourceType=\"" + SignatureRelType + "\" />"
                        : string.Concat(ids.Select(id => "<mdssi:RelationshipReference xmlns:mdssi=\"" + MdssiNs + "\" SourceId=\"" + SecurityElement.Escape(id) + "\" />")))
                    + "</Transform><Transform Algorithm=\"" + SignedXml.XmlDsigC14NTransformUrl + "\" /></Transforms>";
                byte[] transformed = RelationshipTransform(ReadPart(package.GetPart(source.Item2)), ids);
                AppendReference(manifest, source.Item2.OriginalString + "?ContentType=" + RelsContentType, transforms, digestUri, Digest(digestUri, transformed));
            }
            manifest.Append("</Manifest>");

            string properties = "<SignatureProperties><SignatureProperty Id=\"idSignatureTime\" Target=\"#" + PackageSignatureId + "\">"
                + "<mdssi:SignatureTime xmlns:mdssi=\"" + MdssiNs + "\"><mdssi:Format>YYYY-MM-DDThh:mm:ssTZD</mdssi:Format><mdssi:Value>"
                + DateTime.UtcNow.ToString("yyyy-MM-ddTHH:mm:ssZ") + "</mdssi:Value></mdssi:SignatureTime></SignatureProperty>";
            if (intentLocation != null)
            {
                properties += "<SignatureProperty Id=\"idSignatureDefinition\" Target=\"#" + PackageSignatureId + "\">"
                    + "<Intent xmlns=\"http://schemas.microsoft.com/xps/2005/06/signature-definitions\">" + SecurityElement.Escape(intentLocation[0] ?? string.Empty) + "</Intent>"
                    + "<SigningLocation xmlns=\"http://schemas.microsoft.com/xps/2005/06/signature-definitions\">" + SecurityElement.Escape(intentLocation[1] ?? string.Empty) + "</SigningLocation>"
                    + "</SignatureProperty>";
            }
            properties += "</SignatureProperties>";

            string objects = "<Object Id=\"idPackageObject\">" + manifest + properties + "</Object>";
            if (office)
            {
                objects += "<Object Id=\"idOfficeObject\"><SignatureProperties><SignatureProperty Id=\"idOfficeV1Details\" Target=\"#" + PackageSignatureId + "\">"
                    + "<SignatureInfoV1 xmlns=\"http://schemas.microsoft.com/office/2006/digsig\"><SetupID /><SignatureText /><SignatureImage />"
                    + "<SignatureComments>" + SecurityElement.Escape(officeComments ?? string.Empty) + "</SignatureComments><SignatureType>1</SignatureType>"
                    + "</SignatureInfoV1></SignatureProperty></SignatureProperties></Object>";
            }

            int rank = Rank(level, tsaUrl);
            if (rank >= (int)SIGLEVEL.XAdES_BES)
                objects += "<Object>" + SignedProperties(PackageSignatureId, cert, rank, digestUri) + "</Object>";

            XmlDocument skeleton = Skeleton(PackageSignatureId, objects);
            ObjectsSignedXml signedXml = new ObjectsSignedXml(skeleton, skeleton);
            signedXml.SignedInfo.CanonicalizationMethod = SignedXml.XmlDsigC14NTransformUrl;
            AddReference(signedXml, "#idPackageObject", "http://www.w3.org/2000/09/xmldsig#Object", digestUri, new XmlDsigC14NTransform());
            if (office)
                AddReference(signedXml, "#idOfficeObject", "http://www.w3.org/2000/09/xmldsig#Object", digestUri, new XmlDsigC14NTransform());
            if (rank >= (int)SIGLEVEL.XAdES_BES)
                AddReference(signedXml, "#idSignedProperties", SignedPropertiesType, digestUri, new XmlDsigC14NTransform());

            XmlDocument signature = Compute(signedXml, skeleton, PackageSignatureId, cert, sigMethodUri, resignedLater);
            AddUnsignedProperties(signature, cert, rank, tsaUrl, digestUri);

            byte[] bytes = new UTF8Encoding(false).GetBytes("<?xml version=\"1.0\" encoding=\"UTF-8\"?>" + signature.OuterXml);
            using (Stream s = sigPart.GetStream(FileMode.Create, FileAccess.Write))
            {
                s.Write(bytes, 0, bytes.Length);
            }

            return new SignatureState { WorkingPackage = package, SignatureUri = sigUri };
        }

        /// <summary>An enveloped signature of the whole document (the signature becomes a child of the document element).</summary>
        public static XmlElement SignEnveloped(XmlDocument doc, X509Certificate2 cert, SIGLEVEL level, string sigMethodUri, string tsaUrl)
        {
            string sigId = "xmldsig-" + Guid.NewGuid().ToString("N");
            string digestUri = DigestUri(sigMethodUri);
            int rank = Rank(level, tsaUrl);
            string objects = rank >= (int)SIGLEVEL.XAdES_BES ? "<Object>" + SignedProperties(sigId, cert, rank, digestUri) + "</Object>" : string.Empty;

            XmlDocument skeleton = Skeleton(sigId, objects);
            ObjectsSignedXml signedXml = new ObjectsSignedXml(doc, skeleton);
            // Exclusive canonicalization keeps the signature valid whatever namespaces the document element declares.
            signedXml.SignedInfo.CanonicalizationMethod = SignedXml.XmlDsigExcC14NTransformUrl;
            AddReference(signedXml, string.Empty, null, digestUri, new XmlDsigEnvelopedSignatureTransform());
            if (rank >= (int)SIGLEVEL.XAdES_BES)
                AddReference(signedXml, "#idSignedProperties", SignedPropertiesType, digestUri, new XmlDsigExcC14NTransform());

            XmlDocument signature = Compute(signedXml, skeleton, sigId, cert, sigMethodUri, true);
            AddUnsignedProperties(signature, cert, rank, tsaUrl, digestUri);
            return signature.DocumentElement;
        }

        private static XmlDocument Skeleton(string sigId, string objects)
        {
            XmlDocument skeleton = new XmlDocument { PreserveWhitespace = true };
            skeleton.LoadXml("<Signature xmlns=\"" + DsigNs + "\" Id=\"" + sigId + "\">" + objects + "</Signature>");
            return skeleton;
        }

        private static XmlDocument Compute(SignedXml signedXml, XmlDocument skeleton, string sigId, X509Certificate2 cert, string sigMethodUri, bool resignedLater)
        {
            // A key the framework cannot reach (a card) gives no private key here; the callers that
            // make the signature value again through the card then get a placeholder value first.
            signedXml.SigningKey = cert.HasPrivateKey || !resignedLater ? cert.GetRSAPrivateKey() : RSA.Create();
            signedXml.SignedInfo.SignatureMethod = sigMethodUri;
            signedXml.Signature.Id = sigId;
            KeyInfo keyInfo = new KeyInfo();
            keyInfo.AddClause(new KeyInfoX509Data(cert));
            signedXml.KeyInfo = keyInfo;
            signedXml.ComputeSignature();

            XmlDocument result = new XmlDocument { PreserveWhitespace = true };
            result.AppendChild(result.ImportNode(signedXml.GetXml(), true));
            foreach (XmlNode obj in skeleton.DocumentElement.ChildNodes)
                result.DocumentElement.AppendChild(result.ImportNode(obj, true));
            return result;
        }

        private static void AddReference(SignedXml signedXml, string uri, string type, string digestUri, Transform transform)
        {
            Reference reference = new Reference(uri) { DigestMethod = digestUri };
            if (type != null)
                reference.Type = type;
            reference.AddTransform(transform);
            signedXml.AddReference(reference);
        }

        private static void AppendReference(StringBuilder manifest, string uri, string transforms, string digestUri, byte[] digest)
        {
            manifest.Append("<Reference URI=\"" + SecurityElement.Escape(uri) + "\">" + transforms + "<DigestMethod Algorithm=\"" + digestUri + "\" /><DigestValue>"
                + Convert.ToBase64String(digest) + "</DigestValue></Reference>");
        }

        private static bool TargetIsSigned(Package package, Uri source, PackageRelationship rel, Func<PackagePart, bool> isSigned)
        {
            Uri target = PackUriHelper.ResolvePartUri(source, rel.TargetUri);
            return !package.PartExists(target) || isSigned(package.GetPart(target));
        }

        private static byte[] ReadPart(PackagePart part)
        {
            using (Stream s = part.GetStream(FileMode.Open, FileAccess.Read))
            using (MemoryStream ms = new MemoryStream())
            {
                s.CopyTo(ms);
                return ms.ToArray();
            }
        }

        /// <summary>
        /// The relationship transform of OPC: only the chosen relationships, sorted by Id, TargetMode
        /// made explicit, then canonical XML.
        /// </summary>
        private static byte[] RelationshipTransform(byte[] rels, ICollection<string> ids)
        {
            XmlDocument source = new XmlDocument();
            source.Load(new MemoryStream(rels));
            XmlDocument result = new XmlDocument();
            XmlElement root = result.CreateElement("Relationships", RelsNs);
            result.AppendChild(root);
            foreach (XmlElement rel in source.DocumentElement.ChildNodes.OfType<XmlElement>()
                .Where(e => e.LocalName == "Relationship" && ids.Contains(e.GetAttribute("Id"))).OrderBy(e => e.GetAttribute("Id"), StringComparer.Ordinal))
            {
                XmlElement copy = result.CreateElement("Relationship", RelsNs);
                copy.SetAttribute("Id", rel.GetAttribute("Id"));
                copy.SetAttribute("Target", rel.GetAttribute("Target"));
                copy.SetAttribute("TargetMode", rel.HasAttribute("TargetMode") ? rel.GetAttribute("TargetMode") : "Internal");
                copy.SetAttribute("Type", rel.GetAttribute("Type"));
                root.AppendChild(copy);
            }
            return Canonical(result, new XmlDsigC14NTransform());
        }

        private static byte[] Canonical(XmlDocument doc, Transform c14n)
        {
            c14n.LoadInput(doc);
            return ((MemoryStream)c14n.GetOutput(typeof(Stream))).ToArray();
        }

        /// <summary>
        /// Exclusive canonical form of an element: the same in the signature as built and in the signed
        /// document, whatever namespaces the document declares above it.
        /// </summary>
        private static byte[] Canonical(XmlElement element)
        {
            XmlDocument doc = new XmlDocument { PreserveWhitespace = true };
            doc.LoadXml(element.OuterXml);
            return Canonical(doc, new XmlDsigExcC14NTransform());
        }

        private static string DigestUri(string sigMethodUri)
        {
            return sigMethodUri != null && sigMethodUri.EndsWith("sha256") ? SignedXml.XmlDsigSHA256Url : SignedXml.XmlDsigSHA1Url;
        }

        private static byte[] Digest(string digestUri, byte[] data)
        {
            using (HashAlgorithm hash = digestUri == SignedXml.XmlDsigSHA256Url ? SHA256.Create() : SHA1.Create())
                return hash.ComputeHash(data);
        }

        /// <summary>The level that is made: a timestamp server makes at least XAdES-T.</summary>
        private static int Rank(SIGLEVEL level, string tsaUrl)
        {
            int rank = (int)level;
            if (!string.IsNullOrEmpty(tsaUrl) && rank < (int)SIGLEVEL.XAdES_T)
                rank = (int)SIGLEVEL.XAdES_T;
            return rank;
        }

        private static string CertId(X509Certificate2 cert, string digestUri)
        {
            string serial = new Org.BouncyCastle.Math.BigInteger(1, Enumerable.Reverse(cert.GetSerialNumber()).ToArray()).ToString();
            return "<xd:Cert><xd:CertDigest><DigestMethod Algorithm=\"" + digestUri + "\" /><DigestValue>" + Convert.ToBase64String(Digest(digestUri, cert.RawData))
                + "</DigestValue></xd:CertDigest><xd:IssuerSerial><X509IssuerName>" + SecurityElement.Escape(cert.Issuer) + "</X509IssuerName><X509SerialNumber>"
                + serial + "</X509SerialNumber></xd:IssuerSerial></xd:Cert>";
        }

        private static string SignedProperties(string sigId, X509Certificate2 cert, int rank, string digestUri)
        {
            return "<xd:QualifyingProperties xmlns:xd=\"" + XadesNs + "\" Target=\"#" + sigId + "\"><xd:SignedProperties Id=\"idSignedProperties\"><xd:SignedSignatureProperties>"
                + "<xd:SigningTime>" + DateTime.UtcNow.ToString("yyyy-MM-ddTHH:mm:ssZ") + "</xd:SigningTime>"
                + "<xd:SigningCertificate>" + CertId(cert, digestUri) + "</xd:SigningCertificate>"
                + (rank >= (int)SIGLEVEL.XAdES_EPES ? "<xd:SignaturePolicyIdentifier><xd:SignaturePolicyImplied /></xd:SignaturePolicyIdentifier>" : string.Empty)
                + "</xd:SignedSignatureProperties></xd:SignedProperties></xd:QualifyingProperties>";
        }

        /// <summary>
        /// XAdES-T: timestamp of the signature value; -C: references to the chain and to the revocation
        /// data (none is fetched); -X: timestamp of those; -X-L: the chain certificates themselves.
        /// </summary>
        private static void AddUnsignedProperties(XmlDocument signature, X509Certificate2 cert, int rank, string tsaUrl, string digestUri)
        {
            if (rank < (int)SIGLEVEL.XAdES_T)
                return;
            XmlNamespaceManager ns = new XmlNamespaceManager(signature.NameTable);
            ns.AddNamespace("ds", DsigNs);
            ns.AddNamespace("xd", XadesNs);
            XmlElement qualifying = (XmlElement)signature.SelectSingleNode("//xd:QualifyingProperties", ns);
            XmlElement unsigned = signature.CreateElement("xd", "UnsignedProperties", XadesNs);
            qualifying.AppendChild(unsigned);

            X509Chain chain = new X509Chain();
            chain.ChainPolicy.RevocationMode = X509RevocationMode.NoCheck;
            chain.Build(cert);
            List<X509Certificate2> issuers = chain.ChainElements.Cast<X509ChainElement>().Select(e => e.Certificate).Where(c => c.Thumbprint != cert.Thumbprint).ToList();

            string properties = string.Empty;
            if (!string.IsNullOrEmpty(tsaUrl))
                properties += TimeStampElement("SignatureTimeStamp", tsaUrl, Canonical((XmlElement)signature.SelectSingleNode("/ds:Signature/ds:SignatureValue", ns)));
            if (rank >= (int)SIGLEVEL.XAdES_C)
                properties += "<xd:CompleteCertificateRefs><xd:CertRefs>" + string.Concat(issuers.Select(c => CertId(c, digestUri))) + "</xd:CertRefs></xd:CompleteCertificateRefs>"
                    + "<xd:CompleteRevocationRefs />";
            unsigned.InnerXml = "<xd:UnsignedSignatureProperties xmlns=\"" + DsigNs + "\">" + properties + "</xd:UnsignedSignatureProperties>";

            if (rank >= (int)SIGLEVEL.XAdES_X && !string.IsNullOrEmpty(tsaUrl))
            {
                MemoryStream covered = new MemoryStream();
                foreach (string path in new[] { "/ds:Signature/ds:SignatureValue", "//xd:SignatureTimeStamp", "//xd:CompleteCertificateRefs", "//xd:CompleteRevocationRefs" })
                {
                    byte[] c14n = Canonical((XmlElement)signature.SelectSingleNode(path, ns));
                    covered.Write(c14n, 0, c14n.Length);
                }
                properties += TimeStampElement("SigAndRefsTimeStamp", tsaUrl, covered.ToArray());
            }
            if (rank >= (int)SIGLEVEL.XAdES_X_L)
                properties += "<xd:CertificateValues>" + string.Concat(issuers.Select(c => "<xd:EncapsulatedX509Certificate>" + Convert.ToBase64String(c.RawData) + "</xd:EncapsulatedX509Certificate>"))
                    + "</xd:CertificateValues><xd:RevocationValues />";
            unsigned.InnerXml = "<xd:UnsignedSignatureProperties xmlns=\"" + DsigNs + "\">" + properties + "</xd:UnsignedSignatureProperties>";
        }

        private static string TimeStampElement(string name, string tsaUrl, byte[] data)
        {
            return "<xd:" + name + "><CanonicalizationMethod Algorithm=\"" + SignedXml.XmlDsigExcC14NTransformUrl + "\" /><xd:EncapsulatedTimeStamp>"
                + Convert.ToBase64String(TimeStamp(tsaUrl, data)) + "</xd:EncapsulatedTimeStamp></xd:" + name + ">";
        }

        /// <summary>An RFC 3161 timestamp token of data from the server at tsaUrl.</summary>
        private static byte[] TimeStamp(string tsaUrl, byte[] data)
        {
            TimeStampRequestGenerator generator = new TimeStampRequestGenerator();
            generator.SetCertReq(true);
            byte[] imprint;
            using (SHA256 sha = SHA256.Create())
                imprint = sha.ComputeHash(data);
            TimeStampRequest request = generator.Generate(TspAlgorithms.Sha256, imprint, Org.BouncyCastle.Math.BigInteger.ValueOf(DateTime.UtcNow.Ticks));
            byte[] body = request.GetEncoded();

            HttpWebRequest http = (HttpWebRequest)WebRequest.Create(tsaUrl);
            http.Method = "POST";
            http.ContentType = "application/timestamp-query";
            http.ContentLength = body.Length;
            using (Stream s = http.GetRequestStream())
                s.Write(body, 0, body.Length);
            MemoryStream answer = new MemoryStream();
            using (WebResponse response = http.GetResponse())
            using (Stream s = response.GetResponseStream())
                s.CopyTo(answer);

            TimeStampResponse tsResponse = new TimeStampResponse(answer.ToArray());
            tsResponse.Validate(request);
            if (tsResponse.TimeStampToken == null)
                throw new CryptographicException("The timestamp server refused: " + tsResponse.GetStatusString());
            return tsResponse.TimeStampToken.GetEncoded();
        }
    }
}
