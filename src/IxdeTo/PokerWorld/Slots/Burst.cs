using System;
using UnityEngine;

namespace IxdeTo.PokerWorld.Slots
{
    /// <summary>
    /// Burst effect of one big win tier; WinView turns on the one whose state matches.
    /// </summary>
    [Serializable]
    public class Burst
    {
        public WinState state;
        public GameObject obj;
    }
}
