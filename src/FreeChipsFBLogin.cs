/*
 * Shows a one-time Facebook-login reward card. Show hides the card when the saved key already
 * exists; otherwise it shows the card with the reward amount from SocialManager. OnClick starts
 * the login, and the OnFBLoginRewardComplete event shrinks and hides the card.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class FreeChipsFBLogin : MonoBehaviour
{
    public Text chipAmountText;
    public MoveParticlesComp rewardParticles;

    /// <summary>
    /// This is the same string as FreeChipsMenu.SAVE_KEY_REFERFRIEND, so one saved entry controls
    /// both checks.
    /// </summary>
    private string SaveKey { get { return "saveKeyReferFriend"; } }


    private int[] _chipsAmountPerCluster = new int[6] { 1000, 6000, 20000, 50000, 100000, 150000 };

    private void Start()
    {
        SocialManager.OnFBLoginRewardComplete += OnFBLoginRewardComplete;
    }

    private void OnDestroy()
    {
        SocialManager.OnFBLoginRewardComplete -= OnFBLoginRewardComplete;
    }

    public void Show()
    {
        if(Singleton<SaveAndLoadProxy>.Instance.HasKey(SaveKey))
        {
            gameObject.SetActive(false);
            return;
        }

        gameObject.SetActive(true);

        chipAmountText.text = UITools.ShortFormatNumber(Singleton<SocialManager>.Instance.GetFacebookLoginRewardAmount(), true, 10000, 3) + " " + LanguageManager.GetText("FREE");
    }

    public void OnClick()
    {
        if(Singleton<SaveAndLoadProxy>.Instance.HasKey(SaveKey))
            return;

        GameEvents.ButtonClicked("fbLoginBtnFreeChips");
        
        
        Singleton<SocialManager>.Instance.FacebookLogin();
    }

    private void OnFBLoginRewardComplete()
    {
        // InBack overshoots, then shrinks to 0 over 0.33 s, and the object is deactivated only
        // once the tween completes.
        transform.DOScale(0f, 0.33f).SetEase(Ease.InBack).OnComplete(() => { gameObject.SetActive(false); });
    }
}
