/*
 * Instantiates every bottom and top menu prefab once under two parent transforms, then opens,
 * closes and queries them by instance name or component type. Bottom menus act as one exclusive
 * slot, so showing one by type hides the rest and a scene load clears them, while top menus stack.
 * The escape key either opens the quit dialog or closes open menus, and the quitGamePanelOpened
 * flag keeps that dialog from opening twice. The single instance survives scene loads and drops
 * duplicates.
 */
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class MenuManager : MonoBehaviour
{
    /// <summary>
    /// Raised by Hide with the requested name before any menu is looked up, even when no menu has
    /// that name.
    /// </summary>
    public delegate void HideMenuDelegate(string menuName);

    public static HideMenuDelegate OnMenuHide;

    public static MenuActiveStateChanged OnMenuActiveStateChanged;

    /// <summary>
    /// Each prefab needs a BaseMenu component, or LoadAllMenus throws when it sets MenuType.
    /// </summary>
    [SerializeField] public List<GameObject> _bottomMenuOrderList;
    [SerializeField] public List<GameObject> _topMenuOrderList;

    public delegate void MenuActiveStateChanged(BaseMenu menu, bool active);

    public Transform bottomMenus;
    public Transform topMenus;

    [Header("Particles")]
    public ParticleSystem chipParticles;
    public ParticleSystem ticketParticles;

    /// <summary>
    /// True while the quit dialog is open or has been requested. OnQuitGameClicked and
    /// HideAllMenusByQuit check it so escape presses don't reopen or bypass the dialog.
    /// </summary>
    bool quitGamePanelOpened = false;

    [SerializeField]
    private HamburgerMenu m_HamburgerMenu;

    public HamburgerMenu HamburgerMenu
    {
        get { return m_HamburgerMenu; }
    }

    //*** Singleton Created
    public static MenuManager Instance { get; private set; }


    private void Awake()
    {
        CreateInstance();
    }

    /// <summary>
    /// The first instance keeps itself and initializes. Later copies destroy themselves, and their
    /// OnDestroy unsubscribes handlers they never added, which C# treats as a no-op.
    /// </summary>
    private void CreateInstance()
    {
        if (Instance == null)
        {
            Instance = this;
            Init();
            DontDestroyOnLoad(gameObject);
        }
        else
        {
            Destroy(gameObject);
        }
    }

    private void OnDestroy()
    {
        HandleListeners(false);
    }

    private void Init()
    {
        LoadAllMenus();
        HandleListeners(true);

        // We dont have our menu structure yet defined so we do it later
        gameObject.SetActive(false);
    }

    /// <summary>
    /// Renaming each instance to its prefab name drops Unity's "(Clone)" suffix, so name lookups in
    /// Hide, Show(string) and MenuOpen match the prefab names.
    /// </summary>
    private void LoadAllMenus()
    {
        bottomMenus.gameObject.SetActive(false);

        for (int i = 0; i < _bottomMenuOrderList.Count; i++)
        {
            GameObject instance = (GameObject) Instantiate(_bottomMenuOrderList[i]);

            instance.transform.SetParent(bottomMenus, false);

            instance.name = _bottomMenuOrderList[i].name;

            instance.SetActive(false);

            instance.GetComponent<BaseMenu>().MenuType = MenuType.BOTTOM;
        }

        bottomMenus.gameObject.SetActive(true);

        for (int i = 0; i < _topMenuOrderList.Count; i++)
        {
            GameObject instance = (GameObject)Instantiate(_topMenuOrderList[i]);

            instance.transform.SetParent(topMenus, false);

            instance.name = _topMenuOrderList[i].name;

            instance.SetActive(false);

            instance.GetComponent<BaseMenu>().MenuType = MenuType.TOP;
        }
    }

    /// <summary>
    /// Subscribing and unsubscribing go in matching pairs, so the singleton's OnDestroy leaves no
    /// handlers on the static events.
    /// </summary>
    void HandleListeners(bool add)
    {
        if (add)
        {
            SceneManager.sceneLoaded += OnSceneLoaded;
            SceneManager.sceneLoaded += UpdateCurrentScene;
            GameEvents.OnEscapeClicked += OnQuitGameClicked;
            QuitGameMenu.OnQuitGameMenuNoClicked += SetStateOfMenu;
        }
        else
        {
            SceneManager.sceneLoaded -= OnSceneLoaded;
            SceneManager.sceneLoaded -= UpdateCurrentScene;
            GameEvents.OnEscapeClicked -= OnQuitGameClicked;
            QuitGameMenu.OnQuitGameMenuNoClicked -= SetStateOfMenu;
        }
    }

    /// <summary>
    /// Uses activeSelf, so a menu counts as open by its own flag even if its parent is inactive.
    /// </summary>
    public bool IsMenuOpen
    {
        get
        {
            for (int i = 0; i < bottomMenus.childCount; i++)
            {
                if (bottomMenus.GetChild(i).gameObject.activeSelf)
                {
                    return true;
                }
            }

            for (int i = 0; i < topMenus.childCount; i++)
            {
                if (topMenus.GetChild(i).gameObject.activeSelf)
                {
                    return true;
                }
            }

            return false;
        }
    }

    /// <summary>
    /// Any type other than TOP falls back to checking the bottom menus.
    /// </summary>
    public bool IsMenuOpenByType(MenuType type)
    {
        Transform menu;
        switch (type)
        {
            case MenuType.BOTTOM:
                menu = bottomMenus;
                break;

            case MenuType.TOP:
                menu = topMenus;
                break;

            default:
                menu = bottomMenus;
                break;
        }

        for (int i = 0; i < menu.childCount; i++)
        {
            if (menu.GetChild(i).gameObject.activeSelf)
            {
                return true;
            }
        }

        return false;
    }

    public bool MenuOpen(string menuName)
    {
        for (int i = 0; i < bottomMenus.childCount; i++)
        {
            if (bottomMenus.GetChild(i).gameObject.activeSelf && bottomMenus.GetChild(i).name == menuName)
            {
                return true;
            }
        }

        for (int i = 0; i < topMenus.childCount; i++)
        {
            if (topMenus.GetChild(i).gameObject.activeSelf && topMenus.GetChild(i).name == menuName)
            {
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// A new scene closes the quit dialog and clears the flag, so the next escape press starts
    /// fresh.
    /// </summary>
    void UpdateCurrentScene(Scene scene, LoadSceneMode mode)
    {
        CloseQuitDecisionMenu();
    }

    /// <summary>
    /// Outcomes: with no menus open and no dialog, escape opens the dialog; with menus open and no
    /// dialog, it closes menus; while the dialog is open, escape does nothing.
    /// </summary>
    private void OnQuitGameClicked()
    {
        if (!IsMenuOpen && !quitGamePanelOpened)
        {
            OpenQuitDecisionMenu();
        }
        else
        {
            if (!quitGamePanelOpened)
            {
                HideAllMenusByQuit();
            }
        }
    }

    /// <summary>
    /// The flag is set before Show so that a second protected menu in HideAllMenusByQuit cannot
    /// trigger the dialog again.
    /// </summary>
    void OpenQuitDecisionMenu()
    {
        quitGamePanelOpened = true;
        if (HamburgerMenu.HamburgerActive)
        {
            HamburgerMenu.HideHamburgerMenu();
        }
        Show(nameof(QuitGameMenu));
    }

    void CloseQuitDecisionMenu()
    {
        Hide(nameof(QuitGameMenu));
        quitGamePanelOpened = false;
    }

    /// <summary>
    /// Runs when the quit dialog's "No" is pressed, so the next escape press is handled again.
    /// </summary>
    void SetStateOfMenu()
    {
        quitGamePanelOpened = false;
    }

    /// <summary>
    /// Only bottom menus are cleared on scene load; top menus keep their state.
    /// </summary>
    void OnSceneLoaded(Scene arg0, LoadSceneMode arg1)
    {
        HideAllBottomMenus();
    }

    public void HideAllBottomMenus()
    {
        for (int i = 0; i < bottomMenus.childCount; i++)
        {
            Transform t = bottomMenus.GetChild(i);
            if (t.gameObject.activeSelf)
            {
                t.gameObject.SetActive(false);
            }
        }
    }

    /// <summary>
    /// Active menus without dontHideOnQuit are hidden. An active protected menu opens the quit
    /// dialog instead, at most once per sweep because the flag is checked. A child without BaseMenu
    /// ends the whole sweep, including the top-menu pass.
    /// </summary>
    private void HideAllMenusByQuit()
    {
        for (int i = 0; i < bottomMenus.childCount; i++)
        {
            BaseMenu t = bottomMenus.GetChild(i).GetComponent<BaseMenu>();
            if (t == null)
                return;

            if (t.gameObject.activeSelf)
            {
                if (!t.dontHideOnQuit)
                {
                    t.Hide();
                }
                else
                {
                    if (!quitGamePanelOpened)
                    {
                        OpenQuitDecisionMenu();
                    }
                }
            }
        }

        for (int i = 0; i < topMenus.childCount; i++)
        {
            BaseMenu t = topMenus.GetChild(i).GetComponent<BaseMenu>();
            if (t == null)
                return;

            if (t.gameObject.activeSelf)
            {
                if (!t.dontHideOnQuit)
                {
                    t.Hide();
                }
                else
                {
                    if (!quitGamePanelOpened)
                    {
                        OpenQuitDecisionMenu();
                    }
                }
            }
        }
    }

    /// <summary>
    /// Bottom menus are searched first, and the first name match is hidden; a name found in both
    /// lists only affects the bottom one.
    /// </summary>
    public void Hide(string menuName)
    {
        if (OnMenuHide != null)
        {
            OnMenuHide(menuName);
        }

        for (int i = 0; i < bottomMenus.childCount; i++)
        {
            Transform t = bottomMenus.GetChild(i);
            if (t.name == menuName)
            {
                t.GetComponent<BaseMenu>().Hide();
                return;
            }
        }

        for (int i = 0; i < topMenus.childCount; i++)
        {
            Transform t = topMenus.GetChild(i);
            if (t.name == menuName)
            {
                t.GetComponent<BaseMenu>().Hide();
                return;
            }
        }
    }

    /// <summary>
    /// Only the first child with component T is used. A bottom menu that is already active returns
    /// without re-showing, except the ones named "ShopMenu" or "SocialMenu". Otherwise every bottom
    /// menu is hidden first, so only one stays visible. A top menu is shown without touching the
    /// others.
    /// </summary>
    public void Show<T>(params object[] args) where T : BaseMenu
    {
        for (int i = 0; i < bottomMenus.childCount; i++)
        {
            T t = bottomMenus.GetChild(i).GetComponent<T>();

            if (t != null)
            {
                if (t.name != "ShopMenu" && t.name != "SocialMenu")
                {
                    if (t.gameObject.activeSelf)
                    {
                        return;
                    }
                }
                HideAllBottomMenus();
                t.Show(args);

                GameEvents.ShownMenu(t.name);
                return;
            }
        }

        for (int i = 0; i < topMenus.childCount; i++)
        {
            T t = topMenus.GetChild(i).GetComponent<T>();

            if (t != null)
            {
                t.Show(args);

                GameEvents.ShownMenu(t.name);

                return;
            }
        }
    }

    /// <summary>
    /// Shows bottom menu T by fading it in over current, then deactivates current when the 0.5 s
    /// fade ends. Unlike Show&lt;T&gt;, other bottom menus are not hidden.
    /// </summary>
    public void ShowWithTransition<T>(BaseMenu current, params object[] args) where T : BaseMenu
    {
        for (int i = 0; i < bottomMenus.childCount; i++)
        {
            T menu = bottomMenus.GetChild(i).GetComponent<T>();

            if (menu != null)
            {
                var newMenuIndex = GetBottomMenuChildIndex(menu);
                var curMenuIndex = GetBottomMenuChildIndex(current);

                // Later siblings draw on top. If T sits earlier, it is moved to current's index.
                // Example: new at 1, current at 3; after the move, current shifts to 2 and new is
                // at 3, above it.
                if (newMenuIndex < curMenuIndex)
                {
                    SetBottomMenuChildIndex<T>(curMenuIndex);
                }

                // Dont Animate from script. We animate here
                menu.animateMenu = false;
                // Starting at alpha 0 lets DOFade run the fade-in. TouchAlpha is restored only in
                // OnComplete, after current has been turned off.
                menu.menuCanvas.alpha = 0;
                menu.TouchAlpha = false;
                menu.Show(args);
                menu.menuCanvas.DOFade(1, 0.5f).OnComplete(() =>
                {
                    current.gameObject.SetActive(false);
                    menu.TouchAlpha = true;
                });

                GameEvents.ShownMenu(menu.name);

                return;
            }
        }
    }


    /// <summary>
    /// Both lists are searched, so a name present in each shows both. ShownMenu is raised even when
    /// no child matches the name.
    /// </summary>
    public void Show(string menuName, params object[] args)
    {
        for (int i = 0; i < bottomMenus.childCount; i++)
        {
            Transform t = bottomMenus.GetChild(i);
            if (t.name == menuName)
            {
                t.GetComponent<BaseMenu>().Show(args);
                break;
            }
        }

        for (int i = 0; i < topMenus.childCount; i++)
        {
            Transform t = topMenus.GetChild(i);
            if (t.name == menuName)
            {
                t.GetComponent<BaseMenu>().Show(args);
                break;
            }
        }

        GameEvents.ShownMenu(menuName);
    }

    /// <summary>
    /// Returns 0 when the menu is not found, which ShowWithTransition treats as the first slot.
    /// </summary>
    private int GetBottomMenuChildIndex(BaseMenu menu)
    {
        for (int i = 0; i < bottomMenus.childCount; i++)
        {
            if (bottomMenus.GetChild(i).GetComponent<BaseMenu>() == menu)
            {
                return i;
            }
        }

        return 0;
    }

    /// <summary>
    /// Moves every bottom child carrying T to index, not just the first.
    /// </summary>
    private void SetBottomMenuChildIndex<T>(int index) where T : BaseMenu
    {
        for (int i = 0; i < bottomMenus.childCount; i++)
        {
            T menu = bottomMenus.GetChild(i).GetComponent<T>();

            if (menu != null)
            {
                menu.transform.SetSiblingIndex(index);
            }
        }
    }

    /// <summary>
    /// Searches bottom menus only; a top menu of type T is never returned.
    /// </summary>
    public BaseMenu GetBottomMenu<T>() where T : BaseMenu
    {
        for (int i = 0; i < bottomMenus.childCount; i++)
        {
            T t = bottomMenus.GetChild(i).GetComponent<T>();

            if (t != null)
            {
                return t;
            }
        }

        Debug.LogError("Could not find the menu");

        return null;
    }
}
