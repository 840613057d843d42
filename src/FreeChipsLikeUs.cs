/*
 * Gives a one-time reward for opening the Facebook page, tracked by a saved key that goes from
 * absent to "clicked" to "rewarded". OnClick saves "clicked", credits the chips, sends analytics
 * events and opens the URL. When the game is reactivated while the card is active, OnGameActivated
 * promotes "clicked" to "rewarded" and sends this card's particles to the chip counter. When those
 * particles arrive, OnParticleReachedChips shrinks the card, raises OnLikedUs and hides it.
 */
using DG.Tweening;
using System;
using UnityEngine;
using UnityEngine.UI;

public class FreeChipsLikeUs : MonoBehaviour
{
    /// <summary>
    /// This static callback is raised only after the hide tween finishes, and it is skipped when
    /// nothing is subscribed.
    /// </summary>
    public static Action OnLikedUs;

    public Text chipAmountText;
    public MoveParticlesComp rewardParticles;

    private string SaveKey { get { return "saveKeyLikeUs"; } }

    /// <summary>
    /// The array is indexed by the active cluster minus one, so clusters 1 to 6 map to these six
    /// amounts.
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
        if (Singleton<SaveAndLoadProxy>.Instance.HasKey(SaveKey))
        {
            gameObject.SetActive(false);
            return;
        }

        gameObject.SetActive(true);

        chipAmountText.text = UITools.ShortFormatNumber(GetRewardAmount(), true, 10000, 3) + " " + LanguageManager.GetText("FREE");
    }

    private int GetRewardAmount()
    {
        // Cluster numbering starts at 1. For example, cluster 3 gives index 2 and 20000 chips, and
        // a cluster outside 1–6 throws IndexOutOfRangeException.
        int cluster = (int)WorldManager.Instance.GetActiveCluster() - 1;
        return _chipsAmountPerCluster[cluster];
    }

    public void OnClick()
    {
        if (Singleton<SaveAndLoadProxy>.Instance.HasKey(SaveKey))
            return;

        // The key is saved before chips are granted, so any later click returns at the HasKey
        // check above.
        Singleton<SaveAndLoadProxy>.Instance.Save(SaveKey, "clicked");
        
        int rewardAmount = GetRewardAmount();
        // Chips are credited here at click time; the later particle step only passes the amount on
        // to MoveParticles.
        PlayerManager.Instance.UserChips += rewardAmount;

        GameEvents.LikedUs();
        GameEvents.FreeChipsEarned(rewardAmount);
        GameEvents.Source(SourceType.FREE_LIKE_US, ShopProductCurrencyType.CHIPS, rewardAmount);

        Application.OpenURL(GameConfig.FACEBOOK_URL);
    }

    private void OnGameActivated(int obj)
    {
        if (gameObject.activeSelf == false) return;

        if (Singleton<SaveAndLoadProxy>.Instance.HasKey(SaveKey))
        {
            // Only the "clicked" state continues. "rewarded" returns here, so the particles play
            // once.
            if (Singleton<SaveAndLoadProxy>.Instance.Load(SaveKey) != "clicked") return;

            Singleton<SaveAndLoadProxy>.Instance.Save(SaveKey, "rewarded");

            if (WorldManager.Instance != null)
            {
                rewardParticles.MoveParticles(ParticleTarget.Chips, GetRewardAmount());
            }
        }
    }

    private void OnParticleReachedChips(object sender, ParticleEventArgs e)
    {
        // ParticleReachedChips is a static event shared by every particle component, so arrivals
        // from other cards are filtered out by reference.
        if ((MoveParticlesComp)sender != rewardParticles)
            return;

        transform.DOScale(0f, 0.33f).SetEase(Ease.InBack).OnComplete(() =>
        {
            if (OnLikedUs != null)
                OnLikedUs();

            gameObject.SetActive(false);
        });
    }

}
