using System;
using System.Globalization;
using System.Resources;
using System.Windows.Forms;

namespace CyraLor
{
    static class Program
    {
        public static ResourceManager s_ResourceManager = Localization.ResourceManager;
        public static CultureInfo m_hebrewCulture = new CultureInfo("he-IL");

        [STAThread]
        static int Main(string[] args)
        {
            Application.EnableVisualStyles();
            Application.SetCompatibleTextRenderingDefault(false);
            return 0;
        }
    }
}
