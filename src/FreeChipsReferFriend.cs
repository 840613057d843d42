/*
 * Refer-a-friend card whose button shows a loading state while a referral is being sent. The
 * button is unlocked again when the game is reactivated, or 2 s after ReferralManager reports an
 * invite sent. _enabled makes each click send at most one referral until the button is enabled
 * again. The reward text comes from ReferralManager.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class FreeChipsReferFriend : MonoBehaviour
{
    private int[] _chipsAmountPerCluster;
    private bool _enabled;
    public Button button;
    public GameObject disableOverlay;
    public Text chipAmountText;

    private void Awake()
    {
        // These subscriptions are removed again in OnDestroy.
        GameEvents.OnGameActivated += OnGameActivated;
        ReferralManager.OnInviteSend += OnInviteSend;
    }

    private void OnDestroy()
    {
        GameEvents.OnGameActivated -= OnGameActivated;
        ReferralManager.OnInviteSend -= OnInviteSend;
    }

    private void OnInviteSend()
    {
        StartCoroutine(DelayedEnableButton());
    }

    private void OnGameActivated(int obj)
    {
        EnableButton();
    }

    public void Show()
    {
        _chipsAmountPerCluster = Singleton<ReferralManager>.Instance.ChipsAmountPerCluster;

        gameObject.SetActive(true);

        // The shown amount comes from ReferralManager.GetRewardAmount, not from a local cluster
        // table.
        chipAmountText.text = UITools.ShortFormatNumber(Singleton<ReferralManager>.Instance.GetRewardAmount(), true, 10000, 3) + " " + LanguageManager.GetText("FREE");

        EnableButton();
    }

    private IEnumerator DelayedEnableButton()
    {
        yield return new WaitForSeconds(2f);
        EnableButton();
    }

    private void EnableButton()
    {
        // The early return makes repeated calls, such as the one in Show, do nothing while the
        // button is already enabled.
        if (_enabled) return;

        _enabled = true;
        button.interactable = true;
        button.GetComponentInChildren<Text>().text = LanguageManager.GetText("REFER_FRIEND");
        disableOverlay.SetActive(false);
    }

    private void DisableButton()
    {
        // Clearing _enabled makes OnClick ignore further taps until EnableButton runs.
        _enabled = false;
        button.interactable = false;
        button.GetComponentInChildren<Text>().text = LanguageManager.GetText("LOADING");
        disableOverlay.SetActive(true);
    }

    public void OnClick()
    {
        if (_enabled)
        {
            // The button is disabled before SendReferral, so a second tap cannot send again while
            // the first is in progress.
            DisableButton();
            Singleton<ReferralManager>.Instance.SendReferral();

        }
    }
}
