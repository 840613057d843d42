/*
 * Plays the full-screen big-win celebration for SUPER, MEGA and ULTRA wins. Awake hides the view,
 * resets its elements and subscribes to the spin and big-win events. Show sets the localized
 * title, the formatted reward, the matching burst, font sizes and colors, then restarts the
 * Animate coroutine. Animate drives DOTween fades and scales, sounds, particles and fireworks,
 * raises OnShowBigWinCompleted after about 2.66 s, then calls Hide. The state stored by Show is
 * read by the sizing, color and sound helpers, and later by the spin handler.
 */
using DG.Tweening;
using System;
using System.Collections;
using UnityEngine;
using UnityEngine.UI;


namespace IxdeTo.PokerWorld.Slots
{
    public class WinView : MonoBehaviour
    {
        /// <summary>
        /// Extra scale per tier: MEGA uses 1 + f and ULTRA uses 1 + 2f, so the default 0.1 gives
        /// 1.1 and 1.2.
        /// </summary>
        [SerializeField]
        [Space]
        [Range(0.0F, 1.0F)]
        private float m_IncreaseFactor = 0.1f;

        #region RectTransform's

        private Image m_Background;
        private CanvasGroup m_CanvasGroup;

        #endregion

        #region UI Elements
        [SerializeField]
        private Text[] m_ChoppedWinTitle;

        [SerializeField]
        private Text m_WinTitle;

        [SerializeField]
        private Text m_Reward;

        [SerializeField]
        private CanvasGroup m_BurstHolder;

        [SerializeField]
        private Burst[] m_Bursts;

        [SerializeField]
        private Image m_Sunburst;

        [SerializeField]
        private Image m_Glow;

        [SerializeField]
        private CanvasGroup m_SunburstCG;

        [SerializeField]
        private ParticleSystem m_BackgroundParticles;

        [SerializeField]
        private MoveParticlesComp m_RewardParticles;

        #region Colors

        [Space(25.0F)]
        [Header("Colors")]
        [SerializeField]
        private Color m_SuperColor;

        [SerializeField]
        private Color m_MegaColor;

        [SerializeField]
        private Color m_UltraColor;

        #endregion

        #region Settings

        [Space(25.0F)]
        [Header("Settings")]

        [SerializeField]
        private float m_TitleBaseFontSize;

        [SerializeField]
        private float m_RewardBaseFontSize;

        #endregion

        #endregion

        /// <summary>
        /// Holds the last state passed to Show; it is kept after Hide, so the spin handler still
        /// acts on it.
        /// </summary>
        private WinState m_State;

        #region MonoBehaviour

        // Awake is called when the script instance is being loaded
        private void Awake()
        {
            m_Background = GetComponent<Image>();
            m_CanvasGroup = GetComponent<CanvasGroup>();
            SetEnabled(false);
            SetDefaultState();
            // Both handlers are removed in OnDestroy, so the events stop calling into a destroyed
            // view.
            Events.OnShowBigWin += Show;
            Events.OnUserPressedSpin += OnUserPressedSpin;
        }

        // OnDestroy is called when the MonoBehaviour will be destroyed
        private void OnDestroy()
        {
            Events.OnShowBigWin -= Show;
            Events.OnUserPressedSpin -= OnUserPressedSpin;
        }

        #endregion

        #region Event Implementations

        // Is called when the user presses the spin button
        private void OnUserPressedSpin()
        {
            // Stops the music and SFX of the last shown tier whether or not the celebration is
            // still running; for states outside the three tiers, nothing happens.
            PlayBigWinSounds(m_State, true);
        }

        #endregion

        public void Show(WinState state, long winAmount)
        {
            m_State = state;

            // The localization key is built from the enum name; for example, MEGA becomes
            // "MEGA_WIN", and the localized text is upper-cased again.
            m_WinTitle.text = LanguageManager.GetText(state.ToString().ToUpper() + "_WIN").ToUpper();
            m_Reward.text = UITools.StringFormatCurrency(winAmount);
            SetBurst(state);
            SetFontSizes();
            SetColors();

            SetEnabled(true);

            // Clears earlier tweens and coroutines first, so a Show during a running celebration
            // restarts it rather than overlapping two timelines.
            KillAnimations();
            StartCoroutine(Animate());
        }

