/*
 * Extension methods on NLog loggers that wrap each message in a LogEventInfo tagged with an
 * EventID property: 2 for the audit helpers, 3 for signing records and 4 for e-mail records. Every
 * method swallows its own exceptions, so logging never throws into the caller. Sign also forwards
 * its event to a second, database-backed logger that GetDBLogger builds lazily from the local XML
 * settings and caches in static fields.
 */
using NLog;
using NLog.Layouts;
using NLog.Targets;

using System;
using System.Linq;
using System.Xml;
using System.Data.SqlClient;
using System.Security.Cryptography;

namespace CyraLor.classes
{
    public static class ClassExtensions
    {
        /// <summary>
        /// Set before the config file is read, so the configuration is read at most once, even when
        /// that read yields no logger or throws.
        /// </summary>
        private static bool s_loaded = false;
        /// <summary>
        /// Cached database logger; stays null when the settings turn SQL logging off or do not name
        /// both a server and a database.
        /// </summary>
        private static Logger s_dbLogger = null;

        /// <summary>
        /// Reads the LogSettings section of the local config, builds a SQL Server connection string
        /// from it and injects that string into the NLog target named DbLog. Returns null when
        /// database logging is off or cannot be set up.
        /// </summary>
        private static Logger GetDBLogger()
        {
            if (!s_loaded)
            {
                s_loaded = true;

                XmlDocument doc = new XmlDocument();
                doc.Load(CTLocalSettings.GetLocalConfigPath());
                XmlNode node = doc.SelectSingleNode("//LogSettings/DBType");
                // A missing DBType node is treated like "sql". Any other value returns null, and
                // because s_loaded is already true, every later call returns the still-null cache.
                if (node != null && node.InnerXml.Trim() != "sql")
                {
                    return null;
                }

                SqlConnectionStringBuilder sqlBuilder = new SqlConnectionStringBuilder();
                node = doc.SelectSingleNode("//LogSettings/SQLServer");
                // Server and database must both be present for a logger to be created; otherwise
                // the method falls through and returns null.
                if (node != null)
                {
                    sqlBuilder.DataSource = node.InnerXml.Trim();
                    node = doc.SelectSingleNode("//LogSettings/SQLDatabase");
                    if (node != null)
                    {
                        sqlBuilder.InitialCatalog = node.InnerXml.Trim();
                        node = doc.SelectSingleNode("//LogSettings/Integrated");
                        // If Integrated is absent, neither credentials nor integrated security are
                        // set, so the connection string holds only the server and database.
                        if (node != null)
                        {
                            // Only "0" selects SQL login with Username and Password; any other
                            // value, such as "1", turns on integrated security.
                            if (node.InnerXml.Trim() == "0")
                            {
                                node = doc.SelectSingleNode("//LogSettings/Username");
                                sqlBuilder.UserID = node.InnerXml.Trim();
                                node = doc.SelectSingleNode("//LogSettings/Password");
                                try
                                {
                                    // The password is stored as Base64 of a DPAPI blob protected
                                    // for the local machine and is read back as ASCII text; any
                                    // decode or unprotect failure returns null.
                                    byte[] passByte = ProtectedData.Unprotect(Convert.FromBase64String(node.InnerXml.Trim()), null, DataProtectionScope.LocalMachine);
                                    sqlBuilder.Password = System.Text.Encoding.ASCII.GetString(passByte);
                                }
                                catch
                                {
                                    return null;
                                }
                            }
                            else
                            {
                                sqlBuilder.IntegratedSecurity = true;
                            }
                        }

                        string sqlConnect = sqlBuilder.ToString();

                        // Both the logger "dblogger" and a target named "DbLog" must exist in the
                        // NLog configuration. The connection string is converted implicitly to a
                        // Layout.
                        s_dbLogger = LogManager.GetLogger("dblogger");
                        DatabaseTarget dbLogTarget = (DatabaseTarget)s_dbLogger.Factory.Configuration.AllTargets.FirstOrDefault(t => t.Name == "DbLog");
                        dbLogTarget.ConnectionString = (Layout)sqlConnect;

                    }
                }
            }
            return s_dbLogger;
        }


