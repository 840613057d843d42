/*
 * Drives the on-screen slot machine in a Unity scene and reacts only to the static Events
 * callbacks it subscribes to in Awake. An engine start sets up each reel from the init response
 * and plays an intro animation. A spin response is stored in m_SpinData, and each reel then spins
 * to its new index with staggered stop times. A list of line payouts then runs the win
 * presentation, which reads the stored spin data for bet, total win, autospin and bankruptcy. The
 * start, spin and win animations call Events.Hold first and Events.Continue in their completion
 * callback while the engine is still started. Skipping the win presentation stops every coroutine
 * on this object and restores the resting look.
 */
namespace IxdeTo.PokerWorld.Slots
{
    using PokerWorld.Slots;
    using System.Collections;
    using System.Collections.Generic;
    using IxdeTo.PokerWorld.Slots.Reels;
    using IxdeTo.PokerWorld.Slots.Responses;
    using IxdeTo.PokerWorld.Slots.Spines;
    using UnityEngine;
    using UnityEngine.UI;
    using System.Linq;
    using DG.Tweening;
    using TMPro;

    public class View : MonoBehaviour
    {
        /// <summary>
        /// Set on engine start and cleared on engine stop. It gates the Events.Hold and
        /// Events.Continue calls, so an animation that finishes after a stop does not resume the
        /// engine.
        /// </summary>
        private bool m_EngineStarted;

        [SerializeField]
        private RectTransform m_MainHolder;
        [Space]
        [SerializeField]
        private RectTransform m_SlotsHolder;
        /// <summary>
        /// Anchored x that the slots holder slides to while the pay table is open on a small
        /// screen; 5:4 screens use 30 units less.
        /// </summary>
        [SerializeField]
        private float m_SlotsXOffsetSmallScreen;

        [Space]
        [SerializeField]
        private HorizontalLayoutGroup m_ReelsLayoutGroup;
        /// <summary>
        /// Indexed by reel. ShowWinningSymbolByIndex uses one index for both this list and
        /// m_HighlightReels, so the two must be in the same order.
        /// </summary>
        [SerializeField]
        private List<Reel> m_Reels;
        [SerializeField]
        private List<HighlightReel> m_HighlightReels;
        /// <summary>
        /// Indexed by payline index; PlaySwooshOnLine picks the swoosh by lineIndex.
        /// </summary>
        [SerializeField]
        private List<Swoosh> m_Swooshes;

        [Space]
        [SerializeField]
        private Paylines m_Paylines;

        /// <summary>
        /// Delay between starting consecutive reels. It is also added once per reel position to
        /// each reel's spin duration, so the reels stop from left to right.
        /// </summary>
        private float m_IntervalBetweenReels = 0.25f;

        private SpinResponseModel m_SpinData;
        /// <summary>
        /// Line wins of the current presentation. WinningsAnimation sets it, and
        /// SkipWinningsAnimation and GetLinePayoutInfoByIndex read it afterwards.
        /// </summary>
        private List<LinePayoutInfo> m_LinePayoutInfosToShow = new List<LinePayoutInfo>();

        /// <summary>
        /// While true, a manual-spin presentation keeps repeating the per-line walk. Turning
        /// autospin on clears it, which ends the loop after its current pass.
        /// </summary>
        private bool m_LoopPayouts = true;
        private float m_LoopPayoutsInterval = .1f;

        /// <summary>
        /// Last state from OnStateChanged; only OnUserPressedSpin reads it.
        /// </summary>
        private State m_EngineState;

        /// <summary>
        /// The events are static, so each handler keeps running for this instance until OnDestroy
        /// removes it.
        /// </summary>
        private void Awake()
        {
            Events.OnEngineStart += EngineStarted;
            Events.OnEngineStop += EngineStopped;
            Events.OnSpin += Spin;
            Events.OnShowWinnings += ShowWinnings;
            Events.OnPlayerCantAffordSpin += OnPlayerCantAffordSpin;
            Events.OnShowPayTable += PayTableOpened;
            Events.OnHidePayTable += PayTableClosed;
            Events.OnUserSkipWinningsAnimation += SkipWinningsAnimation;
            Events.OnBounceView += BounceView;
            Events.OnUserPressedSpin += OnUserPressedSpin;
            Events.OnAutoSpinStateChanged += OnAutoSpinStateChanged;
            Events.OnStateChanged += OnStateChanged;
        }

