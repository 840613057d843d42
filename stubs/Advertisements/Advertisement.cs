// Stand-in for Unity Ads (UnityEngine.Advertisements): every placement is ready, and Show reports Finished through the callback on a later frame.
using System;

namespace UnityEngine.Advertisements
{
    public enum ShowResult { Failed, Skipped, Finished }

    public class ShowOptions
    {
        public Action<ShowResult> resultCallback { get; set; }
    }

    public static class Advertisement
    {
        public static void Initialize(string gameId) { Debug.Log("Advertisement stand-in: initialised for game " + gameId); }

        public static bool IsReady(string placementId) { return true; }

        public static void Show(string placementId, ShowOptions showOptions)
        {
            Debug.Log("Advertisement stand-in: showing " + placementId + " (nothing is shown), result Finished");
            Action<ShowResult> callback = showOptions?.resultCallback;
            if (callback != null) Later.Run(() => callback(ShowResult.Finished));
        }
    }
}
