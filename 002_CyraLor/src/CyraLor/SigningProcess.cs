/*
 * The signing thread calls Run and Stop while the window lives on its own message loop. They
 * coordinate through m_stopped, a check for a window handle, and a join limited to five seconds.
 */
using System;
using System.Drawing;
using System.Threading;
using System.Windows.Forms;

namespace CyraLor
{
    /// <summary>
    /// Progress window shown while a file is signed. The last one created is reachable through
    /// instance; Run shows it on its own UI thread so the signing thread stays free, Stop closes it.
    /// </summary>
    public class SigningProcess : Form
    {
        public static SigningProcess instance;

        public Label textLabel;
        private ProgressBar progressBar;
        private bool m_stopped;
        private Thread m_thread;

        public SigningProcess()
        {
            InitializeComponent();
            instance = this;
        }

        public void Run()
        {
            m_thread = new Thread(() => Application.Run(this));
            m_thread.SetApartmentState(ApartmentState.STA);
            m_thread.IsBackground = true;
            m_thread.Start();
        }

        public void Stop()
        {
            m_stopped = true;
            // Before the handle exists BeginInvoke would throw. The close is then left to OnShown,
            // which checks m_stopped.
            if (IsHandleCreated)
                BeginInvoke(new MethodInvoker(Close));
            // The window's thread ends before the caller goes on (and the process may end).
            if (m_thread != null && m_thread != Thread.CurrentThread)
                m_thread.Join(5000);
        }

        protected override void OnShown(EventArgs e)
        {
            base.OnShown(e);
            // Covers a Stop that arrived before the window was shown: the window closes itself as
            // soon as it appears.
            if (m_stopped)
                Close();
        }

        protected override void OnFormClosed(FormClosedEventArgs e)
        {
            // Clears the static only if no newer window has already replaced this one.
            if (instance == this)
                instance = null;
            base.OnFormClosed(e);
        }

        private void InitializeComponent()
        {
            this.textLabel = new Label();
            this.progressBar = new ProgressBar();
            this.SuspendLayout();
            // 
            // textLabel
            // 
            this.textLabel.Location = new Point(12, 12);
            this.textLabel.Name = "textLabel";
            this.textLabel.Size = new Size(296, 23);
            this.textLabel.TextAlign = ContentAlignment.MiddleCenter;
            // 
            // progressBar
            // 
            this.progressBar.Location = new Point(12, 42);
            this.progressBar.Name = "progressBar";
            this.progressBar.Size = new Size(296, 18);
            this.progressBar.Style = ProgressBarStyle.Marquee;
            // 
            // SigningProcess
            // 
            this.ClientSize = new Size(320, 74);
            this.ControlBox = false;
            this.Controls.Add(this.textLabel);
            this.Controls.Add(this.progressBar);
            this.FormBorderStyle = FormBorderStyle.FixedDialog;
            this.Name = "SigningProcess";
            this.ShowInTaskbar = false;
            this.StartPosition = FormStartPosition.CenterScreen;
            this.TopMost = true;
            this.Text = "VelladexTrust";
            this.ResumeLayout(false);
        }
    }
}
