/*
 * A HUD profile button that opens the social menu on its profile tab and shows the avatar, level
 * and reputation progress. It also animates reputation gains. OnUserReputationChanged only queues
 * a LevelData. The queue plays when OnCanPlayQueuedReputationAnimations starts the ReputationQueue
 * coroutine, which waits 1.5 s and then hands entries one at a time to
 * AnimateProgressFillWaitOnLevelUp, gated by m_AlreadyAnimatingProgressFill. A gain that crosses a
 * level fills the bar, plays the star level-up animation, then continues into the new level. Every
 * tween carries a string ID so scene loads and ForceStopQueue can kill whole groups before
 * ForceUpdateValues snaps the display to the player's current state.
 */
namespace IxdeTo.PokerWorld.Buttons
{
    using System.Collections;
    using System.Collections.Generic;

    using DG.Tweening;

    using UnityEngine;
    using UnityEngine.SceneManagement;
    using UnityEngine.UI;

    public class ProfileHUDButton : BaseHUDButton
    {
        public static readonly string LevelParticlesID = "ReputationRewardParticles";
        /// <summary>
        /// IDs group the tweens of each animation family so DOTween.Kill can stop the whole family
        /// in one call.
        /// </summary>
        private readonly string m_LevelUpTweenID = "LevelUpTween";
        private readonly string m_ProgressFillTweenID = "ProgressFillTween";
        private readonly string m_ProgressTextTweenID = "ProgressTextTween";

        [SerializeField]
        private Text m_Label;

        [SerializeField]
        private Text m_Level;

        [SerializeField]
        private Image m_Avatar;

        /// <summary>
        /// Set through OnActiveSocialMenuContentChanged; OnClick uses it to tell whether the
        /// profile tab is already showing.
        /// </summary>
        private SocialMenuContent m_CurrentContent;

        [SerializeField, Header("Progress Bar")]
        private Image m_ProgressFill;

        #region Animation Attributes

        [SerializeField, Header("Animation Attributes")]
        private Image m_Star;

        [SerializeField]
        private ParticleSystem m_StarParticles;

        [SerializeField]
        private Image m_PulseStar;

        [SerializeField]
        private RectTransform m_Fader;

        [SerializeField]
        private Image m_ProgressFillForAnimation;

        /// <summary>
        /// True from the start of AnimateToLevel until its final fader sweep completes.
        /// AddFillAmountAfterLevelUp waits on it.
        /// </summary>
        private bool m_IsAnimatingLevelUp;
        /// <summary>
        /// Gate for the queue: set when a fill chain starts and cleared by the last tween of that
        /// chain, or by ForceStopQueue.
        /// </summary>
        private bool m_AlreadyAnimatingProgressFill;

        private bool m_ListenToForcedStateChanges;

        /// <summary>
        /// First-in first-out. ReputationQueue removes an entry only after it has been started.
        /// </summary>
        private List<LevelData> m_DataQueue = new List<LevelData>();
        private bool m_QueueRunning;
        private float m_DelayOnFirstInQueue = 1.5f;
        /// <summary>
        /// Kept so ForceStopQueue can stop the running queue coroutine.
        /// </summary>
        private Coroutine m_ReputationQueueRoutine;

        private bool m_ListeningForcedState;

        public override void Show()
        {
            base.Show();
        }

        public override void Hide()
        {
            base.Hide();
        }

        /// <summary>
        /// Opens the profile tab unless the social menu is already open on it, and the click sound
        /// plays only when it opens. If the menu is open but no content has been reported yet, it
        /// opens as well.
        /// </summary>
        public override void OnClick()
        {
            if (MenuManager.Instance.MenuOpen(typeof(SocialMenu).Name))
            {
                if (this.m_CurrentContent == null)
                {
                    MenuManager.Instance.Show<SocialMenu>(SocialMenuTab.Profile);
                    SoundManager.Instance.PlaySound("ButtonClick");
                }
                else
                {
                    if (this.m_CurrentContent.tabType != SocialMenuTab.Profile)
                    {
                        MenuManager.Instance.Show<SocialMenu>(SocialMenuTab.Profile);
                        SoundManager.Instance.PlaySound("ButtonClick");
                    }
                }
            }
            else
            {
                MenuManager.Instance.Show<SocialMenu>(SocialMenuTab.Profile);
                SoundManager.Instance.PlaySound("ButtonClick");
            }
        }

