using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

[CollectionDefinition("game", DisableParallelization = true)]
public class GameCollection { }

/// <summary>Boots the game as the example does (StartScreen, then the player loop) on a PlayerPrefs file of its own,
/// and acts through the example's commands. Each run starts from fresh static state, as Unity's domain reload gives
/// every start of the game. The game's fixed URLs reach a loopback responder through the proxy setting.</summary>
public sealed class GameRun : IDisposable
{
    static readonly WebResponder s_Web = new WebResponder(0);
    public readonly string PrefsFile;
    /// <summary>The error and exception lines the game has logged (a test clears it before the steps it checks).</summary>
    public readonly List<string> Errors = new List<string>();
    readonly Application.LogCallback m_Log;

    public GameRun(string prefsFile = null)
    {
        Statics.SnapshotOnce();
        System.Net.Http.HttpClient.DefaultProxy = new System.Net.WebProxy(s_Web.Url);
        PrefsFile = prefsFile ?? Path.Combine(Path.GetTempPath(), "game-tests", Guid.NewGuid() + ".json");
        PlayerPrefs.StoragePath = PrefsFile;
        m_Log = (message, stack, type) => { if (type == LogType.Error || type == LogType.Exception) Errors.Add(message); };
        Application.logMessageReceived += m_Log;
        Host.Boot("StartScreen");
        for (int i = 0; i < 3600 && Scene == "StartScreen"; i++) Host.Frame();
        Host.Run(2f);
    }

    public string Scene { get { return SceneManager.GetActiveScene().name; } }
    public void Wait(float seconds) { Host.Run(seconds); }
    public string Tap(string target) { string r = Commands.Tap(target); Host.Frame(); return r; }
    public void Key(KeyCode key) { Input.PressKey(key); Host.Frame(); }
    public string Show() { return Commands.Show(); }

    public void Dispose()
    {
        Application.logMessageReceived -= m_Log;
        Host.Shutdown();
        Statics.Restore();
    }

    /// <summary>The static fields of the game and the stand-ins as they were before the first run.</summary>
    static class Statics
    {
        class Saved { public FieldInfo Field; public object Value; public object[] Items; }
        static List<Saved> s_Saved;

        public static void SnapshotOnce()
        {
            if (s_Saved != null) return;
            s_Saved = new List<Saved>();
            var types = new[] { typeof(GameManager).Assembly, typeof(Host).Assembly }.SelectMany(a => a.GetTypes()).Where(t => !t.ContainsGenericParameters).ToList();
            types.AddRange(types.Select(t => t.BaseType).Where(b => b != null && b.IsGenericType && !b.ContainsGenericParameters && (b.Assembly == typeof(GameManager).Assembly || b.Assembly == typeof(Host).Assembly)).Distinct().ToList());
            foreach (Type t in types)
                foreach (FieldInfo f in t.GetFields(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (f.IsLiteral) continue;
                    object v;
                    try { v = f.GetValue(null); } catch (Exception) { continue; }
                    s_Saved.Add(new Saved { Field = f, Value = v, Items = v is IDictionary d ? Entries(d) : v is IEnumerable e && !(v is string) ? e.Cast<object>().ToArray() : null });
                }
        }

        static object[] Entries(IDictionary d)
        {
            var list = new List<object>();
            for (IDictionaryEnumerator e = d.GetEnumerator(); e.MoveNext();) list.Add(e.Entry);
            return list.ToArray();
        }

        public static void Restore()
        {
            foreach (Saved s in s_Saved)
            {
                if (s.Items != null && s.Value is IList list && !list.IsFixedSize) { list.Clear(); foreach (object o in s.Items) list.Add(o); }
                else if (s.Items != null && s.Value is IDictionary dict) { dict.Clear(); foreach (DictionaryEntry e in s.Items) dict[e.Key] = e.Value; }
                else if (s.Items != null && s.Value is Array array && array.Rank == 1) for (int i = 0; i < s.Items.Length; i++) array.SetValue(s.Items[i], i);
                if (!s.Field.IsInitOnly) s.Field.SetValue(null, s.Value);
            }
        }
    }
}