        #region Colors
        private void SetColors()
        {
            Color color = GetColorByState(m_State);

            m_Sunburst.color = color;
            m_Glow.color = color;
        }

        #endregion

        #region Font Sizes

        private void SetFontSizes()
        {
            // Sizes are truncated to int; for example, a base of 60 on MEGA with the default
            // factor gives 66.
            float titleFontSize = m_TitleBaseFontSize * GetScaleFactor();
            float rewardFontSize = m_RewardBaseFontSize * GetScaleFactor();

            m_WinTitle.fontSize = (int)titleFontSize;
            m_Reward.fontSize = (int)rewardFontSize;
        }

        #endregion

        private float GetScaleFactor()
        {
            switch (m_State)
            {
                case WinState.SUPER:
                    return 1.0f;
                case WinState.MEGA:
                    return 1.0f + (m_IncreaseFactor);
                case WinState.ULTRA:
                    return 1.0f + (m_IncreaseFactor * 2.0f);
                default:
                    return 1.0f;
            }
        }

        /// <summary>
        /// Chooses the inspector color from m_State; states outside the three tiers get white.
        /// </summary>
        private Color GetColorByState(WinState state)
        {
            switch (m_State)
            {
                case WinState.SUPER:
                    return m_SuperColor;
                case WinState.MEGA:
                    return m_MegaColor;
                case WinState.ULTRA:
                    return m_UltraColor;
                default:
                    return Color.white;
            }
        }

        public void Hide()
        {
            KillAnimations();

            SetEnabled(false);
        }

        /// <summary>
        /// Also stops every coroutine on the FireworkSpawner instance, including ones this view did
        /// not start.
        /// </summary>
        private void KillAnimations()
        {
            KillTweens();

            FireworkSpawner.Instance.StopAllCoroutines();
            StopAllCoroutines();
        }

        #region Animations

        /// <summary>
        /// Timeline: at 0 s, reset, sounds, background, sunburst, burst and title start. At 0.33 s,
        /// the reward pops in with chip particles and fireworks. At 2.33 s, everything fades over
        /// 0.33 s. At 2.66 s, the completion event fires and Hide runs.
        /// </summary>
        private IEnumerator Animate()
        {
            SetDefaultState();
            PlayBigWinSounds(m_State, false);

            // Init Animation Start State
            m_Background.DOFade(0.5f, 0.2f);

            m_SunburstCG.DOFade(1f, 0.33f);
            // A 25 s full turn; it is killed with the other sunburst transform tweens in
            // KillTweens and SetDefaultState.
            m_Sunburst.transform.DORotate(new Vector3(0, 0, 360), 25, RotateMode.FastBeyond360).SetEase(Ease.Linear).SetId("SunburstRotateTween");
            // The sunburst overshoots to 5 times the tier factor, then settles at 3 times; for
            // example, ULTRA at the default factor goes to 6 and then 3.6.
            m_Sunburst.transform.DOScale(5f * GetScaleFactor(), 0.3f).SetEase(Ease.OutQuad).OnComplete(() =>
            {
                m_Sunburst.transform.DOScale(3f * GetScaleFactor(), 0.3f).SetEase(Ease.InOutQuad);
            });
            m_BurstHolder.transform.DOScale(30.0F, 0.5f);
            Events.OnBounceView?.Invoke();

            // The burst fade starts at 0.25 s and ends at 0.45 s, before its 0.5 s scale-up to 30
            // finishes.
            m_BurstHolder.DOFade(0f, 0.2f).SetDelay(0.25f);
            m_Glow.DOFade(0.2f, 0.33f);

            // Win Title
            m_WinTitle.transform.localScale = new Vector2(2.5f, 2.5f);
            m_WinTitle.DOFade(1.0f, 0.1f);
            m_WinTitle.transform.DOScale(1, 0.2f).SetEase(Ease.Linear).OnComplete(() =>
            {
                m_WinTitle.transform.DOScale(0.9f, 0.1f).SetEase(Ease.OutQuad).OnComplete(() =>
                {
                    m_WinTitle.transform.DOScale(1, 0.1f).SetEase(Ease.InQuad);
                });
            });

            m_BackgroundParticles.gameObject.SetActive(true);
            m_BackgroundParticles.Play();

            yield return new WaitForSeconds(0.33f);

            // Reward
            m_Reward.transform.localScale = new Vector2(2.5f, 2.5f);
            m_Reward.DOFade(1.0f, 0.1f);
            m_Reward.transform.DOScale(1, 0.2f).SetEase(Ease.Linear).OnComplete(() =>
            {
                m_Reward.transform.DOScale(0.9f, 0.1f).SetEase(Ease.OutQuad).OnComplete(() =>
                {
                    m_Reward.transform.DOScale(1, 0.1f).SetEase(Ease.InQuad);
                });
            });

            MenuParticleManager.Instance.SpawnParticles(Vector2.zero, ParticleTarget.Chips, 100, 2f, gameObject.name);
            FireworkSpawner.Instance.SpawnBurstWithColor(GetFireworkSpawnCount(m_State), GetColorByState(m_State));

            yield return new WaitForSeconds(2f);

            m_SunburstCG.DOFade(0f, 0.33f);
            m_Glow.DOFade(0f, 0.33f);
            m_WinTitle.DOFade(0.0f, 0.33f);
            m_Reward.DOFade(0.0f, 0.33f);
            m_Background.DOFade(0f, 0.33f);

            yield return new WaitForSeconds(0.33f);

            // The event is raised before Hide, so listeners run while the view's state is still
            // intact.
            Events.OnShowBigWinCompleted?.Invoke();
            Hide();
        }