        public override void OnUserAvatarChanged(Sprite avatar)
        {
            this.m_Avatar.sprite = avatar;
        }

        public override void OnParticleReachedReputation(object sender, ParticleEventArgs e)
        {
            // Played louder and lower-pitched, then cut after 1 s.
            SoundManager.Instance.PlaySound("AddChips", volume: 2, pitch: 0.6f);
            SoundManager.Instance.StopAudioAfter("AddChips", 1f);
        }

        public override void OnCanPlayQueuedReputationAnimations()
        {
            this.PlayQueuedReputationAnimations();
        }

        /// <summary>
        /// Order matters. ForceStopQueue completes and kills pending fill and level-up tweens and
        /// empties the queue. Only then are the level-up visuals reset and the text tweens killed,
        /// so nothing overwrites the instant label hide and the snapped values.
        /// </summary>
        public override void OnSceneLoaded(Scene scene, LoadSceneMode mode)
        {
            this.ShowIfWorldScene();

            this.ForceStopQueue();

            this.ResetAnimateToLevel();
            DOTween.Kill(this.m_ProgressTextTweenID);
            this.FadeLabel(0, 0);

            this.ForceUpdateValues();
        }

        /// <summary>
        /// Only bottom menus affect this button. On open, the menu decides visibility, label alpha
        /// and interactivity. On close, visibility falls back to the scene check, the label fades
        /// to 0 and the button becomes clickable again.
        /// </summary>
        public override void OnMenuActiveStateChanged(BaseMenu menu, bool active)
        {
            if (menu.MenuType == MenuType.BOTTOM)
            {
                if (active)
                {
                    if (menu.showProfileButton)
                    {
                        this.Show();
                    }
                    else
                    {
                        this.Hide();
                    }
                }
                else
                {
                    this.ShowIfWorldScene();
                }
                this.FadeLabel(active ? (menu.showReputationProgress ? 1 : 0) : 0, .25f);
                this.Button.interactable = active ? menu.profileButtonInteractable : true;
            }
        }

        /// <summary>
        /// Running label tweens are killed first so the new fade doesn't compete with them.
        /// </summary>
        private void FadeLabel(float alpha, float time)
        {
            this.m_Label.DOKill();
            this.m_Label.DOFade(alpha, time);
        }

        /// <summary>
        /// The button is visible only in the scene named WorldSceneNewV3.
        /// </summary>
        private void ShowIfWorldScene()
        {
            Scene currentScene = SceneManager.GetActiveScene();
            switch (currentScene.name)
            {
                case "WorldSceneNewV3":
                    this.Show();
                    break;
                default:
                    this.Hide();
                    break;
            }
        }

        public override void OnActiveSocialMenuContentChanged(SocialMenuContent socialMenuContent)
        {
            this.m_CurrentContent = socialMenuContent;
        }

        /// <summary>
        /// Waits timeToWait seconds of scaled time, then runs AnimateToLevel with the given flag.
        /// </summary>
        private IEnumerator DelayedLevelUpAnimation(int level, bool isEndOfAnimation, float timeToWait)
        {
            yield return new WaitForSeconds(timeToWait);

            this.AnimateToLevel(level, isEndOfAnimation);
        }

