/*
 * Collects a user's company, name, phone, email and comments, stores them as string values under a
 * per-user registry subkey, and submits a license request with them. The static read and write
 * helpers are the only path to that subkey, and the other static members rebuild request or client
 * objects from the stored values. Saving writes the new values before calling
 * CLicense.SubmitLicenseRequest and puts the earlier values back if that call returns false. The
 * closing handler works with the validation flag, so the dialog closes only with a Cancel result
 * or after IsValid has passed.
 */
using CyraLor.classes;
using Microsoft.Win32;
using System;
using System.Data;
using System.Windows.Forms;
using NLog;

namespace CyraLor.license

{
    public partial class UserInformation : Form
    {
        /// <summary>
        /// Name of the subkey opened under HKEY_CURRENT_USER; every read and write goes through it.
        /// </summary>
        private static string UserInformation_KEY = "TorreliaUserInformation";
        /// <summary>
        /// Set only by IsValid and read by the closing handler to decide whether a close that is
        /// not a cancel may go ahead.
        /// </summary>
        private bool m_validationPassed { get; set; }
        private static Logger logger = LogManager.GetLogger("UserInformation");

        public UserInformation()
        {
            InitializeComponent();

            Translator.TranslateControl(CompanyNameLabel, "CompanyName");
            Translator.TranslateControl(UserInformationlabel, "UserInformation");
            Translator.TranslateControl(FullNamelabel, "FullName");
            Translator.TranslateControl(CommentsLabel, "Comments");
            Translator.TranslateControl(Phonelabel, "Phone");
            Translator.TranslateControl(Emaillabel, "EMAIL");
            Translator.TranslateControl(SaveButton, "SEND");
            Translator.TranslateControl(cancelButton, "CANCEL");
            // Translation has to happen after InitializeComponent, which builds the controls and
            // sets their default texts.
            Translator.TranslateControl(MsgToActivateLicenselabel, "MsgToActivateLicense");
            Translator.TranslateDirection(NewLicenseTableLayoutPanel);
            this.Text = Translator.TranslateWord("UserInformation");
            // Prefills the text boxes from the registry, so values saved earlier show up again.
            setUI();
        }

        private void setUI()
        {
            CompanyNametextBox.Text = ReadUserInfoValue("CompanyName");
            FullNametextBox.Text = ReadUserInfoValue("FullName");
            PhonetextBox.Text = ReadUserInfoValue("Phone");
            EmailtextBox.Text = ReadUserInfoValue("Email");
            CommentsTextBox.Text = ReadUserInfoValue("Comments");
        }

        private void SaveButton_Click(object sender, EventArgs e)
        {
            if (!IsValid())
            {
                return;
            }

            // Messages are built before the try so that the catch block can use the failure text
            // too.
            string strRequestSend = Translator.TranslateWord("REQUEST_WAS_SEND") + " (" + Translator.TranslateWord("READY_FOR_EVERY_LICENSE") + ")";
            string strRequestSendAndOfflineLicenseExists = Translator.TranslateWord("REQUEST_WAS_SEND") + " (" + Translator.TranslateWord("READY_FOR_OFFLINE_LICENSE") + ")";
            string strRequestWasNOTSend = Translator.TranslateWord("REQUEST_WASNT_SEND");

            try
            {
                // The stored values are snapshotted from the registry rather than from the text
                // boxes, because the text boxes already hold the user's edits.
                var OldData = new LMS.Request()
                {
                    Company = UserInformation.ReadUserInfoValue("CompanyName"),
                    Name = UserInformation.ReadUserInfoValue("FullName"),
                    Phone = UserInformation.ReadUserInfoValue("Phone"),
                    Email = UserInformation.ReadUserInfoValue("Email"),
                    Comments = UserInformation.ReadUserInfoValue("Comments")
                };

                UserInformation.WriteUserInfoValue("CompanyName", CompanyNametextBox.Text);
                UserInformation.WriteUserInfoValue("FullName", FullNametextBox.Text);
                UserInformation.WriteUserInfoValue("Comments", CommentsTextBox.Text);
                UserInformation.WriteUserInfoValue("Phone", PhonetextBox.Text);
                UserInformation.WriteUserInfoValue("Email", EmailtextBox.Text);

                // The new values have to be in the registry before this call if the request is to
                // go out with them.
                if (CLicense.SubmitLicenseRequest())
                {
                    SpecialMessageBox.ShowDialog("", strRequestSend, "", Translator.TranslateWord("OK"), "", Resources1.green_check128);
                }
                else
                {
                    //return User Data to previous state
                    UserInformation.WriteUserInfoValue("CompanyName", OldData.Company);
                    UserInformation.WriteUserInfoValue("FullName", OldData.Name);
                    UserInformation.WriteUserInfoValue("Comments", OldData.Comments);
                    UserInformation.WriteUserInfoValue("Phone", OldData.Phone);
                    UserInformation.WriteUserInfoValue("Email", OldData.Email);

                    SpecialMessageBox.ShowDialog("", strRequestSendAndOfflineLicenseExists, "", Translator.TranslateWord("OK"), "", Resources1.green_check128);
                }

                // Setting OK closes the dialog, whichever branch ran; on an exception this line is
                // skipped and the form stays open.
                this.DialogResult = System.Windows.Forms.DialogResult.OK;
            }
            catch (Exception ex)
            {
                logger.AuditError(string.Format("User Info save exception: {0}", ex.ToString()));
                SpecialMessageBox.ShowDialog(Translator.TranslateWord("ERROR"), strRequestWasNOTSend + ": " + ex.Message, "", Translator.TranslateWord("OK"), "", Resources1.stop);
            }
        }


