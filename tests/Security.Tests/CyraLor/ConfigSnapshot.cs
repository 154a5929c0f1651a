using CyraLor.classes;
using System;
using System.IO;

namespace Security.Tests.CyraLor
{
    // Keeps the user's config.xml as it was before a test and puts it back afterwards, so the
    // profiles and rules a test saves do not reach the tests that run after it.
    sealed class ConfigSnapshot : IDisposable
    {
        readonly byte[] config;

        public ConfigSnapshot()
        {
            UserFolder.Init();
            config = File.ReadAllBytes(CTLocalSettings.GetLocalConfigPath());
        }

        public void Dispose()
        {
            File.WriteAllBytes(CTLocalSettings.GetLocalConfigPath(), config);
            ProfileXML.ClearCache();
        }
    }
}
