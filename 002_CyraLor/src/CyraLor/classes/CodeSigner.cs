/*
 * Signs a file through the native SignerSign API in Mssign32.dll and can then timestamp it with
 * SignerTimeStamp. Sign maps a digest name to an algorithm id, then builds three unmanaged blocks:
 * the signer certificate, the subject file and the signature settings. Each block is made by a
 * helper that fills a managed struct and copies it into HGlobal memory. Sign passes their pointers
 * to SignCode and then, only if a timestamp server is given, to TimeStampSignedCode, because the
 * timestamp applies to the signature just written. A signing failure becomes a CTDException, while
 * a timestamp failure is only logged. Every exception raised in Sign is audited and then rethrown.
 */
using System;
using System.Runtime.InteropServices;
using System.Security.Cryptography.X509Certificates;
using NLog;

namespace CyraLor.classes
{
    internal static class CodeSigner
    {
        /// <summary>
        /// These are CryptoAPI ALG_ID values passed to SignerSign as algidHash; Sign picks one from
        /// the digest name.
        /// </summary>
        private const uint CALG_SHA1 = 32772;
        private const uint CALG_SHA_256 = 32780;
        private const uint CALG_SHA_512 = 32782;

        /// <summary>
        /// Managed mirror of the native subject descriptor. Sequential layout keeps the native
        /// field order, and the nested union uses FieldOffset(0) so its pointers share one slot
        /// chosen by dwSubjectChoice.
        /// </summary>
        [StructLayout(LayoutKind.Sequential)]
        private struct SIGNER_SUBJECT_INFO
        {
            public uint        cbSize;
            public IntPtr      pdwIndex;
            public uint        dwSubjectChoice;
            [StructLayout(LayoutKind.Explicit)]
            internal struct SubjectChoiceUnion
            {
                [FieldOffset(0)]
                public IntPtr pSignerFileInfo;
                [FieldOffset(0)]
                public IntPtr pSignerBlobInfo;
            };
            public SubjectChoiceUnion Union1;
        }
        
        /// <summary>
        /// Identifies the file to sign by a pointer to a UTF-16 path; hFile stays zero in this
        /// code.
        /// </summary>
        [StructLayout(LayoutKind.Sequential)]
        private struct SIGNER_FILE_INFO
        {
            public uint   cbSize;
            public IntPtr pwszFileName;
            public IntPtr hFile;
        }

        /// <summary>
        /// dwCertChoice tells the native side which union member to read. This code fills only
        /// pCertStoreInfo.
        /// </summary>
        [StructLayout(LayoutKind.Sequential)]
        private struct SIGNER_CERT
        {

            public uint        cbSize;
            public uint        dwCertChoice;
            [StructLayout(LayoutKind.Explicit)]
            internal struct SignerCertUnion
            {
                [FieldOffset(0)]
                public IntPtr pwszSpcFile;
                [FieldOffset(0)]
                public IntPtr pCertStoreInfo;
                [FieldOffset(0)]
                public IntPtr pSpcChainInfo;
            };
            public SignerCertUnion Union1;
            public IntPtr      hwnd;
        }
        /// <summary>
        /// Holds the certificate context used for signing; hCertStore stays zero here.
        /// </summary>
        [StructLayout(LayoutKind.Sequential)]
        private struct SIGNER_CERT_STORE_INFO
        {
            public uint   cbSize;
            public IntPtr pSigningCert;
            public uint   dwCertPolicy;
            public IntPtr hCertStore;
        }
        
        /// <summary>
        /// Carries the hash algorithm and optional attributes; the attribute pointers stay zero in
        /// this code.
        /// </summary>
        [StructLayout(LayoutKind.Sequential)]
        private struct SIGNER_SIGNATURE_INFO
        {
            public uint   cbSize;
            public uint   algidHash;
            public uint   dwAttrChoice;
            public IntPtr pAttrAuthCode;
            public IntPtr psAuthenticated;
            public IntPtr psUnauthenticated;
        }

