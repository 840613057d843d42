/*
 * Shows a boat tournament spot on the map, keeps a friend carousel above it and turns clicks on it
 * into a camera scroll plus a MapEvents.ClickedBoatSpot broadcast. Friend data arrives through
 * FriendManager.OnFriendsLoaded and is passed on to a FriendCarousel that this spot creates and
 * owns as a child. Level-ups and Start both ask TournamentManager to show an unlock message once
 * the user level reaches userLevelLock. FriendCarousel calls ClickedSpot back when one of its
 * avatars is tapped while the carousel is not selected.
 */
using UnityEngine;
using System.Collections.Generic;
using Random = UnityEngine.Random;

using DG.Tweening;


public class BoatSpot : MonoBehaviour {
    
    [SerializeField]
    TournamentID _tournamentID;

    [SerializeField]
    private int userLevelLock;

    [SerializeField]
    private string spotId;

    /// <summary>
    /// Created the first time this spot has friends, and destroyed again when the list becomes
    /// empty, unless it is in upsell mode.
    /// </summary>
    private FriendCarousel _friendCarousel;

    /// <summary>
    /// These are static events, so they hold a reference to this object until OnDestroy removes the
    /// handlers. The direct call picks up friend data that was already loaded before this spot
    /// existed.
    /// </summary>
    void Awake() {
        GameEvents.OnUserLevelUp += OnUserLevelUp;

        FriendManager.OnFriendsLoaded += OnFriendsLoaded;

        OnFriendsLoaded();
    }

    void OnDestroy()
    {
        GameEvents.OnUserLevelUp -= OnUserLevelUp;
        FriendManager.OnFriendsLoaded -= OnFriendsLoaded;
    }

    private void Start() {
        HandleUnlockMessage();

        // When coming from the start screen the camera keeps its default position, so the last
        // played spot is not re-focused.
        if ( SceneLoader.Instance.PreviousSceneName == "StartScreen" )
            return;

        TournamentInfo tournamentInfo = TournamentManager.Instance.LastPlayedTournament;
        if ( tournamentInfo != null && tournamentInfo.spotId == spotId )
            CameraControl.Instance.SetCameraToSpot( transform );
    }

    /// <summary>
    /// Finds the friend list for this spot's id, if one exists. If FriendManager has no dictionary
    /// yet, the method returns and leaves any existing carousel untouched. If the dictionary has no
    /// usable entry, the list stays empty. The list handed to the carousel is the dictionary's own
    /// instance, not a copy.
    /// </summary>
    private void OnFriendsLoaded()
    {
        List<PlayerItem> friendList = new List<PlayerItem>();
        Dictionary<string, List<PlayerItem>> dict = FriendManager.Instance.GetSpotFriendList;

        if ( dict != null )
        {
            foreach ( KeyValuePair<string, List<PlayerItem>> kvp in dict )
            {
                if ( kvp.Key == spotId && kvp.Value != null )
                {
                    friendList = kvp.Value;
                    break;
                }
            }
        }
        else
        {
            return;
        }

        if ( friendList.Count == 0 )
        {
            // An upsell carousel is kept even with no friends; a regular one is removed and the
            // reference cleared so a later load can create a new one.
            if ( _friendCarousel != null && !_friendCarousel.Upsell )
            {
                Destroy( _friendCarousel.gameObject );
                _friendCarousel = null;
            }
            return;
        }

        if ( _friendCarousel == null )
        {
            GameObject go = Instantiate( WorldManager.Instance.GetFriendCarousel );
            // Passing false keeps the prefab's local position, so the carousel sits relative to
            // the spot.
            go.transform.SetParent( gameObject.transform, false );
            _friendCarousel = go.GetComponent<FriendCarousel>();
        }

        _friendCarousel.Init( spotId, friendList );
    }


    /// <summary>
    /// Does nothing until the intro animation has finished. For example, with userLevelLock 5, a
    /// user at level 5 or higher gets the message, and a user at level 4 does not.
    /// </summary>
    private void HandleUnlockMessage() {
        if ( !ClusterAnimationManager.IsIntroAnimationDone ) return;
        if ( LevelManager.Instance.GetUserLevel() >= userLevelLock ) {
            TournamentManager.Instance.ShowUnlockMessage(spotId, _tournamentID);
        }
    }

    private void OnUserLevelUp(int level) {
        HandleUnlockMessage();
    }

    public int UserLevelLock
    {
        get
        {
            return userLevelLock;
        }
    }

    public string SpotId {
        get {
            return spotId;
        }
    }

    /// <summary>
    /// Unity calls this for clicks on this object's collider. Clicks are ignored while world input
    /// is locked or when the pointer is over a UI element.
    /// </summary>
    public void OnMouseDown()
    {
        if ( WorldManager.UserInputLocked || GameManager.Instance.IsPointerOverUIObject() )
        {
            return;
        }

        ClickedSpot();
    }

    public TournamentID TournamentID {
        get { return _tournamentID; }
    }

    /// <summary>
    /// Also the entry point when a friend avatar on this spot is tapped. It scrolls the world to
    /// this spot over 1 second with a sine ease, then raises the map event that carousels and other
    /// listeners use to track the selected spot.
    /// </summary>
    public void ClickedSpot() {

        if ( !ClusterAnimationManager.IsIntroAnimationDone )
        {
            return;
        }

        WorldManager.Instance.ScrollTo( this, 1f, Ease.InOutSine );

        MapEvents.ClickedBoatSpot( this );
    }
}
