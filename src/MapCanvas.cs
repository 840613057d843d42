/*
 * Drives the map's screen-space UI by listening to static MapEvents for spot clicks, area loads
 * and map scrolling. It answers each click with one info popup, chosen by the spot's lock or
 * notorious state. Popups are built once in Awake from every prefab under Resources Maps/Popups,
 * kept inactive, and looked up by their concrete type. The open popup and the spot transform it
 * belongs to are held in static fields. LateUpdate keeps that popup pinned over the spot by
 * projecting the spot's world position through the main camera onto the canvas. Clicking the same
 * spot again closes its popup, except the plain spot popup, where a second click requests the
 * tournament.
 */
using System.Collections.Generic;
using System;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using TMPro;

public class MapCanvas : MonoBehaviour
{
    /// <summary>
    /// Cached in Awake; its sizeDelta is the canvas size that GetAnchoredPosition scales viewport
    /// coordinates by.
    /// </summary>
    private RectTransform _canvasRect;

    public RectTransform miniMap;
    public LanguageText areaName;
    public Button worldButton;
    public TrophyAnimationOverlay trophyAnimationOverlay;

    /// <summary>
    /// Maps each spot to its name label; entries are added with Add, so initialising the same spot
    /// twice would throw.
    /// </summary>
    Dictionary<Spot, UISpot> _uiSpotDict = new Dictionary<Spot, UISpot>();
    /// <summary>
    /// One instantiated popup per concrete InfoPopup subclass, filled by LoadAllMenus and read by
    /// ShowPopup&lt;T&gt; through typeof(T).
    /// </summary>
    Dictionary<Type, InfoPopup> _infoPopupDict = new Dictionary<Type, InfoPopup>();
    /// <summary>
    /// Static, so IsShowingPopup and HideOpenedPopup work without an instance; OnDestroy resets it
    /// so a later canvas does not see a popup from the destroyed one.
    /// </summary>
    internal static InfoPopup _openedPopup;
    /// <summary>
    /// The transform the open popup follows each frame in LateUpdate.
    /// </summary>
    static Transform _spotWithPopup;
    int _currentClusterIndex;

    private void Awake()
    {
        _canvasRect = GetComponent<RectTransform>();

        // These are static events, so every subscription must be undone in OnDestroy, or the
        // events would keep calling into this destroyed component.
        MapEvents.OnSpotInit += OnSpotInit;
        MapEvents.OnClickedSpotCompleted += OnClickedSpotCompleted;
        MapEvents.OnClickedSpotLockedByLink += OnClickedSpotLockedByLink;
        MapEvents.OnClickedSpotLockedByReputation += OnClickedSpotLockedByReputation;
        MapEvents.OnClickedSpotLockedByReputationAndLink += OnClickedSpotLockedByReputationAndLink;
        MapEvents.OnClickedSpotLockedByLevel += OnClickedSpotLockedByLevel;
        MapEvents.OnClickedSpotLockedByLevelAndLink += OnClickedSpotLockedByLevelAndLink;
        MapEvents.OnClickedSpotLockedByCluster += OnClickedSpotLockedByCluster;
        MapEvents.OnClickedSpot += OnSpotClicked;
        MapEvents.OnClickedSpotLockedByBeta += OnSpotLockedByBeta;
        MapEvents.OnClickedNotoriousLockedByBeta += OnNotoriousLockedByBeta;
        MapEvents.OnClickedBoatSpot += OnClickedBoatSpot;
        MapEvents.OnNotoriousSpotClicked += OnNotoriousSpotClicked;
        MapEvents.OnWorldLoaded += OnAreaLoaded;
        MapEvents.OnShownAnimatedTrophy += OnShownTrophy;
        MapEvents.OnShowMapUI += OnShowMapUI;
        MapEvents.OnMapScrollingStarted += OnMapScrollingStarted;

        // Popups are built here, in Awake, so the dictionary entries that ShowPopup reads exist
        // before click handlers can run.
        LoadAllMenus();
    }

    private void OnDestroy()
    {
        MapEvents.OnSpotInit -= OnSpotInit;
        MapEvents.OnClickedSpotCompleted -= OnClickedSpotCompleted;
        MapEvents.OnClickedSpotLockedByLink -= OnClickedSpotLockedByLink;
        MapEvents.OnClickedSpotLockedByReputation -= OnClickedSpotLockedByReputation;
        MapEvents.OnClickedSpotLockedByReputationAndLink -= OnClickedSpotLockedByReputationAndLink;
        MapEvents.OnClickedSpotLockedByLevel -= OnClickedSpotLockedByLevel;
        MapEvents.OnClickedSpotLockedByLevelAndLink -= OnClickedSpotLockedByLevelAndLink;
        MapEvents.OnClickedSpotLockedByCluster -= OnClickedSpotLockedByCluster;
        MapEvents.OnClickedSpot -= OnSpotClicked;
        MapEvents.OnClickedSpotLockedByBeta -= OnSpotLockedByBeta;
        MapEvents.OnClickedNotoriousLockedByBeta -= OnNotoriousLockedByBeta;
        MapEvents.OnClickedBoatSpot -= OnClickedBoatSpot;
        MapEvents.OnNotoriousSpotClicked -= OnNotoriousSpotClicked;
        MapEvents.OnWorldLoaded -= OnAreaLoaded;
        MapEvents.OnShownAnimatedTrophy -= OnShownTrophy;
        MapEvents.OnShowMapUI -= OnShowMapUI;
        MapEvents.OnMapScrollingStarted -= OnMapScrollingStarted;
        _openedPopup = null;
        _spotWithPopup = null;
    }

