/*
 * Keeps one persistent relay that passes sign-in, leaderboard and achievement calls to a
 * GPGSManager it finds at runtime, and re-raises that manager's sign-in and sign-out through its
 * own static events. Awake keeps the first instance across scene loads and hooks
 * SceneManager.sceneLoaded. Each load starts a coroutine that polls GPGSManager.instance until it
 * is set. The first qualifying load also schedules an auto sign-in check and may show a one-time
 * sign-in menu, then unhooks itself. Most pass-through methods dereference _gameService directly,
 * so they rely on FindGameService having already found the service.
 */
using System;
using System.Collections;
using GooglePlayGames;
using UnityEngine;
using UnityEngine.SceneManagement;

[RequireComponent(typeof(GPGSManager), typeof(GameCenterManager), typeof(SteamWorksManager))]
public class GameServicesManager : MonoBehaviour
{
    /// <summary>
    /// Set by the first instance to Awake; any later copy destroys its own GameObject.
    /// </summary>
    public static GameServicesManager instance;

    /// <summary>
    /// Each static event starts with an empty handler, so Invoke works even when nothing has
    /// subscribed.
    /// </summary>
    public static event EventHandler<GameServiceAchievementArgs> AchievementUnlocked = (sender, args) => { };
    public static event EventHandler GPGSSignedIn = (sender, args) => { };
    public static event EventHandler GPGSSignedOut = (sender, args) => { };
    public static event EventHandler GCSignedIn = (sender, args) => { };

    /// <summary>
    /// Compared case-insensitively with the active scene name once the service is found; a match
    /// triggers CheckForAutoSignIn.
    /// </summary>
    [Header("Check auto sign in on this scene")]
    public string sceneToCheckAutoSignIn;
    /// <summary>
    /// Seconds that CheckForAutoSignIn waits before it looks up the service.
    /// </summary>
    public float waitForAutoSignInCheck;
    /// <summary>
    /// Follows the GPGSManager sign-in state through the handlers added in Awake; the hamburger
    /// buttons read it when they start.
    /// </summary>
    public bool signedIn;

    /// <summary>
    /// Filled by FindGameService from GPGSManager.instance and stays null until that coroutine sees
    /// a non-null instance.
    /// </summary>
    internal GPGSManager _gameService;

    void Awake()
    {
        if (instance == null)
        {
            instance = this;
            DontDestroyOnLoad(gameObject);
        }
        else
        {
            Destroy(gameObject);
        }

        // These subscriptions run after the if/else whether or not this object kept the instance
        // slot. Each one updates signedIn and raises the matching event here, with this as sender
        // and null args.
        GPGSManager.SignedIn += (sender, args) =>
        {
            signedIn = true;
            GPGSSignedIn.Invoke(this, null);
        };
        GPGSManager.SignedOut += (sender, args) =>
        {
            signedIn = false;
            GPGSSignedOut.Invoke(this, null);
        };

        // Stays hooked until one of the early-exit branches in OnSceneLoaded removes it.
        SceneManager.sceneLoaded += OnSceneLoaded;
    }

    void Start()
    {
    }

    private void OnSceneLoaded(Scene arg0, LoadSceneMode arg1)
    {
        if (_gameService == null)
        {
            StartCoroutine(FindGameService());
        }

        // While the intro animation is still running, the handler unhooks itself without
        // scheduling auto sign-in, so later loads no longer reach this code.
        if (ClusterAnimationManager.Instance != null && !ClusterAnimationManager.IsIntroAnimationDone)
        {
            SceneManager.sceneLoaded -= OnSceneLoaded;
            return;
        }

        // The first load whose active scene is not StartScreen schedules the auto sign-in check
        // and unhooks, so this block runs once per subscription.
        if (SceneManager.GetActiveScene().name != "StartScreen")
        {
            StartCoroutine(CheckForAutoSignIn());
            SceneManager.sceneLoaded -= OnSceneLoaded;
            Debug.Log("<color=red>Signing in...</color>");

            if (SaveAndLoadProxy.Instance != null)
            {
                // A stored GPGS value of 1, or an already set EXTRA_MENU_SHOWN_GPGS flag, ends
                // here. Otherwise the flag is saved before the sign-in menu is shown, so the menu
                // appears at most once across saves.
                if (SaveAndLoadProxy.Instance.LoadInt("GPGS") == 1) return;
                if (SaveAndLoadProxy.Instance.LoadInt("EXTRA_MENU_SHOWN_GPGS") == 1) return;

                SaveAndLoadProxy.Instance.SaveInt("EXTRA_MENU_SHOWN_GPGS", 1);
                if (MenuManager.Instance != null)
                {
                    MenuManager.Instance.Show<GooglePlayStoreSignInMenu>();
                }
            }
        }
    }

