// Stand-in for the GameSparks SDK core (GameSparks.Core: GS, GSData, GSRequestData, GSEnumerable): JSON data and the sign-in event.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Text.Json;
using System.Text.Json.Nodes;

namespace GameSparks.Core
{
    public static class GS
    {
        /// <summary>Raised with the player's id when an authentication request succeeds.</summary>
        public static event Action<string> GameSparksAuthenticated;

        /// <summary>
        /// Only FacebookConnectRequest raises this in these stubs, while the real SDK raises it
        /// after any successful authentication response.
        /// </summary>
        internal static void RaiseAuthenticated(string userId) { GameSparksAuthenticated?.Invoke(userId); }
    }

    public class GSData
    {
        internal readonly JsonObject m_Node;

        public GSData() : this(new JsonObject()) { }
        public GSData(string json) : this(Parse(json)) { }
        internal GSData(JsonObject node) { m_Node = node ?? new JsonObject(); }

        internal static JsonObject Parse(string json)
        {
            return string.IsNullOrEmpty(json) ? new JsonObject() : (JsonObject)JsonNode.Parse(json);
        }

        public string JSON { get { return m_Node.ToJsonString(); } }

        public string GetString(string name)
        {
            return m_Node[name] is JsonValue v && v.GetValueKind() == JsonValueKind.String ? v.GetValue<string>() : null;
        }

        public GSData GetGSData(string name)
        {
            return m_Node[name] is JsonObject o ? new GSData(o) : null;
        }

        public List<GSData> GetGSDataList(string name)
        {
            if (!(m_Node[name] is JsonArray a)) return null;
            var list = new List<GSData>();
            foreach (JsonNode n in a) if (n is JsonObject o) list.Add(new GSData(o));
            return list;
        }

        public override string ToString() { return JSON; }
    }

    public class GSRequestData : GSData
    {
        public GSRequestData(string json) : base(json) { }
    }

    /// <summary>A typed view of a list inside a response.</summary>
    public class GSEnumerable<T> : IEnumerable<T>
    {
        readonly List<GSData> m_Items;
        readonly Func<GSData, T> m_Make;

        public GSEnumerable(List<GSData> items, Func<GSData, T> make) { m_Items = items ?? new List<GSData>(); m_Make = make; }

        public IEnumerator<T> GetEnumerator() { foreach (GSData d in m_Items) yield return m_Make(d); }
        IEnumerator IEnumerable.GetEnumerator() { return GetEnumerator(); }
    }
}

namespace GameSparks.Platforms
{
    public interface IGameSparksTimer { }
}
