/*
 * Loads machine-wide settings into a shared key dictionary, works out where the per-user and
 * install-wide config files live, and prepares the per-user folder. CheckLocalSettings drives the
 * startup order. FillGlobalSettings reads an ini file beside the assembly, or else the HKLM
 * registry key. The global config.xml is copied into the user's folder when it is absent,
 * CTVersion upgrades that copy, and the logging config and image folders are seeded. Getters read
 * s_configKeys and fall back to defaults when a key is absent. Path getters cache their results,
 * so the license type must be loaded before the local path is first asked for.
 */
using CyraLor.Ini;
using Microsoft.Win32;
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Reflection;
using System.Threading;
using System.Xml;

namespace CyraLor.classes
{
    static class CTLocalSettings
    {
        /// <summary>
        /// Boxed setting values keyed by CONFIG_KEY. FillGlobalSettings and SetRunMode write them,
        /// and the getters read them with casts. A getter that casts without ContainsKey throws
        /// KeyNotFoundException when its key was never set.
        /// </summary>
        public static Dictionary<CONFIG_KEY, object> s_configKeys = new Dictionary<CONFIG_KEY, object>();
        /// <summary>
        /// Cached path results. Each is recomputed only while it is null or empty, so once set it
        /// holds for the rest of the process.
        /// </summary>
        private static string s_localConfigPath = null;
        private static string s_globalConfigPath = null;
        private static string s_globalIniPath = null;
        private static string s_workingDir = null;
        private static NLog.Logger logger = NLog.LogManager.GetLogger("CTLocalSettings");
        /// <summary>
        /// Latest known write time of the local config. It starts at the moment the class is first
        /// used and only moves forward, inside ConfigChanged.
        /// </summary>
        private static DateTime m_configLastChanged = DateTime.Now;

        /// <summary>
        /// Returns GUI until SetRunMode stores a value, because FillGlobalSettings never writes
        /// this key.
        /// </summary>
        public static RUN_MODE GetRunMode()
        {
            if (s_configKeys.ContainsKey(CONFIG_KEY.RUN_MODE))
            {
                return (RUN_MODE)s_configKeys[CONFIG_KEY.RUN_MODE];
            }
            return RUN_MODE.GUI;
        }

        public static string GetVersion()
        {
            // A stored null also falls back to "0". The registry branch stores null when its
            // Version value is absent.
            if (s_configKeys.ContainsKey(CONFIG_KEY.VERSION) && s_configKeys[CONFIG_KEY.VERSION] != null)
            {
                return s_configKeys[CONFIG_KEY.VERSION].ToString();
            }
            return "0";
        }

        public static void SetRunMode(RUN_MODE runMode)
        {
            s_configKeys[CONFIG_KEY.RUN_MODE] = runMode;
        }

        /// <summary>
        /// Resolves the install folder once and caches it. It is the assembly folder when that
        /// folder holds config.xml, otherwise the registry DesktopPath folder if that folder
        /// exists, and otherwise the assembly folder anyway. nlog.config and the image folders are
        /// seeded from it.
        /// </summary>
        public static string GetWorkingDir()
        {
            if (String.IsNullOrEmpty(s_workingDir))
            {
                s_workingDir = Path.GetDirectoryName(Assembly.GetAssembly(typeof(CTLocalSettings)).Location);

                if (!File.Exists(Path.Combine(s_workingDir, "config.xml")))
                {
                    string registryPath = GetRegistryDesktopPath();
                    // An empty or null registry path fails Directory.Exists, so the assembly
                    // folder is kept.
                    if (Directory.Exists(registryPath))
                    {
                        s_workingDir = registryPath;
                    }
                }
            }

            return s_workingDir;
        }

        /// <summary>
        /// For TOKEN or ETOKEN licenses the file sits in the license's custom settings folder when
        /// that folder exists. That result is returned without caching, so it is re-checked on
        /// every call. Otherwise the AppData\CyraLor folder is created if needed and the path
        /// inside it is cached. That cached path wins from then on, so a call made before
        /// FillGlobalSettings sets the license type fixes the AppData location even for a token
        /// license.
        /// </summary>
        public static string GetLocalConfigPath()
        {
            if (String.IsNullOrEmpty(s_localConfigPath))
            {
                if (CTLocalSettings.GetLocalSettingsLicenseType() == "TOKEN" || CTLocalSettings.GetLocalSettingsLicenseType() == "ETOKEN")
                {
                    string licenseFolder = CLicense.Instance().GetCustomSettingsPath();
                    if (Directory.Exists(licenseFolder))
                    {
                        return Path.Combine(licenseFolder, "config.xml");
                    }
                }
                string appDataPath = Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData);
                appDataPath = Path.Combine(appDataPath, "CyraLor");
                if (!Directory.Exists(appDataPath))
                {
                    logger.AuditDebug("Creating directory: " + appDataPath);
                    Directory.CreateDirectory(appDataPath);
                }

                s_localConfigPath = Path.Combine(appDataPath, "config.xml");
            }