        /// <summary>
        /// Removes every handler added in Awake so a destroyed view receives no more calls.
        /// </summary>
        private void OnDestroy()
        {
            Events.OnEngineStart -= EngineStarted;
            Events.OnEngineStop -= EngineStopped;
            Events.OnSpin -= Spin;
            Events.OnShowWinnings -= ShowWinnings;
            Events.OnPlayerCantAffordSpin -= OnPlayerCantAffordSpin;
            Events.OnShowPayTable -= PayTableOpened;
            Events.OnHidePayTable -= PayTableClosed;
            Events.OnUserSkipWinningsAnimation -= SkipWinningsAnimation;
            Events.OnBounceView -= BounceView;
            Events.OnUserPressedSpin -= OnUserPressedSpin;
            Events.OnAutoSpinStateChanged -= OnAutoSpinStateChanged;
            Events.OnStateChanged -= OnStateChanged;

            StopAllCoroutines();
            // DOTween.KillAll stops every running tween in the app, not only the tweens of this
            // view.
            DOTween.KillAll();
        }

        /// <summary>
        /// Initializes each reel at its starting index from the init response, so data.slotIndexes
        /// needs one entry per reel. It then holds input until the intro animation calls back.
        /// </summary>
        private void EngineStarted(InitResponseModel data)
        {
            m_EngineStarted = true;
            
            // hide Spin button and show loading screen while rotating reels
            if (m_EngineStarted)
            {
                Events.Hold();
            }

            for (int i = 0; i < m_Reels.Count; i++)
            {
                m_Reels[i].InitByReelIndex(i, data.slotIndexes[i]);
            }
                        
            StartCoroutine(StartUpAnimation(() =>
            {
                // hide loading screen, display normal slot machine and show Spin button
                if (m_EngineStarted)
                {
                    Events.Continue();
                }
            }));
        }

        /// <summary>
        /// Clearing the flag makes pending animation callbacks skip Events.Continue.
        /// </summary>
        private void EngineStopped()
        {
            SoundManager.Instance.StopFading("SlotsSpinning");

            m_EngineStarted = false;
        }

        /// <summary>
        /// The response is stored first because the winnings methods read its bet, total win,
        /// autospin and bankrupt values after the reels have stopped.
        /// </summary>
        private void Spin(SpinResponseModel data)
        {
            // keep response data for winnings
            m_SpinData = data;

            // The response is logged only outside release builds.
            if (!GameManager.Instance.releaseBuild)
            {
                // print response data for debugging
                m_SpinData.PrintData();
            }

            // hide Spin button
            if (m_EngineStarted)
            {
                Events.Hold();
            }

            StartCoroutine(SpinAnimation(m_SpinData, () =>
            {
                if (m_EngineStarted)
                {
                    Events.Continue();
                }
            }));
        }

        /// <summary>
        /// An empty list neither holds input nor starts a coroutine, so nothing here asks the
        /// engine to continue.
        /// </summary>
        private void ShowWinnings(List<LinePayoutInfo> lineInfos)
        {
            // no need for animations or sounds if player didn't win anything
            if (lineInfos.Count > 0)
            {
                // hide Spin button
                if (m_EngineStarted)
                {
                    Events.Hold();
                }

                StartCoroutine(WinningsAnimation(lineInfos, () =>
                {
                    if (m_EngineStarted)
                    {
                        Events.Continue();
                    }
                }));
            }
        }

        /// <summary>
        /// StopAllCoroutines also removes the completion callbacks that would have called
        /// Events.Continue, so this method calls it itself. Particles spawn only for lines whose
        /// canSpawnParticles is still set, so a line that already showed particles does not get
        /// them twice.
        /// </summary>
        private void SkipWinningsAnimation()
        {
            StopAllCoroutines();
            // Called after StopAllCoroutines, so the animate-out coroutine it starts survives.
            HideAllToDefault();
            
            for (int i = 0; i < m_LinePayoutInfosToShow.Count; i++)
            {
                if (m_LinePayoutInfosToShow[i].canSpawnParticles)
                {
                    SpawnParticlesOnLine(m_LinePayoutInfosToShow[i].lineIndex, m_SpinData.totalWinAmount);
                }
            }

            if (m_EngineStarted)
            {
                Events.Continue();
            }
        }

        private void OnPlayerCantAffordSpin()
        {
            MenuManager.Instance.Show<DecisionMenu>(DecisionMenuType.NOT_ENOUGH_CHIPS_SLOTS);
        }

        private void OnStateChanged(State state)
        {
            m_EngineState = state;
        }

        private void OnAutoSpinStateChanged(bool state)
        {
            // Autospin on stops the repeating payout loop, and autospin off lets later
            // presentations loop again.
            m_LoopPayouts = !state;
        }

