/*
 * Draws a stack of friend avatars above a map spot, and fans them out sideways while that spot is
 * selected. A spot calls either Init with a friend list or InitUpsell for a single placeholder.
 * Both subscribe to the MapEvents click and popup-hide events, which set _selected and call
 * ShowAvatars or HideAvatars. Taps arrive from FriendCarouselAvatar through ClickedAvatar. A first
 * tap selects the spot, and a tap while selected opens the social menu. The _destroyed flag stops
 * any handler that still runs after destruction.
 */
using System.Collections.Generic;
using UnityEngine;

public class FriendCarousel : MonoBehaviour {

    /// <summary>
    /// One holder per possible avatar. The number of holders caps how many friends can be shown.
    /// </summary>
    public List<GameObject> avatarHolders;

    private string _spotId;

    /// <summary>
    /// Both lists run parallel to avatarHolders: index i holds that holder's child "Avatar" and
    /// "EmptyAvatar" transforms, filled in Awake.
    /// </summary>
    private List<Transform> _avatars = new List<Transform>();
    private List<Transform> _emptyAvatars = new List<Transform>();
    private List<PlayerItem> _friends = new List<PlayerItem>();

    /// <summary>
    /// True while this carousel's spot is the selected one; decides whether the avatars are fanned
    /// out and what a tap does.
    /// </summary>
    private bool _selected;
    private bool _upsell;
    private bool _destroyed;

    public bool Upsell
    {
        get
        {
            return _upsell;
        }
    }

    public void Awake()
    {
        for (int i = 0; i < avatarHolders.Count; i++)
        {
            _avatars.Add(avatarHolders[i].transform.Find("Avatar"));
            _emptyAvatars.Add(avatarHolders[i].transform.Find("EmptyAvatar"));
        }

        _destroyed = false;
    }

    /// <summary>
    /// Upsell mode shows only the first holder, with the empty avatar sprite from Resources in its
    /// "Avatar" child, and hides every other holder. ShowAvatars and HideAvatars then do nothing,
    /// and a tap while selected opens the Friends tab.
    /// </summary>
    public void InitUpsell(string spotId)
    {
        _upsell = true;

        _spotId = spotId;

        for (int i = 0; i < avatarHolders.Count; i++)
        {
            if (i > 0)
            {
                avatarHolders[i].SetActive(false);
            }
            else
            {
                avatarHolders[i].SetActive(true);
                Sprite sprite = Resources.Load("Avatars/avatar_empty", typeof(Sprite)) as Sprite;
                _avatars[i].parent.GetComponent<FriendCarouselAvatar>().SetUpsellAvatar(sprite);
                _avatars[i].gameObject.SetActive(true);
                _emptyAvatars[i].gameObject.SetActive(false);
            }
        }

        _selected = false;

        MapEvents.OnClickedSpotUnfiltered += OnClickedSpotUnfiltered;
        MapEvents.OnClickedBoatSpot += OnClickedBoatSpot;
        MapEvents.OnHideSpotPopup += OnHideSpotPopup;
        MapEvents.OnHideBoatSpotPopup += OnHideBoatSpotPopup;
    }

