using DG.Tweening;
using GameSparks.Api.Messages;
using UnityEngine;
using UnityEngine.SceneManagement;

public class HamburgerMenu : MonoBehaviour
{
    [SerializeField] private RectTransform _hamburgerMenu;
    [SerializeField] private GameObject _hamburgerBgClick;
    [SerializeField] private GameObject _leaveTableButton;
    [SerializeField] private GameObject _profileButton;
    [SerializeField] private GameObject _quitButton;
    [SerializeField] private GameObject _redeemButton;
    private bool _hamburgerActive;

    [Header("> GPGS")] [SerializeField] private GameObject _GPGSSignIn;
    [SerializeField] private GameObject _GPGSAchievements;
    [SerializeField] private GameObject _GPGSLeaderboards;

    [Header("> iOS")] [SerializeField] private GameObject _gameCenter;

    [Header("> Steam")] [SerializeField] private GameObject _steamAchievements;
    [SerializeField] private GameObject _steamLeaderboards;

    public bool HamburgerActive => _hamburgerActive;

    void Start()
    {
        _hamburgerBgClick.SetActive(false);

#if STEAMWORKS
            _steamAchievements.SetActive(SteamWorksManager.initialized);
            _steamLeaderboards.SetActive(SteamWorksManager.initialized);
            _GPGSSignIn.SetActive(false);
            _GPGSAchievements.SetActive(false);
            _GPGSLeaderboards.SetActive(false);
            _gameCenter.SetActive(false);
#else
        _steamAchievements.SetActive(false);
        _steamLeaderboards.SetActive(false);
        _GPGSSignIn.SetActive(true);
        _GPGSAchievements.SetActive(true);
        _GPGSLeaderboards.SetActive(true);
        _gameCenter.SetActive(false);
#endif

#if PPLATEST
        _quitButton.SetActive(false);
        _redeemButton.SetActive(false);
#else
        _quitButton.SetActive(true);
        _redeemButton.SetActive(true);
#endif


        if (SceneManager.GetActiveScene().name == "WorldSceneNewV3")
        {
            _profileButton.SetActive(true);
            _leaveTableButton.SetActive(false);
        }
        else
        {
            _profileButton.SetActive(false);
            _leaveTableButton.SetActive(true);
        }

        SceneManager.sceneLoaded += OnSceneLoaded;
    }

    private void OnDisable()
    {
        SceneManager.sceneLoaded -= OnSceneLoaded;
    }

    private void OnSceneLoaded(Scene arg0, LoadSceneMode arg1)
    {
        if (arg0.name == "WorldSceneNewV3")
        {
            _profileButton.SetActive(true);
            _leaveTableButton.SetActive(false);
        }
        else
        {
            _profileButton.SetActive(false);
            _leaveTableButton.SetActive(true);
        }
    }

    public void ShowHamburgerMenu()
    {
        if (_hamburgerActive) return;
        _hamburgerActive = true;

        DOTween.Kill("MoveHamburgerOut");

        var hamburgerOffset = SafeAreaManager.Instance.SafeArea.x / 2f;
        _hamburgerMenu.DOAnchorPosX(0f - hamburgerOffset, .3f).SetId("MoveHamburgerIn");

        SoundManager.Instance.PlaySound("ButtonClick");

        _hamburgerBgClick.SetActive(true);

        GameEvents.HamburgerMenuActiveStateChanged(true);
    }

    public void HideHamburgerMenu()
    {
        if (!_hamburgerActive) return;
        _hamburgerActive = false;

        DOTween.Kill("MoveHamburgerIn");
        SoundManager.Instance.PlaySound("OpenMenu");
        _hamburgerMenu.DOAnchorPosX(500, .3f).SetId("MoveHamburgerOut");

        _hamburgerBgClick.SetActive(false);
        GameEvents.HamburgerMenuActiveStateChanged(false);
    }
}