        /// <summary>
        /// Three nested stages. First, the star and level text shrink and fade out over 0.5 s. When
        /// that finishes, the star restarts at -30 degrees and scale 1.3 and eases back, particles
        /// play, and the new level number pops in from scale 1.5. After the text fades in, the
        /// pulse star grows and fades over 1 s while the fader sweeps from x -75 to 75 after a 0.5
        /// s delay. Only at the end of the sweep are LevelUpAnimationCompleted raised,
        /// m_IsAnimatingLevelUp cleared and, if isEndOfAnimation, the fill gate released.
        /// </summary>
        private void AnimateToLevel(int level, bool isEndOfAnimation = false)
        {
            this.m_IsAnimatingLevelUp = true;

            this.m_PulseStar.DOFade(0, 0).SetId(this.m_LevelUpTweenID);
            this.m_Level.DOFade(0, .2f).SetId(this.m_LevelUpTweenID);
            this.m_Level.transform.DOScale(0, 0.5f).SetEase(Ease.InExpo).SetId(this.m_LevelUpTweenID);
            this.m_Star.DOFade(0, 0.5f).SetEase(Ease.InExpo).SetId(this.m_LevelUpTweenID);
            this.m_Star.transform.DORotate(new Vector3(0, 0, 30), 0.5f).SetEase(Ease.InExpo).SetId(this.m_LevelUpTweenID);
            this.m_Star.transform.DOScale(0, 0.5f).SetEase(Ease.InExpo).SetId(this.m_LevelUpTweenID).OnComplete(() =>
            {
                this.m_Star.transform.localRotation = Quaternion.Euler(new Vector3(0, 0, -30));
                this.m_Star.DOFade(1, 0.2f).SetEase(Ease.OutExpo).SetId(this.m_LevelUpTweenID);
                this.m_Star.transform.localScale = new Vector3(1.3f, 1.3f);
                this.m_Star.transform.DORotate(Vector3.zero, 0.5f).SetEase(Ease.OutExpo).SetId(this.m_LevelUpTweenID);
                this.m_Star.transform.DOScale(1, 0.5f).SetEase(Ease.OutExpo).SetId(this.m_LevelUpTweenID);

                this.m_StarParticles.Play();

                this.m_Level.transform.localScale = new Vector3(1.5f, 1.5f);
                this.m_Level.text = level.ToString();

                this.m_Level.transform.DOScale(1, 0.5f).SetEase(Ease.OutBack).SetId(this.m_LevelUpTweenID);
                this.m_Level.DOFade(1, 0.275f).SetEase(Ease.OutBack)
                    .SetId(this.m_LevelUpTweenID).OnComplete(() =>
                    {
                        this.m_PulseStar.transform.localScale = Vector2.one;
                        this.m_PulseStar.DOFade(1, 0).SetId(this.m_LevelUpTweenID);
                        this.m_PulseStar.transform.DOScale(1.2f, 1.0f).SetEase(Ease.OutExpo).SetId(this.m_LevelUpTweenID);
                        this.m_PulseStar.DOFade(0, 1.0f).SetId(this.m_LevelUpTweenID);
                        this.m_Fader.anchoredPosition = new Vector2(-75.0f, this.m_Fader.anchoredPosition.y);
                        this.m_Fader.DOAnchorPosX(75.0f, 0.5f).SetDelay(0.5f).SetId(this.m_LevelUpTweenID).OnComplete(() =>
                        {
                            GameEvents.LevelUpAnimationCompleted();
                            if(isEndOfAnimation)
                            {
                                this.m_AlreadyAnimatingProgressFill = false;
                            }
                            this.m_IsAnimatingLevelUp = false;
                        });
                    });
            });
        }

        /// <summary>
        /// Snaps everything AnimateToLevel touches back to rest with direct sets and zero-length
        /// tweens. OnSceneLoaded calls it after ForceStopQueue has already killed the level-up
        /// tweens.
        /// </summary>
        private void ResetAnimateToLevel()
        {
            this.m_Level.transform.localScale = Vector3.one;
            this.m_PulseStar.transform.localScale = Vector3.one;
            this.m_Star.transform.localScale = Vector3.one;
            this.m_PulseStar.DOFade(0, 0);
            this.m_Level.DOFade(1, 0);
            this.m_Star.transform.DORotate(Vector3.zero, 0);
            this.m_Fader.anchoredPosition = new Vector2(-75.0f, this.m_Fader.anchoredPosition.y);
            this.m_StarParticles.Stop();
            this.m_IsAnimatingLevelUp = false;
            this.m_Star.DOFade(1, 0);
        }

