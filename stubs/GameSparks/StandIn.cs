// Stand-in for the GameSparks server: answers requests from a store (event key, request type name, or "ListChallengeRequest.<state>" -> response JSON, or an array of successive responses) that a test fills, or a run names in GAMESPARKS_STORE; no server logic.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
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

        /// <summary>A stored JSON array holds successive answers: each request takes the next, the last one stays.</summary>
        internal static string Lookup(string key)
        {
            if (key == null || !Store.TryGetValue(key, out string json)) return null;
            if (!json.TrimStart().StartsWith("[") || !(JsonNode.Parse(json) is JsonArray a) || a.Count == 0) return json;
            if (a.Count > 1) Store[key] = new JsonArray(a.Skip(1).Select(n => n?.DeepClone()).ToArray()).ToJsonString();
            return a[0]?.ToJsonString();
        }
    }
}
