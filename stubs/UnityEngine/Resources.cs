// Part of the stand-in for the Unity engine: loads assets from the Resources folder beside the
// program (the game's src/Resources, copied there by the build). A ScriptableObject is read from
// PATH.json, a GameObject prefab as Prefab says, a TextAsset as the file's text, other art (a sprite, a texture...) as a blank asset of
// its type when PATH.json is there (nothing is drawn). A loaded asset is kept, so each later load returns the
// same object.
using System;
using System.Collections.Generic;
using System.IO;

namespace UnityEngine
{
    public static class Resources
    {
        private static readonly Dictionary<string, Object> loaded = new Dictionary<string, Object>();

        public static string Folder
        {
            get { return Path.Combine(AppContext.BaseDirectory, "Resources"); }
        }

        public static T Load<T>(string path) where T : Object
        {
            return Load(path, typeof(T)) as T;
        }

        public static Object Load(string path, Type systemTypeInstance)
        {
            string key = systemTypeInstance.FullName + ":" + path;
            if (loaded.TryGetValue(key, out Object asset) && asset != null)
            {
                return asset;
            }
            string file = Path.Combine(Folder, path + ".json");
            if (systemTypeInstance == typeof(GameObject))
            {
                asset = Prefab.Load(path);
            }
            else if (File.Exists(file) && typeof(ScriptableObject).IsAssignableFrom(systemTypeInstance))
            {
                asset = ScriptableObject.CreateLoaded(systemTypeInstance, File.ReadAllText(file));
            }
            else if (File.Exists(file) && systemTypeInstance == typeof(TextAsset))
            {
                asset = new TextAsset { text = File.ReadAllText(file) };
            }
            else if (File.Exists(file) && !typeof(Component).IsAssignableFrom(systemTypeInstance) && !systemTypeInstance.IsAbstract)
            {
                asset = (Object)Activator.CreateInstance(systemTypeInstance, true);
            }
            else
            {
                return null;
            }
            asset.name = Path.GetFileName(path);
            loaded[key] = asset;
            return asset;
        }

        /// <summary>Nothing is unloaded: loaded assets stay, as the ones still referenced would.</summary>
        public static void UnloadUnusedAssets()
        {
        }
    }
}