    void OnNotoriousSpotClicked(Spot spot, NotoriousPlayerState state)
    {
        // Each list state has its own popup; any other state value shows nothing.
        switch (state)
        {
            case NotoriousPlayerState.TOO_HIGH_ON_THE_LIST:
                ShowPopup<NotoriousNotReadyPopup>(spot, spot.transform);
                break;
            case NotoriousPlayerState.NEXT_ON_THE_LIST:

                ShowPopup<NotoriousRequirementPopup>(spot, spot.transform);
                break;
            case NotoriousPlayerState.AVAILABLE:

                ShowPopup<NotoriousChallengePopup>(spot, spot.transform);
                break;
            case NotoriousPlayerState.BEATEN:
                ShowPopup<NotoriousDefeatenPopup>(spot, spot.transform);

                break;
        }
    }

    public static bool IsShowingPopup { get => _openedPopup != null; }

    private void LoadAllMenus()
    {
        // Every prefab in the folder must carry an InfoPopup, and no two may share a concrete
        // type, since Add throws on a duplicate key.
        GameObject[] infoPopups = Resources.LoadAll<GameObject>("Maps/Popups/");

        for (int i = 0; i < infoPopups.Length; i++)
        {
            GameObject go = Instantiate(infoPopups[i]);
            // Passing false keeps the prefab's own local layout instead of preserving its world
            // position under the canvas.
            go.transform.SetParent(transform, false);
            go.name = infoPopups[i].name;
            go.SetActive(false);
            InfoPopup popup = go.GetComponent<InfoPopup>();

            _infoPopupDict.Add(popup.GetType(), popup);
        }
    }
    /// <summary>
    /// Runs after every Update of the frame, so a camera moved during Update is already in place
    /// when the popup is re-projected over its spot.
    /// </summary>
    void LateUpdate()
    {
        if (_openedPopup != null && _openedPopup.GetComponent<RectTransform>() != null && _spotWithPopup != null)
        {
            _openedPopup.GetComponent<RectTransform>().anchoredPosition = GetAnchoredPosition(_spotWithPopup.position);
        }
    }

    Vector2 GetAnchoredPosition(Vector3 worldPosition)
    {
        Vector2 ViewportPosition = Camera.main.WorldToViewportPoint(worldPosition);
        // Converts the 0 to 1 viewport point into an offset from the canvas centre (viewport times
        // size, minus half the size). On a 1080 by 1920 canvas, viewport (0.75, 0.25) gives (270,
        // -480), and the viewport centre gives (0, 0).
        return new Vector2(ViewportPosition.x * _canvasRect.sizeDelta.x - _canvasRect.sizeDelta.x * 0.5f, ViewportPosition.y * _canvasRect.sizeDelta.y - _canvasRect.sizeDelta.y * 0.5f);
    }

    public void OnUISpotClick(string id)
    {
        Debug.Log("OnSpotClick id= " + id);
    }

    public void WorldButtonClicked()
    {
        MapEvents.LoadArea("WORLD");
    }

    private void OnSpotInit(Spot spot)
    {
        // The limit is reset on every call; spots with ClusterID.NONE or a cluster value above 3
        // as an int get no label.
        _currentClusterIndex = 3;

        if (spot.clusterId == ClusterID.NONE || (int)spot.clusterId > _currentClusterIndex)
            return;

        UISpot text = GetNewText();
        if (text == null)
            return;
        // Label clicks are routed back to OnUISpotClick with the spot id.
        text.OnClick += OnUISpotClick;
        text.Init(spot);
        text.gameObject.SetActive(true);
        _uiSpotDict.Add(spot, text);
    }

    void OnAreaLoaded()
    {
        // Any popup left from the previous area is hidden before the world name is shown and the
        // world button is hidden.
        CloseAllPopups();
        areaName.ShowText("WORLD", true);
        worldButton.gameObject.SetActive(false);
    }

    void OnShownTrophy(Spot spot)
    {
        trophyAnimationOverlay.Show(spot);
    }