    /// <summary>
    /// Shuffles when there are two or more friends, so the friend on top of the stack can change
    /// between loads. It lays out the collapsed stack: each holder is offset by 0.1 in x and 0.2 in
    /// y per index. Only holder 0 shows the real avatar, and the rest show their EmptyAvatar until
    /// the stack fans out. Holders beyond the friend count are deactivated.
    /// </summary>
    public void Init( string spotId, List<PlayerItem> friends )
    {
        _upsell = false;

        _friends = new List<PlayerItem>();

        _spotId = spotId;

        if ( friends.Count > 1 )
        {
            Extensions.Shuffle( friends );
        }

        // Capped at the holder count; for example, 5 friends with 3 holders gives 3.
        int nrOfAvatars = friends.Count;
        if ( nrOfAvatars > avatarHolders.Count )
        {
            nrOfAvatars = avatarHolders.Count;
        }

        _friends = friends;
        for ( int i = 0 ; i < avatarHolders.Count ; i++ )
        {
            if (i < _friends.Count)
            {
                avatarHolders[i].SetActive(true);
                _avatars[i].parent.GetComponent<FriendCarouselAvatar>().SetAvatar( _friends[i] );
                float _zDepthCorrection = 0f;
                // z pushes earlier holders back. With 2 avatars, holder 0 gets 0.05. With 3
                // avatars, holders 0, 1 and 2 get 0.1, 0.05 and 0. Any other count keeps z at 0.
                if(nrOfAvatars == 2 && i == 0)
                {
                    _zDepthCorrection = 0.05f;
                }
                if(nrOfAvatars == 3)
                {
                    _zDepthCorrection = 0.05f*(nrOfAvatars-1-i);
                }
                avatarHolders[i].transform.localPosition = new Vector3(0.1f*i, 0.2f*i, _zDepthCorrection);
                if ( i > 0 )
                {
                    _avatars[i].gameObject.SetActive( false );
                    _emptyAvatars[i].gameObject.SetActive( true );
                }
                else
                {
                    _avatars[i].gameObject.SetActive( true );
                    _emptyAvatars[i].gameObject.SetActive( false );
                }
            }
            else
            {
                avatarHolders[i].SetActive(false);
            }
        }

        _selected = false;

        MapEvents.OnClickedSpotUnfiltered += OnClickedSpotUnfiltered;
        MapEvents.OnClickedBoatSpot += OnClickedBoatSpot;
        MapEvents.OnHideSpotPopup += OnHideSpotPopup;
        MapEvents.OnHideBoatSpotPopup += OnHideBoatSpotPopup;
    }


    /// <summary>
    /// Setting _destroyed lets any handler that still runs return early.
    /// </summary>
    private void OnDestroy()
    {
        _destroyed = true;

        MapEvents.OnClickedSpotUnfiltered -= OnClickedSpotUnfiltered;
        MapEvents.OnClickedBoatSpot -= OnClickedBoatSpot;
        MapEvents.OnHideSpotPopup -= OnHideSpotPopup;
        MapEvents.OnHideBoatSpotPopup -= OnHideBoatSpotPopup;
    }

    /// <summary>
    /// While not selected, the tap is forwarded to the spot so it scrolls and raises its map event.
    /// That event comes back here through OnClickedBoatSpot or OnClickedSpotUnfiltered and selects
    /// the carousel. An id containing "BOAT_" is looked up as a BoatSpot; anything else is looked
    /// up as a Spot.
    /// </summary>
    public void ClickedAvatar( PlayerItem playerItem )
    {
        if ( _destroyed )
        {
            return;
        }

        if ( WorldManager.UserInputLocked || GameManager.Instance.IsPointerOverUIObject() )
        {
            return;
        }

        if ( !_selected )
        {
            if ( _spotId.Contains( "BOAT_" ) )
            {
                BoatSpot spot = WorldManager.Instance.GetBoatSpot( _spotId );
                spot.ClickedSpot();
            }
            else
            {
                Spot spot = WorldManager.Instance.GetSpot( _spotId );
                spot.ClickedSpot();
            }
        }
        else
        {
            if ( _upsell )
            {
                MenuManager.Instance.Show<SocialMenu>( SocialMenuTab.Friends );
            }
            else
            {
                Sprite avatar;
                // Same rule as FriendCarouselAvatar: use the Facebook picture if the player chose
                // it or has no user avatar.
                if ( ((playerItem.scriptData.playerData.Avatar == PlayerManager.FACEBOOK_AVATAR_NAME) || (playerItem.userAvatar == null)) )
                    avatar = playerItem.facebookAvatar;
                else
                    avatar = playerItem.userAvatar;

                GameEvents.ButtonClicked("friendProfileMenuOpenedFriendCarousel");
                MenuManager.Instance.GetBottomMenu<SocialMenu>().Show(SocialMenuTab.FriendProfile, playerItem, avatar);
            }
        }
    }

