/*
 * Result codes shared by the signing, licensing and device code; ILicense.CanSignCert returns one
 * of them. Only Success is given a value, and every later member takes the previous value plus
 * one, so the codes run from 0 to 35 and each number depends on declaration order. DataContract
 * and EnumMember make each value serializable by its member name. No_Error is a second name for 0,
 * not a new code.
 */
using System.Runtime.Serialization;
using System.Windows.Forms;
using System.Xml.Serialization;
using System.Security;

namespace CyraLor
{
    /// <summary>
    /// Explicit enumeration list for ErrorNumbers :0-35
    /// </summary>
    [DataContract]
    public enum ErrorNumbers
    {
        [EnumMember]
        Success = 0,
        /// <summary>
        /// CertificateNotFound is 3 only because two names come between it and Success, so
        /// inserting a member before it would make it 4 and shift every code after it.
        /// </summary>
        [EnumMember]
        FileIsCorrupt,
        [EnumMember]
        PasswordIncorrect,
        [EnumMember]
        CertificateNotFound,
        [EnumMember]
        LicenseExpired,
        [EnumMember]
        SigningProcessError,
        [EnumMember]
        FailedToSendMail,
        [EnumMember]
        DeviceIsDisconnected,
        [EnumMember]
        LimitedLicense,
        [EnumMember]
        DigestAlgorithmIsNotSupported,
        [EnumMember]
        CertificateIsNotSelected,
        [EnumMember]
        PopupCanceled,
        [EnumMember]
        InsufficientLicenseType,
        [EnumMember]
        TsaIsEmptyOrNotEnabled,
        [EnumMember]
        DocumentAlreadySigned,
        [EnumMember]
        InvalidCMS,
        [EnumMember]
        ProfileDoesNotExist,
        [EnumMember]
        ImageNotOK,
        [EnumMember]
        CannotWriteToOutputFile,
        [EnumMember]
        PdfSigNotEnoughSpace,
        [EnumMember]
        FailedToGenerateSig,
        [EnumMember]
        RuleIsAlreadyRunning,
        [EnumMember]
        OutputFolderDoesNotExist,
        [EnumMember]
        InternalError,
        [EnumMember]
        NoFilesSelected,
        [EnumMember]
        CorruptedLicenseFile,
        [EnumMember]
        OutOfMemory,
        [EnumMember]
        FailedToReadFromFile,
        [EnumMember]
        LicenseNotCompatible,
        [EnumMember]
        SystemNotSupport,
        [EnumMember]
        LicenseIsInvalid,
        [EnumMember]
        TimeStampAuthorityServerError,
        [EnumMember]
        LicenseOutOfSigns,
        [EnumMember]
        LicenseExpiredOrDeactivated,
        [EnumMember]
        TrialLicenseCannotSign,
        /// <summary>
        /// CertificateExpired is last in the sequence at 35, so a new code belongs after it. A
        /// member added after No_Error with no value would take 1 and collide with FileIsCorrupt.
        /// </summary>
        [EnumMember]
        CertificateExpired,
        /// <summary>
        /// Second name of Success (value 0), used by the command line.
        /// </summary>
        No_Error = Success
    };
}