    private void OnShowMapUI(string mapId)
    {
        // Any map other than the world shows the world button, fading it in from transparent over
        // one second; the button must have a CanvasGroup.
        if (mapId != "WORLD")
        {
            worldButton.gameObject.SetActive(true);
            var cg = worldButton.GetComponent<CanvasGroup>();
            cg.alpha = 0;
            cg.DOFade(1, 1f);
        }
    }

    internal static void HideOpenedPopup()
    {
        if (_openedPopup != null)
        {
            _openedPopup.Hide();
        }
    }

    void OnSpotClicked(Spot spot)
    {
            // A second click on the spot whose popup is open requests its tournament. This check
            // must come before ShowPopup, which would otherwise treat the click as a toggle and
            // just close the popup.
            if (_openedPopup != null && _openedPopup.spot == spot)
            {
                (_openedPopup as SpotInfoPopup).StartClicked();
            }
            else
            {
                ShowPopup<SpotInfoPopup>(spot, spot.transform);
            }
    }

    void OnSpotLockedByBeta(Spot spot)
    {
        ShowPopup<SpotLockedByBetaInfoPopup>(spot, spot.transform);
    }

    void OnNotoriousLockedByBeta(Spot spot)
    {
        ShowPopup<NotoriousBetaLockPopup>(spot, spot.transform);
    }

    void OnClickedSpotLockedByReputation(Spot spot)
    {
            ShowPopup<SpotLockedByReputationInfoPopup>(spot, spot.transform);
    }

    void OnClickedSpotLockedByLink(Spot spot)
    {
            ShowPopup<SpotLockedByLinkedInfoPopup>(spot, spot.transform);
    }

    void OnClickedSpotLockedByReputationAndLink(Spot spot)
    {
            ShowPopup<SpotLockedByReputationAndLinkInfoPopup>(spot, spot.transform);
    }

    void OnClickedSpotLockedByLevel(Spot spot)
    {
            ShowPopup<SpotLockedByLevelInfoPopup>(spot, spot.transform);
    }

    void OnClickedSpotLockedByLevelAndLink(Spot spot)
    {
            ShowPopup<SpotLockedByLevelAndLinkInfoPopup>(spot, spot.transform);
    }

    void OnClickedSpotLockedByCluster(Spot spot)
    {
            ShowPopup<SpotLockedByClusterInfoPopup>(spot, spot.transform);
    }

    void OnClickedSpotCompleted(Spot spot)
    {
                ShowPopup<SpotCompletedPopup>(spot, spot.transform);
    }

    void ShowPopup<T>(Spot spot, Transform transform)
    {
        // Any open popup is hidden first; if it belonged to the same spot, the click acts as a
        // toggle and nothing new opens.
        if (_openedPopup != null)
        {
            _openedPopup.Hide();

            if (_openedPopup.spot == spot)
            {
                _openedPopup = null;
                return;
            }
            else
                _openedPopup = null;
        }
        
        // Throws if no prefab of type T was loaded from the popups folder.
        InfoPopup popup = _infoPopupDict[typeof(T)];
        // Placed over the spot before Show, then kept there each frame by LateUpdate through
        // _spotWithPopup.
        popup.GetComponent<RectTransform>().anchoredPosition = GetAnchoredPosition(transform.position);
        popup.Show(spot);
        _openedPopup = popup;
        _spotWithPopup = transform;
    }

    /// <summary>
    /// The same toggle-then-show logic, for boat spots.
    /// </summary>
    void ShowPopup<T>(BoatSpot spot, Transform transform)
    {
        if (_openedPopup != null)
        {
            _openedPopup.Hide();
            if (_openedPopup.spot == spot)
            {
                _openedPopup = null;
                return;
            }
            else
                _openedPopup = null;
        }

        InfoPopup popup = _infoPopupDict[typeof(T)];
        popup.GetComponent<RectTransform>().anchoredPosition = GetAnchoredPosition(transform.position);
        popup.Show(spot);
        _openedPopup = popup;
        _spotWithPopup = transform;
    }

    void OnClickedBoatSpot(BoatSpot spot)
    {
        // The player's level is checked against the boat's level lock to pick either the locked
        // popup or the play popup.
        if (TournamentManager.Instance.NotEnoughLevel(spot.UserLevelLock))
            ShowPopup<BoatLockedPopup>(spot, spot.transform);
        else
            ShowPopup<BoatPlayPopup>(spot, spot.transform);
    }

    void OnMapScrollingStarted()
    {
        // Any scroll of the map hides every active popup.
        CloseAllPopups();
    }


    UISpot GetNewText()
    {
        return null;
    }

    void CloseAllPopups()
    {
        // Only direct children of the canvas are checked, and only active popups are hidden.
        for(int i = 0; i < transform.childCount; i++)
        {
            InfoPopup popup = transform.GetChild(i).GetComponent<InfoPopup>();

            if (popup != null && popup.gameObject.activeSelf)
            {
                popup.Hide();
            }
        }
    }
}
