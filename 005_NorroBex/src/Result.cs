using System.Runtime.InteropServices;

namespace NorroBex
{
    /// <summary>
    /// Result codes of the Signer API. RESULT_OK is the name BriraTro uses for SUCCESS.
    /// </summary>
    [ComVisible(true)]
    public enum Result
    {
        SUCCESS = 0,
        RESULT_OK = SUCCESS,
        GENERAL_FAILURE,
        INSUFFICIENT_LICENSE,
        LICENSE_NOT_ACTIVATED,
        ACTION_CANCELED,
        DOWNLOAD_FAILED,
        PROFILE_NOT_FOUND,
        CERTIFICATE_NOT_FOUND,
        PASSWORD_INCORRECT,
        DEVICE_DISCONNECTED,
        FILE_CORRUPTED
    }
}
