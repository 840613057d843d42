/*
 * Builds the scrolling avatar picker and keeps it snapped so one tile sits at the screen center.
 * Tiles are made for the Facebook avatar, for selectable or currently used player avatars, and for
 * owned inventory avatars. Each LateUpdate compares the container's x with the previous frame to
 * tell scrolling from rest. At rest, and when not dragging, it lerps the nearest tile, or a
 * clicked tile, to center, then commits that tile after two seconds unless it is already current.
 * The _dragging, _lerping and _avatarUpdated flags gate this loop, and the drag and click handlers
 * clear them to start a new centering pass.
 */
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using IxdeTo.PokerWorld.Items;
using UnityEngine;
using UnityEngine.EventSystems;

public class ProfileMenuAvatarSelector : MonoBehaviour, IBeginDragHandler, IEndDragHandler
{
    public delegate void OnSelectAvatar(ProfileMenuAvatar selectedAvatar);
    /// <summary>
    /// Raised by a tile's OnClick; this selector handles it only while enabled.
    /// </summary>
    public static OnSelectAvatar OnPlayerSelectAvatar;
    public static System.Action OnForceSelectAvatar;

    public GameObject avatarPrefab;
    public RectTransform avatarContainer;

    /// <summary>
    /// World x of the UI camera's viewport center, set in CreateAllAvatars and handed to every
    /// tile.
    /// </summary>
    float _screenCenterPosX;
    /// <summary>
    /// Container x from the previous LateUpdate; a change above 0.1 counts as scrolling.
    /// </summary>
    float _lastContainerPosX;

    bool _scrolling;
    bool _dragging;
    /// <summary>
    /// Set once centering has started, so the movement the lerp itself causes is not taken for user
    /// scrolling.
    /// </summary>
    bool _lerping;
    /// <summary>
    /// Set once the target tile has snapped to center, which stops further centering until a drag
    /// or click clears it.
    /// </summary>
    bool _avatarUpdated;
    /// <summary>
    /// Fraction of the remaining distance covered per frame.
    /// </summary>
    float _lerpSpeed = 0.25f;
    Transform _closestAvatar;
    /// <summary>
    /// Tile to center in place of the nearest one; it comes from a click or a rebuild and is
    /// cleared whenever scrolling is detected.
    /// </summary>
    Transform _selectedAvatar;

    ProfileMenuSocial _profileMenuSocial;

    ScrollRectEx _scrollRect;

    Coroutine _avatarCoroutine;

    ProfileMenuAvatar _currentAvatar;

    void Awake()
    {
        _profileMenuSocial = GameObject.Find("ProfileMenuSocial(Clone)").GetComponent<ProfileMenuSocial>();
        _scrollRect = GetComponent<ScrollRectEx>();

        CreateAllAvatars();
        
        SocialManager.OnAvatarLoaded += OnFBAvatarLoaded;
        GameEvents.OnItemAdded += OnItemAdded;
    }

    void Start()
    {
        // Waits until the end of the frame so layout has placed the tiles before their positions
        // are read.
        StartCoroutine(PositionUserAvatarDelayed());
    }

    void OnEnable()
    {
        OnPlayerSelectAvatar += OnAvatarSelected;
        OnForceSelectAvatar += SetAvatar;

        StartCoroutine(PositionUserAvatarDelayed());

        Transform lastSelectedAvatar = LastSelectedAvatar();

        if (lastSelectedAvatar != null)
        {
            _currentAvatar = lastSelectedAvatar.GetComponent<ProfileMenuAvatar>();
        }
    }

    void OnDisable()
    {
        // Commits whatever tile is centered before the delegates are unhooked.
        SetAvatar();
        OnForceSelectAvatar -= SetAvatar;
        OnPlayerSelectAvatar -= OnAvatarSelected;
    }

    void OnDestroy()
    {
        SocialManager.OnAvatarLoaded -= OnFBAvatarLoaded;
        GameEvents.OnItemAdded -= OnItemAdded;
    }

    void LateUpdate()
    {
        SelectorBehaviour();
    }

    void CreateAvatarGameObject(PlayerInfo playerInfo, float screenCenterPosX)
    {
        GameObject avatarGO = Instantiate(avatarPrefab, avatarContainer);
        avatarGO.GetComponent<ProfileMenuAvatar>().Init(playerInfo, screenCenterPosX);
    }