        [StructLayout(LayoutKind.Sequential)]
        private struct SIGNER_CONTEXT
        {
            public uint   cbSize;
            public uint   cbBlob;
            public IntPtr pbBlob;
        }
        /// <summary>
        /// CharSet.Unicode marshals the timestamp URL as UTF-16, and SetLastError lets
        /// Marshal.GetLastWin32Error read the native error. The return value is an HRESULT, where 0
        /// means success.
        /// </summary>
        [DllImport("Mssign32.dll", EntryPoint = "SignerSign", CharSet = CharSet.Unicode, SetLastError = true)]
        private static extern int SignerSign(IntPtr pSubjectInfo, IntPtr pSignerCert, IntPtr pSignatureInfo, IntPtr pProviderInfo, string pwszHttpTimeStamp, IntPtr psRequest, IntPtr pSipData);

        [DllImport("Mssign32.dll", EntryPoint = "SignerTimeStamp", CharSet = CharSet.Unicode, SetLastError = true)]
        private static extern int SignerTimeStamp(IntPtr pSubjectInfo, string pwszHttpTimeStamp, IntPtr psRequest, IntPtr pSipData);

        [DllImport("Mssign32.dll", EntryPoint = "SignerTimeStampEx2", CharSet = CharSet.Unicode, SetLastError = true)]
        private static extern int SignerTimeStampEx2(uint dwFlags, IntPtr pSubjectInfo, string pwszHttpTimeStamp, 
                                  uint dwAlgId, IntPtr psRequest, IntPtr pSipData, ref SIGNER_CONTEXT[] ppSignerContext);

        /// <summary>
        /// Builds a native certificate context from the encoded certificate bytes; the first
        /// argument is the encoding type.
        /// </summary>
        [DllImport("Crypt32.DLL", CharSet = CharSet.Unicode, SetLastError = true, CallingConvention = CallingConvention.StdCall)]
        private static extern IntPtr CertCreateCertificateContext(int dwCertEncodingType, byte[] pbCertEncoded, int cbCertEncoded);


        /// <summary>
        /// Shared class logger used both for the audit in Sign and for the HRESULT messages.
        /// </summary>
        private static Logger logger = LogManager.GetCurrentClassLogger();

        /// <summary>
        /// digestAlgorithm is matched case-sensitively. Anything other than exactly "SHA1",
        /// "SHA256" or "SHA512", including null or "sha256", leaves SHA-1 in place.
        /// </summary>
        public static void Sign(string appPath, X509Certificate cert, string tsaServer, string digestAlgorithm)
        {
            //Based on Microsoft Code Signing Method Using SignerSign and SignerTimeStamp

            uint intDigestAlgorithm = CALG_SHA1;
            switch (digestAlgorithm)
            {
                case "SHA1":
                    intDigestAlgorithm = CALG_SHA1;  //32772
                    break;
                case "SHA256":
                    intDigestAlgorithm = CALG_SHA_256;  //32780
                    break;
                case "SHA512":
                    intDigestAlgorithm = CALG_SHA_512;  //32782 
                    break;
            }

            // The pointers start at zero so the finally block can tell which blocks were built
            // when a later step throws.
            IntPtr pSignerCert = IntPtr.Zero;     
            IntPtr pSubjectInfo = IntPtr.Zero;
            IntPtr pSignatureInfo = IntPtr.Zero;

            try
            {
                // Get the signer certificate.
                pSignerCert = CreateSignerCert(cert);

                //Create the signer subject info
                pSubjectInfo = CreateSignerSubjectInfo(appPath);

                // Create the signer signature info
                pSignatureInfo = CreateSignerSignatureInfo(intDigestAlgorithm); 

                // Perform the signing operation.
                SignCode(pSubjectInfo, pSignerCert, pSignatureInfo);

                // If the timestamp URL exists, timestamp the signed file.
                if (tsaServer != null)
                {
                    // Only a null tsaServer skips this step; an empty string is still passed to
                    // SignerTimeStamp. A timestamp failure is logged but not thrown, so the file
                    // stays signed.
                    TimeStampSignedCode(pSubjectInfo, tsaServer);
                }
            }
            catch (Exception ex)
            {
                // This includes the CTDException from SignCode, which reaches the caller after
                // being audited.
                logger.AuditError(ex);
                throw ex;
            }
            finally
            {
                // Each non-zero pointer is passed to Marshal.DestroyStructure with its own struct
                // type, on success and on failure.
                if (!pSignerCert.Equals(IntPtr.Zero))
                {
                    Marshal.DestroyStructure(pSignerCert, typeof(SIGNER_CERT));
                }
                if (!pSubjectInfo.Equals(IntPtr.Zero))
                {
                    Marshal.DestroyStructure(pSubjectInfo, typeof(SIGNER_SUBJECT_INFO));
                }
                if (!pSignatureInfo.Equals(IntPtr.Zero))
                {
                    Marshal.DestroyStructure(pSignatureInfo, typeof(SIGNER_SIGNATURE_INFO));
                }
            }
        }