        private void PayTableOpened()
        {
            // Only small screens slide the reels aside; on other screens the holder stays where it
            // is.
            if (GameManager.Instance.IsSmallScreen())
            {
                float xPos = m_SlotsXOffsetSmallScreen;

                if (GameManager.Instance.IsAspectRatio(5,4))
                {
                    xPos -= 30f;
                }

                // Killing the running tween first lets a quick open and close reverse cleanly, so
                // two tweens do not fight over x.
                m_SlotsHolder.DOKill();
                m_SlotsHolder.DOAnchorPosX(xPos, 0.33f).SetEase(Ease.InOutExpo);
            }
        }

        private void PayTableClosed()
        {
            // This also runs when the holder is still offset, even if the screen no longer counts
            // as small.
            if (GameManager.Instance.IsSmallScreen() || m_SlotsHolder.anchoredPosition.x != 0)
            {
                m_SlotsHolder.DOKill();
                m_SlotsHolder.DOAnchorPosX(0f, 0.33f).SetEase(Ease.InOutExpo);
            }
        }

        /// <summary>
        /// Intro played on engine start. Each reel starts 30 units left of its rest spot and
        /// transparent, and the reels slide back from the last to the first, 0.1 seconds apart.
        /// Paylines 0 to 4 then fade in with their own offsets, and the reel overlays fade out.
        /// Paylines 0 through 4 are indexed directly, so at least five must exist.
        /// </summary>
        IEnumerator StartUpAnimation(System.Action onComplete = null)
        {
            // disable horizontal layout group so that manual positioning works
            m_ReelsLayoutGroup.enabled = false;

            yield return new WaitForEndOfFrame();

            float step = 30f;

            // Reels setup
            for (int i = 0; i < m_Reels.Count; i++)
            {
                // defaultPosition is the resting spot. The reel is placed step units left of it so
                // that the slide-in below ends exactly there.
                m_Reels[i].transform.localPosition = new Vector2(m_Reels[i].defaultPosition.x - step, m_Reels[i].defaultPosition.y);
                m_Reels[i].FadeReel(0, 0);
                m_Reels[i].FadeOverlay(true, 0);
            }

            // Paylines setup
            for (int i = 0; i < m_Paylines.paylines.Length; i++)
            {
                m_Paylines.paylines[i].FadePayline(0, 0);
            }

            yield return new WaitForSeconds(0.5f);

            // Reels animation
            for (int i = m_Reels.Count - 1; i >= 0; i--)
            {
                // The loop runs from the last reel to the first. For example, with three reels the
                // rightmost starts at once and the leftmost after 0.2 seconds.
                m_Reels[i].transform.DOLocalMoveX(m_Reels[i].defaultPosition.x, 0.33f).SetEase(Ease.OutExpo);
                m_Reels[i].FadeReel(1, 0.2f);

                yield return new WaitForSeconds(0.1f);
            }

            m_ReelsLayoutGroup.enabled = true;

            // Paylines animation
            m_Paylines.paylines[0].FadePayline(1, 0.2f);

            yield return new WaitForSeconds(0.1f);

            // Payline 1 slides down from 30 units above its rest position, while payline 2 slides
            // up from 30 units below.
            m_Paylines.paylines[1].transform.localPosition = new Vector2(m_Paylines.paylines[1].defaultPosition.x, m_Paylines.paylines[1].defaultPosition.y + step);
            m_Paylines.paylines[1].transform.DOLocalMoveY(m_Paylines.paylines[1].defaultPosition.y, 0.33f).SetEase(Ease.OutExpo);
            m_Paylines.paylines[1].FadePayline(1, 0.2f);

            m_Paylines.paylines[2].FadePayline(1, 0.2f);
            m_Paylines.paylines[2].transform.localPosition = new Vector2(m_Paylines.paylines[2].defaultPosition.x, m_Paylines.paylines[2].defaultPosition.y - step);
            m_Paylines.paylines[2].transform.DOLocalMoveY(m_Paylines.paylines[2].defaultPosition.y, 0.33f).SetEase(Ease.OutExpo);

            yield return new WaitForSeconds(0.15f);

            // Paylines 3 and 4 start stretched 5% vertically and shrink back to normal scale.
            m_Paylines.paylines[3].transform.localScale = new Vector2(1, 1.05f);
            m_Paylines.paylines[3].transform.DOScale(1, 0.33f).SetEase(Ease.OutExpo);
            m_Paylines.paylines[3].FadePayline(1f, 0.2f);

            m_Paylines.paylines[4].transform.localScale = new Vector2(1, 1.05f);
            m_Paylines.paylines[4].transform.DOScale(1, 0.33f).SetEase(Ease.OutExpo);
            m_Paylines.paylines[4].FadePayline(1, 0.2f);

            // Overlay animation
            for (int i = 0; i < m_Reels.Count; i++)
            {
                m_Reels[i].FadeOverlay(false, 0.2f);
            }

            yield return new WaitForSeconds(0.33f);

            // needed to properly set up highlight symbol placements
            Canvas.ForceUpdateCanvases();

            onComplete?.Invoke();
        }

