using System;
using System.Collections.Generic;
using DG.Tweening;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Defines the look, behavior and contents of a menu panel
/// </summary>
public class BaseMenu : MonoBehaviour
{
    #region Fields

    //Menu canvas
    [Header("[BaseMenu] Settings")]
    public CanvasGroup menuCanvas;

    /// <summary>
    /// Scaled in by AnimateInFromCenter.
    /// </summary>
    public RectTransform menuPanel;
    public bool hideCloseButton = false;

    public bool dontHideOnQuit = false;

    public bool showReputationProgress = false;

    public bool animateMenu = true;

    [Space(20)]
    [Header("[HUD] Chips Button")]

    //Show chips button
    public bool showChipsButton = true;
    [Space(5)]

    //Chips button interactable
    public bool chipsButtonInteractable = true;

    //Show chips label
    public bool showChipsLabel = true;

    [Space]
    [Header("[HUD] Tickets Button")]

    //Show tickets button
    public bool showTicketsButton = true;
    [Space(5)]

    //Tickets button interactable
    public bool ticketsButtonInteractable = true;

    //Show tickets label
    public bool showTicketsLabel = true;

    [Header("[HUD] Profile Button")]
    [Space]
    //Show Profile Button
    public bool showProfileButton = true;
    [Space(5)]

    //Profile button interactable
    public bool profileButtonInteractable = true;

    //Touch raycast target?
    private bool touchAlpha = true;
    public bool TouchAlpha
    {
        get { return touchAlpha; }
        set { touchAlpha = value; }
    }

    //this is a list of menu's that should close the world top menu when the menu is opened
    private readonly List<string> m_HideWorldTopMenuNames = new List<string>()
        {
            "CalendarMenu",
        };

    //Delegates
    public static Action<string> OnMenuClosed;
    public static Action<string> OnMenuOpened;

    private MenuType _menuType;
    #endregion

    #region Static Methods

    public static void MenuClosed(string name)
    {
        if (OnMenuClosed != null)
            OnMenuClosed(name);

    }

    public static void MenuOpened(string name)
    {
        if (OnMenuOpened != null)
            OnMenuOpened(name);
    }

    #endregion

    #region Normal methods

    public virtual void Show(params object[] args)
    {
        this.gameObject.SetActive(true);

        if (MenuManager.OnMenuActiveStateChanged != null)
            MenuManager.OnMenuActiveStateChanged(this, true);

        MenuOpened(name);

        // These popups open without the menu sound.
        if (name != "StartPokerPopup" && name != "StartNotoriousPokerPopup" && name != "StartMainPokerPopup")
        {
            SoundManager.Instance.PlaySound("OpenMenu", 0f, -1f, 1f, false);
        }

        // Fullscreen menus hide the World layer, and Hide renders it again.
        if (MenuType == MenuType.BOTTOM)
        {
            //Hide world
            if (CameraControl.Instance != null)
                CameraControl.Instance.HideLayer("World");

            //Check if animationMenu bool is true, and if this object has a Canvas group attached
            if (animateMenu && menuCanvas != null)
            {
                // Ease in Effect:
                transform.DOScale(1.3f, 0f);
                menuCanvas.alpha = 1f;
                transform.DOScale(1f, 0.3f);
            }
            else
            {
                if (touchAlpha && menuCanvas != null)
                    menuCanvas.alpha = 1;
            }
        }

        else
        {
            for (int i = 0; i < m_HideWorldTopMenuNames.Count; i++)
            {
                // Overlay menus named in the list hide the world like fullscreen menus do; the
                // match ignores case.
                if (gameObject.name.ToUpper() == m_HideWorldTopMenuNames[i].ToUpper())
                {
                    //Hide world
                    if (CameraControl.Instance != null)
                        CameraControl.Instance.HideLayer("World");
                }
            }

            if (menuCanvas != null)
            {
                if (touchAlpha)
                    menuCanvas.alpha = 1;
            }
        }
    }

    protected void AnimateInFromCenter()
    {
        if (menuPanel != null)
        {
            menuPanel.localScale = Vector3.zero;
            menuPanel.DOScale(1, 0.5f).SetEase(Ease.OutBack);
        }
    }

    public virtual void Hide()
    {
        if (MenuType == MenuType.BOTTOM)
        {
            //Check if animationMenu bool is true, and if this object has a Canvas group attached
            if (animateMenu && menuCanvas != null)
            {
                //Ease out Effect
                menuCanvas.DOFade(0, .1f).SetEase(Ease.InSine).OnComplete(delegate ()
                {

                    // update the gameobject .. after the animation is done!

                    //This object should be disabled after tweening finished
                    this.gameObject.SetActive(false);
                });
            }
            else
            {
                this.gameObject.SetActive(false);
            }

            //render world
            if (CameraControl.Instance != null)
                CameraControl.Instance.RenderLayer("World");
        }

        else
        {
            for (int i = 0; i < m_HideWorldTopMenuNames.Count; i++)
            {
                if (gameObject.name.ToUpper() == m_HideWorldTopMenuNames[i].ToUpper())
                {
                    //Render world
                    if (CameraControl.Instance != null)
                        CameraControl.Instance.RenderLayer("World");
                }
            }

            if (menuCanvas != null)
            {
                // The object is deactivated straight after, so this fade is not seen until the
                // menu is shown again and sets the alpha to 1.
                menuCanvas.DOFade(0, .1f);
            }

            this.gameObject.SetActive(false);
        }

        MenuClosed(name);

        if (MenuManager.OnMenuActiveStateChanged != null)
            MenuManager.OnMenuActiveStateChanged(this, false);
    }

    #endregion

    public MenuType MenuType { get => _menuType; set => _menuType = value; }
}
