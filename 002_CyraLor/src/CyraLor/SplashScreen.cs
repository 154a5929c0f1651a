/*
 * UdpateStatusTextWithStatus is the only entry point. Under a static lock it starts the window on
 * a new STA background thread when none is live, waits for it to be shown, then posts the status
 * to the window's thread. s_instance is shared by both threads and reset on close, so a later
 * update opens a fresh window.
 */
using System;
using System.Drawing;
using System.Threading;
using System.Windows.Forms;

namespace SplashScreenThreaded
{
    public enum TypeOfMessage
    {
        INFO,
        WARNING,
        ERROR
    }

    /// <summary>
    /// A start-up status window that runs on its own thread, so it keeps painting while the
    /// caller's thread loads. The first status update opens it; it closes itself once no update
    /// has come for two seconds, or when the progress reaches 100.
    /// </summary>
    public class SplashScreen : Form
    {
        private static SplashScreen s_instance = null;
        private static readonly object s_lock = new object();

        private readonly Label m_statusLabel = new Label();
        private readonly ProgressBar m_progressBar = new ProgressBar();
        private readonly System.Windows.Forms.Timer m_closeTimer = new System.Windows.Forms.Timer();

        private SplashScreen()
        {
            FormBorderStyle = FormBorderStyle.FixedSingle;
            ControlBox = false;
            ShowInTaskbar = false;
            StartPosition = FormStartPosition.CenterScreen;
            ClientSize = new Size(360, 70);
            Text = Application.ProductName;
            m_statusLabel.SetBounds(12, 10, 336, 20);
            m_progressBar.SetBounds(12, 38, 336, 18);
            Controls.Add(m_statusLabel);
            Controls.Add(m_progressBar);
            m_closeTimer.Interval = 2000;
            m_closeTimer.Tick += (s, e) => Close();
        }

        private void SetStatus(string text, TypeOfMessage type, int progress)
        {
            m_statusLabel.Text = text;
            m_statusLabel.ForeColor = type == TypeOfMessage.ERROR ? Color.Red : type == TypeOfMessage.WARNING ? Color.DarkOrange : SystemColors.ControlText;
            // The bar accepts only 0 to 100, so progress is clamped: 130 shows 100 and -5 shows 0.
            m_progressBar.Value = Math.Max(0, Math.Min(100, progress));
            // Stopping first restarts the interval, so the two seconds count from the latest
            // update.
            m_closeTimer.Stop();
            if (progress >= 100)
            {
                Close();
                return;
            }
            m_closeTimer.Start();
        }

        public static void UdpateStatusTextWithStatus(string text, TypeOfMessage type, int progress)
        {
            lock (s_lock)
            {
                // A disposed window is replaced just as if none existed.
                if (s_instance == null || s_instance.IsDisposed)
                {
                    using (ManualResetEvent shown = new ManualResetEvent(false))
                    {
                        Thread thread = new Thread(() =>
                        {
                            SplashScreen splash = new SplashScreen();
                            splash.Shown += (s, e) => shown.Set();
                            // Takes the same lock, so clearing s_instance cannot interleave with
                            // an update that is reading it.
                            splash.FormClosed += (s, e) => { lock (s_lock) { s_instance = null; } };
                            s_instance = splash;
                            Application.Run(splash);
                        });
                        thread.IsBackground = true;
                        thread.SetApartmentState(ApartmentState.STA);
                        thread.Start();
                        // Waits at most five seconds for Shown. If the handle is still missing
                        // after that, this update is dropped.
                        shown.WaitOne(5000);
                    }
                }
                SplashScreen current = s_instance;
                if (current != null && current.IsHandleCreated)
                {
                    // BeginInvoke only posts the call, so the caller does not wait for the
                    // repaint.
                    current.BeginInvoke(new Action(() => current.SetStatus(text, type, progress)));
                }
            }
        }
    }
}