        private void OnUserPressedSpin()
        {
            // Stops the spinning sound only when a new spin is pressed during the win
            // presentation.
            if (m_EngineState == State.SHOW_WINNINGS)
            {
                SoundManager.Instance.StopFading("SlotsSpinning");
            }
        }

        /// <summary>
        /// Spins every reel downward to its new index and finishes only after every reel's stop
        /// callback has run, then tells listeners and the caller.
        /// </summary>
        IEnumerator SpinAnimation(SpinResponseModel data, System.Action onComplete = null)
        {
            int reelsDone = 0;

            // The loop sound is stopped before the frame wait and faded in afterwards, so it
            // starts fresh for each spin.
            SoundManager.Instance.StopFading("SlotsSpinning");
            // wait 1 frame because of how EndGame coroutine is done in order for sounds to 100% work
            yield return new WaitForEndOfFrame();
            SoundManager.Instance.FadeIn("SlotsSpinning", 0.2f, false);

            for (int i = 0; i < m_Reels.Count; i++)
            {
                // Reel i stops after 1.5 + 0.25·i seconds, and reel 2 gets one more second when
                // any win length exceeds 1. For example, reel 2 takes 2.0 seconds normally and 3.0
                // seconds with a win length of 2, and it is started 0.5 seconds after reel 0.
                m_Reels[i].SpinToIndex(Direction.DOWNWARDS, data.newSlotIndexes[i], (i == 2 && IsAnyWinLengthLongerThan(data.winLengths, 1)) ? 2.5f + (i * m_IntervalBetweenReels) : 1.5f + (i * m_IntervalBetweenReels), () =>
                {
                    // Counts finished reels; the WaitUntil below compares this count with
                    // m_Reels.Count.
                    reelsDone++;

                    SoundManager.Instance.PlaySound("ReelStopped");
                });

                yield return new WaitForSeconds(m_IntervalBetweenReels);
            }

            yield return new WaitUntil(() => reelsDone == m_Reels.Count);

            // Listeners hear that the reels stopped before the completion callback releases input.
            Events.OnReelsCompletedSpinning?.Invoke();
            onComplete?.Invoke();

            // The spinning sound starts fading only after onComplete has run.
            SoundManager.Instance.FadeOut("SlotsSpinning");
        }

