/*
 * Locates the desktop executable, loads it by reflection and gives the rest of NorroBex small
 * helpers to create its types, call its static and instance methods, and read or write its fields
 * and properties by name. The path is looked for beside this assembly first and in the registry
 * second; loading then runs the desktop's settings start-up, and the returned Assembly is what
 * every other helper and caller passes back in. Method calls and construction go through Unwrap,
 * so callers see the desktop's own exception rather than a TargetInvocationException. ToResult
 * turns the desktop's error values into Result.
 */
using Microsoft.Win32;
using NorroBex.Exceptions;
using System;
using System.IO;
using System.Reflection;

namespace NorroBex.Classes
{
    /// <summary>
    /// Loads the desktop application's assembly (CyraLor.exe) and reaches its classes by name, so
    /// NorroBex needs no compile-time reference to it.
    /// </summary>
    public static class AssemblyLoader
    {
        private static NLog.Logger logger = NLog.LogManager.GetLogger("AssemblyLoader");

        public const string DesktopFileName = "CyraLor.exe";

        /// <summary>
        /// Reaches both public and non-public members, and FlattenHierarchy also finds static
        /// members declared on base types. Each helper adds Instance or Static, because without one
        /// of them reflection matches no member at all.
        /// </summary>
        private const BindingFlags AnyMember = BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.FlattenHierarchy;

        /// <summary>
        /// Finds CyraLor.exe beside NorroBex.dll, else at the registry value
        /// HKLM\Software\Torrelia\CyraLor\DesktopPath (the full path of the exe).
        /// </summary>
        public static Assembly LoadVelladexTrustAssembly(out Result result)
        {
            // CodeBase, not Location: a host that shadow-copies NorroBex.dll runs it from elsewhere.
            string path = Path.Combine(Path.GetDirectoryName(new Uri(typeof(AssemblyLoader).Assembly.CodeBase).LocalPath), DesktopFileName);
            // Registry fallback: if the key or the DesktopPath value is missing, path becomes null
            // and the overload below throws DesktopNotFoundException.
            if (!File.Exists(path))
            {
                using (RegistryKey key = Registry.LocalMachine.OpenSubKey(@"Software\Torrelia\CyraLor"))
                {
                    // The "as string" cast also gives null for a value stored with a non-string
                    // registry type, which ends in the same exception.
                    path = key?.GetValue("DesktopPath") as string;
                }
            }

            return LoadVelladexTrustAssembly(path, out result);
        }

        /// <summary>
        /// Loads the given desktop assembly and runs its settings start-up, so the licence,
        /// profiles and settings read afterwards are the application's.
        /// </summary>
        public static Assembly LoadVelladexTrustAssembly(string path, out Result result)
        {
            // Becomes SUCCESS only after both LoadFrom and the settings start-up have returned;
            // either one failing throws out of this method.
            result = Result.GENERAL_FAILURE;
            if (string.IsNullOrEmpty(path) || !File.Exists(path))
            {
                throw new DesktopNotFoundException("The desktop application was not found.", path);
            }

            logger.Debug("Loading desktop assembly: " + path);
            Assembly desktopAssembly = Assembly.LoadFrom(path);
            // Runs before the assembly is handed out, so every later call sees the application's
            // loaded settings. An exception thrown inside it reaches the caller unwrapped.
            CallStatic(desktopAssembly, "CyraLor.classes.CTLocalSettings", "CheckLocalSettings");
            result = Result.SUCCESS;
            return desktopAssembly;
        }

        internal static Type GetDesktopType(Assembly desktopAssembly, string typeName)
        {
            // The true argument makes a missing type throw TypeLoadException rather than return
            // null. Nested types are named with '+'.
            return desktopAssembly.GetType(typeName, true);
        }

        internal static object Create(Assembly desktopAssembly, string typeName, params object[] args)
        {
            // Non-public constructors are allowed; the default binder picks the constructor from
            // the runtime types in args, and a null entry matches any reference-type parameter.
            return Unwrap(() => Activator.CreateInstance(GetDesktopType(desktopAssembly, typeName), BindingFlags.Instance | AnyMember, null, args, null));
        }

        internal static object CallStatic(Assembly desktopAssembly, string typeName, string method, params object[] args)
        {
            return Unwrap(() => GetDesktopType(desktopAssembly, typeName).InvokeMember(method, BindingFlags.InvokeMethod | BindingFlags.Static | AnyMember, null, null, args));
        }

        internal static object Call(object target, string method, params object[] args)
        {
            return Unwrap(() => target.GetType().InvokeMember(method, BindingFlags.InvokeMethod | BindingFlags.Instance | AnyMember, null, target, args));
        }

        internal static object Get(object target, string member)
        {
            // Asking for GetField and GetProperty together lets one name read either kind of
            // member. An unknown name throws MissingMemberException. This helper and Set do not go
            // through Unwrap, so a failing getter arrives as TargetInvocationException.
            return target.GetType().InvokeMember(member, BindingFlags.GetField | BindingFlags.GetProperty | BindingFlags.Instance | AnyMember, null, target, null);
        }

        internal static void Set(object target, string member, object value)
        {
            Type type = target.GetType();
            // A field wins over a property of the same name. If neither exists, GetProperty
            // returns null and the call on it throws.
            FieldInfo field = type.GetField(member, BindingFlags.Instance | AnyMember);
            if (field != null)
            {
                field.SetValue(target, value);
            }
            else
            {
                type.GetProperty(member, BindingFlags.Instance | AnyMember).SetValue(target, value);
            }
        }

        /// <summary>
        /// Maps the desktop's ErrorNumbers value onto Result.
        /// </summary>
        internal static Result ToResult(object errorNumber)
        {
            // By value: 0 has more than one name (Success, No_Error).
            if (errorNumber != null && Convert.ToInt32(errorNumber) == 0)
            {
                return Result.SUCCESS;
            }
            // The remaining values are matched by their enum name. A null, any name not listed, or
            // a number with no name falls to GENERAL_FAILURE.
            switch (errorNumber?.ToString())
            {
                case "ProfileDoesNotExist": return Result.PROFILE_NOT_FOUND;
                case "CertificateNotFound":
                case "CertificateIsNotSelected": return Result.CERTIFICATE_NOT_FOUND;
                case "PasswordIncorrect": return Result.PASSWORD_INCORRECT;
                case "DeviceIsDisconnected": return Result.DEVICE_DISCONNECTED;
                case "FileIsCorrupt":
                case "InvalidCMS": return Result.FILE_CORRUPTED;
                case "PopupCanceled": return Result.ACTION_CANCELED;
                case "LicenseExpired":
                case "LimitedLicense":
                case "InsufficientLicenseType":
                case "LicenseNotCompatible":
                case "LicenseIsInvalid":
                case "LicenseOutOfSigns":
                case "LicenseExpiredOrDeactivated":
                case "TrialLicenseCannotSign": return Result.INSUFFICIENT_LICENSE;
                default: return Result.GENERAL_FAILURE;
            }
        }

        private static object Unwrap(Func<object> call)
        {
            try
            {
                return call();
            }
            catch (TargetInvocationException ex) when (ex.InnerException != null)
            {
                // Rethrows the inner exception with its original stack trace kept. The plain throw
                // after it never runs and only satisfies the compiler; a TargetInvocationException
                // with no inner exception is not caught by the filter and passes through as is.
                System.Runtime.ExceptionServices.ExceptionDispatchInfo.Capture(ex.InnerException).Throw();
                throw;
            }
        }
    }
}