        /// <summary>
        /// EventID 2 is shared by all the error, warning and debug helpers, so level alone tells
        /// them apart.
        /// </summary>
        public static void AuditError(this Logger logger, Exception e, string message)
        {
            try
            {

                LogEventInfo eLog = new LogEventInfo(LogLevel.Error, logger.Name, message);
                eLog.Properties.Add("EventID", 2);
                eLog.Exception = e;
                logger.Log(eLog);

            }
            catch { }

        }

        /// <summary>
        /// Logs with an empty message, so the attached exception is the only content.
        /// </summary>
        public static void AuditError(this Logger logger, Exception e)
        {
            try
            {

                LogEventInfo eLog = new LogEventInfo(LogLevel.Error, logger.Name, "");
                eLog.Properties.Add("EventID", 2);
                eLog.Exception = e;
                logger.Log(eLog);

            }
            catch { }
        }

        /// <summary>
        /// No exception is attached; only the text is logged.
        /// </summary>
        public static void AuditError(this Logger logger, string errorMessage)
        {
            try
            { 

                LogEventInfo eLog = new LogEventInfo(LogLevel.Error, logger.Name, errorMessage);
                eLog.Properties.Add("EventID", 2);
                logger.Log(eLog);

            }
            catch { }
        }

        public static void AuditDebug(this Logger logger, string message)
        {
            try
            {

                LogEventInfo eLog = new LogEventInfo(LogLevel.Debug, logger.Name, message);
                eLog.Properties.Add("EventID", 2);
                logger.Log(eLog);

            }
            catch { }
        }

        public static void AuditWarning(this Logger logger, string message)
        {
            try
            { 

                LogEventInfo eLog = new LogEventInfo(LogLevel.Warn, logger.Name, message);
                eLog.Properties.Add("EventID", 2);
                logger.Log(eLog);

            }
            catch { }

        }

        /// <summary>
        /// Writes one pipe-delimited record of a signing attempt to this logger and, when database
        /// logging is configured, writes the same event to the database logger with separate
        /// columns.
        /// </summary>
        public static void Sign(this Logger logger, string filename, string commonName, string profile, string error, double measuredTime = 0)
        {
            try
            { 
                LogLevel logLevel = LogLevel.Info;

                // A null or empty error leaves the level at Info; any text raises it to Error.
                if (!String.IsNullOrEmpty(error))
                {
                    logLevel = LogLevel.Error;
                }

                // For example, ("app.exe", "CN=Dev", "p1", null, 1.5) gives
                // "app.exe|CN=Dev|p1||1.5". measuredTime is formatted with the current culture, so
                // the decimal separator can vary.
                LogEventInfo eLog = new LogEventInfo(logLevel, logger.Name, filename + "|" + commonName + "|" + profile + "|" + error + "|" + measuredTime.ToString());
                eLog.Properties.Add("EventID", 3);
                logger.Log(eLog);

                // The first Sign call triggers the config read; later calls reuse the cached
                // result.
                Logger dbLogger = GetDBLogger();
                if (dbLogger != null)
                {
                    // The same event object is reused, so the database target also receives
                    // EventID 3 and the pipe-delimited message along with these properties.
                    eLog.Properties.Add("User", Environment.UserName);
                    eLog.Properties.Add("Source", logger.Name);
                    eLog.Properties.Add("FileName", filename);
                    eLog.Properties.Add("Certificate", commonName);
                    eLog.Properties.Add("Profile", profile);
                    eLog.Properties.Add("Error", error);
                    eLog.Properties.Add("MeasuredTime", measuredTime);

                    dbLogger.Log(eLog);
                }

            }
            catch { }
        }

        public static void Email(this Logger logger, string filename, string toAddress, string fromAddress, int result, string errMessage)
        {
            try
            {
                // Always logged at Info with EventID 4, whatever result holds.
                LogEventInfo eLog = new LogEventInfo(LogLevel.Info, logger.Name, filename + "|" + toAddress + "|" + fromAddress + "|" + result.ToString() + "|" + errMessage);
                eLog.Properties.Add("EventID", 4);
                logger.Log(eLog);

            }
            catch { }

        }

        /// <summary>
        /// Lower-case hex of the bytes; empty for null.
        /// </summary>
        public static string ToHexString(this byte[] bytes)
        {
            // For example, bytes { 0x0A, 0xFF } give "0aff".
            return bytes == null ? string.Empty : Org.BouncyCastle.Utilities.Encoders.Hex.ToHexString(bytes);
        }
    }
}
