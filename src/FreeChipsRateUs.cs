/*
 * Gives a one-time rate-us reward, tracked by the FreeChipsMenu.SAVE_KEY_RATEUS entry, which goes
 * from absent to "clicked" to "rewarded". A click credits chips, sends analytics events and opens
 * the store URL. Reactivating the game while the card is active promotes "clicked" and sends chip
 * particles. Once this card's own particles arrive, the card shrinks and is deactivated.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class FreeChipsRateUs : MonoBehaviour
{
    public Text chipAmountText;
    public MoveParticlesComp rewardParticles;

    /// <summary>
    /// Six amounts are indexed by the active cluster minus one. For example, cluster 1 gives 1000
    /// chips and cluster 6 gives 150000.
    /// </summary>
    private int[] _chipsAmountPerCluster = new int[6] { 1000, 6000, 20000, 50000, 100000, 150000 };

    private void Start()
    {
        GameEvents.OnGameActivated += OnGameActivated;
        MoveParticlesComp.ParticleReachedChips += OnParticleReachedChips;
    }

    private void OnDestroy()
    {
        GameEvents.OnGameActivated -= OnGameActivated;
        MoveParticlesComp.ParticleReachedChips -= OnParticleReachedChips;
    }

    public void Show()
    {
        // Visibility depends only on whether the rate-us key has been saved.
        CheckForKey();
    }

    private void CheckForKey()
    {
        if (Singleton<SaveAndLoadProxy>.Instance.HasKey(FreeChipsMenu.SAVE_KEY_RATEUS))
        {
            gameObject.SetActive(false);
            return;
        }

        gameObject.SetActive(true);

        chipAmountText.text = UITools.ShortFormatNumber(GetRewardAmount(), true, 10000, 3) + " " + LanguageManager.GetText("FREE");
    }

    private int GetRewardAmount()
    {
        int cluster = (int)WorldManager.Instance.GetActiveCluster() - 1;
        return _chipsAmountPerCluster[cluster];
    }

    public void OnClick()
    {
        if (Singleton<SaveAndLoadProxy>.Instance.HasKey(FreeChipsMenu.SAVE_KEY_RATEUS))
            return;

        // The key is saved before granting, so later clicks return at the HasKey check.
        Singleton<SaveAndLoadProxy>.Instance.Save(FreeChipsMenu.SAVE_KEY_RATEUS, "clicked");
        
        int rewardAmount = GetRewardAmount();
        PlayerManager.Instance.UserChips += rewardAmount;

        GameEvents.RatedUs();
        GameEvents.FreeChipsEarned(rewardAmount);
        GameEvents.Source(SourceType.FREE_RATE_US, ShopProductCurrencyType.CHIPS, rewardAmount);

        Application.OpenURL(GameManager.Instance.StoreURL);
    }

    private void OnGameActivated(int obj)
    {
        // An inactive card skips this step, leaving the saved state at "clicked".
        if (gameObject.activeSelf == false) return;

        if (Singleton<SaveAndLoadProxy>.Instance.HasKey(FreeChipsMenu.SAVE_KEY_RATEUS))
        {
            // "rewarded" returns here, so the particle animation plays only once.
            if (Singleton<SaveAndLoadProxy>.Instance.Load(FreeChipsMenu.SAVE_KEY_RATEUS) != "clicked") return;

            Singleton<SaveAndLoadProxy>.Instance.Save(FreeChipsMenu.SAVE_KEY_RATEUS, "rewarded");

            if (WorldManager.Instance != null)
            {
                rewardParticles.MoveParticles(ParticleTarget.Chips, GetRewardAmount());
            }
        }
    }

    private void OnParticleReachedChips(object sender, ParticleEventArgs e)
    {
        // The event is static and shared by every particle component, so this filters by reference
        // to this card's component.
        if ((MoveParticlesComp)sender != rewardParticles)
            return;

        transform.DOScale(0f, 0.33f).SetEase(Ease.InBack).OnComplete(() => { gameObject.SetActive(false); });
    }
}
