/*
 * Runs the full-screen chest-opening sequence. Show stores the chest and its base skin, resets the
 * chest visual, particles and reward visuals, fades out world music, then starts AnimateRewards.
 * That coroutine fades in the background, hides the world layer and calendar when allowed, drops
 * and shakes the chest, reveals each item in turn, closes the chest and hands the item list to the
 * summary. Closing the summary raises an event that Show subscribed to, which calls Hide. Hide
 * unsubscribes, restores the world layer and fades the canvas out before the base hide runs.
 */
#region Dependencies

using System.Collections;
using System.Collections.Generic;
using System.Linq;
using DG.Tweening;
using DG.Tweening.Plugins.Options;
using IxdeTo.PokerWorld.Chests;
using IxdeTo.PokerWorld.Chests.Spines;
using IxdeTo.PokerWorld.Items;
using UnityEngine;

#endregion

public class ChestPopupMenu : BaseMenu
{
    [SerializeField]
    [Space(20)]
    private CanvasGroup m_Background;

    [SerializeField]
    private ChestVisual m_ChestVisual;

    [SerializeField]
    private ParticleSystem m_ChestOpenParticles;

    [SerializeField]
    private ParticleSystem m_ShowItemParticles;

    [SerializeField]
    private ChestItemSummary m_Summary;

    /// <summary>
    /// Visuals that items are revealed in. ShowItem uses index 0, or index 1 while index 0 is still
    /// animating, so two entries are needed for overlapping reveals.
    /// </summary>
    [SerializeField]
    private List<ChestVisualReward> m_RewardVisuals;

    [SerializeField]
    private bool m_HideCalendarWhenActive = true;

    [SerializeField]
    private CanvasGroup m_Backdrop;

    private Chest m_Chest;
    private SkinName m_Skin;
    /// <summary>
    /// Time left in the current WaitForSecondsOrCancel. SkipToNext sets it to zero to end that wait
    /// early.
    /// </summary>
    private float m_SecondsToWait;
    /// <summary>
    /// Names of menus that, while open, stop this menu from hiding or re-rendering the world layer.
    /// </summary>
    private List<string> m_DontHideWorldWhenMenuOpen = new List<string>()
    {
        nameof(CalendarMenu)
    };

    #region Unity Methods

	private void Awake()
	{
        // The chest starts invisible so it does not show before the drop sequence makes it
        // visible.
        m_ChestVisual.SetAlpha(0, 0);
	}

    #endregion

    #region BaseMenu Methods

    public override void Show(params object[] args)
    {
        // Paired with the unsubscribe in Hide so the handler does not stay attached after the menu
        // closes.
        ChestItemSummary.OnChestSummaryClosed += SummaryClosed;

        // args must hold the chest at index 0 and its skin at index 1; the skin is reduced to the
        // black or gold base.
        var chest = (Chest)args[0];
        m_Skin = GetBaseSkin((SkinName)args[1]);
        if (chest == null)
        {
            return;
        }

        m_Chest = chest;

        // Clears state left over from an earlier opening, so a reused menu starts hidden and
        // still.
        m_Summary.gameObject.SetActive(false);

        m_ChestOpenParticles.Stop();
        m_ChestVisual.SetAlpha(0, 0);

        for (int i = 0; i < m_RewardVisuals.Count; i++)
        {
            m_RewardVisuals[i].Animating = false;

            if (m_RewardVisuals[i].gameObject.activeInHierarchy)
                m_RewardVisuals[i].Hide();
        }

        base.Show(args);

        var musicClip = SoundManager.Instance.GetSound("WorldMusic");

        if (musicClip.isPlaying)
            SoundManager.Instance.FadeOut(musicClip);

        // Stopping earlier coroutines keeps a repeated Show from running two reveal sequences on
        // the same visuals.
        StopAllCoroutines();
        StartCoroutine(AnimateRewards());
    }

    public override void Hide()
    {
        ChestItemSummary.OnChestSummaryClosed -= SummaryClosed;

        // The world layer is re-rendered only under the same conditions AnimateRewards uses to
        // hide it.
        if (CanEditCameraLayers() && CanHideWorld())
            CameraControl.Instance.RenderLayer("World");

        // The canvas fades over 0.2 seconds, and base.Hide runs only once that fade completes.
        menuCanvas.DOFade(0, 0.2f).OnComplete(() =>
        {
            base.Hide();
        });
    }