        /// <summary>
        /// Plays or stops the tier's music and SFX by name; for any other state, both strings stay
        /// empty and nothing is called.
        /// </summary>
        private void PlayBigWinSounds(WinState winState, bool stopAudio)
        {
            string musicString = "";
            string sfxString = "";

            switch (winState)
            {
                case WinState.SUPER:
                    musicString = "BigWinSuperMusic";
                    sfxString = "BigWinSuperSFX";
                    break;
                case WinState.MEGA:
                    musicString = "BigWinMegaMusic";
                    sfxString = "BigWinMegaSFX";
                    break;
                case WinState.ULTRA:
                    musicString = "BigWinUltraMusic";
                    sfxString = "BigWinUltraSFX";
                    break;
            }

            if (musicString != "" && sfxString != "")
            {
                if (stopAudio)
                {
                    SoundManager.Instance.StopAudio(musicString);
                    SoundManager.Instance.StopAudio(sfxString);
                }
                else
                {
                    SoundManager.Instance.PlaySound(musicString);
                    SoundManager.Instance.PlaySound(sfxString);
                }
            }
        }

        /// <summary>
        /// Every target that Animate tweens must be listed here, or it keeps animating after Hide
        /// or across a restarted Show.
        /// </summary>
        private void KillTweens()
        {
            m_Sunburst.transform.DOKill();
            m_SunburstCG.DOKill();
            m_Background.DOKill();
            m_BurstHolder.DOKill();
            m_BurstHolder.transform.DOKill();
            m_Glow.DOKill();
            m_WinTitle.transform.DOKill();
            m_WinTitle.DOKill();
            m_Reward.transform.DOKill();
            m_Reward.DOKill();
        }