    void CreateAvatarGameObject(Sprite avatarSprite, string avatarName, float screenCenterPosX)
    {
        GameObject avatarGO = Instantiate(avatarPrefab, avatarContainer);
        avatarGO.GetComponent<ProfileMenuAvatar>().Init(avatarSprite, avatarName, screenCenterPosX);
    }

    void CreateAllAvatars()
    {

        // Destroy is deferred to the end of the frame, so DetachChildren is what empties
        // childCount and Find straight away for the rebuild below.
        if (avatarContainer.childCount > 0)
        {
            for (int i = 0; i < avatarContainer.childCount; i++)
                Destroy(avatarContainer.GetChild(i).gameObject);

            avatarContainer.DetachChildren();


            // The last build left the prefab inactive, so it is re-activated before new instances
            // are spawned from it.
            avatarPrefab.SetActive(true);
        }

        List<PlayerInfo> playerInfoList = PlayerManager.Instance.PlayerInfoList;

        Camera uiCam = GameObject.FindGameObjectWithTag("UICam").GetComponent<Camera>();
        _screenCenterPosX = uiCam.ViewportToWorldPoint(new Vector3(.5f, .5f, 0)).x;

        if (PlayerManager.Instance.FacebookAvatar != null)
        {
            CreateAvatarGameObject(PlayerManager.Instance.FacebookAvatar, PlayerManager.FACEBOOK_AVATAR_NAME, _screenCenterPosX);
        }

        foreach (PlayerInfo info in playerInfoList)
        {
            // A non-selectable avatar is still listed when it is the user's current one, so it can
            // be found and centered.
            if (info.selectable || PlayerManager.Instance.UserAvatar.name == info.avatar.name)
            {
                CreateAvatarGameObject(info, _screenCenterPosX);
            }
        }

        var items = Singleton<Inventory>.Instance.GetAllItemsOfCategory(Category.AVATARS);

        foreach (InventoryItem item in items)
        {
            // Each tile is named with its item id, and LastSelectedAvatar matches tile names
            // against the current sprite's name.
            CreateAvatarGameObject(item.Icon, item.id, _screenCenterPosX);
        }

        avatarPrefab.SetActive(false);
    }

    private void OnItemAdded(InventoryItem obj)
    {
        CreateAllAvatars();

        // After a rebuild, the current avatar becomes the target and the flags are cleared, so the
        // next LateUpdate recenters it.
        _selectedAvatar = LastSelectedAvatar();
        OnEndDrag();
    }

    void OnFBAvatarLoaded()
    {
        CreateAllAvatars();

        _selectedAvatar = LastSelectedAvatar();
        OnEndDrag();
    }

    IEnumerator PositionUserAvatarDelayed()
    {
        yield return new WaitForEndOfFrame();
        PositionUserAvatar();
    }

    void PositionUserAvatar()
    {
        // Shifts the container by the gap between center and the current tile; for example, center
        // 0 and tile at 2.5 moves the container by -2.5.
        avatarContainer.position += new Vector3(_screenCenterPosX - LastSelectedAvatar().position.x, 0, 0);
    }

    /// <summary>
    /// Cancels any pending delayed commit, activates the centered tile, closes the selector panel
    /// and refreshes the profile image.
    /// </summary>
    public void SetAvatar()
    {
        if (_avatarCoroutine != null)
            StopCoroutine(_avatarCoroutine);

        if (_closestAvatar != null)
        {
            _closestAvatar.GetComponent<ProfileMenuAvatar>().ActivateAvatar();
            _currentAvatar = _closestAvatar.GetComponent<ProfileMenuAvatar>();
        }

        _profileMenuSocial.SetAvatarSelectorState(false);
        _profileMenuSocial.SetAvatar();
    }

    /// <summary>
    /// Gives endless scrolling by moving a tile from one end to the other and offsetting the
    /// container by one 189-unit slot, so the visible tiles stay put. For example, x 350 puts the
    /// last child first and shifts x to 161. The loop repeats until x is within ±300.
    /// </summary>
    void SwapElements()
    {
        bool repeat = true;
        while (repeat)
        {
            if (avatarContainer.anchoredPosition.x > 300f)
            {
                avatarContainer.GetChild(avatarContainer.childCount - 1).GetComponent<RectTransform>().SetAsFirstSibling();
                avatarContainer.anchoredPosition += new Vector2(-189f, 0);
            }
            else if (avatarContainer.anchoredPosition.x < -300f)
            {
                avatarContainer.GetChild(0).GetComponent<RectTransform>().SetAsLastSibling();
                avatarContainer.anchoredPosition += new Vector2(189f, 0);
            }
            else
            {
                repeat = false;
            }
        }
    }