    #endregion

    #region Private Methods

    private void SummaryClosed()
    {
        Hide();
    }

    /// <summary>
    /// Handles chest-opening animation. Chest pops in, closed chest wiggles,
    /// chest starts opening, item is revealed inside chest.
    /// </summary>
    private IEnumerator AnimateRewards()
    {
        m_Background.DOKill();
        m_Background.alpha = 0;
        m_Background.DOFade(1, 0.5f);

        m_Backdrop.DOKill();
        m_Backdrop.alpha = 0;

        // Lets the background fade finish before the world behind it is hidden.
        yield return new WaitForSeconds(0.5f);

        if (CanEditCameraLayers() && CanHideWorld())
            CameraControl.Instance.HideLayer("World");

        if (MenuManager.Instance.MenuOpen(typeof(CalendarMenu).Name) && m_HideCalendarWhenActive)
            MenuManager.Instance.Hide(typeof(CalendarMenu).Name);

        // Chest tries to fall from high
        yield return StartCoroutine(DropChest());

        // Shake to get attention
        yield return StartCoroutine(ShakeChest());

        m_Backdrop.DOFade(1, 1f);

        // Handles ordering of items. This lets me specify in the inspector what item should be revealed last.
        var itemsToShow = m_Chest.items.ToList();
        // Reversing the list and then taking from its end shows items in their original order. For
        // items A, B, C the list becomes C, B, A, so A is shown first and C last.
        itemsToShow.Reverse();

        // Only the first item plays the full opening animation; later items use the short one.
        bool first = true;
        while (itemsToShow.Count > 0)
        {
            int lastIndex = itemsToShow.Count - 1;
            var item = itemsToShow[lastIndex];

            // The loop yields on each reveal, so the next item starts only after the previous
            // ShowItem finishes.
            yield return StartCoroutine(ShowItem(item, first));

            first = false;
            itemsToShow.RemoveAt(lastIndex);
        }

        // End of chest animation
        m_ChestOpenParticles.Stop();
        yield return new WaitForSeconds(0.25f);

        // Chest closes again in the background
        StartCoroutine(CloseChest());
        // CloseChest is not awaited, so after this 0.1 second pause the summary opens while the
        // chest is still closing and fading.
        yield return new WaitForSeconds(0.1f);

        // Show new items and coins
        m_Summary.ShowSummary(m_Chest.items);
    }

    /// <summary>
    /// Removes decorations from chest.
    /// </summary>
    private IEnumerator RemoveAttachments()
    {
        m_ChestVisual.SetValues(AnimationName.ribbon_ornament_fade, m_Skin, false);

        yield return WaitForAnimation(AnimationName.ribbon_ornament_fade);
    }

    /// <summary>
    /// 'Drops' chest in from a height
    /// </summary>
    private IEnumerator DropChest()
    {
        m_ChestVisual.SetValues(AnimationName.intro, m_Skin, false);

        SoundManager.Instance.PlaySound("ChestAppear", 0, 0.75f);
        SoundManager.Instance.PlaySound("Bust");

        // The chest is made visible only after one frame has passed with the intro animation set.
        yield return new WaitForEndOfFrame();

        m_ChestVisual.SetAlpha(1, 0);

        yield return WaitForAnimation(AnimationName.intro);
    }

    /// <summary>
    /// Shakes closed chest to get player's attention.
    /// </summary>
    private IEnumerator ShakeChest()
    {
        m_ChestVisual.SetValues(AnimationName.idle_closed_wiggle, m_Skin, false);

        yield return new WaitForSeconds(0.667f);
    }

