// Stand-in for BepInEx, the mod loader: the plug-in attribute and base class, and the start that
// it and Unity do at load. Not the loader.
using System;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;

namespace BepInEx {
    [AttributeUsage(AttributeTargets.Class)]
    public class BepInPlugin : Attribute {
        public string GUID { get; }
        public string Name { get; }
        public Version Version { get; }

        public BepInPlugin(string GUID, string Name, string Version) {
            this.GUID = GUID;
            this.Name = Name;
            this.Version = new Version(Version);
        }
    }

    public abstract class BaseUnityPlugin : MonoBehaviour { }

    public static class PluginLoader {
        // Creates each [BepInPlugin] class of the assembly and sends it Unity's OnEnable message.
        public static List<BaseUnityPlugin> Load(Assembly assembly) {
            List<BaseUnityPlugin> plugins = new List<BaseUnityPlugin>();
            foreach (Type type in assembly.GetTypes()) {
                if (type.GetCustomAttribute<BepInPlugin>() == null || !typeof(BaseUnityPlugin).IsAssignableFrom(type)) continue;
                BaseUnityPlugin plugin = (BaseUnityPlugin)Activator.CreateInstance(type);
                type.GetMethod("OnEnable", BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)?.Invoke(plugin, null);
                plugins.Add(plugin);
            }
            return plugins;
        }
    }
}
