// Stand-in for the Unity engine's PlayerPrefs: a key/value store kept in a JSON file (GAME_PREFS gives its path), written on every change.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text.Json;

namespace UnityEngine
{
    public static class PlayerPrefs
    {
        static Dictionary<string, JsonElement> s_Values;
        static string s_Path;

        public static string StoragePath
        {
            get
            {
                if (s_Path == null)
                {
                    string env = Environment.GetEnvironmentVariable("GAME_PREFS");
                    s_Path = !string.IsNullOrEmpty(env) ? Path.GetFullPath(env)
                        : Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData, Environment.SpecialFolderOption.Create), "cardgame", "playerprefs.json");
                }
                return s_Path;
            }
            set { s_Path = value; s_Values = null; }
        }

        static Dictionary<string, JsonElement> Values
        {
            get
            {
                if (s_Values == null)
                {
                    s_Values = File.Exists(StoragePath)
                        ? JsonSerializer.Deserialize<Dictionary<string, JsonElement>>(File.ReadAllText(StoragePath)) ?? new Dictionary<string, JsonElement>()
                        : new Dictionary<string, JsonElement>();
                }
                return s_Values;
            }
        }

        static void Set(string key, object value)
        {
            // Every set writes the whole store to the file at once through Save. Unity keeps
            // changes in memory until Save is called or the application quits normally.
            Values[key] = JsonSerializer.SerializeToElement(value);
            Save();
        }

        public static void SetInt(string key, int value) { Set(key, new Dictionary<string, int> { { "int", value } }); }
        public static void SetFloat(string key, float value) { Set(key, new Dictionary<string, float> { { "float", value } }); }
        public static void SetString(string key, string value) { Set(key, new Dictionary<string, string> { { "string", value ?? "" } }); }

        static bool TryGet(string key, string kind, out JsonElement v)
        {
            v = default;
            return Values.TryGetValue(key, out JsonElement e) && e.TryGetProperty(kind, out v);
        }
        public static int GetInt(string key) { return GetInt(key, 0); }
        public static int GetInt(string key, int defaultValue) { return TryGet(key, "int", out JsonElement v) ? v.GetInt32() : defaultValue; }
        public static float GetFloat(string key) { return GetFloat(key, 0f); }
        public static float GetFloat(string key, float defaultValue) { return TryGet(key, "float", out JsonElement v) ? v.GetSingle() : defaultValue; }
        public static string GetString(string key) { return GetString(key, ""); }
        public static string GetString(string key, string defaultValue) { return TryGet(key, "string", out JsonElement v) ? v.GetString() : defaultValue; }

        public static bool HasKey(string key) { return Values.ContainsKey(key); }
        public static void DeleteKey(string key) { if (Values.Remove(key)) Save(); }
        public static void DeleteAll() { Values.Clear(); Save(); }

        public static void Save()
        {
            Directory.CreateDirectory(Path.GetDirectoryName(StoragePath));
            File.WriteAllText(StoragePath, JsonSerializer.Serialize(Values, new JsonSerializerOptions { WriteIndented = true }));
        }
    }
}
