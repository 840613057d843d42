/*
 * Drives a collapsible mini menu. A toggle button slides a side panel and a column of sub-buttons
 * in or out with DOTween, swaps the button's sprite and rotation, and shows an alert badge.
 * OnClick is the single toggle: the sub-button click, Escape and hamburger-menu handlers call it
 * only while the menu is open, so they can only close it. Sub-buttons report their state through
 * static events, and the badge follows the latest report. m_MiniMenuOpen is flipped at the end of
 * OnClick, so the steps before it still see the old state.
 */
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class MiniMenuButton : MonoBehaviour
{
    [SerializeField]
    private RectTransform m_SideImage;

    [SerializeField]
    private List<MiniMenuSubButtonBase> m_MiniMenuSubButtonBases = new List<MiniMenuSubButtonBase>();

    [SerializeField]
    private Image m_DefaultButtonImage;

    [SerializeField]
    private Sprite m_MenuOpenSprite;

    [SerializeField]
    private Sprite m_MenuClosedSprite;

    [SerializeField]
    private Image m_AlertImage;

    /// <summary>
    /// True while the menu is open or opening. OnClick flips it after starting the animations.
    /// </summary>
    private bool m_MiniMenuOpen;
    /// <summary>
    /// The handlers subscribe to static events, so they outlive this component unless removed.
    /// OnDestroy removes the same four.
    /// </summary>
    private void Awake()
    {
        MiniMenuSubButtonBase.OnMiniMenuSubButtonStateChanged += OnMiniMenuSubButtonStateChanged;
        MiniMenuSubButtonBase.OnMiniMenuSubButtonClicked += OnMiniMenuSubButtonClicked;
        GameEvents.OnEscapeClicked += OnEscapeClicked;
        GameEvents.OnHamburgerMenuActiveStateChanged += OnHamburgerMenuActiveStateChanged;
    }
    private void OnDestroy()
    {
        MiniMenuSubButtonBase.OnMiniMenuSubButtonStateChanged -= OnMiniMenuSubButtonStateChanged;
        MiniMenuSubButtonBase.OnMiniMenuSubButtonClicked -= OnMiniMenuSubButtonClicked;
        GameEvents.OnEscapeClicked -= OnEscapeClicked;
        GameEvents.OnHamburgerMenuActiveStateChanged -= OnHamburgerMenuActiveStateChanged;
    }

    /// <summary>
    /// The badge follows whichever sub-button reported last. A non-ALERT report hides it even if
    /// another sub-button is still in ALERT.
    /// </summary>
    private void OnMiniMenuSubButtonStateChanged(MiniMenuSubButtonState subButtonState)
    {
        if (subButtonState == MiniMenuSubButtonState.ALERT)
        {
            m_AlertImage.gameObject.SetActive(true);
        }
        else
        {
            m_AlertImage.gameObject.SetActive(false);
        }
    }
    /// <summary>
    /// Calling OnClick only while open makes each of these handlers close-only. Calling it when
    /// closed would open the menu instead.
    /// </summary>
    private void OnMiniMenuSubButtonClicked()
    {
        if (m_MiniMenuOpen)
        {
            OnClick();
        }
    }
    private void OnEscapeClicked()
    {
        if (m_MiniMenuOpen)
        {
            OnClick();
        }
    }
    private void OnHamburgerMenuActiveStateChanged(bool active)
    {
        if (active && m_MiniMenuOpen)
        {
            OnClick();
        }
    }
    /// <summary>
    /// The branch is chosen before m_MiniMenuOpen is flipped. CheckForAlerts, called inside,
    /// therefore sees the state being left, not the one being entered.
    /// </summary>
    public void OnClick()
    {
        if (!m_MiniMenuOpen)
        {
            _ = SafeAreaManager.Instance.SafeArea.x / 2f;
            AdjustSprite(m_MenuOpenSprite, 90);
            // The menu is still marked closed here, so CheckForAlerts hides the badge while the
            // menu opens.
            CheckForAlerts();
            KillTweens();
            SoundManager.Instance.PlaySound("ButtonClick");
            AnimateOpeningMenu();
            m_MiniMenuOpen = true;
        }
        else
        {
            AdjustSprite(m_MenuClosedSprite, 0);
            // The menu is still marked open here, so the badge comes back if any sub-button is in
            // ALERT.
            CheckForAlerts();
            // Stops any half-finished animation first, so the new tweens don't fight old ones over
            // the same position or alpha.
            KillTweens();
            SoundManager.Instance.PlaySound("OpenMenu");
            AnimateClosingMenu();
            m_MiniMenuOpen = false;
        }
    }

    private void AdjustSprite(Sprite sprite, int zRotation)
    {
        m_DefaultButtonImage.sprite = sprite;
        m_DefaultButtonImage.transform.localRotation = Quaternion.Euler(0f, 0f, zRotation);
    }
    /// <summary>
    /// When closing, it scans the sub-buttons and shows the badge at the first one in ALERT. If
    /// none is, the badge keeps whatever state it already had.
    /// </summary>
    private void CheckForAlerts()
    {
        if (m_MiniMenuOpen)
        {
            for (int i = 0; i < m_MiniMenuSubButtonBases.Count; i++)
            {
                if (m_MiniMenuSubButtonBases[i].MiniMenuSubButtonState == MiniMenuSubButtonState.ALERT)
                {
                    m_AlertImage.gameObject.SetActive(true);
                    return;
                }
            }
        }
        else
        {
            m_AlertImage.gameObject.SetActive(false);
        }
    }
    private void KillTweens()
    {
        for (int i = 0; i < m_MiniMenuSubButtonBases.Count; i++)
        {
            m_MiniMenuSubButtonBases[i].GetComponent<RectTransform>().DOKill();
            m_MiniMenuSubButtonBases[i].GetComponent<CanvasGroup>().DOKill();
        }
        m_SideImage.DOKill();
    }
    private void AnimateOpeningMenu()
    {
        for (int i = 0; i < m_MiniMenuSubButtonBases.Count; i++)
        {
            m_MiniMenuSubButtonBases[i].gameObject.SetActive(false);
            // Each sub-button starts one 149-unit slot below its final place, transparent. For
            // example, button 0 starts at y -67 and ends at y 82.
            m_MiniMenuSubButtonBases[i].GetComponent<RectTransform>().anchoredPosition = new Vector2(67f, -67 + i * 149);
            m_MiniMenuSubButtonBases[i].GetComponent<CanvasGroup>().alpha = 0f;
        }
        m_SideImage.gameObject.SetActive(false);
        m_SideImage.anchoredPosition = new Vector2(272f, 462.5f);
        m_SideImage.gameObject.SetActive(true);
        // The side panel slides in from x 272 to x 22 over 0.33 s.
        m_SideImage.DOAnchorPos(new Vector2(22f, 462.5f), 0.33f).SetEase(Ease.OutExpo);
        for (int j = 0; j < m_MiniMenuSubButtonBases.Count; j++)
        {
            m_MiniMenuSubButtonBases[j].gameObject.SetActive(true);
            // The rise is staggered 0.1 s per index. Each fade-in starts 0.05 s after that
            // button's movement.
            m_MiniMenuSubButtonBases[j].GetComponent<RectTransform>().DOAnchorPos(new Vector2(67f, -67 + (1 + j) * 149), 0.33f).SetEase(Ease.OutBack).SetDelay(j * 0.1f);
            m_MiniMenuSubButtonBases[j].GetComponent<CanvasGroup>().DOFade(1f, 0.2f).SetDelay(0.05f + (j * 0.1f));
        }
    }
    private void AnimateClosingMenu()
    {
        for (int i = m_MiniMenuSubButtonBases.Count - 1; i >= 0; i--)
        {
            GameObject go = m_MiniMenuSubButtonBases[i].gameObject;
            // Each sub-button drops back one slot and is deactivated when the move ends, at 0.33 +
            // i*0.1 s. Its fade runs from 0.3 + i*0.1 to 0.4 + i*0.1 s, so it is switched off
            // before the fade completes.
            m_MiniMenuSubButtonBases[i].GetComponent<RectTransform>().DOAnchorPos(new Vector2(67f, -67 + i * 149), 0.33f).SetEase(Ease.InBack).SetDelay(i * 0.1f).OnComplete(delegate
            {
                go.SetActive(value: false);
            });
            m_MiniMenuSubButtonBases[i].GetComponent<CanvasGroup>().DOFade(0f, 0.1f).SetDelay(0.3f + (i * 0.1f));
        }
        // The panel's delay grows with the button count. With four sub-buttons it waits 0.4 s, and
        // it is hidden once it has slid back out.
        m_SideImage.DOAnchorPos(new Vector2(272f, 462.5f), 0.33f).SetEase(Ease.InExpo).SetDelay(0.2f + ((m_MiniMenuSubButtonBases.Count - 2) * 0.1f))
            .OnComplete(delegate
                {
                    m_SideImage.gameObject.SetActive(false);
                }
            );
    }
}
