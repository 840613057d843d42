/*
 * Asks the player to log in with Facebook. It shows the login chip reward unless a refer-a-friend
 * key is already saved, and starts the Facebook login when the player accepts.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class FacebookUpsellPopupMenu : BaseMenu {

    [SerializeField] private GameObject m_AllTexts;
    [SerializeField] private Text m_ReceiveBonusText;
    [SerializeField] private Text m_ChipRewardText;

    public override void Show(params object[] args) {
        base.Show(args);

        m_ChipRewardText.text = UITools.ShortFormatNumber(Singleton<SocialManager>.Instance.GetFacebookLoginRewardAmount(), true) + " " + LanguageManager.GetText("CHIPS").ToUpper();

        // Layout and text visibility are reset on every Show; without this, the 55-unit downward
        // shift from an earlier Show would carry over.
        m_AllTexts.transform.localPosition = new Vector3(0.0f, 0.0f, 0F);
        m_ReceiveBonusText.gameObject.SetActive(true);
        m_ChipRewardText.gameObject.SetActive(true);

        // When the refer-friend key exists, the bonus and reward texts are hidden and the
        // remaining text block moves down 55 units.
        if (Singleton<SaveAndLoadProxy>.Instance.HasKey("saveKeyReferFriend")) {
            m_ReceiveBonusText.gameObject.SetActive(false);
            m_ChipRewardText.gameObject.SetActive(false);
            m_AllTexts.transform.localPosition = new Vector3(0.0f, -55.0f, 0F);
        }

        AnimateInFromCenter();
    }

    public override void Hide() {
        base.Hide();
    }

    public void OnClickExit() {
        Hide();
    }

    public void OnClickYesPlease() {
        // Hide runs before the login call, so the popup closes whatever the login then does.
        Hide();
        GameEvents.ButtonClicked("fbLoginBtnUpsell");
        Singleton<SocialManager>.Instance.FacebookLogin();
    }
}
