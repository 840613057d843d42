/*
 * Animates one slot reel by scrolling a ScrollRect and swapping symbol sprites. The reel never
 * really moves far: each step tweens the normalized position away from 0.5, moves the value index
 * by one, redraws the symbols and snaps back to 0.5. InitByReelIndex must run first, because it
 * loads the ReelConfig that every index calculation relies on. SpinToIndex chains a wind-up tween,
 * an endless looping step tween and a final bounce. Once the minimum time has passed, the loop
 * jumps near the target, steps until it is one past it, and then stops on the target.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;
using IxdeTo.PokerWorld.Slots.Configs;
using IxdeTo.PokerWorld.Slots.Symbols;

namespace IxdeTo.PokerWorld.Slots.Reels
{
    using State = IxdeTo.PokerWorld.Slots.Symbols.State;

    public class Reel : MonoBehaviour
    {
        [SerializeField] private ScrollRect m_ScrollRect = null;
        [SerializeField] private Image m_Overlay = null;
        [SerializeField] private AnimationCurve m_FixedOutBounce = null;

        [Space]
        [SerializeField] private Symbol[] m_Symbols = null;

        public Symbol[] symbols { get { return m_Symbols; } }
        public Vector2 defaultPosition { get; private set; }


        private CanvasGroup m_CanvasGroup;

        private ReelConfig m_ReelConfig;
        private int[] m_VisibleReelIndexes;

        private bool m_Initialized;

        public ReelConfig reelConfig { get { return m_ReelConfig; } }
        public int[] visibleReelIndexes { get { return m_VisibleReelIndexes; } }

        private int m_CurrentReelValueIndex;
        private int m_SpinToIndex;
        public bool spinning { get; private set; } = false;
        /// <summary>
        /// The visible window starts this many positions before the current value index (see
        /// UpdateReelIndexes).
        /// </summary>
        private int m_ReelIndexOffset = 4;

        /// <summary>
        /// Duration in seconds of one looping spin step.
        /// </summary>
        private float m_ReelSpeed = 0.075f;
        private Direction m_MoveDirection = Direction.DOWNWARDS;

        private void Awake()
        {
            m_CanvasGroup = GetComponent<CanvasGroup>();
        }

        private void Start()
        {
            defaultPosition = transform.localPosition;
        }

        private void OnDestroy()
        {
            // Kills the ScrollRect's tweens, including the endless spin loop, so that their
            // callbacks do not run after this object is destroyed.
            m_ScrollRect.DOKill();
        }

        public void InitByReelIndex(int reelIndex, int reelValueIndex)
        {
            // Without a Controller there is no config to read, so the reel is left unset.
            if (Controller.Instance == null)
            {
                return;
            }

            if (m_Initialized)
            {
                return;
            }

            m_ReelConfig = Controller.Instance.Config.GetReelConfig(reelIndex);
            m_VisibleReelIndexes = new int[m_Symbols.Length];

            m_CurrentReelValueIndex = reelValueIndex;
            UpdateReelIndexes(State.NORMAL);

            ResetNormalizedPosition();
        }

        private void UpdateReelIndexes(State state)
        {
            m_CurrentReelValueIndex = GetIndexWithinBounds(m_CurrentReelValueIndex);
            // The loop increments before use, so slot i shows value index current-3+i. Example
            // with reel length 20 and current 0: slots get 17, 18, 19, 0, 1 and so on.
            var vReelIndex = m_CurrentReelValueIndex - m_ReelIndexOffset;

            for (var i = 0; i < m_VisibleReelIndexes.Length; i++)
            {
                vReelIndex++;
                // The index only moves up by one per slot, so reaching the length wraps it to 0.
                if (vReelIndex >= m_ReelConfig.GetReelLength())
                {
                    vReelIndex = 0;
                }
                else if (vReelIndex < 0)
                {
                    // A negative start wraps from the end, for example -3 becomes 17 on a 20-long
                    // reel.
                    vReelIndex = m_ReelConfig.GetReelLength() + vReelIndex;
                }

                m_VisibleReelIndexes[i] = vReelIndex;
                var type = (Symbols.Type) System.Enum.ToObject(typeof(Symbols.Type), m_ReelConfig.GetValueByIndex(m_VisibleReelIndexes[i]));

                m_Symbols[i].SetSymbol(type, state);
            }
        }

        public void SpinToIndex(Direction direction, int index, float minimumSpinTime, System.Action onComplete = null)
        {
            var spinsDone = 0;

            spinning = true;
            // Absolute deadline; the looping steps keep going at least until Time.time reaches it.
            var timeToWait = Time.time + minimumSpinTime;
            var forceSkippedIndexes = false;

            m_SpinToIndex = index;
            ResetNormalizedPosition();
            // Wind-up: ease (InBack) from 0.5 toward the end that the direction value gives, then
            // begin the loop.
            m_ScrollRect.DOVerticalNormalizedPos((int)direction, 0.5f).SetEase(Ease.InBack).OnComplete(() =>
            {
                SpinStepDone(direction, State.NORMAL);
                spinsDone++;
                // SetLoops(-1) repeats the step until the DOKill below stops it; each repeat fires
                // OnStepComplete.
                m_ScrollRect.DOVerticalNormalizedPos((int)direction, m_ReelSpeed).SetEase(Ease.Linear).SetLoops(-1).OnStepComplete(() =>
                {
                    spinsDone++;

                    // After five steps the symbols use BLURRIER. Once the forced skip has happened
                    // they go back to BLURRY, so the reel looks as if it is slowing down.
                    if (spinsDone > 5 && !forceSkippedIndexes)
                    {
                        SpinStepDone(direction, State.BLURRIER);
                    }
                    else
                    {
                        SpinStepDone(direction, State.BLURRY);
                    }

                    if (Time.time >= timeToWait)
                    {
                        if (!forceSkippedIndexes)
                        {
                            forceSkippedIndexes = true;
                            // One-time jump to ten past the target, so the stop is reached quickly
                            // whatever the current position is. With DOWNWARDS, nine more steps
                            // bring it to index+1.
                            m_CurrentReelValueIndex = GetIndexWithinBounds(index + 10);
                            UpdateReelIndexes(State.BLURRY);
                        }

                        // Compared after wrapping, so a target near the reel's end still matches,
                        // for example index 19 on a 20-long reel gives 0.
                        if (m_CurrentReelValueIndex == GetIndexWithinBounds(index + 1))
                        {
                            m_ScrollRect.DOKill();
                            UpdateReelIndexes(State.NORMAL);
                            // The loop is killed and the view reset to 0.5 before the bounce
                            // tween, so that the bounce is the only tween moving the ScrollRect.
                            ResetNormalizedPosition();

                            m_ScrollRect.DOVerticalNormalizedPos((int)direction, 0.2f).SetEase(m_FixedOutBounce).OnComplete(() =>
                            {
                                SpinStepDone(direction, State.NORMAL);
                                spinning = false;
                                // Sets the requested index explicitly, so the reel ends on
                                // m_SpinToIndex even if the last step landed elsewhere.
                                ForceSetEndResult();
                                
                                if (onComplete != null)
                                {
                                    onComplete();
                                }
                            });
                        }
                    }
                });
            });
        }

        /// <summary>
        /// One logical step: move the value index, redraw every symbol in the given state, and
        /// recentre so the next tween starts from 0.5.
        /// </summary>
        private void SpinStepDone(Direction direction, State symbolState)
        {
            UpdateCurrentReelIndexByDirection(direction);
            UpdateReelIndexes(symbolState);
            ResetNormalizedPosition();
        }

        private void UpdateCurrentReelIndexByDirection(Direction direction)
        {
            switch (direction)
            {
                case Direction.DOWNWARDS:
                    m_CurrentReelValueIndex--;
                    break;

                case Direction.UPWARDS:
                    m_CurrentReelValueIndex++;
                    break;
            }
        }

        private void ForceSetEndResult()
        {
            m_CurrentReelValueIndex = m_SpinToIndex;
            UpdateReelIndexes(State.NORMAL);
        }

        public void SetOverlayState(bool enabled)
        {
            FadeOverlay(enabled, 0.2f);
        }

        private void ResetNormalizedPosition()
        {
            m_ScrollRect.verticalNormalizedPosition = 0.5f;
        }
        
        /// <summary>
        /// Wraps by whole reel lengths and recurses until the index is in range. With length 20: 25
        /// becomes 5, -3 becomes 17, and -23 becomes -3 and then 17.
        /// </summary>
        private int GetIndexWithinBounds(int index)
        {
            if (index >= m_ReelConfig.GetReelLength())
            {
                var newIndex = index - m_ReelConfig.GetReelLength();
                return GetIndexWithinBounds(newIndex);
            }
            
            if (index < 0)
            {
                var newIndex = m_ReelConfig.GetReelLength() - System.Math.Abs(index);
                return GetIndexWithinBounds(newIndex);
            }
            
            return index;
        }
        
        public void FadeReel(float alpha, float time)
        {
            m_CanvasGroup.DOFade(alpha, time);
        }

        public void FadeOverlay(bool state, float time)
        {
            // Enabled means a 60% opaque overlay; disabled fades it fully out.
            var alpha = state ? 0.6f : 0.0f;
            m_Overlay.DOFade(alpha, time);
        }
    }   
}