            return s_localConfigPath;
        }

        /// <summary>
        /// Reads DesktopPath from HKLM\Software\Torrelia\CyraLor and returns its parent folder. For
        /// example, X\Y\app.exe gives X\Y, while a value naming a folder yields that folder's
        /// parent. Returns empty when the key is missing or an exception is logged, and null when
        /// the key exists but the value is absent or not a string.
        /// </summary>
        public static string GetRegistryDesktopPath()
        {
            string desktopPath = string.Empty;
            try
            {
                RegistryKey regKey = Registry.LocalMachine.OpenSubKey(@"Software\Torrelia\CyraLor");
                if (regKey != null)
                {
                    desktopPath = Path.GetDirectoryName(regKey.GetValue("DesktopPath") as String);
                }
            }
            catch (Exception e)
            {
                logger.Error(e);
            }
            return desktopPath;
        }

        /// <summary>
        /// Prefers config.xml beside the assembly, otherwise the registry folder plus config.xml,
        /// which is cached whether or not that file exists. When the registry yields nothing, the
        /// field stays null or empty and the lookup repeats on the next call.
        /// </summary>
        public static string GetGlobalConfigPath()
        {
            if (String.IsNullOrEmpty(s_globalConfigPath))
            {
                s_globalConfigPath = Path.Combine(Path.GetDirectoryName(Assembly.GetAssembly(typeof(CTLocalSettings)).Location), "config.xml");

                if (!File.Exists(s_globalConfigPath))
                {
                    s_globalConfigPath = GetRegistryDesktopPath();
                    if (!String.IsNullOrEmpty(s_globalConfigPath))
                    {
                        s_globalConfigPath = Path.Combine(s_globalConfigPath, "config.xml");
                    }
                }
            }

            return s_globalConfigPath;
        }

        /// <summary>
        /// s_globalIniPath is set only when CyraLor.ini sits beside the assembly. Otherwise it
        /// stays null, so FillGlobalSettings uses the registry and this is re-evaluated on every
        /// call.
        /// </summary>
        public static string GetGlobalIniPath()
        {
            if (String.IsNullOrEmpty(s_globalIniPath))
            {
                string assemblyDir = Path.GetDirectoryName(Assembly.GetAssembly(typeof(CTLocalSettings)).Location);
                if (File.Exists(Path.Combine(assemblyDir, "CyraLor.ini")))
                {
                    s_globalIniPath = Path.Combine(assemblyDir, "CyraLor.ini");
                }
                else if (!File.Exists(Path.Combine(assemblyDir, "config.xml")))
                {
                    // As a side effect, this fills the global config path cache from the registry
                    // with the same value GetGlobalConfigPath would compute, while this method
                    // itself still returns null.
                    s_globalConfigPath = GetRegistryDesktopPath();
                    if (!String.IsNullOrEmpty(s_globalConfigPath))
                    {
                        s_globalConfigPath = Path.Combine(s_globalConfigPath, "config.xml");
                    }

                }
            }

            return s_globalIniPath;
        }

        /// <summary>
        /// Casts without a presence check, so it throws KeyNotFoundException until
        /// FillGlobalSettings has stored DEF_IMAGE. A stored null is returned as null.
        /// </summary>
        public static String GetDefaultImage()
        {
            return (string)s_configKeys[CONFIG_KEY.DEF_IMAGE];
        }

