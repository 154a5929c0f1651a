/*
 * Tests the licence rules through CLicense: the trial's signature count, the status read from the
 * stored licence file, refusal of made-up licences, a licence request with no server, and the
 * registration form's field checks. Most tests start with Licence(), which writes registration
 * data only when none exists and confirms the licence URL is local before returning
 * CLicense.Instance(). The status test overwrites the shared licence file through Status, so it
 * saves the file's text first and writes it back in finally. The registration test sets the form's
 * text boxes, then reaches its private IsValid method and error provider through reflection.
 */
using System;
using System.IO;
using System.Net;
using System.Reflection;
using System.Runtime.Serialization.Json;
using System.Text;
using System.Windows.Forms;
using CyraLor;
using CyraLor.classes;
using CyraLor.license;
using LMS;
using Xunit;

namespace Security.Tests.CyraLor
{
    // The licence rules through CLicense. The trial's usage is kept in the user folder; a test
    // that rewrites it puts it back.
    public class LicenceTests
    {
        /// <summary>
        /// Path of the stored licence, computed once from the folder that UserFolder.Init()
        /// returns; Status overwrites this file and StatusFollowsTheStoredLicence restores it.
        /// </summary>
        static readonly string LicenceFile = Path.Combine(UserFolder.Init(), "license.lic");

        /// <summary>
        /// Shared setup: an existing registration is kept, and the URL assertion stops a test
        /// before any call could go out to a remote server.
        /// </summary>
        internal static ILicense Licence()
        {
            if (!UserInformation.LicenseUserDataExists())
            {
                UserInformation.WriteUserInfoValue("CompanyName", "Acme Ltd");
                UserInformation.WriteUserInfoValue("FullName", "John Smith");
                UserInformation.WriteUserInfoValue("Phone", "0501234567");
                UserInformation.WriteUserInfoValue("Email", "john@acme.test");
            }
            // No licence server here: CyraLor.ini points its URL at this machine.
            Assert.StartsWith("http://127.0.0.1", CTLocalSettings.LicenseUrl());
            return CLicense.Instance();
        }

        [Fact]
        public void TrialCountsEachSignature()
        {
            ILicense licence = Licence();
            int left = licence.SignaturesLeft();
            // Update uses up one signature: with 10 left before, 9 are expected after.
            licence.Update();
            Assert.Equal(left - 1, licence.SignaturesLeft());
        }

        [Fact]
        public void StatusFollowsTheStoredLicence()
        {
            // Runs the licence once before the file is read below; the returned count is not used.
            Licence().SignaturesLeft();
            string saved = File.ReadAllText(LicenceFile);
            try
            {
                // The unchanged live trial reads as EVALUATION; each later case changes exactly
                // one field of that same starting state.
                Assert.Equal(LicenseTypeStatus.EVALUATION, Status(l => { }));
                Assert.Equal(LicenseTypeStatus.EXPIRED, Status(l => l.ExpirationTime = DateTime.UtcNow.AddDays(-1)));
                Assert.Equal(LicenseTypeStatus.DEACTIVATED, Status(l => l.IsDeactivated = true));
                // A licence other than the trial needs the issuer's signature, which nothing here makes.
                Assert.Equal(LicenseTypeStatus.DEACTIVATED, Status(l => l.IsTrial = false));
            }
            finally
            {
                // Restores the saved licence even when an assertion fails, so later tests see the
                // trial as it was.
                File.WriteAllText(LicenceFile, saved);
            }
        }

        // Stores a live trial changed by change, and reads the status back.
        static LicenseTypeStatus Status(Action<UsageInformation> change)
        {
            // Starts from the current licence and forces a live trial (trial, not deactivated,
            // expiring at DateTime.MaxValue in UTC), so only what change sets decides the status.
            UsageInformation licence = CLicense.Instance().GetCurrentLicense();
            licence.IsTrial = true;
            licence.IsDeactivated = false;
            licence.ExpirationTime = DateTime.SpecifyKind(DateTime.MaxValue, DateTimeKind.Utc);
            change(licence);
            // File.Create truncates an existing file, so the JSON replaces the stored licence
            // instead of being added to it.
            using (FileStream file = File.Create(LicenceFile))
            {
                new DataContractJsonSerializer(typeof(UsageInformation)).WriteObject(file, licence);
            }
            // OfflineCheck reads the status from the file just written, without a server call.
            return CLicense.GetLicenseTypeStatus(CheckLicenseOnlineOrOffline.OfflineCheck);
        }

        [Fact]
        public void MadeUpLicenceIsRefused()
        {
            ILicense licence = Licence();
            // The evaluation state is read before the bad licences are applied, so the last
            // assertion can show they changed nothing.
            bool trial = licence.IsEvaluation();
            Assert.False(licence.ApplyNewLicense("AB12-CD34-EF56-7890", "", ""));
            // A Base64-encoded JSON licence that claims not to be a trial and carries an arbitrary
            // Signature value; it must be refused just like the plain key.
            Assert.False(licence.ApplyNewLicense(Convert.ToBase64String(Encoding.UTF8.GetBytes("{\"IsTrial\":false,\"Signature\":\"c2lnbmVk\"}")), "", ""));
            Assert.Equal(trial, licence.IsEvaluation());
        }

        [Fact]
        public void RequestIsNotSentWithoutTheLicenceServer()
        {
            Licence();
            // Because the URL points at this machine, the request must fail with a WebException
            // whose message contains "Not connected".
            Assert.Contains("Not connected", Assert.Throws<WebException>(() => CLicense.SubmitLicenseRequest()).Message);
        }

        /// <summary>
        /// Each row leaves one field bad and names the text box and the message key it must be
        /// flagged with; the last row is valid, and its null field and message mean no error is
        /// expected.
        /// </summary>
        [Theory]
        [InlineData("", "0501234567", "john@acme.test", "CompanyNametextBox", "ENTER_USER_COMPANY_NAME")]
        [InlineData("Acme Ltd", "05-12x", "john@acme.test", "PhonetextBox", "ENTER_USER_VALID_PHONE_NO")]
        [InlineData("Acme Ltd", "0501234567", "john@", "EmailtextBox", "ENTER_USER_VALID_EMAIL")]
        [InlineData("Acme Ltd", "0501234567", "john@acme.test", null, null)]
        public void RegistrationRefusesEmptyOrMalformedFields(string company, string phone, string email, string field, string message)
        {
            using (UserInformation form = new UserInformation())
            {
                // Controls.Find with true also searches nested controls, and the first match is
                // taken, so every name used here must exist on the form.
                TextBox Box(string name) => (TextBox)form.Controls.Find(name, true)[0];
                Box("CompanyNametextBox").Text = company;
                Box("FullNametextBox").Text = "John Smith";
                Box("PhonetextBox").Text = phone;
                Box("EmailtextBox").Text = email;
                // IsValid is private, so it is called through reflection; it must return true only
                // for the all-valid row.
                bool valid = (bool)typeof(UserInformation).GetMethod("IsValid", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(form, null);
                Assert.Equal(field == null, valid);
                if (field != null)
                {
                    // The error provider is a private field; GetError on the named box must return
                    // the translated message.
                    var errors = (ErrorProvider)typeof(UserInformation).GetField("userInfoErrorProvider", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(form);
                    Assert.Equal(Translator.TranslateWord(message), errors.GetError(Box(field)));
                }
            }
        }
    }
}