        /// <summary>
        /// willChangeLevel is true when oldReputation falls outside currentLevel, so this gain
        /// entered a new level. The bar first snaps to the old progress. Without a level change it
        /// tweens to the new progress and then releases the gate. With a change it fills to 1, and
        /// the end of the chain releases the gate.
        /// </summary>
        private void AnimateProgressFillWaitOnLevelUp(LevelData data)
        {
            bool willChangeLevel = !LevelCalculators.IsOldReputationStillWithinLevel(data.oldReputation, data.currentLevel);

            this.m_Label.DOFade(1, .25f).SetId(this.m_ProgressTextTweenID);
            // A fill still running is completed and killed so two tweens don't fight over
            // fillAmount.
            if (this.m_AlreadyAnimatingProgressFill)
            {
                DOTween.Kill(this.m_ProgressFillTweenID, true);
            }

            this.m_AlreadyAnimatingProgressFill = true;
            // The overlay bar is used only after a level-up, where it drains from full to empty.
            this.m_ProgressFillForAnimation.fillAmount = 0;

            var progressFill = willChangeLevel ? LevelCalculators.GetCalculatedReputationProgress(data.oldReputation, data.currentLevel, true)
                        : LevelCalculators.GetCalculatedReputationProgress(data.oldReputation, data.currentLevel, false);

            this.SetFillAmountManual(progressFill);

            var newRepFillAmount = LevelCalculators.GetCalculatedReputationProgress(data.newReputation, data.currentLevel, false);

            if (willChangeLevel)
            {
                // If nothing is left over in the new level, the level-up itself ends the chain
                // through isEndOfAnimation.
                if (newRepFillAmount == 0)
                {
                    this.m_ProgressFill.DOFillAmount(1, 1).SetId(this.m_ProgressFillTweenID).SetEase(Ease.InOutExpo).OnComplete(() =>
                    {
                        this.m_ProgressFillForAnimation.fillAmount = 1;
                        this.m_ProgressFillForAnimation.DOFillAmount(0, 1).SetId(this.m_ProgressFillTweenID).SetEase(Ease.InOutExpo);
                        this.SetFillAmountManual(0);
                        this.AnimateToLevel(data.currentLevel, true);
                    });
                }
                else
                {
                    // Otherwise the coroutine plays the level-up and then fills the leftover
                    // progress.
                    this.m_ProgressFill.DOFillAmount(1, 1).SetId(this.m_ProgressFillTweenID).SetEase(Ease.InOutExpo).OnComplete(() =>
                    {
                        this.StartCoroutine(this.AddFillAmountAfterLevelUp(data, newRepFillAmount));
                    });
                }
                // Counts text up to the previous level's total, then switches to 0 over the new
                // level's total.
                this.UpdateProgressText(data, true, false, true);
            }
            else
            {
                this.UpdateProgressText(data);
                this.m_ProgressFill.DOFillAmount(newRepFillAmount, 1).SetId(this.m_ProgressFillTweenID)
                    .SetEase(Ease.InOutExpo).OnComplete(() =>
                {
                    this.m_AlreadyAnimatingProgressFill = false;
                });
            }
        }