    private IEnumerator ShowItem(Item item, bool first)
    {
        // Index 1 is used while index 0 is still animating, so the next reveal can start in a
        // second visual.
        int availableRewardVisualIndex = 0;

        if (m_RewardVisuals[availableRewardVisualIndex].Animating)
            availableRewardVisualIndex = 1;

        m_RewardVisuals[availableRewardVisualIndex].Show(item, first ? 0.33f : 0.1f, true);

        SoundManager.Instance.PlaySound("ChestSparkles", 0, 0.1f, 1f, true);
        SoundManager.Instance.PlaySound("ChestAppear", 0, 0.2f, 1f, true);
        SoundManager.Instance.PlaySound("Bust", 0, 0.5f, 1f, true);

        if (first)
        {
            // The beginning of the opening chest animation happens when item is revealed.
            SoundManager.Instance.PlaySound("ChestOpen");

            // On the first item, the item burst is delayed 0.23 seconds into the opening
            // animation. Later items start it at once.
            StartCoroutine(ShowItemParticlesWithDelay(0.23f));

            m_ChestOpenParticles.Play();
            m_ChestVisual.SetValues(AnimationName.open_glow, m_Skin, false);

            yield return WaitForAnimation(AnimationName.open_glow);
        }
        else
        {
            StartCoroutine(ShowItemParticlesWithDelay(0.0f));

            m_ChestVisual.SetValues(AnimationName.open_short, m_Skin, false);

            yield return WaitForAnimation(AnimationName.open_short);
        }

        // After the open animation, the chest holds its glowing open idle until the wait below
        // ends.
        m_ChestVisual.SetValues(AnimationName.open_idle_glow, m_Skin, true);

        // Lasts up to three seconds and can be ended early by SkipToNext.
        yield return WaitForSecondsOrCancel(3);

        m_RewardVisuals[availableRewardVisualIndex].Hide();
    }

    private IEnumerator ShowItemParticlesWithDelay(float delay)
    {
        yield return new WaitForSeconds(delay);

        // A burst that is still playing is stopped and its object deactivated, so the following
        // Play restarts the effect.
        if (m_ShowItemParticles.isPlaying)
        {
            m_ShowItemParticles.Stop(true);
            m_ShowItemParticles.gameObject.SetActive(false);
        }

        if (!m_ShowItemParticles.isPlaying)
        {
            m_ShowItemParticles.gameObject.SetActive(true);
            m_ShowItemParticles.Play(true);
        }
    }

    private IEnumerator CloseChest()
    {
        m_ChestVisual.SetValues(AnimationName.close_glow, m_Skin, false);
        m_ChestVisual.SetAlpha(0, 0.33f);

        yield return WaitForAnimation(AnimationName.close_glow);

        m_ChestVisual.SetValues(AnimationName.idle_closed, m_Skin, false);
    }

    #region Helper Methods

    /// <summary>
    /// Gets skin to use as base for the chest.
    /// </summary>
    public SkinName GetBaseSkin(SkinName skin)
    {
        // Any skin whose name contains "black" maps to black. Every other skin maps to gold.
        return skin.ToString().Contains("black") ? SkinName.black : SkinName.gold;
    }

    /// <summary>
    /// Mostly for debugging when you want to open the chest manually.
    /// </summary>
    public void SkipToNext()
    {
        // Ends only the wait currently running in WaitForSecondsOrCancel; on its next frame the
        // loop sees zero and returns.
        m_SecondsToWait = 0;
    }

    private IEnumerator WaitForSecondsOrCancel(float seconds)
    {
        // Counts down by frame time and ends on the first frame where the remaining time is zero
        // or below.
        m_SecondsToWait = seconds;

        while (m_SecondsToWait > 0)
        {
            m_SecondsToWait -= Time.deltaTime;
            yield return null;
        }
    }

    private IEnumerator WaitForAnimation(AnimationName animation)
    {
        // Durations come from the visual's table, so every animation passed here must have an
        // entry in AnimationDurations.
        yield return new WaitForSeconds(m_ChestVisual.AnimationDurations[animation]);
    }

    private bool CanEditCameraLayers()
    {
        // Camera layers are touched only when a camera controller exists and the active scene is
        // the world scene named here.
        if (CameraControl.Instance != null && SceneLoader.Instance.GetActiveScene().name == "WorldSceneNewV3")
        {
            return true;
        }

        return false;
    }

    private bool CanHideWorld()
    {
        // Returns false as soon as any listed menu is open.
        for (int i = 0; i < m_DontHideWorldWhenMenuOpen.Count; i++)
        {
            if (MenuManager.Instance.MenuOpen(m_DontHideWorldWhenMenuOpen[i]))
                return false;
        }

        return true;
    }

    #endregion

    #endregion
}
