using CyraLor.classes;
using System;
using System.IO;

namespace Security.Tests.CyraLor
{
    // Keeps the user's config.xml as it was before a test and puts it back afterwards, so the
    // profiles and rules a test saves do not reach the tests that run after it.
    sealed class ConfigSnapshot : IDisposable
    {
        readonly string config;

        public ConfigSnapshot()
        {
            UserFolder.Init();
            config = File.ReadAllText(CTLocalSettings.GetLocalConfigPath());
        }

        public void Dispose()
        {
            // Through SafeXML, so its cached copy of the file is dropped too.
            var doc = new System.Xml.XmlDocument();
            doc.LoadXml(config);
            SafeXML.SaveXML(doc, CTLocalSettings.GetLocalConfigPath());
            ProfileXML.ClearCache();
        }
    }
}