    public void ToggleSignInOut()
    {
        // ToggleSignInOut, SignIn, SignOut and ShowLeaderboard need _gameService to be set
        // already.
        _gameService.ToggleSignInOut();
    }

    public void SignIn()
    {
        _gameService.SignIn();
    }

    public void SignOut()
    {
        _gameService.SignOut();
    }

    public void ShowLeaderboard()
    {
        _gameService.ShowLeaderboard();
    }

    public void SubmitToLeaderboard(int score, string leaderboard)
    {
        // An empty id is logged and dropped. Unlike the achievement methods, this one quietly
        // skips the call when there is no service.
        if (leaderboard == "")
        {
            Debug.LogError("[GameServiceManager] Invalid Leaderboard ID");
            return;
        }

        if (_gameService != null)
        {
            _gameService.SubmitToLeaderboard(score, leaderboard);
        }
    }

    public IEnumerator CheckForAutoSignIn()
    {
        // Stops at once when the saved GPGS value is 0. Otherwise it waits, runs FindGameService
        // to completion and then asks the service to check. FindGameService also calls
        // CheckForAutoSignIn when the scene matches, so the service can get two checks.
        if (SaveAndLoadProxy.Instance.LoadInt("GPGS") == 0) yield break;

        yield return new WaitForSeconds(waitForAutoSignInCheck);
        yield return FindGameService();
        _gameService.CheckForAutoSignIn();
    }

    public IEnumerator FindGameService()
    {
        // Polls once per frame until GPGSManager.instance is non-null, with no limit on the number
        // of frames.
        while (_gameService == null)
        {
            _gameService = GPGSManager.instance;
            yield return null;
        }

        // Both sides are lowered so the match ignores case; sceneToCheckAutoSignIn must be
        // non-null here.
        if (SceneManager.GetActiveScene().name.ToLower() == sceneToCheckAutoSignIn.ToLower())
        {
            Debug.Log("<color=pink>Game Service: " + _gameService + "</color>");
            _gameService.CheckForAutoSignIn();
        }

        yield return null;
    }

    public void ShowAchievements()
    {
        _gameService.ShowAchievements();
    }

    public void UnlockAchievement(string id)
    {
        if (id == "")
        {
            Debug.LogError("[GameServiceManager] Invalid Achievement ID");
            return;
        }

        _gameService.UnlockAchievement(id);
    }

    public void IncrementAchievement(string id, int steps)
    {
        if (id == "")
        {
            Debug.LogError("[GameServiceManager] Invalid Achievement ID");
            return;
        }

        _gameService.IncrementAchievement(id, steps);
    }

    internal void AchievementUnlockSuccess(string id)
    {
        Debug.Log("AchievementUnlockSuccess");
    }

    private IEnumerator GetUnlockedAchievementData(string id)
    {
        Debug.Log("GetUnlockedAchievementData");
        string achievementName = "";
        ulong xp = 0;
        Texture2D image = null;

        var achievement = PlayGamesPlatform.Instance.GetAchievement(id);
        achievementName = achievement.Name;
        xp = achievement.Points;

        var www = new WWW(achievement.UnlockedImageUrl);
        yield return www;
        image = www.texture;

        AchievementUnlocked.Invoke(null, new GameServiceAchievementArgs(achievementName, xp, image));
        yield return null;
    }
}
