/*
 * Drives the world map scene: it indexes the boat spots, points the camera at a sensible spot on
 * entry and decides whether to show the friend upsell. It also answers lookups over the spots held
 * by the clusters and the separate notorious spots. Map scroll requests and played matches arrive
 * as static events, subscribed in Awake and removed in OnDestroy. Land, sea and halo tints are
 * recorded at startup so a cluster tint can later be tweened back to them.
 */
using DG.Tweening;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class WorldManager : MonoBehaviour
{
    /// <summary>
    /// Static handle set by the first instance to wake; later instances remove their own component.
    /// </summary>
    public static WorldManager Instance;
    public WorldCluster[] clusters;
    public List<Spot> notoriousSpots;
    public Transform boatSpotHolder;
    /// <summary>
    /// Boat spots keyed by SpotId, built once in Awake from the children of boatSpotHolder.
    /// </summary>
    private Dictionary<string, BoatSpot> boatSpots;

    [Header("World meshes")]
    public MeshRenderer[] worldRenderers;
    public MeshRenderer seaRenderer;
    public MeshRenderer haloRenderer;

    /// <summary>
    /// Tints read from the materials in Awake; RevertWorldColor tweens back to these.
    /// </summary>
    Color landColor;
    Color seaColor;
    Color haloColor;

    [SerializeField]
    private GameObject m_FriendCarousel;

    public RewardData data;

    public GameObject GetFriendCarousel
    {
        get
        {
            return m_FriendCarousel;
        }
    }

    void Awake()
    {

        if (Instance == null)
        {
            Instance = this;
        }
        else
        {
            Destroy(this);
        }

        boatSpots = new Dictionary<string, BoatSpot>();

        // Every child of the holder must carry a BoatSpot, and Dictionary.Add throws if two share
        // a SpotId.
        for (int i = 0; i < boatSpotHolder.childCount; i++)
        {
            BoatSpot spot = boatSpotHolder.GetChild(i).GetComponent<BoatSpot>();
            boatSpots.Add(spot.SpotId, spot);
        }

        MapEvents.OnMapScrollTo += OnScrollTo;
        MatchManager.OnMatchPlayed += OnMatchPlayed;

        // Only the first world renderer is sampled, so all land meshes are restored to that one
        // color.
        landColor = worldRenderers[0].material.color;
        seaColor = seaRenderer.material.color;
        haloColor = haloRenderer.material.color;

    }



    void OnDestroy()
    {
        MapEvents.OnMapScrollTo -= OnScrollTo;
        MatchManager.OnMatchPlayed -= OnMatchPlayed;
    }

    void Start()
    {
        MapEvents.ShowMapUI("WORLD");
        MapEvents.WorldLoaded();

        // Camera placement only happens when arriving from the start screen or on a first load
        // with no previous scene, and only once the intro animation has been flagged as done.
        if (SceneLoader.Instance.PreviousSceneName == "StartScreen" || string.IsNullOrEmpty(SceneLoader.Instance.PreviousSceneName))
        {
            if (Singleton<SaveAndLoadProxy>.Instance.LoadInt("IntroAnimationDone", -1) != -1)
            {
                // The first cluster whose main spot is not completed is the focus; the loop breaks
                // after placing the camera on it.
                for (int i = 0; i < clusters.Length; i++)
                {
                    Spot cameraTarget = clusters[i].GetMainSpot();
                    if (cameraTarget.state != SpotState.Completed)
                    {
                        // With no matches played yet, the first cluster opens on the MIAMI spot
                        // and its popup is clicked after one second. The popup still runs even if
                        // a last result below moves the camera elsewhere.
                        if (clusters[i].clusterId == ClusterID.CLUSTER1 && Singleton<Statistics>.Instance.data.totalMatchesPlayed < 1)
                        {
                            cameraTarget = GetSpot("MIAMI");
                            StartCoroutine(ShowSpotPopupDelayed(cameraTarget));
                        }

                        // A previous match result wins: the camera goes to that spot, unless it
                        // cannot be found or is an already completed main spot, in which case the
                        // cluster's main spot is used.
                        if (Singleton<MatchManager>.Instance.LastResult != null)
                        {
                            cameraTarget = GetSpot(Singleton<MatchManager>.Instance.LastResult.spotId);
                            if (cameraTarget == null || (cameraTarget.spotType == SpotType.MainSpot && cameraTarget.state == SpotState.Completed))
                            {
                                cameraTarget = GetMainSpotOfCluster(clusters[i].clusterId);
                            }
                        }

                        // Zero duration places the camera instantly before the zoom is applied.
                        CameraControl.Instance.ScrollTo(cameraTarget.transform, 0f, Ease.Linear);
                        CameraControl.Instance.Zoom(27.5f, 0.1f);
                        break;
                    }
                }
            }
        }
        else if (SceneLoader.Instance.PreviousSceneName == "Poker")
        {
            Singleton<AdManager>.Instance.ShowInterstitialAd(AdTiming.POKER_END);
        }

        // The upsell check is independent of the previous scene, but also waits for the intro
        // flag.
        if (Singleton<SaveAndLoadProxy>.Instance.LoadInt("IntroAnimationDone", -1) != -1)
        {
            Debug.Log("FriendManager.Instance.ShowUpsell:" + Singleton<FriendManager>.Instance.ShowUpsell);
            MapEvents.ResetSpotUpsell();
            if (Singleton<FriendManager>.Instance.ShowUpsell)
            {
                GetCheapestActiveSpot().ShowFriendCarouselUpsell();
                // The stored count is advanced by one and used as an index into UPSELL_INTERVAL.
                // For example, with a stored count of 0, 10 matches played and UPSELL_INTERVAL[1]
                // equal to 5, the count is saved as 1 and the next upsell is set for match 15.
                int currentUpsellTimes = Singleton<SaveAndLoadProxy>.Instance.LoadInt(FriendManager.TIMES_UPSELL_SHOWN_SAVE_KEY);
                currentUpsellTimes++;
                int upsellInterval = -1;
                if (FriendManager.UPSELL_INTERVAL.Count > currentUpsellTimes)
                {
                    upsellInterval = FriendManager.UPSELL_INTERVAL[currentUpsellTimes];
                }

                if (upsellInterval != -1)
                {
                    Singleton<SaveAndLoadProxy>.Instance.SaveInt(FriendManager.TIMES_UPSELL_SHOWN_SAVE_KEY, currentUpsellTimes);
                    Singleton<SaveAndLoadProxy>.Instance.SaveInt(FriendManager.NEXT_UPSELL_SAVE_KEY, Singleton<Statistics>.Instance.data.totalMatchesPlayed + upsellInterval);
                    Debug.Log(Singleton<Statistics>.Instance.data.totalMatchesPlayed + " matches + FriendManager.UPSELL_INTERVAL[" + currentUpsellTimes + "]:" + (Singleton<Statistics>.Instance.data.totalMatchesPlayed + FriendManager.UPSELL_INTERVAL[currentUpsellTimes]));
                }
                else
                {
                    // Past the end of the interval list, the next upsell is stored as -1 and the
                    // shown count is not saved.
                    Singleton<SaveAndLoadProxy>.Instance.SaveInt(FriendManager.NEXT_UPSELL_SAVE_KEY, -1);
                }
            }
        }
    }

    /// <summary>
    /// The one-second wait lets the instant camera move and zoom settle before the spot reacts to
    /// the simulated click.
    /// </summary>
    IEnumerator ShowSpotPopupDelayed(Spot spot)
    {
        yield return new WaitForSeconds(1.0f);
        spot.ClickedSpot();
    }

    void Update()
    {

    }

    /// <summary>
    /// ClusterID.NONE restores the recorded tints over a fixed half second and ignores the duration
    /// argument.
    /// </summary>
    public void ChangeWorldColor(ClusterID id, float duration = 0f)
    {
        if (id == ClusterID.NONE)
        {
            RevertWorldColor(0.5f);
        }
        else
        {
            Color landColor = ClusterManager.Instance.GetLandColorOfCluster(id);
            Color seaColor = ClusterManager.Instance.GetSeaColorOfClusterId(id);
            Color haloColor = ClusterManager.Instance.GetHaloColorOfClusterId(id);
            ChangeWorldColor(landColor, seaColor, haloColor, duration);
        }
    }

    /// <summary>
    /// Each renderer gets its own DOColor tween, so the halo, land and sea all change over the same
    /// duration.
    /// </summary>
    public void ChangeWorldColor(Color landColor, Color seaColor, Color haloColor, float duration = 0f)
    {
        haloRenderer.material.DOColor(haloColor, duration);

        for (int i = 0; i < worldRenderers.Length; i++)
        {
            worldRenderers[i].material.DOColor(landColor, duration);
        }

        seaRenderer.material.DOColor(seaColor, duration);
    }

    public void RevertWorldColor(float duration)
    {
        ChangeWorldColor(landColor, seaColor, haloColor, duration);
    }

    /// <summary>
    /// Cluster spots are searched first, in cluster order, then the notorious spots; the first
    /// match is returned, or null when the id is unknown.
    /// </summary>
    public Spot GetSpot(string spotId)
    {
        Spot returnSpot = null;

        for (int i = 0; i < clusters.Length; i++)
        {
            returnSpot = clusters[i].GetSpots(true).Find(s => s.spotId == spotId);

            if (returnSpot != null)
            {
                break;
            }
        }

        if (returnSpot == null)
        {
            returnSpot = notoriousSpots.Find(s => s.spotId == spotId);
        }

        return returnSpot;
    }

    public void ScrollTo(string spotId, float duration, Ease easeType)
    {
        Spot focus = GetSpot(spotId);
        ScrollTo(focus, duration, easeType);
    }

    /// <summary>
    /// Notorious spots frame their cameraLookAt transform rather than their own position; a null
    /// spot does nothing.
    /// </summary>
    public void ScrollTo(Spot spot, float duration, Ease easeType)
    {
        if (spot != null)
        {
            if (spot.spotType == SpotType.NotoriousSpot)
            {
                CameraControl.Instance.ScrollTo(spot.cameraLookAt, duration, easeType);
            }
            else
            {
                CameraControl.Instance.ScrollTo(spot.transform, duration, easeType);
            }
        }
    }

    void OnScrollTo(string spotId)
    {
        ScrollTo(spotId, 1.0f, Ease.InOutSine);
    }

    public void ScrollTo(BoatSpot spot, float duration, Ease easeType)
    {
        CameraControl.Instance.ScrollTo(spot.transform, duration, easeType);
    }

    /// <summary>
    /// Only results whose spot id contains DAILYCHALLENGE move the camera, snapping it to the
    /// cheapest active spot.
    /// </summary>
    private void OnMatchPlayed(object sender, MatchResultEventArgs m)
    {
        if(m.matchResult.spotId.Contains("DAILYCHALLENGE"))
        {
            ScrollTo(GetCheapestActiveSpot(), 0f, Ease.Linear);
        }
    }

    /// <summary>
    /// Picks the unlocked spot with the lowest buy-in. If nothing is unlocked, spots locked only by
    /// level are used instead. Notorious spots are never chosen, and if none remain the active
    /// cluster's main spot is returned.
    /// </summary>
    public Spot GetCheapestActiveSpot()
    {
        List<Spot> availableSpots = GetAllSpotsWithState(SpotState.Unlocked);

        if (availableSpots.Count == 0)
        {
            availableSpots = GetAllSpotsWithState(SpotState.LockedByLevel);
        }

        for (int i = 0; i < availableSpots.Count; i++)
        {
            if (availableSpots[i].spotType == SpotType.NotoriousSpot)
            {
                availableSpots.Remove(availableSpots[i]);
                // Stepping the index back keeps the element that shifted into the removed slot
                // from being skipped.
                i--;
            }
        }

        // Ascending by buyinChips, so index 0 is the cheapest; List.Sort is not stable, so ties
        // may come out in any order.
        availableSpots.Sort(delegate (Spot x, Spot y)
        {
            return x.matchInfo.buyinChips.CompareTo(y.matchInfo.buyinChips);
        });

        if (availableSpots.Count > 0)
        {
            return availableSpots[0];
        }
        else
        {
            return GetMainSpotOfCluster(GetActiveCluster());
        }
    }

    public Spot GetMainSpotOfCluster(ClusterID cluster)
    {
        Spot returnSpot = null;

        for (int i = 0; i < clusters.Length; i++)
        {
            if (clusters[i].clusterId == cluster)
            {
                returnSpot = clusters[i].GetMainSpot();
                break;
            }
        }

        return returnSpot;
    }

    public List<Spot> GetAllMainSpots()
    {
        List<Spot> spots = new List<Spot>();

        for (int i = 0; i < clusters.Length; i++)
        {
            spots.Add(clusters[i].GetMainSpot());
        }

        return spots;
    }

    public List<Spot> GetAllSpotsWithState(SpotState spotState)
    {
        List<Spot> allSpots = GetAllSpots();
        List<Spot> returnList = new List<Spot>();

        for (int i = 0; i < allSpots.Count; i++)
        {
            if (allSpots[i].state == spotState)
            {
                returnList.Add(allSpots[i]);
            }
        }

        return returnList;
    }

    /// <summary>
    /// Cluster spots come first, with the notorious spots appended after them.
    /// </summary>
    public List<Spot> GetAllSpots()
    {
        List<Spot> returnList = new List<Spot>();
        for (int i = 0; i < clusters.Length; i++)
        {
            returnList.AddRange(clusters[i].GetSpots(true));
        }

        returnList.AddRange(notoriousSpots);

        return returnList;
    }

    public bool IsSpotIdNotorious(string spotId)
    {
        Spot spot = GetSpot(spotId);
        if (spot != null)
        {
            if (spot.spotType == SpotType.NotoriousSpot)
            {
                return true;
            }
        }

        return false;
    }

    public WorldCluster GetCluster(ClusterID clusterId)
    {
        for (int i = 0; i < clusters.Length; i++)
        {
            if (clusters[i].clusterId == clusterId)
            {
                return clusters[i];
            }
        }

        return null;
    }

    /// <summary>
    /// Share of the cluster's spots finished in places 1 to 3, from 0 to 1. For example, 2 of 8
    /// spots gives 0.25. An unknown cluster returns 0, while a cluster with no spots divides zero
    /// by zero and yields NaN.
    /// </summary>
    public float GetClusterProgress(ClusterID clusterId)
    {
        WorldCluster cluster = GetCluster(clusterId);
        if (cluster == null)
        {
            return 0f;
        }

        List<Spot> spots = cluster.GetSpots(true);

        int spotsFinishedIn3Places = 0;

        for (int i = 0; i < spots.Count; i++)
        {
            if (spots[i].data.finishedAtPosition >= 1 && spots[i].data.finishedAtPosition <= 3)
            {
                spotsFinishedIn3Places++;
            }
        }

        return (float)spotsFinishedIn3Places / (float)spots.Count;
    }

    /// <summary>
    /// Compares by reference against each cluster's main spot.
    /// </summary>
    public bool CheckIfMainSpot(Spot spot)
    {
        for (int i = 0; i < clusters.Length; i++)
        {
            if (clusters[i].GetMainSpot() == spot)
            {
                return true;
            }
        }

        return false;
    }

    /// <summary>
    /// Scans from the last cluster backwards, expecting the cluster at index i to carry the enum
    /// value i + 1; clusters that break this are skipped. The highest cluster with a completed main
    /// spot makes the next one active, the last cluster stays active once done, and with none
    /// completed the result is CLUSTER1. For example, with three clusters where only cluster 2 is
    /// completed, index 1 matches and (ClusterID)3 is returned.
    /// </summary>
    public ClusterID GetActiveCluster()
    {
        for (int i = clusters.Length - 1; i >= 0; i--)
        {
            ClusterID clusterID = (ClusterID)(i + 1);
            if (clusters[i].clusterId == clusterID)
            {
                if (clusters[i].GetMainSpot().state == SpotState.Completed)
                {
                    if (i == clusters.Length - 1) //Last cluster
                    {
                        return clusterID;
                    }
                    else
                    {

                        return (ClusterID)(i + 2);
                    }
                }
            }
        }

        return ClusterID.CLUSTER1;
    }

    /// <summary>
    /// Unknown ids give null instead of throwing.
    /// </summary>
    public BoatSpot GetBoatSpot(string spotId)
    {
        if (!boatSpots.ContainsKey(spotId))
            return null;

        return boatSpots[spotId];
    }

    /// <summary>
    /// Unknown boat spots count as locked; known ones unlock once TournamentManager reports the
    /// player level is high enough for UserLevelLock.
    /// </summary>
    public bool IsBoatSpotUnlocked(string spotId)
    {
        bool result = false;

        BoatSpot spot = GetBoatSpot(spotId);
        if (spot != null)
        {
            result = !Singleton<TournamentManager>.Instance.NotEnoughLevel(spot.UserLevelLock);
        }

        return result;
    }

    /// <summary>
    /// Static flag shared across the whole app; nothing in this class reads or sets it.
    /// </summary>
    public static bool UserInputLocked
    {
        get { return _userInputLocked; }
        set { _userInputLocked = value; }
    }
    private static bool _userInputLocked;
}