        /// <summary>
        /// Plays the win presentation. Autospin lights all lines at once for one second. A manual
        /// spin shows either a big-win sequence or the grouped highlight, then walks each line in
        /// lineIndex order and repeats that walk while m_LoopPayouts is true and the player is not
        /// bankrupt. Both paths end by clearing overlays and paylines, raising
        /// OnWinningAnimationCompleted and animating out the highlights before onComplete.
        /// </summary>
        IEnumerator WinningsAnimation(List<LinePayoutInfo> infos, System.Action onComplete = null)
        {
            m_LinePayoutInfosToShow = infos;

            if (m_SpinData.autoSpin)
            {
                if(m_LinePayoutInfosToShow.Count > 0)
                {
                    yield return new WaitForSeconds(0.2f);

                    SetOverlayStates(true);

                    WinState winState = GetWinState();

                    // Particles spawn per line only for a NORMAL win; larger wins get the big-win
                    // display instead.
                    yield return StartCoroutine(HighlightAllLinesForAutoSpin(m_LinePayoutInfosToShow, 1f, winState == WinState.NORMAL));

                    if (winState != WinState.NORMAL)
                    {
                        yield return StartCoroutine(AnimateOutRemainingHighlightedSymbols(0.2f));

                        Events.OnShowBigWin?.Invoke(winState, m_SpinData.totalWinAmount);

                        // A fixed 2.3-second pause keeps input held while OnShowBigWin listeners
                        // show the win.
                        yield return new WaitForSeconds(2.3f);
                    }
                }
            }
            else
            {
                // no need for animations if player didn't win anything
                if (m_LinePayoutInfosToShow.Count > 0)
                {
                    yield return new WaitForSeconds(0.2f);

                    SetOverlayStates(true);

                    WinState winState = GetWinState();
                    if (winState != WinState.NORMAL)
                    {
                        // Clearing the flags here means a skip during a big win spawns no
                        // particles for these lines.
                        for (int i = 0; i < m_LinePayoutInfosToShow.Count; i++)
                        {
                            m_LinePayoutInfosToShow[i].canSpawnParticles = false;
                        }

                        yield return StartCoroutine(HighlightAllLines(m_LinePayoutInfosToShow, false));

                        m_Paylines.ResetPaylines();

                        yield return StartCoroutine(AnimateOutRemainingHighlightedSymbols(0.2f));

                        SetWinText(LanguageManager.GetText("YOU_WIN").ToUpper());

                        Events.OnShowBigWin?.Invoke(winState, m_SpinData.totalWinAmount);

                        yield return new WaitForSeconds(2.3f);
                    }
                    else
                    {
                        // Several lines are highlighted together with particles. A single line
                        // instead gets its particles after 0.2 seconds, without the grouped
                        // highlight, and goes straight to the per-line walk.
                        if (m_LinePayoutInfosToShow.Count > 1)
                        {
                            yield return StartCoroutine(HighlightAllLines(m_LinePayoutInfosToShow, true));
                        }
                        else
                        {
                            StartCoroutine(WaitForSeconds(0.2f, () =>
                            {
                                SpawnParticlesOnLine(m_LinePayoutInfosToShow[0].lineIndex, m_SpinData.totalWinAmount);
                                // The flag is cleared so that a later skip does not spawn
                                // particles again for this line.
                                m_LinePayoutInfosToShow[0].canSpawnParticles = false;
                            }));
                        }
                    }

                    List<LinePayoutInfo> linePayouts = m_LinePayoutInfosToShow.OrderBy(x => x.lineIndex).ToList();

                    // highlight winning lines
                    yield return StartCoroutine(HighlightPayoutLoop(linePayouts, true));

                    // do this only after the first loop because if we are doing Big Win autospin we don't need to do this because that always returns the most wins
                    while (m_LoopPayouts && !m_SpinData.userWentBankrupt)
                    {
                        // Later passes show no payout value on the swooshes. During manual play
                        // this loop ends only when autospin turns on, the player goes bankrupt or
                        // SkipWinningsAnimation stops the coroutine.
                        yield return StartCoroutine(HighlightPayoutLoop(linePayouts, false));

                        // timeout before going repeating payout highlighting again
                        yield return new WaitForSeconds(m_LoopPayoutsInterval);
                    }
                }
            }

            // hide payline overlay
            SetOverlayStates(false);
            m_Paylines.ResetPaylines();

            // Raised before the highlights animate out, so listeners hear of the end 0.2 seconds
            // before onComplete.
            Events.OnWinningAnimationCompleted?.Invoke();

            yield return StartCoroutine(AnimateOutRemainingHighlightedSymbols(0.2f));

            onComplete?.Invoke();
        }

        /// <summary>
        /// Highlights each line in turn and waits for one to finish before starting the next.
        /// </summary>
        IEnumerator HighlightPayoutLoop(List<LinePayoutInfo> infos, bool showPayoutValueOnLine)
        {
            for (int i = 0; i < infos.Count; i++)
            {
                yield return StartCoroutine(HighlightPayoutRoutine(infos[i], showPayoutValueOnLine));
            }
        }
        
        /// <summary>
        /// Clears the previous line's payline and animates out its symbols over 0.2 seconds before
        /// highlighting this line.
        /// </summary>
        IEnumerator HighlightPayoutRoutine(LinePayoutInfo info, bool showPayoutValueOnLine)
        {
            m_Paylines.ResetPaylines();

            yield return StartCoroutine(AnimateOutRemainingHighlightedSymbols(0.2f));

            yield return StartCoroutine(HighlightPayout(info, showPayoutValueOnLine));
        }

        /// <summary>
        /// Returns the reels to their resting look. The symbol animate-out runs as its own
        /// coroutine and is not awaited.
        /// </summary>
        void HideAllToDefault()
        {
            StartCoroutine(AnimateOutRemainingHighlightedSymbols(0.2f));
            m_Paylines.ResetPaylines();
            SetOverlayStates(false);
        }

        /// <summary>
        /// Lights all lines at once under the generic win text, holds for timeToShow seconds, then
        /// clears the paylines. The symbols stay highlighted for the caller to animate out.
        /// </summary>
        IEnumerator HighlightAllLinesForAutoSpin(List<LinePayoutInfo> lineInfosToShow, float timeToShow, bool spawnParticles)
        {
            SetWinText(LanguageManager.GetText("YOU_WIN").ToUpper());

            SoundManager.Instance.PlaySound("Line6");
            SoundManager.Instance.PlaySound("Cheering");

            m_Paylines.ResetPaylines();

            for (int i = 0; i < lineInfosToShow.Count; i++)
            {
                if (spawnParticles)
                {
                    // Each line is passed the spin's total win, not its own line amount.
                    SpawnParticlesOnLine(lineInfosToShow[i].lineIndex, m_SpinData.totalWinAmount);
                }

                m_Paylines.HighlightPayline(lineInfosToShow[i].lineIndex);
                ShowWinningSymbols(lineInfosToShow[i], false);
            }

            yield return new WaitForSeconds(timeToShow);

            m_Paylines.ResetPaylines();
        }

