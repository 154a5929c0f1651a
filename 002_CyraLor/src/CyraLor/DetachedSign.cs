/*
 * A Windows Forms dialog that signs a list of user-picked files, or extracts them when the chosen
 * profile asks for it, and writes the results into an output folder kept in settings. The
 * constructor translates the captions, binds the output folder and the selected profile to
 * SettingsManager.Instance properties, and fills the profile combo. Clicking Sign checks the
 * folder and the list, and verifies a certificate and device unless the profile extracts. It then
 * calls the static SignDetached once per file, stopping at the first failure. SignDetached loads
 * the file into memory, runs a DetachedSlot over it and writes the output bytes under a name
 * chosen from the profile, and a timer clears the result label three seconds later.
 */
using System;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using CyraLor.classes;
using System.Threading;
using System.IO;
using CyraLor.slots;

namespace CyraLor
{
    public partial class DetachedSign : SignForm
    {
        /// <summary>
        /// "detached" is the document type passed to RefreshProfilesList and CheckForCertificate,
        /// and is also the image key shown for .signed files in the list.
        /// </summary>
        protected override String DOCTYPE { get { return "detached"; } }
        protected override String[] EXTENSIONS { get { return new String[] { ".signed", "any" }; } }
        /// <summary>
        /// Gives the base class the list view that holds the chosen files; each item's Tag is the
        /// full path.
        /// </summary>
        protected override ListView GetFilesListView() { return filesListView; }
        
        /// <summary>
        /// Constructor
        /// </summary>
        public DetachedSign()
        {
            // Must run first, because every following line uses the controls it creates.
            InitializeComponent();

            // translations
            Translator.TranslateControl(ProfileButton, "PROFILE");
            Translator.TranslateControl(SignButton, "SIGN");
            Translator.TranslateControl(ProfileManagerLink, "PROFILE_MANAGER");
            Translator.TranslateControl(SaveFilesToButton, "SAVE_FILES_TO");
            Translator.TranslateControl(SelectFilesButton, "SELECT_FILES");
            Translator.TranslateControl(SignOnDetachedLabel, "SIGN_ON_DETACHED");
            Translator.TranslateControl(CloseButton, "CLOSE");
            Translator.TranslateDirection(TopTableLayoutPanel);
            Translator.TranslateLayout(SignFlowLayoutPanel);
            this.Text = Translator.TranslateWord("SIGN_ON_DETACHED");

            // signResultLabel
            resultMessageLabel.ForeColor = SignFlowLayoutPanel.BackColor;
            // The label takes the panel's background color and empty text, so nothing shows until
            // a sign run sets red or green text.
            resultMessageLabel.Text = "";
            
            // Icons
            ImageList iconList = new ImageList();
            // These two keys match the ones chosen in selectFileButton_Click: DOCTYPE for
            // ".signed" files and "any" for everything else.
            iconList.Images.Add(DOCTYPE, Resources1.certificate_icon_small_thumb);
            iconList.Images.Add("any", Resources1.application_pkcs7_mime);
            filesListView.SmallImageList = iconList;
            filesListView.LargeImageList = iconList;

            // bindings
            outputFolderTextBox.DataBindings.Add("Text", 
                                                 SettingsManager.Instance, 
                                                 "DetachedOutputFolder",
                                                 false,
                                                 DataSourceUpdateMode.OnPropertyChanged);
            // Two-way binding: choosing a profile writes DetachedDefaultProfile at once, and the
            // Sign click reads that setting rather than the combo.
            profilesComboBox.DataBindings.Add("SelectedValue", 
                                              SettingsManager.Instance, 
                                              "DetachedDefaultProfile",
                                              false,
                                              DataSourceUpdateMode.OnPropertyChanged);
            // Each combo entry shows its Key and yields its Value as SelectedValue, which is what
            // the binding above stores in settings.
            m_signProfilesBS.DataSource = m_signProfilesList;
            profilesComboBox.DataSource = m_signProfilesBS;
            profilesComboBox.DisplayMember = "Key";
            profilesComboBox.ValueMember = "Value";

            // Refresh profiles list to be as currnet
            RefreshProfilesList(DOCTYPE, 
                                SettingsManager.Instance.DetachedDefaultProfile, 
                                (p) => { profilesComboBox.SelectedValue = p; SettingsManager.Instance.DetachedDefaultProfile = p; } );

            // Bind events after UI loaded
            RegisterEvents();
        }