        /// <summary>
        /// Fills s_configKeys from the ini file's [CyraLor] section when GetGlobalIniPath found
        /// one, and from the HKLM registry key otherwise. File.Exists(null) is false, so a null ini
        /// path selects the registry branch. Enum values are matched by exact, case-sensitive text.
        /// </summary>
        public static void FillGlobalSettings()
        {
            string iniFilePath = GetGlobalIniPath();
            var parser = new FileIniDataParser();
            IniData data = null;

            if (File.Exists(iniFilePath))
            {
                try
                {
                    data = parser.LoadFile(iniFilePath);
                }
                catch (Exception ex)
                {
                    // A failed load is retried once after two seconds. A second failure is not
                    // caught here and propagates, and VerifyLocalSettingsPath then logs it and
                    // shows a message.
                    logger.Error(ex);
                    Thread.Sleep(2000);
                    data = parser.LoadFile(iniFilePath);
                }
            }

            if (File.Exists(iniFilePath))
            {
                // A flag is true only when the key is present and exactly "1". For example, "true"
                // or "yes" gives false.
                if (data["CyraLor"].ContainsKey("auditToEventLog") && data["CyraLor"]["auditToEventLog"].Equals("1"))
                {
                    s_configKeys[CONFIG_KEY.AUDIT_EVENT_LOG] = true;
                }
                else
                {
                    s_configKeys[CONFIG_KEY.AUDIT_EVENT_LOG] = false;

                }

                if (data["CyraLor"].ContainsKey("ConformToLTV") && data["CyraLor"]["ConformToLTV"].Equals("1"))
                {
                    s_configKeys[CONFIG_KEY.CONFORM_TO_LTV] = true;
                }
                else
                {
                    s_configKeys[CONFIG_KEY.CONFORM_TO_LTV] = false;

                }

                if (data["CyraLor"].ContainsKey("ConformToPades") && data["CyraLor"]["ConformToPades"].Equals("1"))
                {
                    s_configKeys[CONFIG_KEY.CONFORM_TO_PADES] = true;
                }
                else
                {
                    s_configKeys[CONFIG_KEY.CONFORM_TO_PADES] = false;

                }

                if (data["CyraLor"].ContainsKey("IncludeCrlInCades") && data["CyraLor"]["IncludeCrlInCades"].Equals("1"))
                {
                    s_configKeys[CONFIG_KEY.INCLUDE_CRL_IN_CADES] = true;
                }
                else
                {
                    s_configKeys[CONFIG_KEY.INCLUDE_CRL_IN_CADES] = false;

                }

                // A LicenseType value matching none of the four names leaves any earlier
                // LICENSE_TYPE entry in place, and with no entry GetLocalSettingsLicenseType
                // reports OFFLINE. A missing key sets OFFLINE explicitly.
                if (data["CyraLor"].ContainsKey("LicenseType"))
                {
                    if (data["CyraLor"]["LicenseType"].Equals("Offline"))
                    {
                        s_configKeys[CONFIG_KEY.LICENSE_TYPE] = LICENSE_TYPE.OFFLINE;
                    }

                    if (data["CyraLor"]["LicenseType"].Equals("Server"))
                    {
                        s_configKeys[CONFIG_KEY.LICENSE_TYPE] = LICENSE_TYPE.SERVER;
                    }

                    if (data["CyraLor"]["LicenseType"].Equals("Token"))
                    {
                        s_configKeys[CONFIG_KEY.LICENSE_TYPE] = LICENSE_TYPE.TOKEN;
                    }

                    if (data["CyraLor"]["LicenseType"].Equals("eToken"))
                    {
                        s_configKeys[CONFIG_KEY.LICENSE_TYPE] = LICENSE_TYPE.ETOKEN;
                    }
                }
                else
                {
                    s_configKeys[CONFIG_KEY.LICENSE_TYPE] = LICENSE_TYPE.OFFLINE;
                }

                // Any value other than the three STU names, or a missing key, selects
                // BAMBOO_MOUSE.
                if (data["CyraLor"].ContainsKey("PadType"))
                {
                    if (data["CyraLor"]["PadType"].Equals("STU300"))
                    {
                        s_configKeys[CONFIG_KEY.PAD_TYPE] = PAD_TYPE.STU300;
                    }
                    else if (data["CyraLor"]["PadType"].Equals("STU520"))
                    {
                        s_configKeys[CONFIG_KEY.PAD_TYPE] = PAD_TYPE.STU520;
                    }
                    else if (data["CyraLor"]["PadType"].Equals("STU430"))
                    {
                        s_configKeys[CONFIG_KEY.PAD_TYPE] = PAD_TYPE.STU430;
                    }
                    else
                    {
                        s_configKeys[CONFIG_KEY.PAD_TYPE] = PAD_TYPE.BAMBOO_MOUSE;
                    }
                }
                else
                {
                    s_configKeys[CONFIG_KEY.PAD_TYPE] = PAD_TYPE.BAMBOO_MOUSE;
                }

                // Without a PadMode key, PAD_MODE is not written here; the registry branch always
                // writes it.
                if (data["CyraLor"].ContainsKey("PadMode"))
                {
                    if (data["CyraLor"]["PadMode"].Equals("1"))
                    {
                        s_configKeys[CONFIG_KEY.PAD_MODE] = PAD_MODE.REMOTE;
                    }
                    else
                    {
                        s_configKeys[CONFIG_KEY.PAD_MODE] = PAD_MODE.LOCAL;
                    }
                }

                // USE_PKCS11 is written only together with pkcs11Lib. Without pkcs11Lib, UsePkcs11
                // reports false and GetPkcs11Lib returns its built-in name.
                if (data["CyraLor"].ContainsKey("pkcs11Lib"))
                {
                    s_configKeys[CONFIG_KEY.PKCS11_LIB] = data["CyraLor"]["pkcs11Lib"];
                    s_configKeys[CONFIG_KEY.USE_PKCS11] = "1".Equals(data["CyraLor"]["usePkcs11"]);
                }

                // These values are stored as read, with no defaults. The Version, LicenseUrl and
                // DateTimeService getters replace null with a fallback.
                s_configKeys[CONFIG_KEY.VERSION] = data["CyraLor"]["Version"];
                s_configKeys[CONFIG_KEY.LICENSE_SERVER] = data["CyraLor"]["LicenseServer"];
                s_configKeys[CONFIG_KEY.DEF_IMAGE] = data["CyraLor"]["Image"];
                s_configKeys[CONFIG_KEY.DATE_TIME_SERVICE] = data["CyraLor"]["DateTimeService"];
                s_configKeys[CONFIG_KEY.LICENSE_URL] = data["CyraLor"]["LicenseUrl"];
            }
            else
            {
                try
                {
                    // If an intermediate key is missing, the chained OpenSubKey dereferences null
                    // and the catch below receives the exception. Only a missing last key gets the
                    // explicit message.
                    RegistryKey regKeyGlobal = Registry.LocalMachine.OpenSubKey("Software").OpenSubKey("Torrelia").OpenSubKey("CyraLor");
                    if (regKeyGlobal == null)
                    {
                        throw new Exception("Registry [Computer\\HKEY_LOCAL_MACHINE\\SOFTWARE\\Torrelia\\CyraLor] does not exist");
                    }

                    // Registry values come back boxed by their registry type. Equals("1") is true
                    // only for a string value, so a DWORD 1 reads as false. An absent value leaves
                    // the entry unset rather than false.
                    if (regKeyGlobal.GetValue("auditToEventLog") != null)
                    {
                        s_configKeys[CONFIG_KEY.AUDIT_EVENT_LOG] = regKeyGlobal.GetValue("auditToEventLog").Equals("1");
                    }

                    if (regKeyGlobal.GetValue("ConformToPades") != null)
                    {
                        s_configKeys[CONFIG_KEY.CONFORM_TO_PADES] = regKeyGlobal.GetValue("ConformToPades").Equals("1");
                    }

                    if (regKeyGlobal.GetValue("ConformToLTV") != null)
                    {
                        s_configKeys[CONFIG_KEY.CONFORM_TO_LTV] = regKeyGlobal.GetValue("ConformToLTV").Equals("1");
                    }

                    if (regKeyGlobal.GetValue("pkcs11Lib") != null)
                    {
                        s_configKeys[CONFIG_KEY.PKCS11_LIB] = regKeyGlobal.GetValue("pkcs11Lib");
                    }

                    if (regKeyGlobal.GetValue("usePkcs11") != null)
                    {
                        s_configKeys[CONFIG_KEY.USE_PKCS11] = regKeyGlobal.GetValue("usePkcs11").Equals("1");
                    }

                    if (regKeyGlobal.GetValue("IncludeCrlInCades") != null)
                    {
                        s_configKeys[CONFIG_KEY.INCLUDE_CRL_IN_CADES] = regKeyGlobal.GetValue("IncludeCrlInCades").Equals("1");
                    }

                    // LicenseType is read without a null check. If the value is absent, this
                    // throws and the catch skips every later assignment, including pad type,
                    // version and the URLs.
                    if (regKeyGlobal.GetValue("LicenseType").Equals("Offline"))
                    {
                        s_configKeys[CONFIG_KEY.LICENSE_TYPE] = LICENSE_TYPE.OFFLINE;
                    }

                    if (regKeyGlobal.GetValue("LicenseType").Equals("Server"))
                    {
                        s_configKeys[CONFIG_KEY.LICENSE_TYPE] = LICENSE_TYPE.SERVER;
                    }

                    if (regKeyGlobal.GetValue("LicenseType").Equals("Token"))
                    {
                        s_configKeys[CONFIG_KEY.LICENSE_TYPE] = LICENSE_TYPE.TOKEN;
                    }

                    if (regKeyGlobal.GetValue("LicenseType").Equals("eToken"))
                    {
                        s_configKeys[CONFIG_KEY.LICENSE_TYPE] = LICENSE_TYPE.ETOKEN;
                    }

                    // The "BAMBOO" default makes a missing value fall through to BAMBOO_MOUSE.
                    if (regKeyGlobal.GetValue("PadType", "BAMBOO").Equals("STU300"))
                    {
                        s_configKeys[CONFIG_KEY.PAD_TYPE] = PAD_TYPE.STU300;
                    }
                    else if (regKeyGlobal.GetValue("PadType", "BAMBOO").Equals("STU520"))
                    {
                        s_configKeys[CONFIG_KEY.PAD_TYPE] = PAD_TYPE.STU520;
                    }
                    else if (regKeyGlobal.GetValue("PadType", "BAMBOO").Equals("STU430"))
                    {
                        s_configKeys[CONFIG_KEY.PAD_TYPE] = PAD_TYPE.STU430;
                    }
                    else
                    {
                        s_configKeys[CONFIG_KEY.PAD_TYPE] = PAD_TYPE.BAMBOO_MOUSE;
                    }

                    // Here the comparison is against the integer 1, so only a DWORD value of 1
                    // gives REMOTE and a string "1" gives LOCAL.
                    if (Equals(1, regKeyGlobal.GetValue("PadMode")))
                    {
                        s_configKeys[CONFIG_KEY.PAD_MODE] = PAD_MODE.REMOTE;
                    }
                    else
                    {
                        s_configKeys[CONFIG_KEY.PAD_MODE] = PAD_MODE.LOCAL;
                    }

                    // Absent values are stored as null, which the null-checking getters replace
                    // with their defaults.
                    s_configKeys[CONFIG_KEY.VERSION] = regKeyGlobal.GetValue("Version");
                    s_configKeys[CONFIG_KEY.LICENSE_SERVER] = regKeyGlobal.GetValue("LicenseServer");
                    s_configKeys[CONFIG_KEY.DEF_IMAGE] = regKeyGlobal.GetValue("Image");
                    s_configKeys[CONFIG_KEY.DATE_TIME_SERVICE] = regKeyGlobal.GetValue("DateTimeService");
                    s_configKeys[CONFIG_KEY.LICENSE_URL] = regKeyGlobal.GetValue("LicenseUrl");
                }
                catch (Exception ex)
                {
                    // Errors are only logged; entries written before the failure stay in
                    // s_configKeys.
                    logger.Error(ex);
                }
            }
        }

