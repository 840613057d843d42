// Stand-in for CodeStage Anti-Cheat Toolkit (CodeStage.AntiCheat): detectors that never detect.
using System;
using UnityEngine;

namespace CodeStage.AntiCheat.ObscuredTypes
{
    public static class ObscuredPrefs
    {
        // Raised when stored prefs are found altered; the stand-in finds none, so it is never raised.
        public static Action onAlterationDetected;
    }
}

namespace CodeStage.AntiCheat.Detectors
{
    // The detector is a scene component; none is placed here, so Instance stays null, as when none is added.
    public class TimeCheatingDetector : MonoBehaviour
    {
        public static TimeCheatingDetector Instance { get; private set; }

        private void Awake() { if (Instance == null) Instance = this; }

        private void OnDestroy() { if (Instance == this) Instance = null; }

        public static void StartDetection() { }

        // Checks the clock against online time; the stand-in never reports cheating.
        public void ForceCheck() { }

        // Online time in ms since the epoch; the stand-in queries no time server, and -1 means none was reached.
        public static double GetOnlineTime(string server) { return -1; }
    }
}
