// Stand-in for the Unity engine's RemoteSettings: values come from Assets/RemoteSettings.json shipped with the game (key -> value); Completed fires once, on a frame after the first subscription.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.Json;
using System.Text.Json.Nodes;

namespace UnityEngine
{
    public static class RemoteSettings
    {
        static Dictionary<string, JsonNode> s_Values;
        static Action<bool, bool, int> s_Completed;
        static bool s_CompletedScheduled;

        static Dictionary<string, JsonNode> Values
        {
            get
            {
                if (s_Values != null) return s_Values;
                s_Values = new Dictionary<string, JsonNode>();
                string file = Path.Combine(AssetLoader.AssetsRoot, "RemoteSettings.json");
                if (!File.Exists(file)) Debug.LogWarning("RemoteSettings stand-in: " + file + " not found, no remote settings");
                else foreach (var p in (JsonObject)JsonNode.Parse(File.ReadAllText(file))) s_Values[p.Key] = p.Value;
                return s_Values;
            }
        }

        /// <summary>Raised once with (wasUpdatedFromServer, settingsChanged, serverResponse), as a fetch that found the shipped values.</summary>
        public static event Action<bool, bool, int> Completed
        {
            add
            {
                s_Completed += value;
                if (s_CompletedScheduled) return;
                s_CompletedScheduled = true;
                // A handler that subscribes after this has run is never called here, whereas Unity
                // raises Completed again on each later fetch, such as when the app resumes.
                Later.Run(() => { Debug.Log("RemoteSettings stand-in: Completed"); s_Completed?.Invoke(true, false, 200); });
            }
            remove { s_Completed -= value; }
        }

        public static string GetString(string key, string defaultValue = "")
        {
            if (!Values.TryGetValue(key, out JsonNode v) || v == null) return defaultValue;
            return v is JsonValue s && s.GetValueKind() == JsonValueKind.String ? s.GetValue<string>() : v.ToJsonString();
        }

        public static bool GetBool(string key, bool defaultValue = false)
        {
            if (!Values.TryGetValue(key, out JsonNode v) || !(v is JsonValue j)) return defaultValue;
            if (j.GetValueKind() == JsonValueKind.True || j.GetValueKind() == JsonValueKind.False) return j.GetValue<bool>();
            return j.TryGetValue(out string s) && bool.TryParse(s, out bool b) ? b : defaultValue;
        }

        public static string[] GetKeys() { return Values.Keys.ToArray(); }
    }
}
