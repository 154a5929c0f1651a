using System;
using CyraLor.classes;
using System.Globalization;
using System.Resources;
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

            CTLocalSettings.CheckLocalSettings();
            LogForm.InitLog();
            CLicense.Instance();
            // PENDING (pdf): if (args.Length > 0) return (int)new CommandLine(args).Process(); once CommandLine.cs compiles.

            Application.Run(new MainForm());
            return 0;
        }
    }
}