        /// <summary>
        /// Tweens a local counter over 1 s and rewrites the label as progress/total on every
        /// update, shortened with UITools on a 4:3 aspect ratio. previousLevel measures against
        /// currentLevel - 1. animatingPastMiddlePoint starts the count at 0. stoppingAtMiddlePoint
        /// ends at the previous level's total, then fades out, clears and types 0/current total.
        /// For example, a crossing first shows 80/100 rising to 100/100 and then 0/new total;
        /// AddFillAmountAfterLevelUp's later call counts up from 0. At MAX_LEVEL it shows the
        /// localized MAX_LEVEL text instead.
        /// </summary>
        private void UpdateProgressText(LevelData data, bool previousLevel = false, bool animatingPastMiddlePoint = false, bool stoppingAtMiddlePoint = false)
        {
            if(data.currentLevel != LevelManager.MAX_LEVEL)
            {
                var progress = animatingPastMiddlePoint ? 0 : LevelManager.Instance.GetDisplayProgressByLevel(data.oldReputation, data.currentLevel - (previousLevel ? 1 : 0));
                DOTween.To(() => progress, x => progress = x, stoppingAtMiddlePoint ? LevelManager.Instance.GetDisplayTotalProgressByLevel(data.currentLevel - 1) : LevelManager.Instance.GetDisplayProgressByLevel(data.newReputation, data.currentLevel - (previousLevel ? 1 : 0)), 1.0f).OnUpdate(() =>
                {
                    if (GameManager.Instance.IsAspectRatio(4, 3))
                    {
                        this.m_Label.text = UITools.ShortFormatNumber(progress) + "/" + UITools.ShortFormatNumber(LevelManager.Instance.GetDisplayTotalProgressByLevel(data.currentLevel - (previousLevel ? 1 : 0)));
                    }
                    else
                    {
                        this.m_Label.text = progress + "/" + LevelManager.Instance.GetDisplayTotalProgressByLevel(data.currentLevel - (previousLevel ? 1 : 0));
                    }
                }).OnComplete(() =>
                {
                    // The label fades away only after the last queued entry, and never on the
                    // middle-point stop, which fades it itself below.
                    if (this.m_DataQueue.Count <= 0 && !stoppingAtMiddlePoint && this.m_ListeningForcedState)
                    {
                        this.m_Label.DOFade(0, 1).SetDelay(0.5f).SetId(this.m_ProgressTextTweenID);
                    }
                    if (stoppingAtMiddlePoint)
                    {
                        this.m_Label.DOFade(0, 0.25f).SetId(this.m_ProgressTextTweenID).OnComplete(() =>
                        {
                            this.m_Label.text = "";
                            this.m_Label.DOFade(1, 0.2f).SetDelay(0.5f).SetId(this.m_ProgressTextTweenID);
                            if (GameManager.Instance.IsAspectRatio(4, 3))
                            {
                                this.m_Label.DOText(0 + "/" + UITools.ShortFormatNumber(LevelManager.Instance.GetDisplayTotalProgressByLevel(data.currentLevel)), .5f).SetEase(Ease.OutExpo).SetDelay(0.5f).SetId(this.m_ProgressTextTweenID);
                            }
                            else
                            {
                                this.m_Label.DOText(0 + "/" + LevelManager.Instance.GetDisplayTotalProgressByLevel(data.currentLevel), .5f).SetEase(Ease.OutExpo).SetDelay(0.5f).SetId(this.m_ProgressTextTweenID);
                            }
                        });
                    }
                });
            }
            else
            {
                this.m_Label.text = LanguageManager.GetText("MAX_LEVEL").ToUpper();
            }
        }

        /// <summary>
        /// Runs when a gain crosses a level and leaves progress in the new one. It drains the
        /// overlay and empties the main bar. It calls AnimateToLevel without isEndOfAnimation, so
        /// the gate stays set. Once the level-up finishes, it counts the text from 0 and fills to
        /// the new progress, releasing the gate at the end.
        /// </summary>
        private IEnumerator AddFillAmountAfterLevelUp(LevelData data, float fillAmount)
        {
            this.m_ProgressFillForAnimation.fillAmount = 1;
            this.m_ProgressFillForAnimation.DOFillAmount(0, 1).SetId(this.m_ProgressFillTweenID).SetEase(Ease.InOutExpo);
            this.SetFillAmountManual(0);

            this.AnimateToLevel(data.currentLevel);

            yield return new WaitUntil(() => !this.m_IsAnimatingLevelUp);

            this.m_Label.DOFade(1, .25f).SetId(this.m_ProgressTextTweenID);

            this.UpdateProgressText(data, false, true, false);

            this.m_ProgressFill.DOFillAmount(fillAmount, 1).SetId(this.m_ProgressFillTweenID).SetEase(Ease.InOutExpo).OnComplete(() =>
            {
                this.m_AlreadyAnimatingProgressFill = false;
            });
        }
        #endregion

