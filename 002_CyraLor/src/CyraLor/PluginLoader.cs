/*
 * Instance creates the one loader on first use. LoadPlugins builds a new interface-name map and
 * swaps it in only at the end. Before the first load GetPlugins finds nothing. A class
 * implementing several CTHooks interfaces gets one shared instance, listed under each interface's
 * simple name.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using NLog;

namespace CyraLor
{
    /// <summary>
    /// Loads the plugin assemblies from the "plugins" folder beside the executable and keeps one
    /// instance of each public class that implements a CTHooks interface, by interface name.
    /// </summary>
    public class PluginLoader
    {
        private static Logger logger = LogManager.GetLogger("PluginLoader");
        private static PluginLoader s_instance;

        private Dictionary<string, List<object>> m_plugins = new Dictionary<string, List<object>>();

        public static PluginLoader Instance()
        {
            if (s_instance == null)
                s_instance = new PluginLoader();
            return s_instance;
        }

        public static string GetPluginsDir()
        {
            // Based on the executing assembly's location, not the working directory.
            return Path.Combine(Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location), "plugins");
        }

        public void LoadPlugins()
        {
            // Built aside and assigned at the end, so a missing folder or failures leave an empty
            // or partial set, never a mix with the old one.
            Dictionary<string, List<object>> plugins = new Dictionary<string, List<object>>();
            string dir = GetPluginsDir();
            if (Directory.Exists(dir))
            {
                foreach (string file in Directory.GetFiles(dir, "*.dll"))
                {
                    try
                    {
                        // Only exported, concrete classes are considered.
                        foreach (Type type in Assembly.LoadFrom(file).GetExportedTypes().Where(t => t.IsClass && !t.IsAbstract))
                        {
                            // The namespace must be exactly "CTHooks"; the key is the simple name,
                            // such as "IErrorSign".
                            Type[] hooks = type.GetInterfaces().Where(i => i.Namespace == "CTHooks").ToArray();
                            if (hooks.Length == 0)
                                continue;

                            // Needs a public parameterless constructor; a throw skips the rest of
                            // that file's types, but types already added from it stay.
                            object plugin = Activator.CreateInstance(type);
                            foreach (Type hook in hooks)
                            {
                                if (!plugins.ContainsKey(hook.Name))
                                    plugins[hook.Name] = new List<object>();
                                plugins[hook.Name].Add(plugin);
                            }
                            logger.Info($"Plugin loaded: {type.FullName} from {file}");
                        }
                    }
                    catch (Exception ex)
                    {
                        logger.Error(ex, $"Failed to load plugin {file}");
                    }
                }
            }
            m_plugins = plugins;
        }

        public IEnumerable<object> GetPlugins(string interfaceName)
        {
            List<object> plugins;
            if (m_plugins.TryGetValue(interfaceName, out plugins))
                return plugins.ToArray();
            return new object[0];
        }
    }
}