        /// <summary>
        /// Same registry values as GetRequestDetails, minus Comments.
        /// </summary>
        public static LMS.Client GetClientDetails()
        {
            return new LMS.Client()
            {
                Company = UserInformation.ReadUserInfoValue("CompanyName"),
                Name = UserInformation.ReadUserInfoValue("FullName"),
                Phone = UserInformation.ReadUserInfoValue("Phone"),
                Email = UserInformation.ReadUserInfoValue("Email")
            };
        }

        public static LMS.Request GetRequestDetails()
        {
            return new LMS.Request()
            {
                Company = UserInformation.ReadUserInfoValue("CompanyName"),
                Name = UserInformation.ReadUserInfoValue("FullName"),
                Phone = UserInformation.ReadUserInfoValue("Phone"),
                Email = UserInformation.ReadUserInfoValue("Email"),
                Comments = UserInformation.ReadUserInfoValue("Comments")
            };
        }

        /// <summary>
        /// Runs the same checks as IsValid on the stored values rather than the text boxes;
        /// Comments is read but never checked.
        /// </summary>
        public static bool LicenseUserDataExists()
        {
            string CompanyValue = UserInformation.ReadUserInfoValue("CompanyName");
            string FullName = UserInformation.ReadUserInfoValue("FullName");
            string Comments = UserInformation.ReadUserInfoValue("Comments");
            string Phone = UserInformation.ReadUserInfoValue("Phone");
            string Email = UserInformation.ReadUserInfoValue("Email");

            if (string.IsNullOrEmpty(CompanyValue) || CompanyValue.Length < 3)
            {
                return false;
            }

            if (string.IsNullOrEmpty(FullName) || FullName.Length < 5)
            {
                return false;
            }

            long PhoneValue;
            if (string.IsNullOrEmpty(Phone) || Phone.Length < 8 || Phone.Length > 15 || !long.TryParse(Phone, out PhoneValue))
            {
                return false;
            }

            if (!IsValidEmail(Email))
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Stops at the first failing field and marks only that one; Clear removes marks left by an
        /// earlier attempt.
        /// </summary>
        private bool IsValid()
        {
            userInfoErrorProvider.Clear();
            m_validationPassed = false;

            if (string.IsNullOrEmpty(CompanyNametextBox.Text)
                || CompanyNametextBox.Text.Length < 3)
            {
                userInfoErrorProvider.SetError(CompanyNametextBox, Translator.TranslateWord("ENTER_USER_COMPANY_NAME"));
                return false;
            }

            if (string.IsNullOrEmpty(FullNametextBox.Text)
                || FullNametextBox.Text.Length < 5)
            {
                userInfoErrorProvider.SetError(FullNametextBox, Translator.TranslateWord("ENTER_USER_FULL_NAME"));
                return false;
            }

            // The phone must be 8 to 15 characters and must parse as a long: "0501234567" passes,
            // while "050-1234567" fails the parse. Fifteen digits stay well within the range of a
            // long.
            long PhoneValue;
            if (string.IsNullOrEmpty(PhonetextBox.Text)
                || PhonetextBox.Text.Length < 8
                || PhonetextBox.Text.Length > 15 
                || !long.TryParse(PhonetextBox.Text, out PhoneValue))
            {
                userInfoErrorProvider.SetError(PhonetextBox, Translator.TranslateWord("ENTER_USER_VALID_PHONE_NO"));
                return false;
            }

            if (!IsValidEmail(EmailtextBox.Text))
            {
                userInfoErrorProvider.SetError(EmailtextBox, Translator.TranslateWord("ENTER_USER_VALID_EMAIL"));
                return false;
            }

            m_validationPassed = true;

            return true;
        }

        private static bool IsValidEmail(string email)
        {
            try
            {
                var addr = new System.Net.Mail.MailAddress(email);
                return addr.Address == email;
            }
            catch
            {
                return false;
            }
        }


        /// <summary>
        /// When the subkey is missing, OpenSubKey gives null and the call on it throws, so the
        /// catch returns String.Empty. A value that is missing under an existing subkey, or is not
        /// a string, comes back as null.
        /// </summary>
        public static string ReadUserInfoValue(string fromKey)
        {
            try
            {
                using (RegistryKey keyRead = Registry.CurrentUser.OpenSubKey(UserInformation_KEY))
                {
                    return keyRead.GetValue(fromKey) as string;
                }
            }
            catch
            {
                return String.Empty;
            }
        }

        public static void WriteUserInfoValue(string fromKey, string value)
        {
            // CreateSubKey opens the subkey writable and creates it first if it is absent.
            RegistryKey rk = Registry.CurrentUser.CreateSubKey(UserInformation_KEY);
            rk.SetValue(fromKey, value);
            rk.Close();
        }

        /// <summary>
        /// cancelButton sets Cancel both through its DialogResult property and in its click
        /// handler, and that result always lets the form close. Any other close is blocked until
        /// validation has passed.
        /// </summary>
        private void UserInformation_FormClosing(object sender, FormClosingEventArgs e)
        {
            if(DialogResult == DialogResult.Cancel)
            {
                e.Cancel = false;
                return;
            }

            if (!m_validationPassed)
            {
                e.Cancel = true;
                return;
            }

            this.DialogResult = System.Windows.Forms.DialogResult.OK;
        }

        private void cancelButton_Click(object sender, EventArgs e)
        {
            this.DialogResult = System.Windows.Forms.DialogResult.Cancel;
        }
    }
}
