/*
 * Rewarded-video card with a capped number of videos per window. Two saved values,
 * VideosWatchCount and WatchVideoIntervalTime, define that window. The first reward in a window
 * sets its end to now plus 82800 s, and UpdateInfo resets the count once RealTime passes that end.
 * IsLocked combines ad availability with the cap, and UpdateInfo picks the locked or unlocked
 * look. OnClick sets _showingAd and asks AdManager for an ad; OnIncentivizedFinished grants the
 * reward on success and clears the flag otherwise.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class FreeChipsWatchVideo : MonoBehaviour
{
    public Text title;
    public Text chipAmountText;
    public ChipRewardImages chipsRewardImages;
    public Color lockedColor;
    public Color unlockedColor;
    public Button button;
    public Image buttonImage;
    public Sprite buttonLockedSprite;
    public Sprite buttonunlockedSprite;
    public GameObject disableOverlay;
    public MoveParticlesComp rewardParticles;

    private bool _showingAd = false;

    /// <summary>
    /// Every cluster gives the same amount, 1000000 chips.
    /// </summary>
    private int[] _chipsAmountPerCluster = new int[6] { 1000000, 1000000, 1000000, 1000000, 1000000, 1000000 };

    private const int MAX_VIDEO_COUNT = 5;
    private const int MAX_VIDEO_COUNT_WHEN_CHEATING = 20;

    private void Awake()
    {
        AdManager.OnIncentivizedFinished += OnIncentivizedFinished;
        AdManager.OnIncentivizedAvailable += OnIncentivizedAvailable;
        GameEvents.OnGameActivated += OnGameActivated;
        DailyChallengeManager.OnChallengeStarted += OnChallengeStarted;
    }

    private void OnDestroy()
    {
        AdManager.OnIncentivizedFinished -= OnIncentivizedFinished;
        AdManager.OnIncentivizedAvailable -= OnIncentivizedAvailable;
        GameEvents.OnGameActivated -= OnGameActivated;
        DailyChallengeManager.OnChallengeStarted -= OnChallengeStarted;
    }

    private void OnChallengeStarted()
    {
        // The reward images are reset only while the active scene is named WorldSceneNewV3.
        if (SceneLoader.Instance.GetActiveScene().name == "WorldSceneNewV3")
            chipsRewardImages.Reset();
    }

    private void OnGameActivated(int obj)
    {
        // activeInHierarchy also skips the refresh when a parent menu is hidden.
        if (gameObject.activeInHierarchy == false) return;

        UpdateInfo();
    }

    private void OnIncentivizedFinished(bool success)
    {
        if (success)
        {
            GiveReward();
        }
        else
        {
            _showingAd = false;
        }
    }

    private void OnIncentivizedAvailable()
    {
        UpdateInfo();
    }

    private void GiveReward()
    {
        // A count of 0 starts a new window. Later rewards in the same window leave its end
        // unchanged.
        if(VideosWatchCount == 0)
        {
            WatchVideoIntervalTime = Singleton<TimeManager>.Instance.RealTime + 82800; //Time + 23 hours
        }

        // The count rises before UpdateInfo runs. For example, after the 5th reward inside the
        // window, the count is 5, which meets the cap, so the card shows as locked.
        VideosWatchCount++;

        int rewardAmount = GetRewardAmount();
        PlayerManager.Instance.UserChips += rewardAmount;

        GameEvents.FreeChipsEarned(rewardAmount);
        GameEvents.Source(SourceType.FREE_WATCH_VIDEO, ShopProductCurrencyType.CHIPS, rewardAmount);

        if (rewardParticles != null)
        {
            rewardParticles.MoveParticles(ParticleTarget.Chips, rewardAmount, 0.5f);

        }
        else
        {
            MenuParticleManager.Instance.SpawnParticles(Vector2.zero, ParticleTarget.Chips, rewardAmount, 0.5f, null, true);
            throw new System.NullReferenceException("rewardParticles is null, now using MenuParticleManager.Instance.SpawnParticles()");
        }
        
        

        UpdateInfo();
        _showingAd = false;
    }

    bool IsLocked()
    {

        // With no ad available the card is locked whatever the count.
        if (!Singleton<AdManager>.Instance.IncentivedAdAvailable)
            return true;

        // Inside the window the cap decides; past its end the card is unlocked even before
        // UpdateInfo resets the count.
        if (Singleton<TimeManager>.Instance.RealTime < WatchVideoIntervalTime)
        {
            if (VideosWatchCount >= GetMaxVideoCount())
                return true;
            else
                return false;
        }
        else
        {
            return false;
        }
    }

    int GetMaxVideoCount()
    {
        return MAX_VIDEO_COUNT;
    }

    private int WatchVideoIntervalTime
    {
        // The window end is stored as an int in the same units as TimeManager.RealTime.
        get { return Singleton<SaveAndLoadProxy>.Instance.LoadInt("WatchVideoIntervalTime"); }
        set { Singleton<SaveAndLoadProxy>.Instance.SaveInt("WatchVideoIntervalTime", value); }
    }

    private int VideosWatchCount
    {
        get { return Singleton<SaveAndLoadProxy>.Instance.LoadInt("VideosWatchCount"); }
        set { Singleton<SaveAndLoadProxy>.Instance.SaveInt("VideosWatchCount", value); }
    }

    private void OnEnable()
    {
        // The Poker scene skips both the refresh and the _showingAd reset.
        if (SceneManager.GetActiveScene().name == "Poker") return;

        UpdateInfo();
        _showingAd = false;
    }

    private void OnDisable()
    {
        chipsRewardImages.Reset();
    }

    public void Show()
    {
        gameObject.SetActive(true);
    }

    private void UpdateInfo()
    {
        // reset if day passed
        if(Singleton<TimeManager>.Instance.RealTime > WatchVideoIntervalTime)
        {
            // The comparison is strict, so at exactly the window end the count is kept, while
            // IsLocked already treats the card as unlocked.
            VideosWatchCount = 0;
        }

        int rewardAmount = GetRewardAmount();
        // The reward images are shown in both looks, before the lock decision.
        chipsRewardImages.Show(rewardAmount);

        if (IsLocked())
        {
            ShowLocked(rewardAmount);
        }
        else
        {
            ShowUnlocked(rewardAmount);
        }
    }

    private void ShowLocked(int rewardAmount)
    {
        chipAmountText.text = LanguageManager.GetText("TRY_AGAIN_LATER");
        button.interactable = false;
        buttonImage.sprite = buttonLockedSprite;
        disableOverlay.SetActive(true);

    }

    private void ShowUnlocked(int rewardAmount)
    {
        chipAmountText.text = UITools.ShortFormatNumber(rewardAmount, true, 10000, 3) + " " + LanguageManager.GetText("FREE");
        button.interactable = true;
        buttonImage.sprite = buttonunlockedSprite;
        disableOverlay.SetActive(false);
        // This also enables the Button on this object itself, not just the child button.
        GetComponent<Button>().interactable = true;
    }

    private int GetRewardAmount()
    {
        // Without a WorldManager the reward is 0; otherwise the index is the active cluster minus
        // one.
        if (WorldManager.Instance == null)
            return 0;
        int cluster = (int) WorldManager.Instance.GetActiveCluster() -1 ;
        return _chipsAmountPerCluster[cluster];
    }

    public void OnClick()
    {
        // Guards against double taps while an ad is on screen; cleared when the ad finishes
        // or OnEnable.
        if (_showingAd) return;

        if (IsLocked() == false)
        {
            // The flag is set before requesting the ad, so a finish event raised during
            // ShowIncentivizedAd still ends with the flag cleared.
            _showingAd = true;
            Singleton<AdManager>.Instance.ShowIncentivizedAd();
        }
    }
}