        /// <summary>
        /// Logger
        /// </summary>
        private static NLog.Logger logger = NLog.LogManager.GetLogger("DetachedSign");

        /// <summary>
        /// Signs a file
        /// </summary>
        /// <param name="fullpath">location of input file</param>
        /// <param name="targetFolder">location of output file</param>
        /// <returns></returns>
        public static ErrorNumbers SignDetached(String fullpath, String profileName, String targetFolder)
        {   
            // Append slash if missing
            
            if (targetFolder[targetFolder.Length - 1] != Path.DirectorySeparatorChar)
                targetFolder += Path.DirectorySeparatorChar;
                        
            // inStream is replaced through LoadFile's out parameter; outStream collects the slot
            // output on the extract path and is replaced by a fresh stream on the sign path.
            MemoryStream inStream = new MemoryStream();
            MemoryStream outStream = new MemoryStream();

            // Check profle extract property

            DetachedProfileXML profile = DetachedProfileXML.GetDetachedProfile(profileName);
            // An extract profile ("1") names the output after the input minus its last extension,
            // so C:\in\a.pdf.signed becomes targetFolder + "a.pdf", with no numbering; an existing
            // file of that name is overwritten on success.
            if (profile.toExtract == "1")
            { 
                // This is extract.. 

                String outputFile = targetFolder + Path.GetFileNameWithoutExtension(fullpath);

                // A load failure returns before the slot runs, so no file is touched.
                ErrorNumbers eRes = FileToMemory.LoadFile(fullpath, out inStream);
                if (eRes != ErrorNumbers.Success)
                    return eRes;

                // Recorded before the slot runs, so that on failure a file is removed only if it
                // did not exist before this call.
                bool outputExisted = File.Exists(outputFile);
                eRes = new DetachedSlot(fullpath, null, inStream, outStream, null, profileName, true).TrySign();

                if (eRes != ErrorNumbers.Success)
                {
                    // The failure is logged here, and the caller logs the returned code again.
                    logger.AuditError(null, eRes.ToString());
                    if (!outputExisted && File.Exists(outputFile))
                        File.Delete(outputFile);
                }
                else
                {
                    
                    // An empty output writes no file even though Success is returned.
                    if (outStream.ToArray().Length > 0)
                    {
                        File.WriteAllBytes(outputFile, outStream.ToArray());
                    }

                }
                return eRes;
            
            }

            String outputExt = string.Empty;
            String outputFilename = string.Empty;
            // signaturePosition picks the name: Attached keeps the full name and adds ".signed"
            // (a.pdf → a.pdf.signed); Detached, XML and Enveloping drop the extension and add
            // ".sig", ".xml" or ".signed".
            if(profile.signaturePosition == "Attached")
            {
                outputFilename =  Path.GetFileName(fullpath);
                outputExt = ".signed";
            }
            else if (profile.signaturePosition == "Detached")
            {
                outputFilename = Path.GetFileNameWithoutExtension(fullpath);
                outputExt = ".sig";

            }
            else if (profile.signaturePosition == "XML")
            {
                outputFilename = Path.GetFileNameWithoutExtension(fullpath);
                outputExt = ".xml";

            }
            else if (profile.signaturePosition == "Enveloping")
            {
                outputFilename = Path.GetFileNameWithoutExtension(fullpath);
                outputExt = ".signed";

            }
            else
            {
                // Any other position keeps the name and extension, so a.pdf is written as a.pdf in
                // the target folder.
                outputFilename = Path.GetFileNameWithoutExtension(fullpath);
                outputExt = Path.GetExtension(fullpath);
            }

            // On a clash a counter goes before the extension, starting at 1: with a.sig and a1.sig
            // present, the output becomes a2.sig, so files that already exist are never
            // overwritten here.
            if (File.Exists(targetFolder + outputFilename + outputExt))
            {
                // Look for an available slot for the file
                int count = 1;
                while (File.Exists(targetFolder + outputFilename + count.ToString() + outputExt)) count++;
                outputFilename = targetFolder + outputFilename + count.ToString() + outputExt;
            }
            else
            {
                // On both branches outputFilename now holds the full path used for writing and for
                // cleanup.
                outputFilename = targetFolder + outputFilename + outputExt;
            }

            // A fresh stream so the sign output starts empty.
            outStream = new MemoryStream();

            // As on the extract path, a load failure returns before any file is touched.
            ErrorNumbers eError = FileToMemory.LoadFile(fullpath, out inStream);
            if (eError != ErrorNumbers.Success)
                return eError;

            eError = new DetachedSlot(fullpath, null, inStream, outStream, null, profileName, true).TrySign();

            if (eError != ErrorNumbers.Success)
            {
                // The chosen path did not exist at the check above, so a file found there appeared
                // during this call.
                logger.AuditDebug("Deleting file...");
                if (File.Exists(outputFilename))
                    File.Delete(outputFilename);
            }
            else
            {
                // As on the extract path, an empty result leaves no file but still returns
                // Success.
                if (outStream.ToArray().Length > 0)
                {
                    File.WriteAllBytes(outputFilename, outStream.ToArray());
                }
            }
            return eError;
        }
        
        
        /// <summary>
        /// Clicked on Sign
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void SignDetached_Click(object sender, EventArgs e)
        {
            // Error if %OUTPUT% doesn't exist
            if (!Directory.Exists(outputFolderTextBox.Text))
            {
                // The folder check runs before the list check; each shows a translated message and
                // returns before the timer or the blinking form is started.
                Message.Show(Translator.TranslateWord("OUTPUT_FOLDER_NOT_EXISTS"));
                return;
            }
            
            // Error if no files selected
            if (filesListView.Items.Count == 0)
            {
                Message.Show(Translator.TranslateWord("PLEASE_SELECT_FILES"));
                return;
            }

            // Read from settings, which the combo binding keeps in step with the visible
            // selection.
            var profile = DetachedProfileXML.GetDetachedProfile(SettingsManager.Instance.DetachedDefaultProfile);
            // Extract profiles skip both the certificate check and the device check.
            if (profile.toExtract != "1")
            {
                ErrorNumbers eCheckForCert = CardActions.Instance().CheckForCertificate(SettingsManager.Instance.DetachedDefaultProfile, DOCTYPE);
                switch (eCheckForCert)
                {
                    // PopupCanceled shares this case only so that it returns quietly, with no
                    // error message.
                    case ErrorNumbers.PopupCanceled:
                    case ErrorNumbers.Success:
                        // Certificate found
                        if (eCheckForCert == ErrorNumbers.PopupCanceled)
                            return;

                        // Re-read after CheckForCertificate, so the device check sees the profile
                        // as it stands after that call.
                        profile = DetachedProfileXML.GetDetachedProfile(SettingsManager.Instance.DetachedDefaultProfile);

                        if (!CardActions.Instance().IsDeviceConencted(profile))
                        {
                            Message.Show("Device is disconnected");
                            return;
                        }

                        break;
                    // Any other result is shown as an error, and nothing is signed.
                    default:
                        // No certificate found
                        Error2Message.ShowError(eCheckForCert);
                        return;
                }

            }

            // Saved here and restored in finally, on every exit from the try.
            Cursor currentCursor = Cursor.Current;
            BlinkingForm blinkForm = new BlinkingForm();
            bool hasError = false;

            try
            {
                // A new token source is made on each run, and its token goes to the blinking
                // display.
                cancelTokenSource = new CancellationTokenSource();
                CancellationToken cancellationToken = cancelTokenSource.Token;
                Cursor.Current = Cursors.WaitCursor;
                this.Enabled = false;

                blinkForm.Show(this);
                BlinkingControlUtil.DisplayBlinkingControlAsync(blinkForm, "Signing, please wait..", Color.Black, Color.Silver, 1000, false, cancellationToken);

                // Files are signed in list order on the UI thread. On the first failure the method
                // logs, shows a red failure and stops, and outputs already written for earlier
                // files stay on disk.
                foreach (ListViewItem item in filesListView.Items)
                {
                    ErrorNumbers res =  SignDetached((string)item.Tag, SettingsManager.Instance.DetachedDefaultProfile, outputFolderTextBox.Text);
                    if (res != ErrorNumbers.Success)
                    {
                        logger.AuditError(null, res.ToString());
                        resultMessageLabel.ForeColor = Color.Red;
                        resultMessageLabel.Text = Translator.TranslateWord("SIGN_FAILURE");
                        hasError = true;
                        break;
                    }
                }

                // Green success shows only when every file returned Success.
                if (!hasError)
                {
                    resultMessageLabel.ForeColor = Color.Green;
                    resultMessageLabel.Text = Translator.TranslateWord("SIGN_SUCCESS");
                }

            }
            catch (Exception ex)
            {
                // An exception jumps past the success branch, so the label shows failure even
                // though hasError stays false.
                logger.AuditError(ex, "Error: " + ex.Message);
                resultMessageLabel.ForeColor = Color.Red;
                resultMessageLabel.Text = Translator.TranslateWord("SIGN_FAILURE");
            }
            finally
            {
                Cursor.Current = currentCursor;
                // A new timer is made on each click that gets past the checks, whatever the
                // outcome; after 3000 ms timer_Tick hides the message.
                resultMessageTimer = new System.Windows.Forms.Timer { Interval = 3000 };
                resultMessageTimer.Tick += new EventHandler(this.timer_Tick);
                resultMessageTimer.Start();
                // Runs in finally, so the blinking display is ended on success, on failure and on
                // an exception.
                this.cancelBlinkingForm();
            }
        }
        
