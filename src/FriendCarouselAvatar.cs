/*
 * Drives one avatar slot in a friend carousel. It chooses between the friend's Facebook picture
 * and their chosen avatar, and scales the sprite from its pixel size. Clicks are passed to the
 * owning carousel. When FriendManager reports a loaded Facebook picture for the same player id,
 * the sprite and scale are refreshed.
 */
using UnityEngine;

public class FriendCarouselAvatar : MonoBehaviour {

	public SpriteRenderer avatar;

    [HideInInspector]
    public FriendCarousel carousel;

    [HideInInspector]
    public int index;

    [HideInInspector]
    public PlayerItem _playerItem;

    /// <summary>
    /// Set by SetUpsellAvatar and cleared by SetAvatar; while set, avatar-loaded events are
    /// ignored.
    /// </summary>
    private bool _upsell;

    /// <summary>
    /// Pixel basis for scaling: scale = 100 / sprite size in pixels, so a 200-pixel-wide sprite
    /// gets x scale 0.5.
    /// </summary>
    private int _divider = 100;

    private void Start()
    {
        FriendManager.OnFriendAvatarLoaded += OnFriendAvatarLoaded;
    }

    private void OnDestroy()
    {
        FriendManager.OnFriendAvatarLoaded -= OnFriendAvatarLoaded;
    }

    /// <summary>
    /// Clicks on an inactive slot are dropped. The carousel field must already be assigned when a
    /// click arrives.
    /// </summary>
    public void OnMouseDown()
    {
        if ( !gameObject.activeInHierarchy )
        {
            return;
        }

        carousel.ClickedAvatar( _playerItem );
    }

    public void SetUpsellAvatar(Sprite upsellAvatar)
    {
        _upsell = true;

        avatar.sprite = upsellAvatar;

        // The placeholder uses a fixed half scale instead of the pixel-based scale.
        avatar.transform.localScale = new Vector3(0.5f, 0.5f, 0.5f);
    }

    public void SetAvatar( PlayerItem playerItem )
    {
        _upsell = false;

        _playerItem = playerItem;

        float x, y;
        // The Facebook picture is used when the player's avatar name equals the Facebook constant
        // or when no user avatar exists.
        if ( _playerItem.scriptData.playerData.Avatar == PlayerManager.FACEBOOK_AVATAR_NAME || _playerItem.userAvatar == null )
        {
            avatar.sprite = _playerItem.facebookAvatar;
            x = _divider / _playerItem.facebookAvatar.rect.width;
            y = _divider / _playerItem.facebookAvatar.rect.height;
        }
        else
        {
            avatar.sprite = _playerItem.userAvatar;
            x = _divider / _playerItem.userAvatar.rect.width;
            y = _divider / _playerItem.userAvatar.rect.width;
        }

        avatar.transform.localScale = new Vector3( x, y );
    }

    private void OnFriendAvatarLoaded( Sprite facebookAvatar, string playerId )
    {
        if ( _upsell )
        {
            return;
        }

        // Only the slot showing this player reacts. The incoming sprite replaces the Facebook
        // picture, and the scale is still read from the PlayerItem's facebookAvatar.
        if ( _playerItem != null && _playerItem.id == playerId )
        {
            float x, y;
            if ( _playerItem.scriptData.playerData.Avatar == PlayerManager.FACEBOOK_AVATAR_NAME || _playerItem.userAvatar == null )
            {
                avatar.sprite = facebookAvatar;
                x = _divider / _playerItem.facebookAvatar.rect.width;
                y = _divider / _playerItem.facebookAvatar.rect.height;
            }
            else
            {
                avatar.sprite = _playerItem.userAvatar;
                x = _divider / _playerItem.userAvatar.rect.width;
                y = _divider / _playerItem.userAvatar.rect.width;
            }

            avatar.transform.localScale = new Vector3( x, y );
        }
    }
}