        /// <summary>
        /// Starts HighlightPayoutFirst for every line at the same time and waits a fixed 3 seconds.
        /// Each of those runs takes about 1.9 seconds, so they finish inside the wait.
        /// </summary>
        IEnumerator HighlightAllLines(List<LinePayoutInfo> lineInfosToShow, bool spawnParticles)
        {
            SetWinText(LanguageManager.GetText("YOU_WIN").ToUpper());

            SoundManager.Instance.PlaySound("Line6");
            SoundManager.Instance.PlaySound("Cheering");

            for (int i = 0; i < lineInfosToShow.Count; i++)
            {
                StartCoroutine(HighlightPayoutFirst(lineInfosToShow[i], spawnParticles));
            }

            yield return new WaitForSeconds(3f);
        }

        /// <summary>
        /// Starts every highlight reel's animate-out together and waits the same time before
        /// resetting them, so symbols are cleared only after their animation time has passed.
        /// </summary>
        IEnumerator AnimateOutRemainingHighlightedSymbols(float time)
        {
            for (int i = 0; i < m_HighlightReels.Count; i++)
            {
                m_HighlightReels[i].AnimateOutHighlightedSymbols(time, false);
            }

            yield return new WaitForSeconds(time);

            for (int i = 0; i < m_HighlightReels.Count; i++)
            {
                m_HighlightReels[i].ResetHighlightedSymbols();
            }
        }

        /// <summary>
        /// Per-line part of the grouped highlight. It spawns optional particles, animates the
        /// symbols in and lights the payline. After one second the win text flickers while the
        /// symbols bounce, which takes 0.9 seconds for two rounds.
        /// </summary>
        IEnumerator HighlightPayoutFirst(LinePayoutInfo info, bool spawnParticles)
        {
            // symbols highlight animation
            if (spawnParticles)
            {
                SpawnParticlesOnLine(info.lineIndex, m_SpinData.totalWinAmount);
                info.canSpawnParticles = false;
            }

            ShowWinningSymbols(info, true);

            // highlight payline
            m_Paylines.HighlightPayline(info.lineIndex);

            yield return new WaitForSeconds(1f);

            // text animation
            StartCoroutine(FlickerWinText(LanguageManager.GetText("YOU_WIN").ToUpper(), 2));

            yield return StartCoroutine(BounceHightlightPayoutSymbols(info, 2));
        }

        /// <summary>
        /// Shows one line's win with colored text, the lit payline, a swoosh, a sound picked by win
        /// size, symbols revealed one after another, then a flicker and a bounce. The color tag
        /// opens before the localized text and closes right after the 1-based line number, so for
        /// lineIndex 2 the {index} placeholder becomes 3 followed by the closing tag. A
        /// three-symbol line lasts 0.15 + 1 + 0.9 + 0.2 = 2.25 seconds.
        /// </summary>
        IEnumerator HighlightPayout(LinePayoutInfo info, bool showPayoutValueOnLine)
        {
            // win text animation
            string languageFormattedLinePayoutText = $"<color=#{ColorUtility.ToHtmlStringRGBA(Controller.Instance.LineColors[info.lineIndex])}>{LanguageManager.GetText("LINE_X_WINS_Y").Replace("{index}", $"{(info.lineIndex + 1)}</color>").Replace("{amount}", $"{(UITools.StringFormatCurrency(info.winAmount))}")}";

            // set language formatted win text
            SetWinText(languageFormattedLinePayoutText);

            // symbols highlight animation
            m_Paylines.HighlightPayline(info.lineIndex);

            // do swoosh animation
            PlaySwooshOnLine(info.lineIndex, GetSymbolValueFromLineIndex(info.lineIndex), showPayoutValueOnLine);

            // play sound
            if (info.winAmount <= m_SpinData.betAmount)
            {
                // A win no larger than the bet plays Line1, and anything above it plays Line2.
                SoundManager.Instance.PlaySound("Line1");
            }
            else
            {
                SoundManager.Instance.PlaySound("Line2");
            }

            // Reveals the symbols from the first reel onward, 0.05 seconds apart.
            for (int i = 0; i < info.lineLength; i++)
            {
                ShowWinningSymbolByIndex(info, i, true);

                yield return new WaitForSeconds(0.05f);
            }

            yield return new WaitForSeconds(1f);

            // The flicker runs alongside the bounce and both take 0.9 seconds for two rounds, so
            // waiting on the bounce covers both.
            StartCoroutine(FlickerWinText(languageFormattedLinePayoutText, 2));

            yield return StartCoroutine(BounceHightlightPayoutSymbols(info, 2));

            yield return new WaitForSeconds(0.2f);
        }