        private void timer_Tick(object sender, EventArgs e)
        {
            // Stopping first makes the timer fire once, and the label goes back to its hidden
            // startup state.
            resultMessageTimer.Stop();
            resultMessageLabel.ForeColor = SignFlowLayoutPanel.BackColor;
            resultMessageLabel.Text = "";
            // Pumps pending window messages so the cleared label repaints straight away.
            Application.DoEvents();
        }

        /// <summary>
        /// Selects files to be signed to the list
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void selectFileButton_Click(object sender, EventArgs e)
        {
            // These settings replace the designer's Excel-only filter each time, so any file can
            // be picked.
            openFileDialog.Multiselect = true;
            openFileDialog.Filter = "All Files|*.*" ;
            if (openFileDialog.ShowDialog() == DialogResult.OK)
            {
                foreach (String filename in openFileDialog.FileNames)
                {
                    ListViewItem lvi=null;
                    // Path.GetExtension keeps the dot and == is case-sensitive, so "x.SIGNED" gets
                    // the "any" icon.
                    if(Path.GetExtension(filename)== ".signed")
                   {
                       lvi = new ListViewItem(Path.GetFileName(filename), DOCTYPE);
                   }
                   else
                   {
                       lvi = new ListViewItem(Path.GetFileName(filename), "any");
                   }
                   // Items are only appended. The same file added twice is signed twice, and on
                   // the sign path the second output gets a numbered name such as a1.sig.
                   lvi.Tag = filename;
                   lvi.ToolTipText = filename;
                   filesListView.Items.Add(lvi);
                    
                }
            }
        }

