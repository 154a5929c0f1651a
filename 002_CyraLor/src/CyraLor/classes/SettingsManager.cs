using System;
using System.IO;
using System.Runtime.Serialization;

namespace CyraLor.classes
{
    /// <summary>
    /// A class for serializing the settings structure to the file system
    /// and loading the settings structure (from the file system)
    /// </summary>
    [Serializable]
    class SettingsManager
    {
        // singleton instance of the settings structure
        static SettingsData s_instance = null;

        /// <summary>
        /// Return the instance of the settings structure
        /// </summary>
        public static SettingsData Instance
        {
            get
            {
                return s_instance;
            }
        }

        /// <summary>
        /// Load the settings structure from the hard drive
        /// </summary>
        public static void Load()
        {
            try
            {
                // settings.bin is kept in the same folder as the local configuration file.
                string configPath = Path.Combine(Path.GetDirectoryName(CTLocalSettings.GetLocalConfigPath()),
                                     "settings.bin");


               

                // if we have a settings.bin file, then it is safe to load it.
                if (File.Exists(configPath))
                {
                    // DataContractSerializer writes XML text despite the .bin file name.
                    DataContractSerializer serializer = new DataContractSerializer(typeof(SettingsData));
                    // create a file stream (to the file)
                    using (Stream stream = new FileStream(configPath,
                                                   FileMode.Open, FileAccess.Read, FileShare.Read))
                    {
                        // load the instance from the file
                        s_instance = (SettingsData)serializer.ReadObject(stream);
                    }
                }
                else
                {
                    // otherwise, create a new default settings structure
                    s_instance = new SettingsData();
                }

            }
            catch
            {
                // Any failure, such as a bad path or a damaged file, silently falls back to
                // defaults.
                s_instance = new SettingsData();
            }
        }
        /// <summary>
        /// Save the settings structure to the hard drive
        /// </summary>
        public static void Save()
        {
            try
            {
                // Instance stays null until Load has run, so saving before Load writes nothing.
                if (s_instance == null)
                {
                    // nothing to save..do nothing..
                    return;
                }
                // FileMode.Create replaces the whole file. Write errors are swallowed, so the
                // caller cannot tell whether the save succeeded.
                DataContractSerializer serializer = new DataContractSerializer(typeof(SettingsData));
                // create a file stream (to the file)
                Stream stream = new FileStream(Path.Combine(Path.GetDirectoryName(CTLocalSettings.GetLocalConfigPath()),
                                                    "settings.bin"), FileMode.Create, FileAccess.Write, FileShare.None);

                // save the instance to the file
                serializer.WriteObject(stream, s_instance);

                // close the file
                stream.Close();
            }
            catch
            {
            }
        }
    }
}