        private IEnumerator LegacyAnimate()
        {
            // Init Animation Start State
            m_Glow.DOFade(0f, 0f);
            m_Glow.transform.DOScale(GetScaleFactor(), 0f);
            m_Background.DOFade(0f, 0f);
            m_Background.DOFade(0.5f, 0.2f);

            m_WinTitle.transform.DOScale(1.0f, 0.5f).SetEase(Ease.OutBack);
            m_WinTitle.DOFade(1f, 0f);
            m_Reward.DOFade(1f, 0f);

            m_BackgroundParticles.gameObject.SetActive(true);
            m_BackgroundParticles.Play();

            yield return new WaitForSeconds(0.05f);
            m_SunburstCG.DOFade(1f, 0.33f);
            m_Glow.DOFade(0.4f, 0.33f);

            // Sunburst
            m_Sunburst.transform.DOKill();
            m_Sunburst.transform.DORotate(new Vector3(0, 0, 360), 35, RotateMode.FastBeyond360).SetEase(Ease.Linear).SetId("SunburstRotateTween");
            m_Sunburst.transform.DOScale(3f * GetScaleFactor(), 1f).SetEase(Ease.OutExpo);
            MenuParticleManager.Instance.SpawnParticles(Vector2.zero, ParticleTarget.Chips, 100, 2f, gameObject.name);
            FireworkSpawner.Instance.SpawnBurstWithColor(GetFireworkSpawnCount(m_State), GetColorByState(m_State));

            yield return new WaitForSeconds(0.1f);

            m_Reward.transform.DOScale(1.0f, 0.5f).SetEase(Ease.OutBack);

            yield return new WaitForSeconds(2f);

            m_SunburstCG.DOFade(0f, 0.33f);
            m_Glow.DOFade(0f, 0.33f);
            m_WinTitle.DOFade(0.0f, 0.33f);
            m_Reward.DOFade(0.0f, 0.33f);
            m_Background.DOFade(0f, 0.33f);

            yield return new WaitForSeconds(0.33f);

            Events.OnShowBigWinCompleted?.Invoke();
            Hide();
        }
        #endregion

        #region Default State
        /// <summary>
        /// Zeroes scales and alphas so that Animate's pops start from nothing. The glow keeps its
        /// RGB but gets alpha 0, the background becomes fully clear, and both particle objects are
        /// turned off. Runs in Awake and at the start of each Animate.
        /// </summary>
        private void SetDefaultState()
        {
            m_BurstHolder.alpha = 1.0F;
            m_BurstHolder.transform.localScale = Vector2.zero;

            m_WinTitle.transform.localScale = Vector2.zero;
            m_Reward.transform.localScale = Vector2.zero;

            // Killed before the scale is reset, so a running sunburst tween cannot overwrite the
            // zero scale.
            m_Sunburst.transform.DOKill();
            m_SunburstCG.alpha = 0;
            m_Sunburst.transform.localScale = Vector2.zero;

            m_Glow.color = new Color(m_Glow.color.r, m_Glow.color.g, m_Glow.color.b, 0.0F);
            m_Background.color = Color.clear;

            m_RewardParticles.gameObject.SetActive(false);
            m_BackgroundParticles.gameObject.SetActive(false);
            m_BackgroundParticles.Stop();
        }
        #endregion

        /// <summary>
        /// Hides the view only through CanvasGroup alpha and input flags; the GameObject stays
        /// active, so coroutines and event handlers keep working.
        /// </summary>
        private void SetEnabled(bool enabled)
        {
            m_CanvasGroup.interactable = enabled;
            m_CanvasGroup.blocksRaycasts = enabled;
            m_CanvasGroup.alpha = enabled == true ? 1 : 0;
        }

        /// <summary>
        /// Number of firework bursts per tier; any other state gets 3, the same as SUPER.
        /// </summary>
        private int GetFireworkSpawnCount(WinState state)
        {
            switch (state)
            {
                case WinState.SUPER:
                    return 3;
                case WinState.MEGA:
                    return 5;
                case WinState.ULTRA:
                    return 10;
                default:
                    return 3;
            }
        }

        /// <summary>
        /// Activates each burst whose state matches and deactivates the rest; if none match, all
        /// bursts stay off.
        /// </summary>
        private void SetBurst(WinState state)
        {
            for (int i = 0; i < m_Bursts.Length; i++)
            {
                if (m_Bursts[i].state == state)
                {
                    m_Bursts[i].obj.SetActive(true);
                }
                else
                {
                    m_Bursts[i].obj.SetActive(false);
                }
            }
        }
    }

}
