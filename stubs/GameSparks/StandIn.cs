// Stand-in for the GameSparks server: answers requests from a store (event key or request type name -> response JSON) that a test fills, or a run names in GAMESPARKS_STORE; no server logic.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text.Json.Nodes;
using UnityEngine;

namespace GameSparks
{
    public static class GameSparksStandIn
    {
        public static string LocalUserId = "local-player";
        public static string LocalDisplayName = "Local Player";

        /// <summary>Every request sent, as its JSON, oldest first.</summary>
        public static readonly List<string> SentRequests = new List<string>();

        static Dictionary<string, string> s_Store;

        static Dictionary<string, string> Store
        {
            get
            {
                if (s_Store != null) return s_Store;
                s_Store = new Dictionary<string, string>();
                string file = Environment.GetEnvironmentVariable("GAMESPARKS_STORE");
                if (!string.IsNullOrEmpty(file))
                {
                    if (!File.Exists(file)) Debug.LogWarning("GameSparks stand-in: GAMESPARKS_STORE file not found: " + file);
                    else
                        foreach (var p in (JsonObject)JsonNode.Parse(File.ReadAllText(file)))
                            s_Store[p.Key] = p.Value is JsonValue v && v.TryGetValue(out string s) ? s : p.Value?.ToJsonString();
                }
                return s_Store;
            }
        }

        /// <summary>Makes a LogEventRequest with this event key (or another request, under its type name) answer with this response JSON.</summary>
        public static void SetResponse(string key, string responseJson) { Store[key] = responseJson; }
        public static void ClearResponses() { Store.Clear(); }

        internal static string Lookup(string key)
        {
            return key != null && Store.TryGetValue(key, out string json) ? json : null;
        }
    }
}