        /// <summary>
        /// True only when FillGlobalSettings stored a true flag; an absent entry counts as false.
        /// </summary>
        public static bool UsePkcs11()
        {
            if (s_configKeys.ContainsKey(CONFIG_KEY.USE_PKCS11) && (bool)s_configKeys[CONFIG_KEY.USE_PKCS11])
            {
                logger.Debug("UsePkcs11 true");
                return true;
            }
            logger.Debug("UsePkcs11 false");
            return false;
        }

        public static bool AllowSessionPasswords { set; get; }

        public static bool RemoveParagraphTagsFromEmailBody { set; get; }

        /// <summary>
        /// Chooses the same folder as GetLocalConfigPath, but recomputes it on every call and never
        /// creates the AppData folder. The two can differ if the license type changes after the
        /// local path was cached.
        /// </summary>
        public static string GetConfigDir()
        {
            if (CTLocalSettings.GetLocalSettingsLicenseType() == "TOKEN" || CTLocalSettings.GetLocalSettingsLicenseType() == "ETOKEN")
            {
                string licenseFolder = CLicense.Instance().GetCustomSettingsPath();
                if (Directory.Exists(licenseFolder))
                {
                    return licenseFolder;
                }
            }
            return Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), "CyraLor");
        }

        /// <summary>
        /// Returns empty when no entry exists.
        /// </summary>
        public static string LicenseServer()
        {
            if (s_configKeys.ContainsKey(CONFIG_KEY.LICENSE_SERVER))
            {
                return s_configKeys[CONFIG_KEY.LICENSE_SERVER].ToString();
            }
            return String.Empty;
        }

        /// <summary>
        /// A null entry, as stored when the ini or registry value is absent, counts as missing and
        /// gives the fixed fallback address. DateTimeService below follows the same rule.
        /// </summary>
        public static string LicenseUrl()
        {
            if (s_configKeys.ContainsKey(CONFIG_KEY.LICENSE_URL) && s_configKeys[CONFIG_KEY.LICENSE_URL] != null)
            {
                return s_configKeys[CONFIG_KEY.LICENSE_URL].ToString();
            }
            return "https://license.example/api/";
        }

        public static string DateTimeService()
        {
            if (s_configKeys.ContainsKey(CONFIG_KEY.DATE_TIME_SERVICE) && s_configKeys[CONFIG_KEY.DATE_TIME_SERVICE] != null)
            {
                return s_configKeys[CONFIG_KEY.DATE_TIME_SERVICE].ToString();
            }
            return "http://www.google.com";
        }

        /// <summary>
        /// Returns the enum name; for example, LICENSE_TYPE.ETOKEN gives "ETOKEN". That is the
        /// spelling GetLocalConfigPath and GetConfigDir compare against, so the ini text "eToken"
        /// never reaches callers.
        /// </summary>
        public static string GetLocalSettingsLicenseType()
        {
            logger.Debug("GetLocalSettingsLicenseType");
            if (s_configKeys.ContainsKey(CONFIG_KEY.LICENSE_TYPE))
            {
                logger.Debug(s_configKeys[CONFIG_KEY.LICENSE_TYPE].ToString());
                return s_configKeys[CONFIG_KEY.LICENSE_TYPE].ToString();
            }
            logger.Debug("OFFLINE");
            return "OFFLINE";
        }

        /// <summary>
        /// Throws KeyNotFoundException if FillGlobalSettings never wrote PAD_TYPE, for example when
        /// the registry branch stopped early.
        /// </summary>
        public static PAD_TYPE GetPadType()
        {
            return (PAD_TYPE)s_configKeys[CONFIG_KEY.PAD_TYPE];
        }

        /// <summary>
        /// Falls back to a fixed library file name when no pkcs11Lib was configured.
        /// </summary>
        public static string GetPkcs11Lib()
        {
            if (s_configKeys.ContainsKey(CONFIG_KEY.PKCS11_LIB))
            {
                return s_configKeys[CONFIG_KEY.PKCS11_LIB].ToString();
            }
            return "etpkcs11.dll";
        }

        public static bool IncludeCrlInCades()
        {
            if (s_configKeys.ContainsKey(CONFIG_KEY.INCLUDE_CRL_IN_CADES) && (bool)s_configKeys[CONFIG_KEY.INCLUDE_CRL_IN_CADES])
            {
                return true;
            }
            return false;
        }

        public static void VerifySettingsFile()
        {
            SettingsManager.Load();
        }

        /// <summary>
        /// FillGlobalSettings runs first so that the license type is known before
        /// GetLocalConfigPath caches a folder. A missing local config.xml is created as a copy of
        /// the global file, and then two user flags are read from it. Any failure, including a
        /// missing global file during the copy, is logged and shown, and the flags keep their
        /// previous values.
        /// </summary>
        public static void VerifyLocalSettingsPath()
        {
            try
            {
                FillGlobalSettings();
                VerifySettingsFile();
                string localXMLPath = CTLocalSettings.GetLocalConfigPath();
                string globalXMLPath = CTLocalSettings.GetGlobalConfigPath();
                if (!File.Exists(localXMLPath))
                {
                    File.Copy(globalXMLPath, localXMLPath);
                    if (File.Exists(localXMLPath))
                    {
                        // File.Copy carries over the source's attributes, so a read-only install
                        // copy would make the user copy read-only. Resetting to Normal lets later
                        // saves overwrite it, and it also clears any other attributes.
                        if ((File.GetAttributes(localXMLPath) & FileAttributes.ReadOnly) == FileAttributes.ReadOnly)
                        {
                            File.SetAttributes(localXMLPath, FileAttributes.Normal);
                        }
                    }
                }

                XmlDocument xmlDocLocal = SafeXML.LoadXML(localXMLPath);
                // A missing node reads as "0", so each flag is true only when the node's text is
                // exactly "1".
                CTLocalSettings.AllowSessionPasswords = SafeXML.GetValue(xmlDocLocal.SelectSingleNode("//SaveSessionPasswords"), "0").Equals("1");
                CTLocalSettings.RemoveParagraphTagsFromEmailBody = SafeXML.GetValue(xmlDocLocal.SelectSingleNode("//RemoveParagraphTagsFromEmailBody"), "0").Equals("1");

            }
            catch (Exception ex)
            {
                logger.Error(ex);
                Message.Show("Failed to load settings, please try to reconnect the device.", "Program: " + ex.Message + "\n" + ex.StackTrace);

            }
        }

        /// <summary>
        /// Runs in this order: settings and local config, then the version upgrade, then logging
        /// and image seeding. The upgrade can empty the images folder, and the seeding that follows
        /// refills it from the install folder within the same call.
        /// </summary>
        public static void CheckLocalSettings()
        {
            CTLocalSettings.VerifyLocalSettingsPath();
            CTVersion.VerifyConfigVersion(CTLocalSettings.GetLocalConfigPath());
            // Any error in this block, such as GetFiles throwing because an install image folder
            // is missing, silently abandons the rest of it, so spec-images may stay unseeded.
            try
            {
                // nlog.config is copied from the install folder only when the user folder lacks
                // one, and NLog is then reconfigured from the user copy.
                if (!File.Exists(Path.Combine(CTLocalSettings.GetConfigDir(), "nlog.config")))
                {
                    File.Copy(Path.Combine(CTLocalSettings.GetWorkingDir(), "nlog.config"), Path.Combine(CTLocalSettings.GetConfigDir(), "nlog.config"), true);
                }
                NLog.LogManager.Configuration = new NLog.Config.XmlLoggingConfiguration(Path.Combine(CTLocalSettings.GetConfigDir(), "nlog.config"), true);

                string localImagesXmlPath = Path.Combine(CTLocalSettings.GetConfigDir(), "images");
                string localSpecImagesXmlPath = Path.Combine(CTLocalSettings.GetConfigDir(), "spec-images");

                // Seeding happens only when the folder is missing or empty. Top-level files are
                // copied with overwrite, and subfolders are ignored. A folder that already holds
                // any file is left alone, so images added by a later install are not picked up.
                if (!Directory.Exists(localImagesXmlPath) || Directory.GetFiles(localImagesXmlPath).Length == 0)
                {
                    if (!Directory.Exists(localImagesXmlPath))
                    {
                        Directory.CreateDirectory(localImagesXmlPath);
                    }
                    // The seed source is the install folder: the assembly folder when it holds
                    // config.xml, else the registry install path.
                    string[] files = Directory.GetFiles(Path.Combine(CTLocalSettings.GetWorkingDir(), "images"));
                    if (files.Length > 0)
                    {
                        string fileName = String.Empty;
                        string destPath = String.Empty;
                        foreach (var currentFile in files)
                        {
                            fileName = Path.GetFileName(currentFile);
                            destPath = Path.Combine(localImagesXmlPath, fileName);
                            File.Copy(currentFile, destPath, true);
                        }
                    }
                }
                if (!Directory.Exists(localSpecImagesXmlPath) || Directory.GetFiles(localSpecImagesXmlPath).Length == 0)
                {
                    // CreateDirectory does nothing when the folder already exists, so no existence
                    // check is needed.
                    Directory.CreateDirectory(localSpecImagesXmlPath);
                    string[] files = Directory.GetFiles(Path.Combine(CTLocalSettings.GetWorkingDir(), "spec-images"));
                    if (files.Length > 0)
                    {
                        string fileName = String.Empty;
                        string destPath = String.Empty;
                        foreach (var currentFile in files)
                        {
                            fileName = Path.GetFileName(currentFile);
                            destPath = Path.Combine(localSpecImagesXmlPath, fileName);
                            File.Copy(currentFile, destPath, true);
                        }
                    }
                }
            }
            catch
            {

            }

        }

        /// <summary>
        /// Reports whether the local config was written after dateToCheck. Example: the class is
        /// first used at 10:00, the file is saved at 10:05, and the caller passes 10:02. The stored
        /// time becomes 10:05 and the result is true, while passing 10:06 gives false. Because the
        /// stored time starts at first use, any dateToCheck before that moment returns true even if
        /// the file is older. A missing file reports a very early write time, so it never raises
        /// the stored time.
        /// </summary>
        public static bool ConfigChanged(DateTime dateToCheck)
        {
            FileInfo fi = new FileInfo(CTLocalSettings.GetLocalConfigPath());
            if (fi.LastWriteTime > m_configLastChanged)
            {
                m_configLastChanged = fi.LastWriteTime;
            }
            if (dateToCheck < m_configLastChanged)
            {
                return true;
            }
            return false;
        }
    }

    /// <summary>
    /// Upgrades the user's config.xml when the install copy carries a higher xmlVersion; GetVersion
    /// only forwards to CTLocalSettings.
    /// </summary>
    class CTVersion
    {
        public static string GetVersion()
        {
            return CTLocalSettings.GetVersion();
        }

        /// <summary>
        /// Returns without doing anything unless both files exist. When the global xmlVersion is
        /// higher and equals 1.8, the user file is migrated in place and keeps its other settings.
        /// Otherwise, a user file below 1.8 is replaced by the global copy, and one at 1.8 or above
        /// is left unchanged. Examples: local 1.5 with global 1.8 migrates, 1.5 with 1.9 replaces,
        /// and 1.8 with 1.9 does nothing.
        /// </summary>
        public static void VerifyConfigVersion(string localXMLPath)
        {
            try
            {
                string globalXMLPath = CTLocalSettings.GetGlobalConfigPath();
                if (!File.Exists(globalXMLPath))
                {
                    return;
                }
                if (!File.Exists(localXMLPath))
                {
                    return;
                }
                XmlDocument localConfigDoc = new XmlDocument();
                XmlDocument globalConfigDoc = new XmlDocument();

                localConfigDoc.Load(localXMLPath);
                globalConfigDoc.Load(globalXMLPath);
                // System.Version needs at least "major.minor", so a missing node reads as "0.0".
                // A single number throws, and the catch turns that into an error message.
                var localVersion = new Version(SafeXML.GetValue(localConfigDoc.SelectSingleNode("//xmlVersion"), "0.0"));

                var globalVersion = new Version(SafeXML.GetValue(globalConfigDoc.SelectSingleNode("//xmlVersion"), "0.0"));

                // Version compares component by component, and a missing build number ranks lower.
                // So "1.8.0" is greater than "1.8", and it does not equal it, so it skips the 1.8
                // branch.
                if (globalVersion > localVersion)
                {
                    if (globalVersion.Equals(new Version("1.8")))
                    {
                        string localImagesXmlPath = Path.Combine(CTLocalSettings.GetConfigDir(), "images");
                        if (Directory.Exists(localImagesXmlPath))
                        {
                            foreach (var file in Directory.GetFiles(localImagesXmlPath))
                            {
                                // A file that cannot be deleted is skipped and the migration
                                // continues.
                                try
                                {
                                    File.Delete(file);
                                }
                                catch
                                {
                                }
                            }
                        }
                        foreach (XmlNode node in localConfigDoc.SelectNodes("//image"))
                        {
                            // Every image node is reset to the default image from the global
                            // settings. This throws KeyNotFoundException, which the catch below
                            // shows, if DEF_IMAGE was never set.
                            node.InnerText = (String)CTLocalSettings.s_configKeys[CONFIG_KEY.DEF_IMAGE];
                        }

                        XmlNode versionNode = localConfigDoc.SelectSingleNode("//xmlVersion");
                        // Without an xmlVersion node nothing is stamped, so the file still reads
                        // as 0.0 and the migration repeats on the next start.
                        if (versionNode != null)
                        {
                            versionNode.InnerText = "1.8";
                        }
                        SafeXML.SaveXML(localConfigDoc, localXMLPath);
                    }
                    else if (localVersion < new Version("1.8"))
                    {
                        // The whole file is overwritten, so settings the user changed in the old
                        // copy are lost.
                        File.Copy(globalXMLPath, localXMLPath, true);
                    }
                }
            }
            catch (Exception ex)
            {
                Message.Show("Error!", "Program: " + ex.Message + "\n" + ex.StackTrace);
            }
        }
    }

}
