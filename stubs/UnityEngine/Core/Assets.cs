// Stand-in for Unity's asset access: Resources and AssetBundle serve what the host registered
// (EngineHost.RegisterResource / RegisterBundleAsset); ScriptableObject is a plain data object.
using System;
using System.Linq;

namespace UnityEngine
{
    public static class Resources
    {
        public static Object Load(string path) => Load<Object>(path);
        public static T Load<T>(string path) where T : Object =>
            EngineHost.resources.Where(r => r.path == path).Select(r => r.asset).OfType<T>().FirstOrDefault();
        public static T[] LoadAll<T>(string path) where T : Object =>
            EngineHost.resources.Where(r => r.path == path || r.path.StartsWith(path.TrimEnd('/') + "/"))
                .Select(r => r.asset).OfType<T>().ToArray();
        /// <summary>
        /// Reports done at once and unloads nothing; Unity's unload runs over later frames.
        /// </summary>
        public static AsyncOperation UnloadUnusedAssets() => new AsyncOperation { isDone = true, progress = 1 };
    }

    public class AssetBundle : Object
    {
        internal AssetBundle() { }
        /// <summary>
        /// Searches every registered bundle asset, not only this bundle's contents as Unity does.
        /// </summary>
        public T LoadAsset<T>(string name) where T : Object =>
            EngineHost.bundleAssets.Where(a => string.Equals(a.name, name, StringComparison.OrdinalIgnoreCase))
                .Select(a => a.asset).OfType<T>().FirstOrDefault();
        public void Unload(bool unloadAllLoadedObjects) => destroyed = true;
    }

    public class ScriptableObject : Object
    {
        public static T CreateInstance<T>() where T : ScriptableObject => (T)CreateInstance(typeof(T));
        public static ScriptableObject CreateInstance(Type type)
        {
            var s = (ScriptableObject)Activator.CreateInstance(type, true);
            EngineHost.Call(s, "Awake");
            EngineHost.Call(s, "OnEnable");
            return s;
        }
    }
}
