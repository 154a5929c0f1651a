/*
 * Turns an ErrorNumbers value into a message box for the user. Most texts come from the program's
 * resource manager or from Translator, and one is a fixed English string. Any value without its
 * own case shows the enum member's name instead.
 */
using System.Windows;

namespace CyraLor
{
    public class Error2Message
    {
        /// <summary>
        /// Shows exactly one message per call. Some cases name a different text than the error
        /// suggests, for example CertificateNotFound shows the PLEASE_CONNECT_TOKEN resource.
        /// </summary>
        public static void ShowError(ErrorNumbers error)
        {
            switch (error)
            {
                case ErrorNumbers.LicenseExpired:
                    Message.Show(Program.s_ResourceManager.GetString("LICENSE_EXPIRED"));
                    break;
                case ErrorNumbers.LicenseIsInvalid:
                    Message.Show(Program.s_ResourceManager.GetString("LICENSE_INVALID"));
                    break;
                case ErrorNumbers.DeviceIsDisconnected:
                    Message.Show(Translator.TranslateWord("DEVICE_IS_DISCONNECTED"));
                    break;
                case ErrorNumbers.SystemNotSupport:
                    Message.Show(Translator.TranslateWord("SystemNotSupport"));
                    break;
                case ErrorNumbers.OutputFolderDoesNotExist:
                    Message.Show(Translator.TranslateWord("OUTPUT_FOLDER_NOT_EXISTS"));
                    break;
                case ErrorNumbers.CertificateNotFound:
                    Message.Show(Program.s_ResourceManager.GetString("PLEASE_CONNECT_TOKEN"));
                    break;
                case ErrorNumbers.NoFilesSelected:
                    Message.Show(Translator.TranslateWord("PLEASE_SELECT_FILES"));
                    break;
                case ErrorNumbers.FailedToReadFromFile:
                    Message.Show(Translator.TranslateWord("ERR_READ_FROM_FILE"));
                    break;
                case ErrorNumbers.LicenseNotCompatible:
                    Message.Show(Program.s_ResourceManager.GetString("LicenseNotCompatible"));
                    break;
                case ErrorNumbers.TimeStampAuthorityServerError:
                    Message.Show("Time Stamp Authority server error");
                    break;
                case ErrorNumbers.LicenseOutOfSigns:
                    Message.Show(Program.s_ResourceManager.GetString("LicenseOutOfSigns"));
                    break;
                case ErrorNumbers.LicenseExpiredOrDeactivated:
                    Message.Show(Program.s_ResourceManager.GetString("LicenseExpiredOrDeactivated"));
                    break;
                case ErrorNumbers.TrialLicenseCannotSign:
                    Message.Show(Program.s_ResourceManager.GetString("TrialLicenseCannotSign"));
                    break;
                case ErrorNumbers.CertificateExpired:
                    Message.Show(Program.s_ResourceManager.GetString("CERTIFICATE_EXPIRED"));
                    break;
                // Unlisted values fall back to ToString. That gives the member name, or the number
                // if the value has no named member.
                default:
                    Message.Show(error.ToString());
                    break;
            }
        }
    }
}
