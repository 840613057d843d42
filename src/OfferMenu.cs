/*
 * Runs a full-screen offer popup around an OfferPanel, showing it with a flash, rotating rays and
 * a pulsing glow. On close, it either hides at once after a purchase or first flies the panel
 * toward the chips or tickets HUD button. Show must receive an OfferData as its first argument,
 * and it hands that data to the panel. Purchase and particle notices come from OfferPanel's static
 * events, which are subscribed in OnEnable and removed in OnDisable. Two flags, reset on each
 * enable, decide how Hide behaves.
 */
using System.Collections;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class OfferMenu : BaseMenu
{
    /// <summary>
    /// Raised by BuyButtonClicked when a listener is attached; being static, it is shared by every
    /// OfferMenu.
    /// </summary>
    public static System.Action BuyClickedAction;
    /// <summary>
    /// Raised from Hide only on the first close without a purchase, carrying the panel's current
    /// OfferData.
    /// </summary>
    public static System.Action<OfferData> OnOfferMenuClosed;

    /// <summary>
    /// Set by OnPurchaseCompleted; makes Hide close the menu directly, skipping the fly-out and the
    /// close event.
    /// </summary>
    bool _alreadyBought = false;
    /// <summary>
    /// Guards Hide so that repeated close presses start the fly-out and raise OnOfferMenuClosed
    /// only once.
    /// </summary>
    bool _alreadyPressedHide = false;
    [SerializeField]
    OfferPanel _offerPanel;
    [Space]
    [SerializeField]
    Image _glow;
    [SerializeField]
    Image _rays;
    [SerializeField]
    CanvasGroup _flashBackground;
    [SerializeField]
    Button _closeButton;
    [SerializeField]
    Image _backGround;

    void Awake()
    {
        SetOfferPanel();
    }

    void SetOfferPanel()
    {
        // Builds a panel only when none was assigned in the inspector; the prefab is loaded from
        // Resources and sized to 1195 by 650 under this menu.
        if (_offerPanel == null)
        {
            GameObject obj = Instantiate(Resources.Load("Menus/OfferPanel")) as GameObject;

            _offerPanel = obj.GetComponent<OfferPanel>();
            _offerPanel.UseAsMenu(true);
            RectTransform _offerPanelRectTransform = _offerPanel.GetComponent<RectTransform>();
            _offerPanelRectTransform.SetParent(transform);
            _offerPanelRectTransform.SetSizeWithCurrentAnchors(RectTransform.Axis.Vertical, 650);
            _offerPanelRectTransform.SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal, 1195);
        }
    }

    void OnEnable()
    {
        OfferPanel.OnParticlesReachDestination += OnParticlesReachDestination;
        OfferPanel.OnPurchaseCompleted += OnPurchaseCompleted;
        // Reset on every enable so that a reused menu starts each showing as neither bought nor
        // closed.
        _alreadyBought = false;
        _alreadyPressedHide = false;
    }

    void OnPurchaseCompleted()
    {
        // Turns the buy button off so the same showing cannot start a second purchase from it.
        _offerPanel.SetButtonInteractable(false);
        _alreadyBought = true;
    }

    void OnFadeOutComplete()
    {
        StartCoroutine(Animate());
    }

    void OnDisable()
    {
        OfferPanel.OnParticlesReachDestination -= OnParticlesReachDestination;
        OfferPanel.OnPurchaseCompleted -= OnPurchaseCompleted;
        // Kills every tween running on these targets, including the endless rays and glow loops,
        // before the panel is reset.
        DOTween.Kill(_offerPanel);
        DOTween.Kill(_flashBackground);
        DOTween.Kill(_rays.transform);
        DOTween.Kill(_glow);
        ResetOfferPanel();
    }

    public override void Show(params object[] args)
    {
        base.Show(args);
        _closeButton.gameObject.SetActive(false);
        // Dims the backdrop to alpha 150/255, about 0.59; Hide sets it back to fully clear.
        _backGround.color = new Color(0, 0, 0, 150 / 255.0f);
        // Resets before the data is assigned, so the panel sits at scale zero and pops in from
        // nothing.
        ResetOfferPanel();
        // args[0] must be an OfferData: an empty args array throws IndexOutOfRangeException, and
        // any other type throws InvalidCastException.
        _offerPanel.SetOfferData((OfferData)args[0]);
        // With the 0.5 delay, the close button appears only once Animate has started its tweens,
        // about half a second after Show.
        StartCoroutine(Animate(0.5f));
    }

    public override void Hide()
    {
        _closeButton.gameObject.SetActive(false);
        _backGround.color = new Color(0, 0, 0, 0);
        // After a purchase the menu closes at once, without the fly-out or OnOfferMenuClosed.
        if (_alreadyBought)
        {
            base.Hide();
            return;
        }

        // Runs before the repeat check, so the buy button is turned off even on a repeated close
        // press.
        _offerPanel.SetButtonInteractable(false);

        if (_alreadyPressedHide)
            return;

        _alreadyPressedHide = true;

        // TICKET offers fly to the tickets button; CHIPS and every other currency fly to the chips
        // button.
        switch (_offerPanel.OfferData.product.currencyType)
        {
            case ShopProductCurrencyType.CHIPS:
                StartCoroutine(AnimateToHUD());
                break;
            case ShopProductCurrencyType.TICKET:
                StartCoroutine(AnimateToHUD(ParticleTarget.Tickets));
                break;
            default:
                StartCoroutine(AnimateToHUD());
                break;
        }

        if (OnOfferMenuClosed != null)
            OnOfferMenuClosed(_offerPanel.OfferData);
    }

    void ResetOfferPanel()
    {
        if (_offerPanel != null)
        {
            _offerPanel.gameObject.transform.SetParent(transform);
            _offerPanel.gameObject.transform.localPosition = Vector3.zero;
            _offerPanel.gameObject.transform.localRotation = Quaternion.identity;
            // Zero-duration tweens apply their values immediately, so these calls act as direct
            // setters.
            _offerPanel.gameObject.transform.DOScale(0, 0);
            _offerPanel.GetComponent<CanvasGroup>().alpha = 1.0f;
        }
        _flashBackground.DOFade(0, 0);
        _glow.DOFade(0.6f, 0);
        // Rays go back to 0 degrees and the glow to 0.6, so Animate's endless rotation and its 0.6
        // to 0.8 yoyo start from a known state.
        _rays.transform.DORotate(new Vector3(0, 0, 0), 0, RotateMode.FastBeyond360);
        _flashBackground.gameObject.transform.DOScale(0, 0);
    }

    IEnumerator Animate(float delay = 0)
    {
        if (delay != 0)
            yield return new WaitForSeconds(delay);

        yield return new WaitForEndOfFrame();
        // After the frame wait, the flash scales in from 0.3 s to 0.5 s and fades in from 0.4 s to
        // 0.5 s.
        _flashBackground.gameObject.transform.DOScale(1, 0.2f).SetDelay(0.3f);
        _flashBackground.DOFade(1, 0.1f).SetDelay(0.4f);
        // SetLoops(-1) repeats forever, one 360-degree turn every 35 seconds at constant speed,
        // until DOTween.Kill stops it in AnimateToHUD or OnDisable.
        _rays.transform.DORotate(new Vector3(0, 0, 360), 35, RotateMode.FastBeyond360).SetLoops(-1).SetEase(Ease.Linear);
        _glow.DOFade(0.8f, 0.3f).SetLoops(-1, LoopType.Yoyo).SetEase(Ease.InOutSine);
        _offerPanel.transform.DOScale(1, 0.5f).SetEase(Ease.OutBack);
            _closeButton.gameObject.SetActive(true);
    }

    /// <summary>
    /// Flies toward element 1 of the chosen HUD particle path, so both path arrays need at least
    /// two entries.
    /// </summary>
    IEnumerator AnimateToHUD(ParticleTarget target = ParticleTarget.Chips)
    {
        Vector3 tempTransform;
        switch (target)
        {
            case ParticleTarget.Chips:
                tempTransform = HUD.Instance.ParticlePathToChipsButton[1].position;
                break;
            case ParticleTarget.Tickets:
                tempTransform = HUD.Instance.ParticlePathToTicketsButton[1].position;
                break;
            default:
                tempTransform = HUD.Instance.ParticlePathToChipsButton[1].position;
                break;
        }

        yield return new WaitForEndOfFrame();
        float time = 0.75f;
        _flashBackground.gameObject.transform.DOScale(1.1f, 0.43f).OnComplete(() =>
        {
            _flashBackground.gameObject.transform.DOScale(0, 0.35f);
            _flashBackground.DOFade(0, 0.35f);
            DOTween.Kill(_rays.transform);
            DOTween.Kill(_glow);
        });

        // Moves the panel out to this menu's parent for the flight; ResetOfferPanel in the final
        // callback puts it back under this menu.
        _offerPanel.gameObject.transform.SetParent(transform.parent);

        // The panel swells to 1.1 by 0.3 s, waits 0.25 s, then shrinks to 0.1 over 0.35 s,
        // finishing at 0.9 s.
        _offerPanel.gameObject.transform.DOScale(1.1f, 0.3f).SetEase(Ease.OutCirc).OnComplete(() =>
        {
            _offerPanel.gameObject.transform.DOScale(0.1f, 0.35f).SetEase(Ease.OutQuint).SetDelay(0.25f);
        });

        // With time 0.75 and delay 0.6, both moves end at 1.35 s. The X target is offset by 0.5
        // and the two axes use different eases, so the path curves.
        _offerPanel.gameObject.transform.DOMoveX(tempTransform.x + 0.5f, time).SetEase(Ease.OutQuad).SetDelay(0.6f);
        _offerPanel.gameObject.transform.DOMoveY(tempTransform.y, time).SetEase(Ease.InQuint).SetDelay(0.6f);
        // The fade starts at time + 0.4 = 1.15 s and lasts 0.2 s, so it also ends at 1.35 s as the
        // panel arrives. Its callback then announces the offer, resets the panel and hides the
        // menu.
        _offerPanel.gameObject.GetComponent<CanvasGroup>().DOFade(0, 0.2f).SetDelay(time + 0.4f).OnComplete(() =>
        {
            GameEvents.OfferAddedToShop();
            ResetOfferPanel();
            base.Hide();
        });
    }

    IEnumerator AnimateBack()
    {
        yield return new WaitForEndOfFrame();
        _flashBackground.gameObject.transform.DOScale(0, 0.5f).SetEase(Ease.InBack);
        _flashBackground.DOFade(0, 0.5f);
        // Shrinks the panel and flash to nothing over 0.5 s, then calls Hide. Hide closes directly
        // when _alreadyBought is set and otherwise starts the fly-out.
        _offerPanel.transform.DOScale(0, 0.5f).SetEase(Ease.InBack).OnComplete(() =>
        {
            Hide();
        });
    }

    /// <summary>
    /// Raised by OfferPanel when its particles arrive; closes the menu through the shrink animation
    /// in AnimateBack.
    /// </summary>
    void OnParticlesReachDestination()
    {
        HideWithAnimation();
    }

    public void BuyButtonClicked()
    {
        // Only forwards the click to BuyClickedAction listeners; when none are attached, nothing
        // happens.
        if (BuyClickedAction != null)
            BuyClickedAction();
    }

    public void HideWithAnimation()
    {
        StartCoroutine(AnimateBack());
    }
}
