/*
 * Sets up a log file for NorroBex only when the host process has no NLog configuration, and writes
 * exceptions to the "NorroBex" logger.
 */
using NLog;
using NLog.Config;
using NLog.Targets;
using System;
using System.IO;

namespace NorroBex.Classes
{
    /// <summary>
    /// NorroBex's own logging: when the host has no NLog configuration, the log goes to
    /// %APPDATA%\CyraLor\NorroBex.log.
    /// </summary>
    public static class Log
    {
        private static readonly Logger logger = LogManager.GetLogger("NorroBex");

        public static string LogFilePath
        {
            get { return Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), "CyraLor", "NorroBex.log"); }
        }

        public static void Init()
        {
            // A host's own configuration is left untouched. A second call to Init also returns
            // here, because the first call set a configuration.
            if (LogManager.Configuration != null)
            {
                return;
            }

            var config = new LoggingConfiguration();
            // Each line holds the timestamp, level, logger name, message and the full exception
            // text.
            var file = new FileTarget("norrobex") { FileName = LogFilePath, Layout = "${longdate} ${level} ${logger}: ${message} ${exception:format=tostring}" };
            config.AddTarget(file);
            // Debug through Fatal covers every level except Trace.
            config.AddRule(LogLevel.Debug, LogLevel.Fatal, file);
            LogManager.Configuration = config;
        }

        public static void WriteLog(Exception ex)
        {
            logger.Error(ex, ex.Message);
        }
    }
}