    private void OnClickedBoatSpot( BoatSpot spot )
    {
        ClickedSpot( spot.SpotId );
    }

    private void OnClickedSpotUnfiltered( Spot spot )
    {
        ClickedSpot( spot.spotId );
    }

    /// <summary>
    /// A click on another spot collapses this stack if it was open and deselects it. A repeated
    /// click on this spot while already selected is ignored, so ShowAvatars does not run twice.
    /// </summary>
    private void ClickedSpot( string clickedSpotId )
    {
        if ( _destroyed )
        {
            return;
        }

        if ( clickedSpotId != _spotId )
        {
            if ( _selected )
            {
                HideAvatars();
            }

            _selected = false;
            return;
        }

        if ( _selected )
        {
            return;
        }

        _selected = true;
        ShowAvatars();
    }

    private void OnHideSpotPopup( Spot spot )
    {
        HideSpotPopup( spot.spotId );
    }

    private void OnHideBoatSpotPopup( BoatSpot spot )
    {
        HideSpotPopup( spot.SpotId );
    }

    /// <summary>
    /// Collapses when the closing popup belongs to this spot, and also whenever this carousel is
    /// selected, whichever spot's popup is closing.
    /// </summary>
    private void HideSpotPopup( string popupSpotId )
    {
        if ( _destroyed )
        {
            return;
        }

        if ( popupSpotId == _spotId || _selected )
        {
            _selected = false;
            HideAvatars();
        }
    }

    /// <summary>
    /// Nothing to fan out in upsell mode or with a single friend. Holders are spread 1.15 apart in
    /// x at a shared depth; for 3 avatars that gives x of 0, 1.15 and 2.3, all at z 0.1. Every
    /// holder after the first swaps its EmptyAvatar for the real avatar.
    /// </summary>
    private void ShowAvatars()
    {
        if ( _destroyed || _upsell || _friends.Count == 1 )
        {
            return;
        }

        int nrOfAvatars = _friends.Count;
        if ( nrOfAvatars > avatarHolders.Count )
        {
            nrOfAvatars = avatarHolders.Count;
        }

        for ( int i = 0 ; i < nrOfAvatars ; i++ )
        {
            avatarHolders[i].transform.localPosition = new Vector3(1.15f*i, 0, 0.05f*(nrOfAvatars - 1));
            if ( i > 0 )
            {
                _avatars[i].gameObject.SetActive( true );
                _emptyAvatars[i].gameObject.SetActive( false );
            }
        }
    }

    /// <summary>
    /// Returns holders to the collapsed stack layout used by Init, with the same z values, and puts
    /// the EmptyAvatar back on every holder after the first.
    /// </summary>
    private void HideAvatars()
    {
        if ( _destroyed || _upsell || _friends.Count == 1 )
        {
            return;
        }

        int nrOfAvatars = _friends.Count;
        if ( nrOfAvatars > avatarHolders.Count )
        {
            nrOfAvatars = avatarHolders.Count;
        }

        for ( int i = 0 ; i < nrOfAvatars ; i++ )
        {
            float _zDepthCorrection = 0f;
            if(nrOfAvatars == 2 && i == 0)
            {
                _zDepthCorrection = 0.05f;
            }
            if(nrOfAvatars == 3)
            {
                _zDepthCorrection = 0.05f*(nrOfAvatars-1-i);
            }
            avatarHolders[i].transform.localPosition = new Vector3(0.1f*i, 0.2f*i, _zDepthCorrection);
            if ( i > 0 )
            {
                _avatars[i].gameObject.SetActive( false );
                _emptyAvatars[i].gameObject.SetActive( true );
            }
        }
    }
}
