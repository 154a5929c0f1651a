using Xunit;

// The parts keep their settings in one user folder and one registry: tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace System.Runtime.CompilerServices
{
    [AttributeUsage(AttributeTargets.Method)]
    sealed class ModuleInitializerAttribute : Attribute { }
}

namespace Security.Tests
{
    static class UserFolder
    {
        // Mono keeps the certificate store path of the first use: the throwaway user folder
        // (XDG_CONFIG_HOME, Mono's ApplicationData) is set before any test runs.
        [System.Runtime.CompilerServices.ModuleInitializer]
        internal static void Init()
        {
            if (string.IsNullOrEmpty(System.Environment.GetEnvironmentVariable("XDG_CONFIG_HOME")))
                System.Environment.SetEnvironmentVariable("XDG_CONFIG_HOME", System.IO.Path.Combine(System.IO.Path.GetTempPath(), "cyralor-tests-" + System.Diagnostics.Process.GetCurrentProcess().Id));
        }
    }
}
