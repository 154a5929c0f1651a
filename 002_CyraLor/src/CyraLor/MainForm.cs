/*
 * Builds a fixed-width window that grows one button row per registered screen, laid out top to
 * bottom in registration order, each button running its open action on every click. Settings pages
 * are not built up front: only their factories are stored, and a single settings button is
 * appended last. Each click of that button builds a fresh tabbed dialog from the factories.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;

namespace CyraLor
{
    /// <summary>
    /// The main window: one button per top-level screen, captioned from Localization. Each screen
    /// is registered by one AddScreen line; the settings pages (user controls) by one
    /// AddSettingsPage line each and share the settings dialog.
    /// </summary>
    public class MainForm : Form
    {
        private readonly FlowLayoutPanel m_buttonsPanel = new FlowLayoutPanel();
        /// <summary>
        /// Factories rather than controls, so each opening of the settings dialog gets new page
        /// instances; list order is tab order.
        /// </summary>
        private readonly List<KeyValuePair<string, Func<Control>>> m_settingsPages = new List<KeyValuePair<string, Func<Control>>>();

        public MainForm()
        {
            Text = Application.ProductName;
            StartPosition = FormStartPosition.CenterScreen;
            FormBorderStyle = FormBorderStyle.FixedSingle;
            MaximizeBox = false;
            ClientSize = new Size(260, 60);
            m_buttonsPanel.Dock = DockStyle.Fill;
            m_buttonsPanel.FlowDirection = FlowDirection.TopDown;
            m_buttonsPanel.Padding = new Padding(8);
            Controls.Add(m_buttonsPanel);
            Translator.TranslateDirection(this);

            // Screens: caption key, and how the screen opens.
            AddScreen("LICENSE", () => new LicenseForm().ShowDialog(this));
            AddScreen("LOG", () => new LogForm().ShowDialog(this));
            AddScreen("MANAGE_FOLDER_RULES", () => new EditFolder().ShowDialog(this));
            AddScreen("SIGN_DETACHED", () => new DetachedSign().ShowDialog(this));
            AddScreen("MANAGE_PROFILES", () => new ManageProfiles().ShowDialog(this));
            AddScreen("CHOOSE_CERTIFICATE", () => { if (CardActions.Instance().SetDefaultProfilesCertificate() == ErrorNumbers.CertificateNotFound) Error2Message.ShowError(ErrorNumbers.CertificateNotFound); });
            AddScreen("CHOOSE_IMAGE", () => ImageChooser.ChooseForDefaultProfiles(this));

            // Settings: one dialog with a tab per page.
            AddSettingsPage("GENERAL_SETTINGS", () => new GeneralSettings());
            AddSettingsPage("LOG_SETTINGS", () => new userControls.LogSettings());
            AddSettingsPage("WEBSERVICES", () => new WebServices());

            // Added after every page is registered, so the settings button comes last; with no
            // pages there is no settings button at all.
            if (m_settingsPages.Count > 0)
            {
                AddScreen("GENERAL_SETTINGS", ShowSettings);
            }
        }

        private void AddScreen(string captionKey, Action open)
        {
            // The Tag keeps the caption key on the button.
            Button button = new Button { Size = new Size(228, 30), Tag = captionKey };
            Translator.TranslateControl(button, captionKey);
            // The action runs anew on each click, so the dialog screens create a new form every
            // time.
            button.Click += (s, e) => open();
            m_buttonsPanel.Controls.Add(button);
            // Each button is 30 high plus a default margin of 3 above and below, 36 per row, and
            // 24 covers the panel padding and spare space; with the 8 buttons registered here the
            // height is 24 + 8 * 36 = 312.
            ClientSize = new Size(260, 24 + m_buttonsPanel.Controls.Count * 36);
        }

        private void AddSettingsPage(string captionKey, Func<Control> create)
        {
            m_settingsPages.Add(new KeyValuePair<string, Func<Control>>(captionKey, create));
        }

        private void ShowSettings()
        {
            // Disposing the dialog also disposes the tabs and the page controls created for this
            // showing.
            using (Form dialog = new Form())
            {
                dialog.Text = Translator.TranslateWord("GENERAL_SETTINGS");
                dialog.StartPosition = FormStartPosition.CenterParent;
                TabControl tabs = new TabControl { Dock = DockStyle.Fill };
                // Starting size, so the dialog is at least 300 by 200 however small the pages are.
                Size size = new Size(300, 200);
                foreach (KeyValuePair<string, Func<Control>> page in m_settingsPages)
                {
                    Control control = page.Value();
                    // The page's own size is read before it is docked, so the dialog fits the
                    // largest page in each direction.
                    size = new Size(Math.Max(size.Width, control.Width), Math.Max(size.Height, control.Height));
                    control.Dock = DockStyle.Fill;
                    TabPage tab = new TabPage(Translator.TranslateWord(page.Key));
                    tab.Controls.Add(control);
                    tabs.TabPages.Add(tab);
                }
                // The extra 16 and 32 leave room for the tab headers and borders; pages of 320 by
                // 250 give a client area of 336 by 282.
                dialog.ClientSize = new Size(size.Width + 16, size.Height + 32);
                dialog.Controls.Add(tabs);
                dialog.ShowDialog(this);
            }
        }
    }
}