    IEnumerator SetAvatarWithDelay(float time)
    {
        yield return new WaitForSeconds(time);

        SetAvatar();
    }

    /// <summary>
    /// Finds only direct children whose name equals the current avatar sprite's name.
    /// </summary>
    Transform LastSelectedAvatar()
    {
        string avatarName = PlayerManager.Instance.UserAvatar.name;
        return avatarContainer.Find(avatarName);
    }

    void SelectorBehaviour()
    {
        // Movement counts as scrolling only when no lerp is running.
        if (!_lerping && Mathf.Abs(_lastContainerPosX - avatarContainer.position.x) > 0.1f)
        {
            _scrolling = true;
            _selectedAvatar = null;

            // Wrapping happens only during free inertia scrolling, not while dragging, centering
            // or after a snap.
            if (_dragging || _lerping || _avatarUpdated)
                return;

            SwapElements();
        }
        else
        {
            _scrolling = false;
            // Kills any leftover inertia once the container moves less than 0.1 per frame.
            _scrollRect.StopMovement();

            if (!_avatarUpdated && !_dragging)
            {
                if (_selectedAvatar == null)
                {
                    float lowestDistance = int.MaxValue;
                    _closestAvatar = null;

                    foreach (Transform child in avatarContainer)
                    {
                        float absoluteDistance = Mathf.Abs(child.position.x - _screenCenterPosX);

                        if (absoluteDistance < lowestDistance)
                        {
                            lowestDistance = absoluteDistance;
                            _closestAvatar = child;
                        }
                    }
                }
                else
                {
                    // A clicked or restored tile overrides the nearest-tile search.
                    _closestAvatar = _selectedAvatar;
                }

                // The offset to center is measured before the wrap below may reorder children.
                float deltaX = _screenCenterPosX - _closestAvatar.position.x;

                SwapElements();

                Vector3 nextPos = new Vector3(avatarContainer.position.x + deltaX, avatarContainer.position.y, avatarContainer.position.z);
                // Example: deltaX 1.0 at speed 0.25 moves the container 0.25 this frame and leaves
                // 0.75; the container snaps once less than 0.03 remains.
                Vector3 currentPos = Vector3.Lerp(avatarContainer.position, nextPos, _lerpSpeed);

                if (Mathf.Abs(nextPos.x - currentPos.x) < 0.03f)
                {
                    _avatarUpdated = true;
                    avatarContainer.position = nextPos;

                    if (!_scrolling)
                    {
                        if (_avatarCoroutine != null)
                            StopCoroutine(_avatarCoroutine);

                        // The two-second delay lets the user keep browsing; centering the avatar
                        // already in use starts no commit.
                        if (_closestAvatar.GetComponent<ProfileMenuAvatar>() != _currentAvatar)
                        {
                            _avatarCoroutine = StartCoroutine(SetAvatarWithDelay(2f));
                        }
                    }
                }
                else
                {
                    avatarContainer.position = currentPos;
                }

                // From here on, the movement check above is bypassed until OnEndDrag or
                // OnBeginDrag clears the flag.
                _lerping = true;
            }
        }

        _lastContainerPosX = avatarContainer.position.x;
    }

    /// <summary>
    /// The default null argument lets code call this to restart centering without a pointer event.
    /// </summary>
    public void OnEndDrag(PointerEventData eventData = null)
    {
        _dragging = false;
        _avatarUpdated = false;
        _lerping = false;
    }

    /// <summary>
    /// Stops any pending commit so a drag never commits the avatar it leaves.
    /// </summary>
    public void OnBeginDrag(PointerEventData eventData = null)
    {
        if (_avatarCoroutine != null)
            StopCoroutine(_avatarCoroutine);

        _dragging = true;
        _lerping = false;
        _avatarUpdated = false;
    }

    /// <summary>
    /// Makes the clicked tile the centering target and restarts the centering pass.
    /// </summary>
    void OnAvatarSelected(ProfileMenuAvatar selectedAvatar)
    {
        if (_avatarCoroutine != null)
            StopCoroutine(_avatarCoroutine);

        _selectedAvatar = selectedAvatar.transform;
        OnEndDrag();
    }
}
