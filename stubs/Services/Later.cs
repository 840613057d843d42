// Shared by the service stand-ins (no Unity or SDK type of its own): runs their answers on a later frame of the player loop, on its thread.
using System;
using System.Collections.Generic;
using UnityEngine;

static class Later
{
    static readonly List<KeyValuePair<int, Action>> s_Queue = new List<KeyValuePair<int, Action>>();
    static bool s_Hooked;

    /// <summary>Runs the action in the player loop once at least the given number of frames have begun.</summary>
    public static void Run(Action action, int frames = 1)
    {
        lock (s_Queue)
        {
            if (!s_Hooked) { Host.OnUpdate += Tick; s_Hooked = true; }
            s_Queue.Add(new KeyValuePair<int, Action>(Time.frameCount + Math.Max(1, frames), action));
        }
    }

    static void Tick()
    {
        var due = new List<Action>();
        lock (s_Queue)
        {
            foreach (var p in s_Queue) if (p.Key <= Time.frameCount) due.Add(p.Value);
            s_Queue.RemoveAll(p => p.Key <= Time.frameCount);
        }
        foreach (Action a in due)
        {
            try { a(); }
            catch (Exception ex) { Debug.LogException(ex); }
        }
    }
}
