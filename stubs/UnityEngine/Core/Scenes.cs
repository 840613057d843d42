// Stand-in for the Unity engine's UnityEngine.SceneManagement: scenes built from src/Assets/Scenes/<name>.json, loads and their events.
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.Json;
using UnityEngine.Events;

namespace UnityEngine.SceneManagement
{
    public enum LoadSceneMode { Single = 0, Additive = 1 }

    public struct Scene
    {
        internal int m_Handle;
        internal string m_Name;
        public string name { get { return m_Name; } }
        public int handle { get { return m_Handle; } }
        public static bool operator ==(Scene a, Scene b) { return a.m_Handle == b.m_Handle; }
        public static bool operator !=(Scene a, Scene b) { return a.m_Handle != b.m_Handle; }
        public override bool Equals(object o) { return o is Scene s && s == this; }
        public override int GetHashCode() { return m_Handle; }
    }

    public static class SceneManager
    {
        internal const int DontDestroyScene = -1;
        static int s_NextHandle = 1;
        static Scene s_Active = new Scene { m_Handle = 0, m_Name = "" };
        static readonly List<KeyValuePair<string, AsyncOperation>> s_Pending = new List<KeyValuePair<string, AsyncOperation>>();

        public static event UnityAction<Scene, LoadSceneMode> sceneLoaded;
        public static event UnityAction<Scene> sceneUnloaded;
        public static event UnityAction<Scene, Scene> activeSceneChanged;

        internal static int ActiveHandle { get { return s_Active.m_Handle; } }
        static string ScenesDir { get { return Path.Combine(AssetLoader.AssetsRoot, "Scenes"); } }

        public static Scene GetActiveScene() { return s_Active; }

        public static AsyncOperation LoadSceneAsync(string sceneName) { return LoadSceneAsync(sceneName, LoadSceneMode.Single); }
        public static AsyncOperation LoadSceneAsync(string sceneName, LoadSceneMode mode) { return Queue(sceneName); }

        static AsyncOperation Queue(string name)
        {
            if (!File.Exists(Path.Combine(ScenesDir, name + ".json")))
            {
                Debug.LogError("Scene '" + name + "' couldn't be loaded because it has not been added to the build settings or the AssetBundle has not been loaded.");
                return null;
            }
            var op = new AsyncOperation { m_DueFrame = Time.frameCount + LoadFrames };
            s_Pending.Add(new KeyValuePair<string, AsyncOperation>(name, op));
            return op;
        }

        /// <summary>A load takes time on a device, and the game's waits beside one rely on it (EndPokerPopup hides, releasing its
        /// notification lock, 0.6 s after asking for the map, before the load's sceneLoaded disables it): here 30 frames (1 s).</summary>
        const int LoadFrames = 30;

        /// <summary>A load happens at the start of a frame once its loading time has passed (and allowSceneActivation is set).</summary>
        internal static void RunPending()
        {
            foreach (var p in s_Pending.ToArray())
            {
                if (!p.Value.allowSceneActivation || Time.frameCount < p.Value.m_DueFrame) continue;
                s_Pending.Remove(p);
                LoadNow(p.Key);
                p.Value.Complete();
            }
        }

        internal static void LoadNow(string name)
        {
            Scene old = s_Active;
            foreach (GameObject go in Host.LiveObjects().Where(g => g.m_Scene != DontDestroyScene && g.transform.parent == null).ToArray())
                Host.DestroyNow(go);
            if (old.m_Handle != 0) sceneUnloaded?.Invoke(old);
            s_Active = new Scene { m_Handle = s_NextHandle++, m_Name = name };
            List<GameObject> roots;
            using (JsonDocument doc = JsonDocument.Parse(File.ReadAllText(Path.Combine(ScenesDir, name + ".json")), Serializer.JsonOptions))
                roots = AssetLoader.Load(doc.RootElement, name + ".json", false);
            activeSceneChanged?.Invoke(old, s_Active);
            foreach (GameObject r in roots) Host.ActivateTree(r);
            // As in Unity, a throwing handler is logged (the handlers after it don't run); the load itself stands.
            try { sceneLoaded?.Invoke(s_Active, LoadSceneMode.Single); }
            catch (System.Exception ex) { Debug.LogException(ex); }
        }
    }
}