        /// <summary>
        /// Each round turns the payline off and shows the symbols again without animating them in
        /// for 0.25 seconds, then lights the payline again for 0.2 seconds.
        /// </summary>
        IEnumerator BounceHightlightPayoutSymbols(LinePayoutInfo info, int bounceAmount)
        {
            for (int i = 0; i < bounceAmount; i++)
            {
                m_Paylines.ResetPayline(info.lineIndex);
                ShowWinningSymbols(info, false);

                yield return new WaitForSeconds(0.25f);

                m_Paylines.HighlightPayline(info.lineIndex);

                yield return new WaitForSeconds(0.2f);
            }
        }

        /// <summary>
        /// Each round blanks the text for 0.25 seconds, then restores it for 0.2 seconds, so the
        /// text is visible at the end.
        /// </summary>
        IEnumerator FlickerWinText(string text, int flickerAmount)
        {
            for (int i = 0; i < flickerAmount; i++)
            {
                SetWinText("");

                yield return new WaitForSeconds(0.25f);

                SetWinText(text);

                yield return new WaitForSeconds(0.2f);
            }
        }

        /// <summary>
        /// Picks a swoosh color from the line's first symbol value. Values outside 1 to 8,
        /// including the -1 from GetSymbolValueFromLineIndex, keep the default yellow. An amount of
        /// 0 is passed when the payout value should not show; otherwise the amount comes from
        /// m_LinePayoutInfosToShow, which WinningsAnimation sets first.
        /// </summary>
        void PlaySwooshOnLine(int lineIndex, int symbolValue, bool showPayoutValueOnLine)
        {
            var swooshColor = SwooshColor.Yellow;

            switch (symbolValue)
            {
                case 1: swooshColor = SwooshColor.Red; break;
                case 2:
                case 6:
                case 8: swooshColor = SwooshColor.Yellow; break;
                case 5:
                case 7: swooshColor = SwooshColor.Blue; break;
                case 3:
                case 4: swooshColor = SwooshColor.Green; break;
            }

            // send payout info only if we want to show payout value
            m_Swooshes[lineIndex].PlayAnimation(swooshColor, showPayoutValueOnLine ? GetLinePayoutInfoByIndex(lineIndex).winAmount : 0);
        }

        /// <summary>
        /// Returns the first stored line info whose lineIndex matches; List.Find gives null when
        /// none does.
        /// </summary>
        LinePayoutInfo GetLinePayoutInfoByIndex(int lineIndex)
        {
            return m_LinePayoutInfosToShow.Find(x => x.lineIndex == lineIndex);
        }

        /// <summary>
        /// The text is not set here; listeners of OnLinePayoutInfoChanged display it.
        /// </summary>
        void SetWinText(string text)
        {
            Events.OnLinePayoutInfoChanged?.Invoke(text);
        }

        void ShowWinningSymbols(LinePayoutInfo info, bool animateIn)
        {
            for (int i = 0; i < info.lineLength; i++)
            {
                ShowWinningSymbolByIndex(info, i, animateIn);
            }
        }

        /// <summary>
        /// Clears the highlights at once, with no animate-out.
        /// </summary>
        void HideWinningSymbols()
        {
            for (int i = 0; i < m_HighlightReels.Count; i++)
            {
                m_HighlightReels[i].ResetHighlightedSymbols();
            }
        }

        void ShowWinningSymbolByIndex(LinePayoutInfo info, int index, bool animateIn)
        {
            switch (info.lineIndex)
            {
                case 0: m_HighlightReels[index].Highlight(1, m_Reels[index].reelConfig.GetValueByIndex(m_Reels[index].visibleReelIndexes[2]), animateIn); break;
                case 1: m_HighlightReels[index].Highlight(0, m_Reels[index].reelConfig.GetValueByIndex(m_Reels[index].visibleReelIndexes[1]), animateIn); break;
                case 2: m_HighlightReels[index].Highlight(2, m_Reels[index].reelConfig.GetValueByIndex(m_Reels[index].visibleReelIndexes[3]), animateIn); break;
                case 3: m_HighlightReels[index].Highlight(index, m_Reels[index].reelConfig.GetValueByIndex(m_Reels[index].visibleReelIndexes[index + 1]), animateIn); break;
                case 4: m_HighlightReels[index].Highlight(-index + 2, m_Reels[index].reelConfig.GetValueByIndex(m_Reels[index].visibleReelIndexes[-index + 3]), animateIn); break;
            }
        }