        private void ExitButton_Click(object sender, EventArgs e)
        {
            this.Close();
        }

        /// <summary>
        /// Profile changed
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void profilesComboBox_SelectedIndexChanged(object sender, EventArgs e)
        {
            // The selected value is read from the combo: Mono raises this event before the binding
            // has written it to DetachedDefaultProfile.
            var profile = DetachedProfileXML.GetDetachedProfile(profilesComboBox.SelectedValue as string ?? SettingsManager.Instance.DetachedDefaultProfile);
            // The Sign button caption follows the profile: EXTRACT for extract profiles, SIGN
            // otherwise.
            if (profile.toExtract == "1")
                SignButton.Text = Translator.TranslateWord("EXTRACT");
            else
                SignButton.Text = Translator.TranslateWord("SIGN");
            // Persists settings after every selection change, including those set through
            // RefreshProfilesList.
            SettingsManager.Save();
        }

        /// <summary>
        /// Open manage profiles page
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void manageProfilesButton_Click(object sender, EventArgs e)
        {
            // The form stays hidden while the modal profile manager is open, and is shown again
            // when it closes.
            this.Hide();
            ManageProfiles manageProfilesForm = new ManageProfiles();
            manageProfilesForm.GoToNode("detached", this.profilesComboBox.SelectedItem as String);
            manageProfilesForm.ShowDialog();
            this.Show();
            this.Focus();
            // The list is reloaded because profiles may have been added or removed; the callback
            // selects the chosen profile and stores it in settings.
            RefreshProfilesList(DOCTYPE,
                                SettingsManager.Instance.DetachedDefaultProfile, 
                                (p) => { profilesComboBox.SelectedValue = p; SettingsManager.Instance.DetachedDefaultProfile = p; });
        }

        /// <summary>
        /// Select output destination folder
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void selectOuputFolderButton_Click(object sender, EventArgs e)
        {
            // Cancelling the dialog leaves the current folder unchanged.
            if (folderBrowserDialog.ShowDialog() == DialogResult.OK)
            {
                // Setting Text pushes the path into DetachedOutputFolder through the binding,
                // before Save persists it.
                outputFolderTextBox.Text = folderBrowserDialog.SelectedPath;
                SettingsManager.Save();
            }
        }
    }
}
