/*
 * Keeps a Unix-seconds clock that refreshes once per second, announces each refresh through
 * OnTimeValueUpdated, and records the install time in saved data. Awake sets the time, stores
 * InstallTime on first run, then starts the repeating SetTime. OnDestroy unsubscribes and cancels
 * the repetition before the base singleton cleanup.
 */
using System;
using UnityEngine;
using UnityEngine.SceneManagement;

public class TimeManager : Singleton<TimeManager> {
    private DateTime epochStart;

    public static Action OnTimeValueUpdated;

    private const string TIME_CHEAT_SAVE_KEY = "timeCheat";
    private bool _showTimeCheatingWarning;
    private int realTime;
    
    private void Awake()
    {
        GameEvents.OnGameActivated += OnGameActivated;
        SceneManager.sceneLoaded += OnSceneLoaded;
        epochStart = new DateTime (1970, 1, 1, 0, 0, 0, DateTimeKind.Utc);
        // Called before the install check so that InstallTime is recorded from the current clock
        // rather than 0.
        SetTime();

        if(!Singleton<SaveAndLoadProxy>.Instance.HasKey("InstallTime"))
        {
            InstallTime = RealTime;
        }

        // The first call comes after one second, then one every second. Each call raises
        // OnTimeValueUpdated, which SessionInfo uses as its play-time tick.
        InvokeRepeating("SetTime", 1, 1);
    }

    public override void OnDestroy()
    {
        GameEvents.OnGameActivated -= OnGameActivated;
        SceneManager.sceneLoaded -= OnSceneLoaded;

        CancelInvoke("SetTime");
        base.OnDestroy();
    }

    private void OnGameActivated(int durationInactive)
    {

    }

    private void OnSceneLoaded(Scene loadedScene, LoadSceneMode arg1)
    {

    }

    private void ShowTimeCheatingWarning()
    {
        MenuManager.Instance.Show<MessageMenu>(LanguageManager.GetText("TIME_CHEAT_WARNING_TITLE").ToUpper(), LanguageManager.GetText("TIME_CHEAT_WARNING_MESSAGE"));
        // Shows the localized warning menu, then clears the flag.
        _showTimeCheatingWarning = false;
    }

    public void SetTime()
    {
        // Whole seconds since the Unix epoch in UTC, truncated, e.g. 1.5 seconds past the epoch
        // gives 1.
        RealTime = (int)(DateTime.UtcNow - epochStart).TotalSeconds;
    }

    public int RealTime {
        get {
            return realTime;
        }
        set {
            // Every assignment raises the event, even when the value is unchanged.
            realTime = value;

            if (OnTimeValueUpdated != null)
            {
                OnTimeValueUpdated();
            }
        }
    }

    public float GetTimeElapsedAfterInstall()
    {
        // When no install time is saved, InstallTime reads 0, so this returns RealTime itself.
        return RealTime - InstallTime;
    }

    public int IngameTime {
        get {
            // Seconds since the game started running, truncated.
            return (int)Time.time;
        }
    }

    public int InstallTime {
        get {
            if(Singleton<SaveAndLoadProxy>.Instance.HasKey("InstallTime"))
            {
                return Singleton<SaveAndLoadProxy>.Instance.LoadInt("InstallTime");
            }

            return 0;
        }
        set {
            Singleton<SaveAndLoadProxy>.Instance.SaveInt("InstallTime", value);
        }
    }
}