        /// <summary>
        /// Pulses the main holder to 103% over 0.2 seconds and back over 0.33 seconds. Killing the
        /// running tween first keeps repeated bounces from stacking.
        /// </summary>
        void BounceView()
        {
            m_MainHolder.DOKill();
            m_MainHolder.DOScale(1.03f, 0.2f).SetEase(Ease.InQuad).OnComplete(() =>
            {
                m_MainHolder.DOScale(1f, 0.33f).SetEase(Ease.OutQuad);
            });
        }

        int GetSymbolValueFromLineIndex(int lineIndex)
        {
            switch (lineIndex)
            {
                case 0: return m_Reels[0].reelConfig.GetValueByIndex(m_Reels[0].visibleReelIndexes[2]);
                case 1: return m_Reels[0].reelConfig.GetValueByIndex(m_Reels[0].visibleReelIndexes[1]);
                case 2: return m_Reels[0].reelConfig.GetValueByIndex(m_Reels[0].visibleReelIndexes[3]);
                case 3: return m_Reels[0].reelConfig.GetValueByIndex(m_Reels[0].visibleReelIndexes[1]);
                case 4: return m_Reels[0].reelConfig.GetValueByIndex(m_Reels[0].visibleReelIndexes[3]);
            }

            return -1;
        }

        /// <summary>
        /// Classifies the win by total win divided by bet and reports the class through GameEvents.
        /// For example, 500 won on a bet of 100 gives 5, which is SUPER; below 2 is NORMAL, below
        /// 10 SUPER, below 100 MEGA, and anything higher ULTRA. A zero bet with a zero win gives
        /// NaN, which fails every comparison and reaches the last branch.
        /// </summary>
        WinState GetWinState()
        {
            float winAmount = (float)m_SpinData.totalWinAmount / m_SpinData.betAmount;

            if (winAmount < 2) 
            { 
                GameEvents.GameActionDone("SlotsWinState_Normal");
                return WinState.NORMAL; 
            }
            else if(winAmount < 10)
            {
                GameEvents.GameActionDone("SlotsWinState_Super");
                return WinState.SUPER; 
            }
            else if(winAmount < 100)
            {
                GameEvents.GameActionDone("SlotsWinState_Mega");
                return WinState.MEGA; 
            }
            else if(winAmount >= 100)
            {
                GameEvents.GameActionDone("SlotsWinState_Ultra");
                return WinState.ULTRA; 
            }
            else
            {
                GameEvents.GameActionDone("SlotsWinState_Normal");
                return WinState.NORMAL;
            }
        }

        void SpawnParticlesOnLine(int index, long lineAmount)
        {
            switch (index)
            {
                case 0:
                case 3:
                case 4: MenuParticleManager.Instance.SpawnParticles(m_SlotsHolder.anchoredPosition, ParticleTarget.Chips, lineAmount); break;
                case 1: MenuParticleManager.Instance.SpawnParticles(new Vector2(m_SlotsHolder.anchoredPosition.x, 170f), ParticleTarget.Chips, lineAmount); break;
                case 2: MenuParticleManager.Instance.SpawnParticles(new Vector2(m_SlotsHolder.anchoredPosition.x, -170f), ParticleTarget.Chips, lineAmount); break;
            }
        }

        /// <summary>
        /// Runs onComplete after a delay; a null callback makes it only wait.
        /// </summary>
        IEnumerator WaitForSeconds(float seconds, System.Action onComplete)
        {
            yield return new WaitForSeconds(seconds);

            if(onComplete != null)
            {
                onComplete.Invoke();
            }
        }

        /// <summary>
        /// Turns every reel's overlay on or off together.
        /// </summary>
        void SetOverlayStates(bool enabled)
        {
            for (int i = 0; i < m_Reels.Count; i++)
            {
                m_Reels[i].SetOverlayState(enabled);
            }
        }

        /// <summary>
        /// Returns true as soon as any entry exceeds amount; an empty list gives false.
        /// </summary>
        bool IsAnyWinLengthLongerThan(List<int> winLengths, int amount)
        {
            for (int i = 0; i < winLengths.Count; i++)
            {
                if (winLengths[i] > amount)
                {
                    return true;
                }
            }

            return false;
        }
    }
}