        private static IntPtr CreateSignerSubjectInfo(string pathToAssembly)
        {
            //Local variables.
            SIGNER_SUBJECT_INFO subjectInfo = new SIGNER_SUBJECT_INFO();

            // cbSize tells the native API which structure size it is reading.
            subjectInfo.cbSize = (uint)Marshal.SizeOf(typeof(SIGNER_SUBJECT_INFO));
            // pdwIndex must point at a DWORD, so a block the size of a uint is allocated and the
            // boxed int 0 is written into it.
            subjectInfo.pdwIndex = Marshal.AllocHGlobal(Marshal.SizeOf(typeof(uint)));
            Marshal.StructureToPtr(0, subjectInfo.pdwIndex, false);
            subjectInfo.dwSubjectChoice = 1; //File information
            
            // Copies the path into unmanaged UTF-16 memory; this pointer is reachable only through
            // signerFile.
            IntPtr pwszFileName = Marshal.StringToHGlobalUni(pathToAssembly);   

            SIGNER_FILE_INFO signerFile = new SIGNER_FILE_INFO();    
            signerFile.cbSize = (uint)Marshal.SizeOf(typeof(SIGNER_FILE_INFO));
            signerFile.pwszFileName = pwszFileName;
            signerFile.hFile = IntPtr.Zero;
            
            // The union is set before subjectInfo is copied out. StructureToPtr copies by value,
            // so later changes to the managed struct would not reach the unmanaged block.
            subjectInfo.Union1 = new SIGNER_SUBJECT_INFO.SubjectChoiceUnion();
            subjectInfo.Union1.pSignerFileInfo = Marshal.AllocHGlobal(Marshal.SizeOf(typeof(SIGNER_FILE_INFO)));
            Marshal.StructureToPtr(signerFile, subjectInfo.Union1.pSignerFileInfo, false);

            //Copy structure to a block of memory and 
            // return pointer to SIGNER_SUBJECT_INFO
            IntPtr pSubjectInfo = Marshal.AllocHGlobal(Marshal.SizeOf(subjectInfo));
            Marshal.StructureToPtr(subjectInfo, pSubjectInfo, false);

            return pSubjectInfo;
        }

