/*
 * Drives the world map's scripted sequences: a first-run intro (full or short) that flies comets
 * from cluster to cluster while playing each cluster's spine, the unlock sequence after a cluster
 * is completed, and the end-of-game camera flight to the trophy. Awake registers the single
 * instance and subscribes to map events, and those events start the unlock and end sequences.
 * Start uses a saved flag to decide whether to skip the intro or play it. Each sequence is a
 * coroutine that locks user input and hides the map canvas, then restores both at its end.
 * DrawPath must fill path and nodes before MovePath reads them.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;
public class ClusterAnimationManager : MonoBehaviour
{
    /// <summary>
    /// Set by the first Awake to run; any later copy destroys its own component and leaves this
    /// reference unchanged.
    /// </summary>
    public static ClusterAnimationManager Instance;
    public static bool _active;
    /// <summary>
    /// The property only wraps the public backing field, so code using either one reads and writes
    /// the same value; it is raised while the intro or end sequence runs.
    /// </summary>
    public static bool IsActive
    {
        get
        {
            return _active;
        }
        set
        {
            _active = value;
        }
    }

    /// <summary>
    /// Raised right after an intro saves its done flag, before the closing camera move and the
    /// input unlock.
    /// </summary>
    public static Action OnIntroAnimationDone;

    [Header("Intro spot")]
    public Spot fakeSpot;
    public LinkedLine fakeLine;
    public Spot spotToFocusOnAfterIntro;
    [Header("Short Intro spot")]
    public Spot shortFakeSpot;
    public LinkedLine shortFakeLine;
    public Spot spotToFocusOnAfterShortIntro;
    public Spot fakeCameraSpot;
    [Header("Animation Additives")]
    public ClusterSpine[] clusterSpines;
    /// <summary>
    /// tips[i - 1] is shown while the camera travels to the i-th visited cluster in the full intro;
    /// the parent of tips[0] is hidden when the intro is skipped.
    /// </summary>
    public Text[] tips;
    public Canvas introCanvas;
    public Image overlay;
    [Header("Canvas Groups")]
    public CanvasGroup MapCanvas;
    public CanvasGroup SpineCanvas;
    /// <summary>
    /// Raised for the whole of ClusterUnlockAnimation.
    /// </summary>
    public static bool UnlockClusterActive;
    /// <summary>
    /// Raised when the end sequence starts.
    /// </summary>
    public static bool EndAnimationActive;

    /// <summary>
    /// Saved as 1 when the end sequence starts; the getter exposes the key so other code can read
    /// the flag.
    /// </summary>
    private const string SAVE_KEY_GAME_COMPLETED = "SaveKeyGameCompleted";
    public static string GetSaveKeyGameCompleted => SAVE_KEY_GAME_COMPLETED;

    [Header("Customization")]
    public float clusterTimeSpacing;
    public float subCometInterval;

    [Header("End animation")]
    public ParticleSystem confettiFront;
    public ParticleSystem confettiBack;
    public FireworkSpawner additiveFireworks;

    [Header("Beta")]
    public CanvasGroup betaScreen;

    [Header("Cluster fireworks")]
    public List<ClusterFireworks> clusterFireworks;

    #region Monobehaviour
    private void Awake()
    {
        Debug.Log("ClusterAnimationManager Awake");
        //Only one active at a time
        if (Instance == null)
        {
            Instance = this;
        }
        else
        {
            Destroy(this);
        }
        // Subscribed here and removed in OnDestroy, so the handlers stop once the component is
        // gone.
        MapEvents.OnClusterCompleted += OnClusterCompleted;
        MapEvents.OnVegasCompleted += OnVegasCompleted;
        MapEvents.OnClickedTrophy += OnClickedTrophy;
        MapEvents.OnClickedEndAnimationPopup += OnClickedEndAnimationPopup;
    }
    private void OnDestroy()
    {
        MapEvents.OnClusterCompleted -= OnClusterCompleted;
        MapEvents.OnVegasCompleted -= OnVegasCompleted;
        MapEvents.OnClickedTrophy -= OnClickedTrophy;
        MapEvents.OnClickedEndAnimationPopup -= OnClickedEndAnimationPopup;
    }

    /// <summary>
    /// LoadInt returns the default -1 when nothing is saved; any other stored value counts as done,
    /// and both intros store 1.
    /// </summary>
    public static bool IsIntroAnimationDone => SaveAndLoadProxy.Instance.LoadInt("IntroAnimationDone", -1) != -1 ? true : false;
    void Start()
    {
        if (IsIntroAnimationDone)
        {
            // Intro skipped: spines are collapsed to zero scale and the tip panel is hidden; world
            // music fades in only when MatchManager holds no last result.
            for (int i = 0; i < clusterSpines.Length; i++)
            {
                clusterSpines[i].ScaleSpines(0f);
            }
            tips[0].transform.parent.gameObject.SetActive(false);
            if (MatchManager.Instance.LastResult == null)
            {
                SoundManager.Instance.FadeIn("WorldMusic", 0.3f, true);
            }
        }
        else
        {
            // First run: the intro coroutine starts here and the intro music plays alongside it.
            PlayIntroAnimation();
            SoundManager.Instance.PlayMusic("IntroMusic");
        }
    }
    void Update()
    {

    }
    #endregion

    #region World Map Intro
    void PlayIntroAnimation()
    {
        Debug.Log("PlayIntroAnimation; SceneLoader.Instance.ShortIntro:" + SceneLoader.Instance.ShortIntro);
        if (SceneLoader.Instance.ShortIntro)
        {
            StartCoroutine(ShortIntroAnimation());
        }
        else
        {
            StartCoroutine(IntroAnimation());
        }
    }

    /// <summary>
    /// Short variant of IntroAnimation. The clusters keep WorldManager order while clusterSpines is
    /// reversed, so cluster 0 pairs with the spine that was last in the array. The loop body runs
    /// for the first cluster only, and then the same closing steps as the full intro follow.
    /// </summary>
    IEnumerator ShortIntroAnimation()
    {
        IsActive = true;
        WorldManager.UserInputLocked = true;
        MapCanvas.DOFade(0f, 0f);
        MapCanvas.interactable = false;
        MapEvents.IntroStarted();
        GameEvents.GameActionDone("IntroStarted_Short");
        CameraControl.Instance.SetCameraToSpot(fakeCameraSpot.transform);

        WorldCluster[] clusters = new WorldCluster[WorldManager.Instance.clusters.Length];
        Array.Copy(WorldManager.Instance.clusters, clusters, WorldManager.Instance.clusters.Length);
        // Reversed back only after the final wait at the end of this coroutine; anything reading
        // clusterSpines in between sees the reversed order.
        Array.Reverse(clusterSpines);

        Spot lastSpot = null;
        for (int i = 0; i < 1; i++)
        {
            Spot spotToFocus = clusters[i].GetMainSpot();

            //Move camera
            CameraControl.Instance.ScrollTo(spotToFocus.transform, clusterTimeSpacing, Ease.OutSine);
            // The first comet comes from the fake start spot along its own line; later iterations
            // would use the line between the previous and the current main spot.
            if (i == 0)
            {
                CometManager.Instance.FlyCometOverLine(shortFakeLine, clusterTimeSpacing, shortFakeSpot, spotToFocus);
            }
            else if (i != clusters.Length)
            {
                var line = LineManager.Instance.GetLine(spotToFocus, lastSpot);
                CometManager.Instance.FlyCometOverLine(line, clusterTimeSpacing, lastSpot, spotToFocus);
            }

            // Together with the next 0.5 s wait, the impact lands clusterTimeSpacing +
            // subCometInterval after the scroll starts; with values 2 and 0.3 that is 1.8 s and
            // then 0.5 s, 2.3 s in total.
            yield return new WaitForSeconds(clusterTimeSpacing + subCometInterval - 0.5f);

            //Freeze frame
            yield return new WaitForSeconds(0.5f);
            // The spine's length sets how long the freeze frame lasts; the wait below ends 0.15 s
            // before the spine does.
            float duration = clusterSpines[i].GetDuration();
            SoundManager.Instance.PlaySound("Impact");
            //Play spine
            if (i == clusters.Length - 1)
            {
                //last spine, don't slide out
                clusterSpines[i].PlayIntro(clusters[i].clusterDisplayName, true);
            }
            else
            {
                clusterSpines[i].PlayIntro(clusters[i].clusterDisplayName);
            }

            // Tints the world to this cluster instantly and fades in a faint overlay; both are
            // undone after the spine wait.
            FreezeFrame(clusters[i], duration);

            // Started without waiting, so the comet waves run during the spine and may still be
            // flying when the loop moves on.
            StartCoroutine(ShowCometsOverAllSpotsConnected(clusters[i], spotToFocus));
            yield return new WaitForSeconds(duration - 0.15f);

            //progress to next, finish current 
            overlay.DOFade(0f, 0f);
            WorldManager.Instance.RevertWorldColor(0.5f);

            if (i != clusters.Length - 1)
            {
                clusterSpines[i].SlideOutText();
            }

            lastSpot = spotToFocus;
            // DALLAS and MIAMI keep their rings and are given their state instead; every other
            // spot in the cluster fades its ring.
            List<Spot> spots = clusters[i].GetSpots(true);
            for (int spotI = 0; spotI < spots.Count; spotI++)
            {
                if (spots[spotI].spotId != "DALLAS" && spots[spotI].spotId != "MIAMI")
                {
                    spots[spotI].FadeOutRing(0.4f);
                }
                else
                {
                    spots[spotI].SetState();
                }
            }
        }
        // Closing steps shared with the full intro: notorious spots get their state, the map
        // canvas returns, the done flag is saved and listeners are told.
        yield return new WaitForSeconds(0.5f);
        for (int i = 0; i < WorldManager.Instance.notoriousSpots.Count; i++)
        {
            WorldManager.Instance.notoriousSpots[i].SetState();
        }
        MapCanvas.DOFade(1f, 0.75f);
        MapCanvas.interactable = true;
        SaveAndLoadProxy.Instance.SaveInt("IntroAnimationDone", 1);

        OnIntroAnimationDone?.Invoke();

        // Spines return to full scale, and the rings of every cluster's spots, except those two
        // spot IDs, fade again over 0.45 s.
        for (int i = 0; i < clusterSpines.Length; i++)
        {
            clusterSpines[i].ScaleSpines(1f);
        }
        for (int i = 0; i < clusters.Length; i++)
        {
            List<Spot> spots = clusters[i].GetSpots(true);
            for (int spotI = 0; spotI < spots.Count; spotI++)
            {
                if (spots[spotI].spotId != "DALLAS" && spots[spotI].spotId != "MIAMI")
                {
                    spots[spotI].FadeOutRing(0.45f);
                }
            }
        }
        // The field of view eases to 27.5 while the camera scrolls to the follow-up spot; input is
        // unlocked after that 1 s.
        Camera.main.DOFieldOfView(27.5f, 1f);

        CameraControl.Instance.ScrollTo(spotToFocusOnAfterShortIntro.transform, 1f, Ease.OutSine);
        yield return new WaitForSeconds(1f);
        IsActive = false;
        WorldManager.UserInputLocked = false;
        MapEvents.IntroCompleted();
        GameEvents.GameActionDone("IntroCompleted_Short");
        SoundManager.Instance.FadeOut("IntroMusic");
        yield return new WaitForSeconds(3f);
        // Runs 3 s after the intro completes, restoring the stored spine order.
        Array.Reverse(clusterSpines);
        SoundManager.Instance.FadeIn("WorldMusic", 0.3f, true);
    }


    /// <summary>
    /// Full intro: the clusters are visited in reverse WorldManager order, each with a comet
    /// flight, an impact, the cluster's spine and the comet waves over its spots. Unlike the short
    /// variant, clusterSpines keeps its stored order and is indexed alongside the reversed
    /// clusters.
    /// </summary>
    IEnumerator IntroAnimation()
    {
        IsActive = true;
        WorldManager.UserInputLocked = true;
        MapCanvas.DOFade(0f, 0f);
        MapCanvas.interactable = false;
        MapEvents.IntroStarted();
        GameEvents.GameActionDone("IntroStarted");
        //camera position set with prefab

        WorldCluster[] clusters = new WorldCluster[WorldManager.Instance.clusters.Length];
        Array.Copy(WorldManager.Instance.clusters, clusters, WorldManager.Instance.clusters.Length);

        // Reverses only this copy, so WorldManager.Instance.clusters keeps its order.
        Array.Reverse(clusters);

        Spot lastSpot = null;
        for (int i = 0; i < clusters.Length; i++)
        {
            Spot spotToFocus = clusters[i].GetMainSpot();

            //Move camera
            CameraControl.Instance.ScrollTo(spotToFocus.transform, clusterTimeSpacing, Ease.OutSine);
            if (i == 0)
            {
                CometManager.Instance.FlyCometOverLine(fakeLine, clusterTimeSpacing, fakeSpot, spotToFocus);
            }
            else if (i != clusters.Length)
            {
                var line = LineManager.Instance.GetLine(spotToFocus, lastSpot);
                CometManager.Instance.FlyCometOverLine(line, clusterTimeSpacing, lastSpot, spotToFocus);
            }

            //Show tip
            if (i != 0)
            {
                // From the second cluster on, tip i - 1 fades in during the flight and fades out
                // 0.5 s before the impact.
                tips[i - 1].DOFade(1f, 1f);
            }
            yield return new WaitForSeconds(clusterTimeSpacing + subCometInterval - 0.5f);

            //Hide tip old
            if (i != 0)
            {
                tips[i - 1].DOFade(0f, 0.5f);
            }

            //Freeze frame
            yield return new WaitForSeconds(0.5f);
            float duration = clusterSpines[i].GetDuration();
            SoundManager.Instance.PlaySound("Impact");
            //Play spine
            if (i == clusters.Length - 1)
            {
                //last spine, don't slide out
                clusterSpines[i].PlayIntro(clusters[i].clusterDisplayName, true);
            }
            else
            {
                clusterSpines[i].PlayIntro(clusters[i].clusterDisplayName);
            }

            FreezeFrame(clusters[i], duration);

            StartCoroutine(ShowCometsOverAllSpotsConnected(clusters[i], spotToFocus));
            yield return new WaitForSeconds(duration - 0.15f);

            //progress to next, finish current 
            overlay.DOFade(0f, 0f);
            WorldManager.Instance.RevertWorldColor(0.5f);

            // Every spine but the final one slides its text out, matching the flag passed to
            // PlayIntro above.
            if (i != clusters.Length - 1)
            {
                clusterSpines[i].SlideOutText();
            }

            // Kept so the next iteration can fetch the line between this main spot and the next
            // one.
            lastSpot = spotToFocus;
            List<Spot> spots = clusters[i].GetSpots(true);
            for (int spotI = 0; spotI < spots.Count; spotI++)
            {
                if (spots[spotI].spotId != "DALLAS" && spots[spotI].spotId != "MIAMI")
                {
                    spots[spotI].FadeOutRing(0.4f);
                }
                else
                {
                    spots[spotI].SetState();
                }
            }
        }
        yield return new WaitForSeconds(0.5f);
        for (int i = 0; i < WorldManager.Instance.notoriousSpots.Count; i++)
        {
            WorldManager.Instance.notoriousSpots[i].SetState();
        }
        MapCanvas.DOFade(1f, 0.75f);
        MapCanvas.interactable = true;
        // From here on IsIntroAnimationDone is true, so later scene starts skip the intro.
        SaveAndLoadProxy.Instance.SaveInt("IntroAnimationDone", 1);

        OnIntroAnimationDone?.Invoke();

        for (int i = 0; i < clusterSpines.Length; i++)
        {
            clusterSpines[i].ScaleSpines(1f);
        }
        for (int i = 0; i < clusters.Length; i++)
        {
            List<Spot> spots = clusters[i].GetSpots(true);
            for (int spotI = 0; spotI < spots.Count; spotI++)
            {
                if (spots[spotI].spotId != "DALLAS" && spots[spotI].spotId != "MIAMI")
                {
                    spots[spotI].FadeOutRing(0.45f);
                }
            }
        }
        Camera.main.DOFieldOfView(27.5f, 1f);

        // Ends on spotToFocusOnAfterIntro rather than on the last cluster visited.
        CameraControl.Instance.ScrollTo(spotToFocusOnAfterIntro.transform, 1f, Ease.OutSine);
        yield return new WaitForSeconds(1f);
        IsActive = false;
        WorldManager.UserInputLocked = false;
        MapEvents.IntroCompleted();
        GameEvents.GameActionDone("IntroCompleted");
        SoundManager.Instance.FadeOut("IntroMusic");
        yield return new WaitForSeconds(3f);
        SoundManager.Instance.FadeIn("WorldMusic", 0.3f, true);
    }
    /// <summary>
    /// Colours the world for the given cluster id with zero duration and fades the overlay to alpha
    /// 20/255, about 0.08, over 0.1 s.
    /// </summary>
    void FreezeFrame(WorldCluster cluster, float wait)
    {
        WorldManager.Instance.ChangeWorldColor(cluster.clusterId, 0f);
        overlay.DOFade(20f / 255f, 0.1f);
    }

    /// <summary>
    /// Spine currently shown for a cluster; ShowClusterSpine sets it, and HideLastSpine hides and
    /// clears it.
    /// </summary>
    internal ClusterSpine lastSpine;
    public void HideLastSpine()
    {
        if (lastSpine != null)
        {
            lastSpine.Hide();
        }
        lastSpine = null;
    }

    /// <summary>
    /// A null cluster hides the current spine but leaves lastSpine set. Otherwise the previous
    /// spine is hidden only when it belongs to another cluster, and the last spine in clusterSpines
    /// whose clusterId matches is played.
    /// </summary>
    public void ShowClusterSpine(WorldCluster cluster)
    {

        if (cluster == null)
        {
            if (lastSpine != null)
            {
                lastSpine.Hide();
            }
            return;
        }

        if (lastSpine != null)
        {
            if (lastSpine.clusterId != cluster.clusterId)
            {
                lastSpine.Hide();
            }
        }

        lastSpine = null;
        for (int i = 0; i < clusterSpines.Length; i++)
        {
            if (clusterSpines[i].clusterId == cluster.clusterId)
            {
                lastSpine = clusterSpines[i];
            }
        }
        lastSpine.PlayWorldSpine();
    }

    /// <summary>
    /// Spreads comets outward in up to four waves along lockedBySpots links: from the main spot,
    /// then from each linked spot, then from reached spots that have links of their own, then one
    /// more level. Passing -1 as the duration lets CometManager choose it. Each wave waits for its
    /// longest returned flight plus subCometInterval, so flights of 0.8 s and 1.2 s give a wait of
    /// 1.2 s + subCometInterval.
    /// </summary>
    IEnumerator ShowCometsOverAllSpotsConnected(WorldCluster currentCluster, Spot mainSpot)
    {
        List<Spot> connectedToMain = mainSpot.lockedBySpots;
        float maxDuration = 0f;
        for (int i = 0; i < connectedToMain.Count; i++)
        {
            // The fake intro start spot is linked to the first main spot but gets no comet.
            if (connectedToMain[i] == fakeSpot)
            {
                continue;
            }
            float duration = CometManager.Instance.FlyCometOverLine(LineManager.Instance.GetLine(mainSpot, connectedToMain[i]), -1f, mainSpot, connectedToMain[i]);
            if (duration > maxDuration)
            {
                maxDuration = duration;
            }
        }
        yield return new WaitForSeconds(maxDuration + subCometInterval);

        List<Spot> outerSpots = new List<Spot>();
        maxDuration = 0f;
        for (int i = 0; i < connectedToMain.Count; i++)
        {
            Spot current = connectedToMain[i];
            List<Spot> connectedToCurrent = current.lockedBySpots;
            for (int spotI = 0; spotI < connectedToCurrent.Count; spotI++)
            {
                // Only spots with further links are carried into the next wave; every link still
                // gets a comet now.
                if (connectedToCurrent[spotI].lockedBySpots.Count > 0)
                {
                    outerSpots.Add(connectedToCurrent[spotI]);
                }
                float duration = CometManager.Instance.FlyCometOverLine(LineManager.Instance.GetLine(current, connectedToCurrent[spotI]), -1f, current, connectedToCurrent[spotI]);
                if (duration > maxDuration)
                {
                    maxDuration = duration;
                }
            }
        }
        yield return new WaitForSeconds(maxDuration + subCometInterval);

        maxDuration = 0f;
        List<Spot> outerOuterSpots = new List<Spot>();
        for (int i = 0; i < outerSpots.Count; i++)
        {
            Spot current = outerSpots[i];
            List<Spot> connectedToCurrent = current.lockedBySpots;
            for (int spotI = 0; spotI < connectedToCurrent.Count; spotI++)
            {
                if (connectedToCurrent[spotI].lockedBySpots.Count > 0)
                {
                    outerOuterSpots.Add(connectedToCurrent[spotI]);
                }
                float duration = CometManager.Instance.FlyCometOverLine(LineManager.Instance.GetLine(current, connectedToCurrent[spotI]), -1f, current, connectedToCurrent[spotI]);
                if (duration > maxDuration)
                {
                    maxDuration = duration;
                }
            }
        }
        yield return new WaitForSeconds(maxDuration + subCometInterval);

        maxDuration = 0;
        for (int i = 0; i < outerOuterSpots.Count; i++)
        {
            Spot current = outerOuterSpots[i];
            List<Spot> connectedToCurrent = current.lockedBySpots;
            for (int spotI = 0; spotI < connectedToCurrent.Count; spotI++)
            {
                float duration = CometManager.Instance.FlyCometOverLine(LineManager.Instance.GetLine(current, connectedToCurrent[spotI]), -1f, current, connectedToCurrent[spotI]);
                if (duration > maxDuration)
                {
                    maxDuration = duration;
                }
            }
        }
        // The last wave adds no subCometInterval, so a caller that yields on this coroutine
        // resumes right after the longest final flight.
        yield return new WaitForSeconds(maxDuration);
    }

    #endregion

    #region Cluster Unlock Animations
    /// <summary>
    /// NONE and CLUSTER6 have no next cluster to unlock, so only the lock is released.
    /// Otherwise the next cluster is clusterCompleted + 1, which relies on consecutive enum values.
    /// </summary>
    void OnClusterCompleted(Spot lastCompleted)
    {
        ClusterID clusterCompleted = lastCompleted.clusterId;
        // The intro canvas is switched on whether or not a next cluster exists.
        introCanvas.gameObject.SetActive(true);
        if (clusterCompleted != ClusterID.CLUSTER6 && clusterCompleted != ClusterID.NONE)
        {
            StartCoroutine(ClusterUnlockAnimation(WorldManager.Instance.GetCluster(clusterCompleted + 1), lastCompleted));
        }
        else
        {
            //hide lock menu etc
            NotificationManager.Instance.RemoveLock("ClusterCompleted");
        }
    }

    /// <summary>
    /// Unlock sequence: flies a comet from the completed spot to the next cluster's main spot,
    /// shows that cluster's spine and waits for all comet waves before restoring the map. The
    /// ClusterCompleted lock is removed and OnClusterAnimationCompleted is raised only at the very
    /// end, 1 s after the canvas starts fading back.
    /// </summary>
    IEnumerator ClusterUnlockAnimation(WorldCluster clusterToUnlock, Spot previousSpot)
    {
        WorldManager.UserInputLocked = true;
        UnlockClusterActive = true;
        MapCanvas.DOFade(0f, 0.5f);
        MapCanvas.interactable = false;
        WorldManager.Instance.ChangeWorldColor(clusterToUnlock.clusterId, 0.5f);
        Spot mainSpotOfNext = clusterToUnlock.GetMainSpot();
        var line = LineManager.Instance.GetLine(mainSpotOfNext, previousSpot);
        CometManager.Instance.FlyCometOverLine(line, clusterTimeSpacing, previousSpot, mainSpotOfNext);
        SoundManager.Instance.PlaySound("Fly2");
        CameraControl.Instance.ScrollTo(mainSpotOfNext.transform, clusterTimeSpacing, Ease.OutSine);
        HideLastSpine();
        yield return new WaitForSeconds(clusterTimeSpacing + subCometInterval);
        SoundManager.Instance.PlaySound("Impact");
        // The sound name is built from the active cluster's enum value, so a value of 3 plays
        // Region3.
        SoundManager.Instance.PlaySound("Region" + (int)WorldManager.Instance.GetActiveCluster());
        SoundManager.Instance.StopAudio("Fly1");

        ShowClusterSpine(clusterToUnlock);

        // Unlike the intros, this yields on the comet waves, so the sequence holds until the last
        // wave finishes.
        yield return StartCoroutine(ShowCometsOverAllSpotsConnected(clusterToUnlock, mainSpotOfNext));
        overlay.DOFade(0f, 0f);

        yield return new WaitForSeconds(0.33f);

        List<Spot> spots = clusterToUnlock.GetSpots(true);
        for (int spotI = 0; spotI < spots.Count; spotI++)
        {
            spots[spotI].FadeOutRing(0.45f);
        }

        MapCanvas.DOFade(1f, 0.75f);
        MapCanvas.interactable = true;

        // Marks on the completed spot's data that its cluster comet has been sent.
        previousSpot.data.sentClusterComet = true;

        yield return new WaitForSeconds(1f);
        WorldManager.UserInputLocked = false;
        UnlockClusterActive = false;
        NotificationManager.Instance.RemoveLock("ClusterCompleted");
        GameEvents.OnClusterAnimationCompleted?.Invoke();
    }
    #endregion

    #region End Animation
    /// <summary>
    /// Input is locked and the detector override is set for any spot passed in; only LASVEGAS
    /// starts the end sequence, with no delay.
    /// </summary>
    void OnVegasCompleted(Spot spot)
    {
        WorldManager.UserInputLocked = true;
        ClusterDetector.overrideClusterDetector = true;
        if (spot.spotId == "LASVEGAS")
        {
            StartEndAnimation(0f, spot);
        }
    }

    /// <summary>
    /// Ends the celebration at the LASVEGAS trophy: the confetti stops, the spine canvas returns,
    /// either the cross-promotion menu or the end popup is shown, and the active and override flags
    /// are cleared.
    /// </summary>
    void OnClickedTrophy(Spot spot)
    {
        if (spot.spotId == "LASVEGAS")
        {
            confettiFront.Stop();
            confettiBack.Stop();
            SpineCanvas.DOFade(1f, 0.5f);
            if (CrossPromotionManager.Instance.ShowEndGameCrossPromotion())
            {
                MenuManager.Instance.Show<CrossPromotionMenu>(true, true);
            }
            else
            {
                MenuManager.Instance.Show("EndAnimationPopup");
            }
            IsActive = false;
            ClusterDetector.overrideClusterDetector = false;
        }
    }

    void OnClickedEndAnimationPopup()
    {
        StartCoroutine(SendCongratsMessagesToPlayer());
    }

    internal void StartEndAnimation(float delay, Spot endSpot)
    {
        StartCoroutine(EndAnimation(delay, endSpot));
    }

    /// <summary>
    /// End sequence: saves the game-completed flag and hides the map canvas, then after delay
    /// seconds flies the camera along the path through the main spots and shows the animated trophy
    /// at endSpot.
    /// </summary>
    IEnumerator EndAnimation(float delay, Spot endSpot)
    {
        IsActive = true;
        EndAnimationActive = true;
        ClusterDetector.revertColor = false;
        SaveAndLoadProxy.Instance.SaveInt(SAVE_KEY_GAME_COMPLETED, 1);


        HideLastSpine();

        MapCanvas.DOFade(0f, 0.25f);
        MapCanvas.interactable = false;

        yield return new WaitForSeconds(delay);
        List<Spot> allSpots = WorldManager.Instance.GetAllSpots();
        // Starting the detector at CLUSTER6 gives MovePath a baseline, so fireworks start only
        // once the camera reaches a different cluster.
        ClusterDetector.Instance.currentCluster = ClusterID.CLUSTER6;
        SoundManager.Instance.FadeIn("EndMusic", 0.15f);

        for (int i = 0; i < allSpots.Count; i++)
        {
            allSpots[i].ToggleRingAnimation(false);
        }

        // The extra fireworks run for the whole camera flight and stop when the confetti starts.
        additiveFireworks.active = true;

        // DrawPath must run first, because MovePath enumerates the nodes it builds.
        DrawPath();
        yield return StartCoroutine(MovePath(endSpot));

        endSpot.trophy.gameObject.SetActive(true);
        endSpot.trophy.ShowAnimatingTrophy(endSpot, endSpot.data.finishedAtPosition);

        yield return new WaitForSeconds(1f);
        // Fades in over a quarter of delay; with the 0 passed from OnVegasCompleted, the canvas
        // appears at once.
        MapCanvas.DOFade(1f, delay / 4f);
        MapCanvas.interactable = true;

        MapEvents.ShownAnimatedTrophy(endSpot);

        additiveFireworks.active = false;
        confettiFront.Play();
        confettiBack.Play();
    }

    /// <summary>
    /// Builds the control points with the CLUSTER6 main spot first, then all main spots as
    /// WorldManager lists them, so that spot can appear twice. Interpolate.NewCatmullRom turns them
    /// into the nodes MovePath follows, and path stays set for the editor gizmos.
    /// </summary>
    void DrawPath()
    {
        var list = new List<Spot>();
        list.Add(WorldManager.Instance.GetMainSpotOfCluster(ClusterID.CLUSTER6));
        list.AddRange(WorldManager.Instance.GetAllMainSpots());
        path = new Transform[list.Count];
        for (int i = 0; i < list.Count; i++)
        {
            path[i] = list[i].transform;
        }
        nodes = Interpolate.NewCatmullRom(path, 100, false);
    }

    /// <summary>
    /// Steps the camera through every node, scrolling 0.01 s to each and waiting 0.01 s, so the
    /// flight time grows with the node count. Whenever the detector reports a new cluster other
    /// than CLUSTER6, that cluster's fireworks start. The spine canvas is hidden instantly at the
    /// 565th node, and the camera closes up on the trophy at the end.
    /// </summary>
    IEnumerator MovePath(Spot endSpot)
    {
        int count = 0;
        ClusterID currentCluster = ClusterDetector.Instance.currentCluster;

        foreach (var n in nodes)
        {
            count++;
            CameraControl.Instance.ScrollTo(n, 0.01f, Ease.Linear);

            if (currentCluster != ClusterDetector.Instance.currentCluster)
            {
                currentCluster = ClusterDetector.Instance.currentCluster;
                if (currentCluster != ClusterID.CLUSTER6)
                {
                    for (int i = 0; i < clusterFireworks.Count; i++)
                    {
                        if (clusterFireworks[i].clusterID == currentCluster)
                        {
                            clusterFireworks[i].StartFireworks();
                        }
                    }
                }
            }
            if (count == 565)
            {
                SpineCanvas.DOFade(0f, 0f);
            }

            yield return new WaitForSeconds(0.01f);
        }

        CameraControl.Instance.CloseUp(endSpot.trophy.lookAt, endSpot);

    }

    /// <summary>
    /// After clearing notifications, sends one congratulation message to each notorious player in
    /// reversed list order and then to the buddy, 2 s apart. Each key ends with the player's list
    /// position, so position 3 uses NOTORIOUS_CONGRATS_3.
    /// </summary>
    IEnumerator SendCongratsMessagesToPlayer()
    {
        List<NotoriousPlayer> notoriousPlayers = new List<NotoriousPlayer>();
        notoriousPlayers.AddRange(NotoriousList.Instance.GetList());
        notoriousPlayers.Reverse();
        notoriousPlayers.Add(BuddyManager.Instance.buddy);
        yield return new WaitForSeconds(0.2f);
        NotificationManager.Instance.RemoveAllNotifications();
        for (int i = 0; i < notoriousPlayers.Count; i++)
        {
            MessageCenterMenu.Instance.AddMessage(notoriousPlayers[i], "NOTORIOUS_CONGRATS_" + notoriousPlayers[i].notoriousListPosition, true, 1.5f);
            yield return new WaitForSeconds(2f);
        }
    }

    /// <summary>
    /// Filled by DrawPath; it stays null until the end sequence runs, and until then OnDrawGizmos
    /// draws nothing.
    /// </summary>
    Transform[] path;
    IEnumerable<Vector3> nodes;

    /// <summary>
    /// Editor gizmos: a wire sphere at each control point and a denser 1000-step spline through
    /// them, drawn only once path holds at least two points.
    /// </summary>
    void OnDrawGizmos()
    {
        Gizmos.color = Color.red;

        if (path == null || path.Length < 2)
            return;

        for (int i = 0; i < path.Length; i++)
        {
            Gizmos.DrawWireSphere(path[i].position, 1f);
        }

        var line = Interpolate.NewCatmullRom(path, 1000, false);
        var prevPos = path[0].position;

        line.GetEnumerator().MoveNext();
        foreach (var point in line)
        {
            Gizmos.DrawLine(prevPos, point);
            prevPos = point;
        }
    }

    #endregion
}
