/*
 * Finds which spot cluster the player is aiming at and broadcasts focus changes. On a fixed timer
 * it raycasts from castTransform, picks the nearest spot to the hit point, and raises
 * OnClusterDetected or OnClusterLostFocus, showing that cluster's spine and tinting the world
 * color. Detection stays off until the saved intro-animation value exists and input is unlocked,
 * unless overrideClusterDetector is set. That value is read in Start and again whenever
 * ClusterAnimationManager raises OnIntroAnimationDone. The spot list is fetched once from
 * WorldManager in Start.
 */
using System;
using UnityEngine;

[Serializable]
public class SpotData
{
    public int finishedAtPosition;
    public bool sentClusterComet;
}
public class ClusterDetector : MonoBehaviour
{
    public static Vector3 Pointer;

    private readonly string INTRO_ANIMATION_DONE_SAVE_KEY = "IntroAnimationDone";
    /// <summary>
    /// When false, CastRay ignores NotoriousSpot spots and leaves the world color as it is when
    /// focus is lost.
    /// </summary>
    public static bool revertColor = true;
    public static bool overrideClusterDetector = false;
    
    public static Action<ClusterID> OnClusterDetected;
    public static Action OnClusterLostFocus;

    public static ClusterDetector Instance { get; private set; }
    
    public Transform castTransform;
    public LayerMask hitOnLayers;
    public float updateTime;

    internal ClusterID currentCluster;
    private Spot m_LastSpot;
    private System.Collections.Generic.List<Spot> m_Spots;
    private bool m_Hidden;
    private float m_Timer;
    /// <summary>
    /// -1 means the intro key has not been saved; any other stored value allows detection.
    /// </summary>
    private int m_IntroAnimationDone;

    void Awake()
    {
        CreateInstance();
        EnableListeners(true);
    }

    private void OnDestroy()
    {
        EnableListeners(false);
    }

    private void EnableListeners(bool enabled)
    {
        if (enabled)
            ClusterAnimationManager.OnIntroAnimationDone += UpdateIntroAnimationDoneState;
        else
            ClusterAnimationManager.OnIntroAnimationDone -= UpdateIntroAnimationDoneState;
    }

    private void CreateInstance()
    {
        // A duplicate destroys its GameObject; the listener its Awake adds next is removed again
        // by its OnDestroy.
        if (Instance == null) 
            Instance = this;
        else
            Destroy(gameObject);
    }

    void Start()
    {
        m_Spots = WorldManager.Instance.GetAllSpots();
        UpdateIntroAnimationDoneState();
    }

    private void UpdateIntroAnimationDoneState()
    {
        m_IntroAnimationDone = Singleton<SaveAndLoadProxy>.Instance.LoadInt(INTRO_ANIMATION_DONE_SAVE_KEY, -1);
    }

    void Update()
    {
        if (CanDetectClusters())
            UpdateTime(() => { CastRay(); });
    }

    private bool CanDetectClusters()
    {
        // && binds tighter than ||, so this reads (intro done and input unlocked) or override; an
        // intro value of -1 with override true still detects.
        return m_IntroAnimationDone != -1 && WorldManager.UserInputLocked == false || overrideClusterDetector;
    }

    void UpdateTime(Action onCooldownPassed)  
    {
        // Counts down only while positive; at zero or below it reloads updateTime and runs the
        // action, so updateTime 0.2 casts about every 0.2 s and 0 casts every frame.
        if (m_Timer > 0)
        {
            m_Timer -= Time.deltaTime;
        }

        if (m_Timer <= 0)
        {
            m_Timer = updateTime;
            onCooldownPassed?.Invoke();
        }
    }

    private void CastRay()
    {
        Ray ray = new Ray(castTransform.position, castTransform.forward * 100);
        RaycastHit hit = new RaycastHit();
        // A miss leaves all focus state unchanged; only a hit within 50 units on hitOnLayers can
        // switch or clear focus.
        if (Physics.Raycast(ray, out hit, 50, hitOnLayers))
        {
            Spot newSpot = null;
            float dist = 0;
            for (int i = 0; i < m_Spots.Count; i++)
            {
                if(!revertColor && m_Spots[i].spotType == SpotType.NotoriousSpot)
                    continue;
                
                float d = Vector3.Distance(m_Spots[i].transform.position, hit.point);
                
                Pointer = hit.point;

                // Keeps the nearest spot whose own triggerDistance contains the hit, with dist 0
                // meaning no candidate yet. A spot sharing the candidate's cluster never replaces
                // it: candidate A (cluster 1, d=5), then B (cluster 1, d=3) is skipped, then C
                // (cluster 2, d=4) is taken.
                if (d < m_Spots[i].triggerDistance && newSpot == null ||
                    d < m_Spots[i].triggerDistance && m_Spots[i].clusterId != newSpot.clusterId)
                {
                    if (dist == 0 || d < dist)
                    {
                        dist = d;
                        newSpot = m_Spots[i];
                    }
                }   
            }

            
            // Moving between spots of the same cluster raises no new event.
            if (//this looks for when there is a focus change from one cluster to another:
                (newSpot != null && m_LastSpot != null && newSpot.clusterId != m_LastSpot.clusterId) ||
                //or when no focus has been made before but now a spot is detected:
                (m_LastSpot == null && newSpot != null))
            {
                m_LastSpot = newSpot;
                // Re-arms the lost-focus branch so it runs once after this detection.
                m_Hidden = false;
                
                currentCluster = newSpot.clusterId;
                OnClusterDetected?.Invoke(currentCluster);
                
                ClusterAnimationManager.Instance.ShowClusterSpine(WorldManager.Instance.GetCluster(currentCluster));
                
                WorldManager.Instance.ChangeWorldColor(currentCluster, 0.5f);
            }
            else if (newSpot == null || m_LastSpot.clusterId != currentCluster)
            {
                //catch for nothing is in focus
                m_LastSpot = null;
                // The lost-focus event, spine hide and color revert happen once per loss, not on
                // every cast.
                if (!m_Hidden)
                {
                    m_Hidden = true;
                    OnClusterLostFocus?.Invoke();
                    ClusterAnimationManager.Instance.HideLastSpine();
                    if (revertColor)
                        WorldManager.Instance.RevertWorldColor(0.5f);
                }   
            }
        }
    }
}
