/*
 * Wraps Google Play Games: activation, sign-in and sign-out, leaderboards and achievements.
 * Whether the user wants to be signed in is kept as an int preference "GPGS", where 1 means signed
 * in and 0 means signed out. SignIn and SignOut keep it in step with the platform and raise the
 * static SignedIn and SignedOut events. Calls that need an account return early when the local
 * user is not authenticated, and the UI calls start a sign-in instead. Successful unlocks are
 * passed on to GameServicesManager.AchievementUnlockSuccess.
 */
using UnityEngine;
using System;
using GooglePlayGames;
using BasicApi = GooglePlayGames.BasicApi;
using GooglePlayGames.BasicApi;

public class GPGSManager : MonoBehaviour
{
    public static GPGSManager instance;

    /// <summary>
    /// Both events start with an empty delegate, so raising them without subscribers does not
    /// throw.
    /// </summary>
    public static event EventHandler SignedIn = delegate { };
    public static event EventHandler SignedOut = delegate { };

    private void Awake()
    {
        if (instance == null)
        {
            instance = this;
        }
        else
        {
            Destroy(this);
        }
        Init();
    }

    void Init()
    {
        PlayGamesPlatform.DebugLogEnabled = true;
        PlayGamesPlatform.Activate();
        // Activation can find a session already authenticated; SignedIn is raised then, without a
        // new sign-in.
        if (PlayGamesPlatform.Instance.localUser.authenticated)
        {
            SignedIn(this, null);
        }
    }

    /// <summary>
    /// Signs in whenever the stored flag is 1, and a missing value defaults to 1. The Play Services
    /// check always runs first and logs its status.
    /// </summary>
    internal void CheckForAutoSignIn()
    {
        if (IsPlayServicesAvailable() && Singleton<SaveAndLoadProxy>.Instance.LoadInt("GPGS", 1) == 1)
        {
            SignIn();
        }
        else
        {
            if (Singleton<SaveAndLoadProxy>.Instance.LoadInt("GPGS", 1) == 1)
            {
                SignIn();
            }
        }
    }

    /// <summary>
    /// Asks the Android GoogleApiAvailability API about the current activity through JNI, and
    /// returns true only for status 0.
    /// </summary>
    private bool IsPlayServicesAvailable()
    {
        AndroidJavaClass apiClass = new AndroidJavaClass("com.google.android.gms.common.GoogleApiAvailability");
        AndroidJavaObject gApiInstance = apiClass.CallStatic<AndroidJavaObject>("getInstance");

        AndroidJavaClass unity = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
        AndroidJavaObject currentActivity = unity.GetStatic<AndroidJavaObject>("currentActivity");

        int status = gApiInstance.Call<int>("isGooglePlayServicesAvailable", currentActivity);
        Debug.Log("[Play Service] Status: " + status);
        return status == 0;
    }

    internal void ToggleSignInOut()
    {
        if (!PlayGamesPlatform.Instance.localUser.authenticated)
        {
            SignIn();
        }
        else if (PlayGamesPlatform.Instance.localUser.authenticated)
        {
            SignOut();
        }
    }

    internal void SignIn()
    {
        if (PlayGamesPlatform.Instance.localUser.authenticated)
            return;

        // Authentication completes in a callback. Only success stores the flag and raises
        // SignedIn; a failure leaves both untouched.
        PlayGamesPlatform.Instance.localUser.Authenticate((bool success) =>
        {
            if (success)
            {
                Singleton<SaveAndLoadProxy>.Instance.SaveInt("GPGS", 1);
                SignedIn(this, null);
            }
        });
    }

    internal void SignOut()
    {
        if (!PlayGamesPlatform.Instance.localUser.authenticated)
            return;

        PlayGamesPlatform.Instance.SignOut();
        // Storing 0 keeps CheckForAutoSignIn from signing in again at the next start.
        Singleton<SaveAndLoadProxy>.Instance.SaveInt("GPGS", 0);
        SignedOut(this, null);
    }

    internal void ShowLeaderboard()
    {
        if (PlayGamesPlatform.Instance.localUser.authenticated)
        {
            PlayGamesPlatform.Instance.ShowLeaderboardUI();
        }
        else
        {
            SignIn();
        }
    }

    internal void SubmitToLeaderboard(int score, string leaderboard)
    {
        if (PlayGamesPlatform.Instance.localUser.authenticated)
        {
            // The score report's result is ignored.
            PlayGamesPlatform.Instance.ReportScore(score, leaderboard, (bool success) => { });
        }
    }

    internal void ShowAchievements()
    {
        if (PlayGamesPlatform.Instance.localUser.authenticated)
        {
            PlayGamesPlatform.Instance.ShowAchievementsUI();
            Debug.Log("[GPGS] Showing Achievements");
        }
        else
        {
            Debug.Log("[GPGS] User is not signed in -> AchievementsUI stays hidden");
            SignIn();
        }
    }

    internal void UnlockAchievement(string id)
    {
        if (!PlayGamesPlatform.Instance.localUser.authenticated)
            return;

        // Reads the cached achievement so that one already unlocked is not reported again.
        BasicApi.Achievement achievement = PlayGamesPlatform.Instance.GetAchievement(id);
        Debug.Log((float)PlayGamesPlatform.Instance.GetAchievement(id).CurrentSteps);

        if (!achievement.IsUnlocked)
        {
            // Reporting 100 percent unlocks a standard achievement in one call.
            PlayGamesPlatform.Instance.ReportProgress(id, 100.0, (bool success) =>
            {
                if (success)
                {
                    Debug.Log("[GPGS] Successfully unlocked achievement '" + achievement.Name + "'");
                    GameServicesManager.instance.AchievementUnlockSuccess(id);
                }
                else
                {
                    Debug.Log("[GPGS] Failed to unlock achievement");
                }
            });
        }
    }

    internal void IncrementAchievement(string id, int steps)
    {
        if (!PlayGamesPlatform.Instance.localUser.authenticated)
            return;

        BasicApi.Achievement achievement = PlayGamesPlatform.Instance.GetAchievement(id);

        // Proceeds while steps remain or the achievement is still locked. After a successful
        // increment it re-reads the state to see whether this call finished it.
        if (achievement.CurrentSteps < achievement.TotalSteps || !achievement.IsUnlocked)
        {
            Debug.Log("[GPGS] Incrementing: " + achievement.Name + "...");

            PlayGamesPlatform.Instance.IncrementAchievement(id, steps, (bool success) =>
            {
                if (success)
                {
                    achievement = PlayGamesPlatform.Instance.GetAchievement(id);
                    Debug.Log("[GPGS] Successfully incremented achievement '" + achievement.Name + "' -> Current Progress " + achievement.CurrentSteps + "%");

                    if (achievement.IsUnlocked || achievement.CurrentSteps == achievement.TotalSteps)
                    {
                        Debug.Log("[GPGS] Successfully unlocked achievement '" + achievement.Name + "'");
                        GameServicesManager.instance.AchievementUnlockSuccess(id);
                    }
                }
                else
                {
                    Debug.Log("[GPGS] Failed to increment achievement");
                }
            });
        }
    }
}