        private static IntPtr CreateSignerCert(X509Certificate cert)
        {
            //Local variables.
            SIGNER_CERT signerCert = new SIGNER_CERT();

            signerCert.cbSize = (uint)Marshal.SizeOf(typeof(SIGNER_CERT));
            // The matching union member, pCertStoreInfo, is allocated and filled below.
            signerCert.dwCertChoice = 2;
            signerCert.Union1 = new SIGNER_CERT.SignerCertUnion();
            // The block is allocated here but filled only after the certificate context exists, at
            // the StructureToPtr call further down.
            signerCert.Union1.pCertStoreInfo = Marshal.AllocHGlobal(Marshal.SizeOf(typeof(SIGNER_CERT_STORE_INFO)));
            signerCert.hwnd = IntPtr.Zero;

            // threadHandle receives the native certificate context that becomes pSigningCert.
            // GetRawCertData is called twice, once for the bytes and once for their length.
            IntPtr threadHandle = CertCreateCertificateContext(65537, cert.GetRawCertData(), cert.GetRawCertData().Length);

            SIGNER_CERT_STORE_INFO storeInfo = new SIGNER_CERT_STORE_INFO();
                storeInfo.cbSize = (uint)Marshal.SizeOf(typeof(SIGNER_CERT_STORE_INFO));
                storeInfo.pSigningCert = threadHandle;
                storeInfo.dwCertPolicy = 2;
                storeInfo.hCertStore = IntPtr.Zero;

            // The store info is copied into the block the union already points to, and only then
            // is signerCert itself copied out, so the outer block carries that pointer.
            Marshal.StructureToPtr(storeInfo, signerCert.Union1.pCertStoreInfo, false);

            IntPtr pSignerCert = Marshal.AllocHGlobal(Marshal.SizeOf(signerCert));
            Marshal.StructureToPtr(signerCert, pSignerCert, false);

            return pSignerCert;
        }
        private static IntPtr CreateSignerSignatureInfo(uint algidHash)
        {
            SIGNER_SIGNATURE_INFO signatureInfo = new SIGNER_SIGNATURE_INFO();
            signatureInfo.cbSize = (uint)Marshal.SizeOf(typeof(SIGNER_SIGNATURE_INFO));
            signatureInfo.algidHash = algidHash;
            // The attribute choice and all attribute pointers are zero, so algidHash is the only
            // setting passed.
            signatureInfo.dwAttrChoice = 0;
            signatureInfo.pAttrAuthCode = IntPtr.Zero;
            signatureInfo.psAuthenticated = IntPtr.Zero;
            signatureInfo.psUnauthenticated = IntPtr.Zero;

            IntPtr pSignatureInfo = Marshal.AllocHGlobal(Marshal.SizeOf(signatureInfo));
            Marshal.StructureToPtr(signatureInfo, pSignatureInfo, false);

            return pSignatureInfo;
        }
        private static void TimeStampSignedCode(IntPtr pSubjectInfo, string tsaServer)
        {


            // No request or SIP data is supplied. A non-zero HRESULT means the timestamp was not
            // applied.
            int hr = SignerTimeStamp(pSubjectInfo, tsaServer, IntPtr.Zero, IntPtr.Zero);
            if (hr != 0)
            {
                // Only logged; Sign and its caller still treat the operation as successful.
                logger.AuditError(null, string.Format("Failed to timestamp: 0x{0:X}", hr));
            }
        }

        private static void SignCode(IntPtr pSubjectInfo, IntPtr pSignerCert, IntPtr pSignatureInfo)
        {
            // Call SignerSign().
            int hr = SignerSign(pSubjectInfo, pSignerCert, pSignatureInfo, IntPtr.Zero, null, IntPtr.Zero, IntPtr.Zero);

            if (hr != 0)
            {
                logger.AuditError(null, string.Format("Failed to sign: 0x{0:X}", hr));

                // This single HRESULT is mapped to the fixed message "WRONG_FILE_FORMAT", which
                // callers can test for instead of the generic text.
                if (hr == -2146762749)  //NTE_BAD_DATA
                {
                    throw new CTDException("WRONG_FILE_FORMAT");
                }
                // {0:X} prints the HRESULT as 32-bit hex, so a negative hr such as -2147024894
                // appears as 0x80070002.
                throw new CTDException(string.Format("Error in code signing - Error code 0x{0:X}", hr));
            }


        }


    }
}
