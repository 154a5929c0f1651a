using System;
using System.IO;
using System.Reflection;
using CyraLor.classes;

namespace Security.Tests.CyraLor
{
    // Points CyraLor's user folder (ApplicationData, i.e. XDG_CONFIG_HOME under Mono) at a fresh
    // temporary folder, once per test run, and runs the program's start-up settings check there.
    // Tests that touch CyraLor settings call UserFolder.Init() first.
    static class UserFolder
    {
        static string s_path;

        public static string Init()
        {
            if (s_path == null)
            {
                string root = Path.Combine(Path.GetTempPath(), "cyralor-tests-" + Guid.NewGuid().ToString("N"));
                Directory.CreateDirectory(root);
                Environment.SetEnvironmentVariable("XDG_CONFIG_HOME", root);
                // Mono's file dialogs open in the desktop folder and stop on a message box where it
                // is missing, as on a fresh machine.
                Directory.CreateDirectory(Environment.GetFolderPath(Environment.SpecialFolder.Desktop));
                typeof(CTLocalSettings).GetField("s_localConfigPath", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, null);
                // Without the shipped config.xml the program would stop on an error message box.
                if (!File.Exists(CTLocalSettings.GetGlobalConfigPath()))
                    throw new FileNotFoundException("config.xml is not beside " + typeof(CTLocalSettings).Assembly.Location);
                CTLocalSettings.CheckLocalSettings();
                s_path = Path.Combine(root, "CyraLor");
            }
            return s_path;
        }
    }
}
