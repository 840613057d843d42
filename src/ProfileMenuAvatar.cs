/*
 * Drives one tile in the horizontally scrolling avatar picker. Each frame it measures how far its
 * world x is from the screen-center x passed to Init. From that distance it sets its fade, its
 * scale and the width of its layout slot, and it lights the glow border only within 0.1 units of
 * center. Clicks go out through the selector's static delegates. ActivateAvatar writes the tile's
 * sprite into PlayerManager and refreshes the profile menu found in Start.
 */
using UnityEngine;
using UnityEngine.UI;

public class ProfileMenuAvatar : MonoBehaviour
{
    public Image avatarImage;
    public Image glowBorder;

    private RectTransform _rectTransform;
    private CanvasGroup _canvasGroup;
    private LayoutElement _layoutElement;

    private ProfileMenuSocial _profileMenuSocial;

    private float _screenCenterPos;

    void Start()
    {
        _rectTransform = GetComponent<RectTransform>();
        _canvasGroup = GetComponent<CanvasGroup>();
        _layoutElement = GetComponent<LayoutElement>();
        _profileMenuSocial = GameObject.Find("ProfileMenuSocial(Clone)").GetComponent<ProfileMenuSocial>();
    }

    void Update()
    {
        HandleAvatar();
    }

    public void Init(PlayerInfo playerInfo, float screenCenterPos)
    {
        _screenCenterPos = screenCenterPos;
        name = playerInfo.avatar.name;
        avatarImage.sprite = playerInfo.avatar;
    }

    public void Init(Sprite avatarSprite, string avatarName, float screenCenterPos)
    {
        _screenCenterPos = screenCenterPos;
        name = avatarName;
        avatarImage.sprite = avatarSprite;
    }

    void HandleAvatar()
    {
        if (AvatarInCenter())
        {
            glowBorder.gameObject.SetActive(true);
        }
        else
        {
            glowBorder.gameObject.SetActive(false);
        }

        // Opacity falls off linearly with distance: 0 gives 1, and 4.85 gives 0.5.
        _canvasGroup.alpha = (9.7f - AbsoluteDistanceFromCenter()) / 9.7f;
        // Distance 0 gives 1.2 and distance 0.8 gives 0.8; anything farther is held at the 0.8
        // floor.
        float scale = (2.4f - AbsoluteDistanceFromCenter()) / 2.0f;
        if (scale < 0.8f)
        {
            scale = 0.8f;
        }
        transform.localScale = new Vector3(scale, scale, 1);

        // The slot is 189 wide at the 0.8 floor, which matches the selector's wrap step, and grows
        // to 283.5 at scale 1.2, so the centered tile pushes its neighbours apart.
        _layoutElement.minWidth = 189.0f * scale / 0.8f;
    }

    bool AvatarInCenter()
    {
        if (AbsoluteDistanceFromCenter() > 0.1f)
        {
            return false;
        }

        return true;
    }

    float AbsoluteDistanceFromCenter()
    {
        return Mathf.Abs(_screenCenterPos - transform.position.x);
    }

    public void ActivateAvatar()
    {
        glowBorder.gameObject.SetActive(true);
        PlayerManager.Instance.UserAvatar = avatarImage.sprite;
        _profileMenuSocial.SetAvatar();
    }

    public void OnClick()
    {
        ProfileMenuAvatarSelector.OnPlayerSelectAvatar(this);

        // Clicking the tile that is already centered commits it at once instead of waiting for the
        // selector's delayed commit.
        if (AvatarInCenter())
        {
            ProfileMenuAvatarSelector.OnForceSelectAvatar();
        }
    }
}
