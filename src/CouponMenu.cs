/*
 * A coupon entry screen. Each time it is enabled, it hides the title, the input and the redeem
 * button, then plays a staggered intro. The redeem button fades and slides in only while the input
 * holds text. Show sets the title in upper case from an optional first argument and clears the
 * input, and redeeming passes any non-empty code to CouponManager. While the object exists, every
 * MessageMenu button click sends the player's user info through GameEvents.
 */
using DG.Tweening;
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class CouponMenu : BaseMenu
{
    public InputField input;

    [SerializeField]
    private CanvasGroup _button;
    [SerializeField]
    private Text _title;

    void Awake()
    {
        // Subscribed in Awake and removed in OnDestroy, so the handler keeps running while the
        // menu is disabled.
        MessageMenu.OnButtonClicked += UpdateUserInfoManual;
    }

    void OnDestroy()
    {
        MessageMenu.OnButtonClicked -= UpdateUserInfoManual;
    }

    void OnEnable()
    {
        input.onValueChanged.AddListener(InputValueChanged);
        SetDefaultValues();
        StartCoroutine(Animate());
    }

    void OnDisable()
    {
        input.onValueChanged.RemoveListener(InputValueChanged);
        StopCoroutine(Animate());
        // Stops tweens that are still running, so they cannot finish over the hidden state that
        // the next OnEnable sets.
        KillTweens();
    }

    private void SetDefaultValues()
    {
        input.transform.localScale = Vector2.zero;
        _button.alpha = 0f;
        _title.color = new Color(_title.color.r, _title.color.g, _title.color.b, 0f);
        // A zero-duration move snaps the button straight to its hidden height of -140.
        _button.transform.DOLocalMoveY(-140f, 0f);
    }

    private void KillTweens()
    {
        _title.DOKill();
        input.transform.DOKill();
        _button.DOKill();
        _button.transform.DOKill();
    }

    private IEnumerator Animate()
    {
        yield return new WaitForSeconds(0.1f);
        _title.DOFade(1f, 0.5f);
        yield return new WaitForSeconds(0.2f);
        input.transform.DOScale(1f, 0.5f).SetEase(Ease.OutBack);
    }

    private void InputValueChanged(string value)
    {
        // Non-empty text fades the button in and lowers it to -160. Clearing the text fades it out
        // and returns it to -140.
        if (value == "")
        {
            _button.DOFade(0f, 0.2f);
            _button.transform.DOLocalMoveY(-140f, 0.2f);
        }
        else
        {
            _button.DOFade(1f, 0.2f);
            _button.transform.DOLocalMoveY(-160f, 0.2f);
        }
    }

    public override void Show(params object[] args)
    {
        base.Show(args);
        if(args.Length > 0)
        {
            _title.text = ((string)args[0]).ToUpper();
        }
        input.text = "";
    }

    public void RedeemClicked()
    {
        if (input.text != "")
        {
            Singleton<CouponManager>.Instance.RedeemCoupon(input.text);
        }
    }

    private void UpdateUserInfoManual()
    {
        GameEvents.SetUserInfoManual(PlayerManager.Instance.UserInfo);
    }
}
