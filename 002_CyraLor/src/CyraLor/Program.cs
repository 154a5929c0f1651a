using System;
using CyraLor.classes;
using Microsoft.Win32;
using System.Globalization;
using System.Resources;
using System.Threading;
using System.Windows.Forms;

namespace CyraLor
{
    static class Program
    {
        public static ResourceManager s_ResourceManager = Localization.ResourceManager;
        public static CultureInfo m_hebrewCulture = new CultureInfo("he-IL");

        /// <summary>
        /// Start-up: settings, logging, licence, then either the command line (with arguments;
        /// its result is the exit code) or the main window.
        /// </summary>
        [STAThread]
        static int Main(string[] args)
        {
            Application.EnableVisualStyles();
            Application.SetCompatibleTextRenderingDefault(false);

            if (args.Length == 0 && !TakeSingleInstance())
            {
                Message.Show(Translator.TranslateWord("APPLICATION_RUNNING"));
                return 1;
            }

            CTLocalSettings.CheckLocalSettings();
            LogForm.InitLog();
            CLicense.Instance();
            if (args.Length > 0)
                return (int)new CommandLine(args).Process();

            // Mono posts every await continuation through one control, made on the first thread that
            // makes a control: here, not on the start-up status window's own thread, which ends.
            SynchronizationContext.SetSynchronizationContext(new WindowsFormsSynchronizationContext());
            WebService.InitializeWCFHosting();
            Application.Run(new MainForm());
            return 0;
        }

        private static Mutex s_mainWindowMutex;

        /// <summary>
        /// The main window runs once per session. A restart through the web service (WebService.cs
        /// AfterRestartThread) marks itself with HKCU\Software\Torrelia\CyraLor\isRestarting = 1,
        /// because the old process may still hold the mutex; the mark is used once.
        /// </summary>
        private static bool TakeSingleInstance()
        {
            bool createdNew;
            s_mainWindowMutex = new Mutex(true, "CyraLor.MainWindow", out createdNew);
            using (RegistryKey key = Registry.CurrentUser.CreateSubKey("Software\\Torrelia\\CyraLor"))
            {
                bool restarting = 1.Equals(key.GetValue("isRestarting", 0));
                key.SetValue("isRestarting", 0, RegistryValueKind.DWord);
                return createdNew || restarting;
            }
        }
    }
}
