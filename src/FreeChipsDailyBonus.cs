/*
 * Runs a free-chips bonus that fills over a 24-hour window toward a target chosen by the active
 * cluster. The start time, end time and target are persisted through SaveAndLoadProxy. SetCounter
 * creates the window the first time, refreshes the target and starts the counter. The counter
 * derives the amount so far from elapsed real time, and HeartBeat then adds a fixed step each
 * second. Clicking pays out the whole-chip amount and starts a new window. Nothing is set up while
 * the Poker scene is active.
 */
using System;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class FreeChipsDailyBonus : MonoBehaviour
{
    /// <summary>
    /// Chips accrued so far, kept as a float so fractional per-second steps add up. It is held at
    /// TargetAmount once reached.
    /// </summary>
    private float _amountToCollect;

    /// <summary>
    /// Chips added per heartbeat second: the target divided by the window length in seconds.
    /// </summary>
    private float _amountToAdd;

    /// <summary>
    /// Copy of the saved target taken when the counter starts, used for the chip images and the "/
    /// target" text.
    /// </summary>
    private int _targetAmountToCollect;

    public Text chipsAmountText;

    public ChipRewardImages chipsRewardImages;

    public MoveParticlesComp rewardParticles;

    public Slider progressBar;

    public Text timeLeftUntilFull;

    /// <summary>
    /// Targets per cluster. SetTargetAmount indexes this with the active cluster minus one, so
    /// cluster 1 gets 1000 and cluster 6 gets 150000.
    /// </summary>
    private int[] _chipsAmountPerCluster = new int[6]
    {
        1000,
        6000,
        20000,
        50000,
        100000,
        150000
    };

    /// <summary>
    /// Starts at -1 so the first call for a real cluster writes a target.
    /// </summary>
    private int _clusterIndex = -1;

    /// <summary>
    /// Each of these properties reads or writes SaveAndLoadProxy on every access; nothing is cached
    /// here.
    /// </summary>
    private int StartTime
    {
        get
        {
            return Singleton<SaveAndLoadProxy>.Instance.LoadInt("DailyBonusStartTime");
        }
        set
        {
            Singleton<SaveAndLoadProxy>.Instance.SaveInt("DailyBonusStartTime", value);
        }
    }

    private int EndTime
    {
        get
        {
            return Singleton<SaveAndLoadProxy>.Instance.LoadInt("DailyBonusEndTime");
        }
        set
        {
            Singleton<SaveAndLoadProxy>.Instance.SaveInt("DailyBonusEndTime", value);
        }
    }

    private int TargetAmount
    {
        get
        {
            return Singleton<SaveAndLoadProxy>.Instance.LoadInt("DailyBonusTargetAmount");
        }
        set
        {
            Singleton<SaveAndLoadProxy>.Instance.SaveInt("DailyBonusTargetAmount", value);
        }
    }

    private void Awake()
    {
        progressBar.interactable = false;
        // The counter is set again once the world scene loads, after which the handler
        // unsubscribes itself.
        SceneManager.sceneLoaded += OnSceneLoaded;
    }

    private void OnEnable()
    {
        SetCounter();
    }

    private void OnSceneLoaded(Scene scene, LoadSceneMode arg1)
    {
        if (scene.name == "WorldSceneNewV3")
        {
            SceneManager.sceneLoaded -= OnSceneLoaded;
            SetCounter();
        }
    }

    public void SetCounter()
    {
        if (SceneManager.GetActiveScene().name == "Poker")
        {
            return;
        }
        // A missing start-time key means no window exists yet, so a new 24-hour window begins now.
        if (!Singleton<SaveAndLoadProxy>.Instance.HasKey("DailyBonusStartTime"))
        {
            SetNewSaveData();
        }
        SetTargetAmount();
        StartCounter();
        // Chip images are shown only while the object is active in the hierarchy.
        if (base.gameObject.activeInHierarchy)
        {
            chipsRewardImages.Show(_targetAmountToCollect);
        }
        ShowChipAmountText();
    }

    private void StartCounter()
    {
        // This is the fraction of the window already elapsed. For example, 21600 s into an 86400 s
        // window gives 0.25, so a 20000 target starts at 5000 and then grows by about 0.23 chips a
        // second.
        float elapsedFraction = (float)(Singleton<TimeManager>.Instance.RealTime - StartTime) / (float)(EndTime - StartTime);
        _targetAmountToCollect = TargetAmount;
        _amountToCollect = elapsedFraction * (float)_targetAmountToCollect;
        _amountToAdd = (float)_targetAmountToCollect / (float)(EndTime - StartTime);
        progressBar.value = _amountToCollect / (float)TargetAmount;
        int secondsLeft = EndTime - Singleton<TimeManager>.Instance.RealTime;
        if (secondsLeft > 0)
        {
            timeLeftUntilFull.text = "IN " + TimeSpan.FromSeconds(secondsLeft);
            timeLeftUntilFull.color = UITools.COLOR_BLUE;
        }
        else
        {
            timeLeftUntilFull.text = "COLLECT NOW";
            timeLeftUntilFull.color = UITools.COLOR_RED;
        }
        // Once past the end time the fraction exceeds 1. No heartbeat is started then, and the
        // amount is clamped to the target.
        if (_amountToCollect < (float)TargetAmount)
        {
            // Cancelling before InvokeRepeating keeps repeated StartCounter calls from stacking
            // heartbeats.
            CancelInvoke("HeartBeat");
            InvokeRepeating("HeartBeat", 1f, 1f);
        }
        else
        {
            _amountToCollect = TargetAmount;
        }
    }

    private void OnDisable()
    {
        chipsRewardImages.Reset();
        CancelInvoke("HeartBeat");
    }

    /// <summary>
    /// Runs once a second. It adds one step until the target is reached, then holds there, and
    /// refreshes the bar, countdown and amount text.
    /// </summary>
    private void HeartBeat()
    {
        if (_amountToCollect < (float)TargetAmount)
        {
            _amountToCollect += _amountToAdd;
        }
        else
        {
            _amountToCollect = TargetAmount;
        }
        progressBar.value = _amountToCollect / (float)TargetAmount;
        int secondsLeft = EndTime - Singleton<TimeManager>.Instance.RealTime;
        if (secondsLeft > 0)
        {
            timeLeftUntilFull.text = "IN " + TimeSpan.FromSeconds(secondsLeft);
            timeLeftUntilFull.color = UITools.COLOR_BLUE;
        }
        else
        {
            timeLeftUntilFull.text = LanguageManager.GetText("COLLECT_NOW");
            timeLeftUntilFull.color = UITools.COLOR_RED;
        }
        ShowChipAmountText();
    }

    private void ShowChipAmountText()
    {
        // The collected amount is truncated to whole chips for display.
        chipsAmountText.text = UITools.ShortFormatNumber((long)_amountToCollect, true, 10000, 3) + " / " + UITools.ShortFormatNumber(_targetAmountToCollect, false, 10000, 3);
    }

    private void SetNewSaveData()
    {
        StartTime = Singleton<TimeManager>.Instance.RealTime;
        // 86400 seconds is 24 hours.
        EndTime = Singleton<TimeManager>.Instance.RealTime + 86400;
        SetTargetAmount();
    }

    private void SetTargetAmount()
    {
        // Without a WorldManager, the saved target stays as it was.
        if ((UnityEngine.Object)WorldManager.Instance == (UnityEngine.Object)null)
        {
            return;
        }
        int activeCluster = (int)WorldManager.Instance.GetActiveCluster();
        activeCluster--;
        // The target is rewritten only when the cluster differs from the last one this instance
        // saw.
        if (_clusterIndex != activeCluster)
        {
            _clusterIndex = activeCluster;
            TargetAmount = _chipsAmountPerCluster[_clusterIndex];
        }
    }

    public void Show()
    {
        base.gameObject.SetActive(value: true);
    }

    public void OnClick()
    {
        // Clamping before paying means a late click never pays more than the target.
        if (_amountToCollect > (float)TargetAmount)
        {
            _amountToCollect = TargetAmount;
        }
        // Only whole chips are paid; the fractional remainder is lost when the amount resets to 0.
        long chipsToCollect = (long)_amountToCollect;
        // With nothing to collect, the click does nothing and the current window is kept.
        if (chipsToCollect != 0L)
        {
            _amountToCollect = 0f;
            PlayerManager.Instance.UserChips += chipsToCollect;
            GameEvents.Source(SourceType.FREE_DAILY_BONUS, ShopProductCurrencyType.CHIPS, (int)chipsToCollect);
            rewardParticles.MoveParticles(ParticleTarget.Chips, chipsToCollect, 0.5f, null);
            GameEvents.FreeChipsEarned(chipsToCollect);
            // The heartbeat stops before the new window is saved, and StartCounter then restarts
            // it from zero.
            CancelInvoke("HeartBeat");
            SetNewSaveData();
            StartCounter();
            ShowChipAmountText();
        }
    }
}
