/*
 * Turns a persisted time-cheat detection into a first warning and later 24-hour bans, and lifts
 * the ban when it expires or after a purchase. Init subscribes to scene loads, game activation,
 * time ticks and shop purchases. It also fetches online time from an NTP host and starts the
 * anti-cheat detector. Outside StartScreen, a raised detection flag runs CheatingDetected. That
 * method uses a saved strike counter: strike 0 shows a warning and stores 1, and at strike 1 a ban
 * starts from server time. Each time tick adds a second to server time and clears the ban once the
 * cooldown end is passed.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class DetectionManager : Singleton<DetectionManager>
{
    /// <summary>
    /// This holds the online time, which is advanced locally by 1000 per tick. It is compared with
    /// cooldown end times built by adding TIME_BANNED, so the arithmetic treats it as milliseconds.
    /// It stays 0 until a fetch succeeds.
    /// </summary>
    private double m_RealTimeServer;

    // Time (in milliseconds) that a player will be banned for if cheating is detected
    private const long TIME_BANNED = 86400000; // 24 hours

    // Key used to access remote settings data
    private const string TIME_CHEAT_ACTIVE = "TIME_CHEAT_ACTIVE";

    /// <summary>
    /// Stores the strike counter: 0 means no warning yet, and 1 means the player has been warned
    /// and further detections ban.
    /// </summary>
    private readonly string m_TimeCheatDetectionSaveKey = "TIMECHEATDETECTION";

    private string TIME_SERVER = "pool.ntp.org";

    void Init()
    {
        SceneManager.sceneLoaded += OnSceneLoaded;
        GameEvents.OnGameActivated += OnGameActivated;
        TimeManager.OnTimeValueUpdated += OnTimeValueUpdated;
        ShopManager.OnShopProductBought += OnShopProductBought;
        GetOnlineTime();

        if (SaveAndLoadProxy.Instance != null)
        {
            // The counter is seeded only when absent, so a strike saved in an earlier session is
            // kept.
            if (!SaveAndLoadProxy.Instance.HasKey(m_TimeCheatDetectionSaveKey))
            {
                SaveAndLoadProxy.Instance.SaveInt(m_TimeCheatDetectionSaveKey, 0);
            }
        }

        if (CodeStage.AntiCheat.Detectors.TimeCheatingDetector.Instance != null)
        {
            CodeStage.AntiCheat.Detectors.TimeCheatingDetector.StartDetection();
            CodeStage.AntiCheat.Detectors.TimeCheatingDetector.Instance.ForceCheck();
        }
    }

    /// <summary>
    /// Any product bought lifts an active ban, whatever the product is.
    /// </summary>
    void OnShopProductBought(ShopProduct shopProduct)
    {
        if (DetectionCheck.Instance != null)
        {
            DetectionCheck.Instance.DetectionDataplayerIsBanned = false;
        }
    }

    //--------------------------------------------------------------------
    void OnSceneLoaded(Scene arg0, LoadSceneMode arg1)
    {
        // Check if time cheating was detected.
        if (arg0.name != "StartScreen")
        {
            // StartScreen is skipped, so the flag stays raised and is handled at the first other
            // scene loaded.
            if (DetectionCheck.Instance != null && DetectionCheck.Instance.DetectionDatadetectionFound == true)
            {
                CheatingDetected();
            }
        }
    }

    //--------------------------------------------------------------------
    void OnGameActivated(int obj)
    {
        // Refreshes the server time on activation, so cooldown comparisons do not rely only on
        // locally counted ticks.
        GetOnlineTime();
        
        if (SceneLoader.Instance.GetActiveScene().name != "StartScreen")
        {
            if (DetectionCheck.Instance != null && DetectionCheck.Instance.DetectionDatadetectionFound == true)
            {
                CheatingDetected();
            }
        }
    }
    
    //--------------------------------------------------------------------
    void OnTimeValueUpdated()
    {
        UpdateServerRealTime();
        CheckIfStillBanned();
    }

    //--------------------------------------------------------------------
    void UpdateServerRealTime()
    {
        // Each tick counts as one second. For example, 60 ticks after a fetch of 5,000,000 give
        // 5,060,000.
        m_RealTimeServer += 1000d;
    }

    //--------------------------------------------------------------------
    // Check if the player is already in time-out for to previous detections.
    void CheckIfStillBanned()
    {
        if (DetectionCheck.Instance != null && DetectionCheck.Instance.DetectionDataplayerIsBanned == true)
        {
            // The comparison is strict, so the ban is still active when server time equals the
            // cooldown end exactly.
            if (m_RealTimeServer > DetectionCheck.Instance.DetectionDatacooldownEndTime)
            {
                DetectionCheck.Instance.DetectionDataplayerIsBanned = false;
            }
        }
    }

    //--------------------------------------------------------------------
    void CheatingDetected()
    {
        // With the remote flag off, this clears the ban and returns before the detection flag is
        // cleared. The flag therefore stays raised and triggers again on later scene loads.
        if (!RemoteSettings.GetBool(TIME_CHEAT_ACTIVE))
        {
            DetectionCheck.Instance.DetectionDataplayerIsBanned = false;      
            return;
        }

        if (ShopManager.Instance == null)
        {
            return;
        }
        
        // The player must not have previously purchased any items
        if (ShopManager.Instance.TotalMoneySpend <= 0)
        {
            // No strike is recorded yet, so the player gets a warning instead of a ban.
            if (SaveAndLoadProxy.Instance.LoadInt(m_TimeCheatDetectionSaveKey) == 0)
            {
                StartCoroutine("FirstTriggerDelay");
            }
            else if (SaveAndLoadProxy.Instance.LoadInt(m_TimeCheatDetectionSaveKey) == 1)
            {
                // At strike 1 a new ban starts only after server time passes the stored cooldown
                // end, so no ban starts while one is still running. The counter stays at 1, so
                // every later detection bans again.
                if (m_RealTimeServer > DetectionCheck.Instance.DetectionDatacooldownEndTime)
                {
                    StartCoroutine("SecondTriggerDelay");
                }
            }
        }

        // Clearing the flag stops the same detection from firing again. The coroutines already
        // started still run, because they only yield at this point.
        if (DetectionCheck.Instance != null)
        {
            DetectionCheck.Instance.DetectionDatadetectionFound = false;
        }
    }

    //--------------------------------------------------------------------
    System.Collections.IEnumerator FirstTriggerDelay()
    {
        yield return new WaitForSeconds(0.15f);
        yield return new WaitForSeconds(0.15f);

        if (MenuManager.Instance != null)
        {
            MenuManager.Instance.Show<MessageMenu>(new object[]
            {
                LanguageManager.GetText("TIME_CHEAT_WARNING_TITLE2").ToUpper(),
                LanguageManager.GetText("TIME_CHEAT_WARNING_MESSAGE2")
            });
        }

        // The strike is stored only after the waits and the message. If the coroutine stops early,
        // for example because the object is disabled, the next detection warns again.
        SaveAndLoadProxy.Instance.SaveInt(m_TimeCheatDetectionSaveKey, 1);
    }

    //--------------------------------------------------------------------
    System.Collections.IEnumerator SecondTriggerDelay()
    {
        yield return new WaitForSeconds(0.15f);
        yield return new WaitForSeconds(0.15f);

        // This sets the end before the ban flag, so CheckIfStillBanned never sees a new ban with
        // the old end. Example: server time 1,000,000 gives an end of 87,400,000.
        DetectionCheck.Instance.DetectionDatacooldownEndTime = (long)m_RealTimeServer + TIME_BANNED;
        
        yield return new WaitForSeconds(0.15f);

        if (MenuManager.Instance != null)
        {
            MenuManager.Instance.Show<MessageMenu>(new object[]
            {
                LanguageManager.GetText("TIME_CHEAT_WARNING_TITLE2").ToUpper(),
                LanguageManager.GetText("TIME_CHEAT_WARNING_MESSAGE3")
            });
        }

        // The ban takes effect only after the message is shown, about 0.45 s after the coroutine
        // starts.
        DetectionCheck.Instance.DetectionDataplayerIsBanned = true;
    }

    //--------------------------------------------------------------------
    private void GetOnlineTime()
    {
        if (GameManager.Instance == null)
        {
            return;
        }
        
        // The connection check gets empty callbacks, so its outcome does not change what follows.
        GameManager.Instance.CheckConnection(
            () => { },
            () => { }
        );

        if (CodeStage.AntiCheat.Detectors.TimeCheatingDetector.Instance != null)
        {
            // Replaces the locally counted time with a fresh value. If the detector is absent, the
            // old value is kept.
            m_RealTimeServer = CodeStage.AntiCheat.Detectors.TimeCheatingDetector.GetOnlineTime(TIME_SERVER);
        }
    }

    //--------------------------------------------------------------------
    private bool IsPenaltyActive
    {
        get
        {
            if (DetectionCheck.Instance == null) return false;

            // Check if the player is currently banned due to prior detection
            if (DetectionCheck.Instance.DetectionDataplayerIsBanned)
                return true;

            return false;
        }
    }

    //--------------------------------------------------------------------
    bool IsFreeChipsAllowed()
    {
        // While banned, this shows the free-chips-disabled decision menu and refuses. Otherwise
        // free chips are allowed.
        if (IsPenaltyActive)
        {
            MenuManager.Instance.Show<DecisionMenu>(new object[] { DecisionMenuType.FREE_CHIPS_DISABLED });
            return false;
        }

        return true;
    }
}