        public override void OnUserReputationChanged(float oldReputation, float newReputation)
        {
            // The level comes from the player's reputation at the moment of the call, not from
            // newReputation.
            this.EnqueueReputation(new LevelData(oldReputation, newReputation, LevelCalculators.ReputationToLevel(PlayerManager.Instance.UserReputation)));
        }

        private void PlayQueuedReputationAnimations()
        {
            // Entries added while the queue runs are picked up by its while loop, so a second
            // coroutine isn't started.
            if (!this.m_QueueRunning)
            {
                this.m_ReputationQueueRoutine = StartCoroutine(this.ReputationQueue());
            }
        }

        private void EnqueueReputation(LevelData data)
        {
            this.m_DataQueue.Add(data);
        }

        /// <summary>
        /// Stops the coroutine, empties the queue, clears both flags, completes and kills fill and
        /// level-up tweens, then snaps the display to current values.
        /// </summary>
        private void ForceStopQueue()
        {
            if (this.m_ReputationQueueRoutine != null)
            {
                this.StopCoroutine(this.m_ReputationQueueRoutine);
                this.m_ReputationQueueRoutine = null;
            }
            m_QueueRunning = false;
            this.m_DataQueue.Clear();
            this.m_AlreadyAnimatingProgressFill = false;
            this.m_IsAnimatingLevelUp = false;
            DOTween.Kill(this.m_ProgressFillTweenID, true);
            DOTween.Kill(this.m_LevelUpTweenID, true);

            this.ForceUpdateValues();
        }

        private IEnumerator ReputationQueue()
        {
            this.m_QueueRunning = true;

            yield return new WaitForSeconds(this.m_DelayOnFirstInQueue);

            while (this.m_DataQueue.Count > 0)
            {
                // Each entry starts only after the previous fill chain has released the gate.
                yield return new WaitWhile(() => this.m_AlreadyAnimatingProgressFill);
                this.AnimateProgressFillWaitOnLevelUp(this.m_DataQueue[0]);
                this.m_DataQueue.RemoveAt(0);
            }

            // Waits for the chain of the final entry before marking the queue finished.
            yield return new WaitUntil(() => !this.m_AlreadyAnimatingProgressFill);

            this.m_QueueRunning = false;
            // With no menu open, the label fades out shortly after the queue ends.
            // FullLevelAnimationCompleted is raised in both cases.
            if (!MenuManager.Instance.IsMenuOpen)
            {
                yield return new WaitForSeconds(0.2f);
                this.FadeLabel(0, .25f);
            }

            GameEvents.FullLevelAnimationCompleted();
        }

        private void SetFillAmountManualToReputation(float reputation)
        {
            // Fill is the progress of this reputation within the user's current level.
            this.m_ProgressFill.fillAmount = LevelCalculators.GetCalculatedReputationProgress(reputation, LevelManager.Instance.GetUserLevel(), false);
        }

        private void SetFillAmountManual(float fillAmount)
        {
            this.m_ProgressFill.fillAmount = fillAmount;
        }

        /// <summary>
        /// Sets fill, level text, label and avatar directly from current player data, with no
        /// animation.
        /// </summary>
        private void ForceUpdateValues()
        {
            this.SetFillAmountManualToReputation(PlayerManager.Instance.UserInfo.Reputation);
            this.m_Level.text = LevelManager.Instance.GetUserLevel().ToString();
            this.m_Label.text = LevelManager.Instance.GetDisplayProgress();

            this.m_Avatar.sprite = PlayerManager.Instance.UserAvatar;
        }
    }
}
