/*
 * Starts or stops the desktop's folder monitoring for a rule defined in config.xml.
 * StartFolderSigning checks that the rule exists and loads it. If a password is given, it passes
 * that password to the profile the rule names. It then asks FolderSign to start and maps its
 * return value through ToResult. StopFolderSigning passes the rule name straight to
 * StopMonitorFolder.
 */
using System;
using System.Reflection;

namespace NorroBex.Classes
{
    /// <summary>
    /// Folder monitoring of a rule from config.xml through the desktop's FolderSignRule and
    /// FolderSign.
    /// </summary>
    public static class Folders
    {
        private static NLog.Logger logger = NLog.LogManager.GetLogger("Folders");

        public static Result StartFolderSigning(Assembly desktopAssembly, string rule, string password)
        {
            try
            {
                if (!(bool)AssemblyLoader.CallStatic(desktopAssembly, "CyraLor.classes.FolderSignRule", "RuleExists", rule))
                {
                    logger.Error("Rule " + rule + " does not exist");
                    // A missing rule is reported as GENERAL_FAILURE, not PROFILE_NOT_FOUND.
                    return Result.GENERAL_FAILURE;
                }

                object signRule = AssemblyLoader.CallStatic(desktopAssembly, "CyraLor.classes.FolderSignRule", "GetRule", rule);
                // A null or empty password skips this step, so no password is cached or given to
                // the card here.
                if (!string.IsNullOrEmpty(password))
                {
                    // The rule's profile and type members choose which profile gets the password;
                    // a refused password or a missing profile stops here, before monitoring
                    // starts.
                    Result res = DesktopSlot.SetProfilePassword(desktopAssembly, (string)AssemblyLoader.Get(signRule, "profile"), (string)AssemblyLoader.Get(signRule, "type"), password);
                    if (res != Result.SUCCESS)
                    {
                        return res;
                    }
                }
                return AssemblyLoader.ToResult(AssemblyLoader.CallStatic(desktopAssembly, "CyraLor.classes.FolderSign", "StartMonitorFolder", signRule));
            }
            catch (Exception ex)
            {
                logger.Error(ex);
                return Result.GENERAL_FAILURE;
            }
        }

        public static Result StopFolderSigning(Assembly desktopAssembly, string rule)
        {
            try
            {
                AssemblyLoader.CallStatic(desktopAssembly, "CyraLor.classes.FolderSign", "StopMonitorFolder", rule);
                // Any call that returns without throwing counts as SUCCESS, whatever
                // StopMonitorFolder returns.
                return Result.SUCCESS;
            }
            catch (Exception ex)
            {
                logger.Error(ex);
                return Result.GENERAL_FAILURE;
            }
        }
    }
}
