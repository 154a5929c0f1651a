/*
 * Signs PDF documents by reserving a signature slot with iTextSharp, hashing every byte outside
 * that slot, getting a CMS blob from CardActions and writing it into the slot. SignPDF carries the
 * main path: it opens the input, refuses or repairs the document depending on the appendable
 * profile, sets up the appearance and any visible or handwritten image, reserves space from a size
 * estimate, hashes, signs and closes. The calls must run in that order: PreClose, then reading
 * RangeStream, then signing, then Close. Two static caches are shared by all calls: loaded images
 * keyed by file path, and signature sizes keyed by certificate, hash type, timestamp flag and
 * server. AddLTV is a separate pass that adds verification data and a document timestamp to an
 * already signed file.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Security.Cryptography;
using System.Security.Cryptography.Pkcs;
using System.Security.Cryptography.X509Certificates;
using System.Security.Permissions;
using System.Text;
using System.Text.RegularExpressions;
using iTextSharp.text;
using iTextSharp.text.pdf;
using Org.BouncyCastle.X509;
using NLog;

namespace CyraLor.classes
{
    public class PdfSignCSP
    {
		/// <summary>
		/// One remembered signature size for a given certificate, hash algorithm, timestamp flag
		/// and timestamp server, read back by GetCachedSigSize.
		/// </summary>
		public class SigSizeInfo
		{
			public X509Certificate2 Cert { get; set; }

			public HashAlgorithm HashAlg { get; set; }

			public bool Tsa { get; set; }

			public string TsaServer { get; set; }

			public int Size { get; set; }
		}

		/*
		 * Constants to adjust signed PDF placement relational to signature location rectangle.
		 */
		public const int LAST_PAGE = 0;
		/// <summary>
		/// SignPDF places the visible signature field on the last page for both LAST_PAGE and
		/// ALL_PAGES. Only the handwritten stamp goes onto every page for ALL_PAGES.
		/// </summary>
		public const int ALL_PAGES = -1;

		/*
		 * Constants to adjust PadES signature to SmartX requirements.
		 * Possible values for filter sub-type: adbe.pkcs7.detached, adbe.pkcs7.sha1, ETSI.CAdES.detached
		 * PADES_FILTER = 1 => SubFilter: ETSI.CAdES.detached
		 * DETACHED_FILTER = 0 => SubFilter: adbe.pkcs7.detached
		 */
		public const int PADES_FILTER = 1;
		/// <summary>
		/// SignPDF compares against PADES_FILTER alone, so any other value, not only 0, gives the
		/// adbe.pkcs7.detached SubFilter.
		/// </summary>
		public const int DETACHED_FILTER = 0;

		static private NLog.Logger logger = NLog.LogManager.GetLogger("PDFSignCSP");

		// A cache to save used images.
		public static Dictionary<String, Image> s_cachedImages = new Dictionary<String, Image>();
		/// <summary>
		/// A single timestamp shared by every cached image. A file is reloaded when its write time
		/// is later than this value, not later than its own load time.
		/// </summary>
		public static DateTime s_lastAccessedImage = DateTime.Now;

		/// <summary>
		/// Entries are only appended. Lookups scan them in insertion order and return the size of
		/// the first matching entry.
		/// </summary>
		public static List<SigSizeInfo> m_SigSizeInfo = new List<SigSizeInfo>();

		/// <summary>
		/// Reads from the "images" folder, or from "himages" for handwritten signatures, under the
		/// config directory. It returns null when the file does not exist. Callers share the
		/// returned Image instance.
		/// </summary>
		public static Image GetCachedImage(String filename,bool isHadwrittenSig)
        {
			string imagesDir = string.Empty;
			if (!isHadwrittenSig)
				imagesDir = Path.Combine(CTLocalSettings.GetConfigDir(), "images");
			else
				imagesDir = Path.Combine(CTLocalSettings.GetConfigDir(), "himages");

			String path = Path.Combine(imagesDir, filename);
			if (File.Exists(path))
			{
				FileInfo info = new FileInfo(path);

				if (s_cachedImages.Keys.Contains(path) == false)
				{
					// The full path is the cache key, so the same file name in the two folders
					// gives two separate entries.
					s_cachedImages.Add(path, Image.GetInstance(path));

					s_lastAccessedImage = DateTime.Now;
				}
				else if (info.LastWriteTime > s_lastAccessedImage)
				{
					// Image was updated - reload it.
					s_cachedImages[path] = Image.GetInstance(path);
					s_lastAccessedImage = DateTime.Now;
				}

				return s_cachedImages[path];
			}

			// SignPDF(Context, string) passes this null on as the signature image.
			return null;
		}

		/**
		 * Get the signature size provided all information excluding the signing time.
		 */
		public static int GetCachedSigSize(X509Certificate2 xcer, HashAlgorithm hashAlg, bool tsa, String tsaServer)
		{
			foreach (var info in m_SigSizeInfo)
			{
				bool certMatch = info.Cert.Equals(xcer);
				bool hashMatch = info.HashAlg.GetType().Name.Equals(hashAlg.GetType().Name);
				bool tsaMatch = (info.Tsa == tsa);
				bool tsaServerMatch = string.Equals(info.TsaServer, tsaServer);

				if (certMatch && hashMatch && tsaMatch && tsaServerMatch)
				{
					return info.Size;
				}
			}

			return 0;
		}

		/// <summary>
		/// Adds an entry without checking for an existing one with the same key.
		/// </summary>
		public static void AddCachedSigSize(X509Certificate2 xcer, HashAlgorithm hashAlg, bool tsa, String tsaServer, int size)
		{
			m_SigSizeInfo.Add(new SigSizeInfo
			{
				Cert = xcer,
				HashAlg = hashAlg,
				Tsa = tsa,
				TsaServer = tsaServer,
				Size = size
			});
		}
		
		/**
		 * Performs a CMS signature using Windows' CAPI.
		 */
		public static byte[] SignMsg(byte[] msg, X509Certificate2 signerCert, bool detached)
		{
			// Serialize the opaque byte array.
			ContentInfo contentInfo = new ContentInfo(msg);

			// Start a new CMS message.
			SignedCms cms = new SignedCms(contentInfo, detached);

			// Set the signer object.
			CmsSigner cmsSigner = new CmsSigner(signerCert);

			// Do not include unnecessary certificates in the signature.
			cmsSigner.IncludeOption = X509IncludeOption.EndCertOnly;

			try
			{
				var demand = new KeyContainerPermission(KeyContainerPermissionFlags.Open |
					KeyContainerPermissionFlags.Sign);
				demand.Demand();
			}
			catch
			{
			}

			try
			{
				// Calculate signature.
				cms.ComputeSignature(cmsSigner, false);
			}
			catch (Exception ex)
			{
				throw ex;
			}

			// Encode it and become civilized.
			return cms.Encode();
		}

		/// <summary>
		/// Works on the text as ISO-8859-1, which maps each byte to one character and back, so
		/// binary content survives the round trip. The stream must be positioned at 0 before the
		/// call, because reading starts at the current position.
		/// </summary>
		private static MemoryStream FixPDF(MemoryStream inputStream)
		{
			byte[] content = new byte[inputStream.Length];
			inputStream.Read(content, 0, content.Length);

			string pdfContent = Encoding.GetEncoding("ISO-8859-1").GetString(content);

			// Finds the first '%' after index 0 and steps 5 characters past it. For
			// "%PDF-1.7\n%âãÏÓ" that '%' is at 9, giving 14, the spot just after the four marker
			// bytes. A newline is inserted there if one is missing.
			int pdfSpecLineEnd = pdfContent.IndexOf('%', 1) + 5;

			if (pdfContent.ElementAt(pdfSpecLineEnd) != '\n')
			{
				pdfContent = pdfContent.Insert(pdfSpecLineEnd, "\n");
			}

			// The non-greedy pattern takes the first Pages dictionary up to its first ">>" and
			// removes the newlines inside that text.
			Regex pagesRegex = new Regex("<</Type/Pages(.*?)>>", RegexOptions.Singleline);
			Match pagesMatch = pagesRegex.Match(pdfContent);

			if (pagesMatch.Groups.Count == 2)
			{
				string fixedPagesMatch = pagesMatch.Groups[0].Value.Replace("\n", "");
				pdfContent = pdfContent.Replace(pagesMatch.Groups[0].Value, fixedPagesMatch);
				content = Encoding.GetEncoding("ISO-8859-1").GetBytes(pdfContent);
			}

			if (content.Length != pdfContent.Length)
			{
				pdfContent = Encoding.GetEncoding("ISO-8859-1").GetString(content);
			}

			// Keeps everything up to and including the last "%%EOF" marker and drops any bytes
			// after it.
			int eofMarkIndx = pdfContent.LastIndexOf("%%EOF") + 5;

			MemoryStream fixedPDF = new MemoryStream();
			fixedPDF.Write(content, 0, eofMarkIndx);
			// Rewinds so that the PdfReader built on this stream starts at the header.
			fixedPDF.Seek(0, SeekOrigin.Begin);

			return fixedPDF;
		}

		/// <summary>
		/// Context is a struct, so SignPDF changing inStream, page or tsaServer changes only its
		/// own copy, never the caller's.
		/// </summary>
		public struct Context
		{
			public MemoryStream inStream { get; set; }
			public MemoryStream outStream { get; set; }
			public X509Certificate2 signCert { get; set; }
			public bool isVisible { get; set; }
			public string imageLocation { get; set; }
			/// <summary>
			/// Four values: left x, top y, right x, bottom y. Both y values are measured down from
			/// the page top, and SignPDF converts them to PDF coordinates.
			/// </summary>
			public int[] rectangle { get; set; }
			/// <summary>
			/// A number from 1 up selects that page, LAST_PAGE (0) the last page and ALL_PAGES (-1)
			/// all pages. SignPDF lowers values above the page count to the last page.
			/// </summary>
			public int page { get; set; }
			public bool appendable { get; set; }
			public DigestAlgorithm dAlg { get; set; }
			public bool addTimeStamp { get; set; }
			public bool addTimeStampLabel { get; set; }
			public string tsaServer { get; set; }
			public Image handWrittenImage { get; set; }
			public string reason { get; set; }
			public string contact { get; set; }
			public string location { get; set; }
			public int certificationLevel { get; set; }


			public int signatureFilterType { get; set; }
			/// <summary>
			/// The three LTV settings are read only by AddLTV.
			/// </summary>
			public LtvVerification.CertificateOption certOption { get; set; }
			public LtvVerification.Level level { get; set; }
			public LtvVerification.CertificateInclusion certInclusion { get; set; }
		}

		/// <summary>
		/// The chosen algorithm hashes the signed byte ranges and also forms part of the
		/// signature-size cache key.
		/// </summary>
		public enum DigestAlgorithm
        {
			SHA1,
			SHA256,
			SHA384,
			SHA512
        }

		/// <summary>
		/// Opens the input in append mode so existing signatures stay valid, and adds verification
		/// data for every signature field. It then adds a document timestamp from
		/// context.tsaServer, passing 6500 as the client's estimate of the token size.
		/// </summary>
		public static void AddLTV(Context context)
        {
			PdfStamper stamper = PdfStamper.CreateSignature(new PdfReader(context.inStream), context.outStream, '\0', null, true);
			AcroFields fields = stamper.AcroFields;
			LtvVerification validation = stamper.LtvVerification;

			foreach (string name in fields.GetSignatureNames())
				validation.AddVerification(name, context.certOption, context.level, context.certInclusion);

			PdfSignatureAppearance sap = stamper.SignatureAppearance;

			TSAClientBouncyCastle tsc;
			tsc = new TSAClientBouncyCastle(context.tsaServer, null, null, 6500);
			LtvTimestamp.Timestamp(sap, tsc, null, context.reason, context.contact, context.location);
		}

		/// <summary>
		/// Loads the image from the "images" folder through the cache, so a missing file gives a
		/// null image.
		/// </summary>
		public static ErrorNumbers SignPDF(Context context, string imageLocation)
		{
			// Get cached image.
			Image image = GetCachedImage(imageLocation, false);

			return SignPDF(context, image);
		}

		/// <summary>
		/// Returns an ErrorNumbers value instead of throwing for unreadable input, existing
		/// signatures, signing failures and a signature too large for its slot.
		/// </summary>
		public static ErrorNumbers SignPDF(Context context, Image dImage)
		{
			// Get certificate.
			Org.BouncyCastle.X509.X509Certificate[] chain = new Org.BouncyCastle.X509.X509Certificate[1];
			X509CertificateParser parser = new X509CertificateParser();
			// The chain holds only the signer certificate, converted from its raw DER bytes into
			// BouncyCastle form.
			chain[0] = parser.ReadCertificate(context.signCert.RawData);

			RandomAccessFileOrArray cbuffer = new RandomAccessFileOrArray(context.inStream);

			PdfReader reader = null;
			try
			{
				logger.AuditDebug("Reading PDF");
				reader = new PdfReader(cbuffer, null);
			}
			catch (Exception ex)
			{
				logger.AuditError(ex);
				return ErrorNumbers.FileIsCorrupt;
			}

			// Without append mode the stamper rewrites the whole file, which would break existing
			// signatures, so any signed document is refused.
			if (!context.appendable)
			{
				logger.AuditDebug("Appendable profile not enabled, checking if signed.");
				if (reader.AcroFields.GetSignatureNames().Count > 0)
				{
					return ErrorNumbers.DocumentAlreadySigned;
				}
			}
			else
			{
				// A document with no signatures is repaired with FixPDF and read again. If iText
				// had to rebuild its cross-reference table, the document is saved once with a
				// plain stamper and read again, so the signature is appended to a consistent file.
				if (reader.AcroFields.GetSignatureNames().Count == 0)
				{
					logger.AuditDebug("No sigantures, fixing stream.");

					// Rewinds first, because the earlier reader may have moved the stream position
					// and FixPDF reads from the current position.
					context.inStream.Seek(0, SeekOrigin.Begin);
					context.inStream = FixPDF(context.inStream);
					cbuffer = new RandomAccessFileOrArray(context.inStream);
					try
					{
						reader = new PdfReader(cbuffer, null);
					}
					catch (Exception ex)
					{
						logger.AuditError(ex);
						return ErrorNumbers.FileIsCorrupt;
					}

					if (reader.IsRebuilt())
					{
						logger.AuditDebug("File is rebuilt, updating stream.");

						var temp = new MemoryStream();
						new PdfStamper(reader, temp).Close();
						cbuffer = new RandomAccessFileOrArray(temp.ToArray());
						try
						{
							reader = new PdfReader(cbuffer, null);
						}
						catch (Exception ex)
						{
							logger.AuditError(ex);
							return ErrorNumbers.FileIsCorrupt;
						}
					}
				}
			}

			logger.AuditDebug("Creating pdf signature field.");

			// '\0' keeps the input's PDF version. The appendable flag decides whether the
			// signature is added as an incremental update.
			PdfStamper stamper = PdfStamper.CreateSignature(reader, context.outStream, '\0', null, context.appendable);
			PdfSignatureAppearance appearance = stamper.SignatureAppearance;

			// Make the signature time visible when it's clicked with Adobe.
			if (context.addTimeStampLabel)
			{
				appearance.Layer2Font = new Font(Font.HELVETICA, 1, Font.BOLD);
				appearance.Layer2Text = "";
				appearance.SignDate = System.DateTime.Now;
				appearance.Reason = "";
				appearance.Location = "";
				appearance.Contact = "";
				appearance.Acro6Layers = true;

				X509Certificate2 Certificate = new X509Certificate2(chain[0].GetEncoded());
				var signerCertificate = Certificate.GetNameInfo(X509NameType.SimpleName, false);
				appearance.Layer2Text = "Signed by: " + signerCertificate + ", " + string.Format("Date: {0:dd.MM.yyyy HH:mm:ss zzz}",
					appearance.SignDate);

				appearance.Layer2Font = new Font(Font.COURIER, 0, Font.BOLD, BaseColor.Black);

				appearance.RunDirection = PdfWriter.RUN_DIRECTION_LTR;
				appearance.SignatureGraphic = dImage;
				appearance.Render = PdfSignatureAppearance.SignatureRender.GraphicAndDescription;
			}

			// Set sig position.
			var rect = context.rectangle;

			if (context.isVisible)
			{
				// When graphic-and-description rendering is not set, the image becomes the
				// background of the field.
				if (appearance.Render != PdfSignatureAppearance.SignatureRender.GraphicAndDescription)
					appearance.Image = dImage;

				// Page 1's rotated size is used to convert coordinates, whatever the target page
				// is.
				iTextSharp.text.Rectangle cropBox = reader.GetPageSizeWithRotation(1);

				int rectTopY;
				int rectBotY;
				float rpTopY;
				float rpBotY;
				float rpXL;
				float rpXR;
				float rpXDiff;
				float rpYDiff;


				// Example: crop top 842 and rect [50,700,250,800] give rpTopY 42, rpBotY 142,
				// rpYDiff 100 and a box from x 50 to 250.
				rectTopY = rect[1];
				rectBotY = rect[3];
				rpTopY = cropBox.Top - rectBotY;
				rpBotY = cropBox.Top - rectTopY;
				rpXL = rect[0];
				rpXR = rect[2];
				rpXDiff = (float)rect[2] - (float)rect[0];
				rpYDiff = Math.Abs(rpTopY - rpBotY);

				// Example: with crop top 842 and rect [50,850,250,950], rpBotY is -8, so it
				// becomes 0 and rpTopY becomes 100. The box keeps its height but sits on the page
				// bottom.
				if (rpBotY < 0.0)
				{
					rpBotY = 0;
					rpTopY = rpBotY + rpYDiff;
				}

				var siDimensions = new iTextSharp.text.Rectangle(rpXL, rpTopY, rpXR, rpBotY);

				if (context.page > reader.NumberOfPages)
				{
					context.page = reader.NumberOfPages;
				}

				// LAST_PAGE is zero and ALL_PAGES is negative, so both must be mapped to the real last
				// page number before use.
				if (context.page == LAST_PAGE || context.page == ALL_PAGES)
				{
					appearance.SetVisibleSignature(siDimensions, reader.NumberOfPages, null);
				}
				else
				{
					appearance.SetVisibleSignature(siDimensions, context.page, null);
				}

				// Add handwritten sig if needed.
				Image hwImage = null;
				// Scaling fits the box width. Example: a 200-wide, 100-high box and a 400-wide
				// image give an aspectRatio of 0.5, so the image is fitted within 200 by 50.
				if (context.handWrittenImage != null)
				{
					hwImage = context.handWrittenImage;

					// Scale the image while keeping the signature's aspect ratio.
					var aspectRatio = Math.Abs(rpXDiff) / hwImage.Width;
					hwImage.ScaleToFit(Math.Abs(rpXDiff), ((rpBotY - rpTopY) * aspectRatio));

					hwImage.SetAbsolutePosition(0, 0);

					// The stamp is aligned to the box top. With top 142 and a scaled height of 50,
					// it spans y 92 to 142.
					PdfAnnotation annot = PdfAnnotation.CreateStamp(stamper.Writer, new iTextSharp.text.Rectangle(rpXL, Math.Max(rpTopY, rpBotY) - hwImage.ScaledHeight, rpXR, Math.Max(rpTopY, rpBotY)), null, "hwsig");
					PdfTemplate template = PdfTemplate.CreateTemplate(stamper.Writer, hwImage.ScaledWidth, hwImage.ScaledHeight);
					template.AddImage(hwImage);
					annot.SetAppearance(PdfName.N, template);
					annot.Flags = PdfAnnotation.FLAGS_PRINT;

					if (context.page >= 1)
					{
						stamper.AddAnnotation(annot, context.page);
					}
					else if (context.page == LAST_PAGE)
					{
						stamper.AddAnnotation(annot, reader.NumberOfPages);
					}
					else if (context.page == ALL_PAGES)
					{
						// The same annotation object is added to each page in turn.
						for (int pageIdx = 1; pageIdx <= reader.NumberOfPages; ++pageIdx)
						{
							stamper.AddAnnotation(annot, pageIdx);
						}
					}
				}
			}

			// Without the label, the context's reason, location and contact go into the appearance
			// and then into the signature dictionary.
			if (!context.addTimeStampLabel)
			{
				appearance.Layer2Font = new Font(Font.HELVETICA, 1, Font.BOLD);
				appearance.Layer2Text = "";
				appearance.SignDate = System.DateTime.Now;
				appearance.Reason = context.reason;
				appearance.Location = context.location;
				appearance.Contact = context.contact;
				appearance.Acro6Layers = true;
			}

			CryptoBouncy.GetCertificateChain(chain[0]);

			// This is to bypass iTextSharp's certificates chain builder which
			// can get stuck while building the chain when using user certificate
			// from a hardware token.
			appearance.SetCrypto(null, chain, null, PdfSignatureAppearance.WincerSigned);

			// Set the certification level.
			appearance.CertificationLevel = context.certificationLevel;

			// Select proper SubFilter for SmartX compatibility when Adobe is the domenant APP used.
			PdfSignature dic = null;
			// PADES_FILTER selects the ETSI.CAdES.detached SubFilter. Any other value selects
			// adbe.pkcs7.detached.
			if (context.signatureFilterType == PADES_FILTER)
                {
				dic = new PdfSignature(PdfName.AdobePpklite, new PdfName("ETSI.CAdES.detached"));
			}
            else
            {
				dic = new PdfSignature(PdfName.AdobePpklite, PdfName.AdbePkcs7Detached);
			}

			dic.Date = new PdfDate(appearance.SignDate);
			// The signer name comes from the certificate subject's CN field.
			dic.Name = PdfPkcs7.GetSubjectFields(chain[0]).GetField("CN");
			if (appearance.Reason != null)
				dic.Reason = appearance.Reason;
			if (appearance.Location != null)
				dic.Location = appearance.Location;
			if (appearance.Contact != null)
				dic.Contact = appearance.Contact;
			appearance.CryptoDictionary = dic;

			//
			// Set algorithm by provided digest name argument.
			//

			HashAlgorithm hashAlg = null;
			switch (context.dAlg)
			{
			case DigestAlgorithm.SHA1:
				hashAlg = SHA1.Create();
				break;

			case DigestAlgorithm.SHA256:
				hashAlg = SHA256.Create();
				break;

			case DigestAlgorithm.SHA384:
				hashAlg = SHA384.Create();
				break;

			case DigestAlgorithm.SHA512:
				hashAlg = SHA512.Create();
				break;
			}

			// Get right signature size (to create an appropriate content object).
			logger.AuditDebug("Get signature size.");
			// The estimate uses the same key fields as the size cache: certificate, hash
			// algorithm, timestamp flag and server.
			int estimatedSize = CryptoBouncy.GetSigSize(context.signCert, hashAlg, context.addTimeStamp, context.tsaServer);
			logger.AuditDebug("size: " + estimatedSize);

			// Contents is written as a hex string, which needs two characters per byte plus two
			// for the angle brackets. An estimate of 4000 reserves 8002.
			var exclusions = new System.util.NullValueDictionary<PdfName, int>();
			// Give two times the space, in case the hash alg is truncated etc.
			exclusions.Add(PdfName.Contents, (estimatedSize * 2) + 2);
			// PreClose writes everything except the Contents slot. RangeStream and the final Close
			// both depend on this step.
			appearance.PreClose(exclusions);

			// Hash the specified, fixed-up data (ranged by escluded Content space).
			Stream s = appearance.RangeStream;
			var ms = new MemoryStream();

			// Read the signed fragments into one big block.
			int read = 0;
			byte[] buff = new byte[8192];
			// Collects every byte outside the reserved slot, which is exactly what the signature
			// covers.
			while ((read = s.Read(buff, 0, buff.Length)) > 0)
			{
				ms.Write(buff, 0, read);
			}

			ms.Seek(0, SeekOrigin.Begin);

			// Hash the signed ranges.
			byte[] contentHash = hashAlg.ComputeHash(ms);

			// The timestamp server is only called when the signed message data
			// authenticated attributes is computed.
			if (!context.addTimeStamp)
			{
				// Clearing the server here affects only this copy of the context.
				context.tsaServer = null;
			}

			// Perform the signature.
			byte[] encodedCms = null;
			// A CTDException passes its own error number back to the caller. Any other exception,
			// or a null result, is reported as FailedToGenerateSig.
			try
            {
				logger.AuditDebug("SignPKCS7");
				// This is where we're conventionally getting the signature response.
				encodedCms = CardActions.Instance().SignPkcs7(context.signCert, contentHash, null, hashAlg,
					  context.addTimeStamp, context.tsaServer);

				if (encodedCms == null)
				{
					logger.AuditError(null, "signerInfo object returned empty");
					return ErrorNumbers.FailedToGenerateSig;
				}
			}
			catch (CTDException ctdEx)
            {
				return ctdEx.ErrorNumber;
			}
			catch (Exception ex)
			{
				logger.AuditError(ex);
				return ErrorNumbers.FailedToGenerateSig;
			}

			logger.AuditDebug("CMS signerInfo object size: " + encodedCms.Length);

			// Check that we have enough space for the signature.
			if (estimatedSize < encodedCms.Length)
			{
				// Records the real length plus 2 under the same key and fails. Example: an
				// estimate of 4000 and a CMS of 4300 store 4302 and return PdfSigNotEnoughSpace.
				logger.AuditError(null, "Not enough space: signerInfo object size - " + encodedCms.Length);

				// Update calculated size.
				CryptoBouncy.SetSigSize(context.signCert, hashAlg, context.addTimeStamp, context.tsaServer, encodedCms.Length + 2);
	
				// Too bad. insufficient space.
				return ErrorNumbers.PdfSigNotEnoughSpace;
			}

			logger.AuditDebug("Actual signerInfo object size: " + encodedCms.Length);

			// Cache sig size.
			CryptoBouncy.SetSigSize(context.signCert, hashAlg, context.addTimeStamp, context.tsaServer, encodedCms.Length + 2);

			// Copy the generated CMS signerInfo object into a plain byte array.
			byte[] paddedSig = new byte[estimatedSize];
			// The padded array is exactly estimatedSize bytes, zero-filled after the CMS. As hex
			// it fills the reserved 2 × estimatedSize + 2 characters exactly.
			PdfDictionary dic2 = new PdfDictionary();
			Array.Copy(encodedCms, 0, paddedSig, 0, encodedCms.Length);

			// Write into PDF.
			dic2.Put(PdfName.Contents, new PdfString(paddedSig).SetHexWriting(true));

			// Leaves outStream open after Close, so the caller can still read it.
			stamper.Writer.CloseStream = false;
			// Close writes the hex signature into the reserved slot and finishes the output file.
			appearance.Close(dic2);

			return ErrorNumbers.Success;
		}
	}
}
