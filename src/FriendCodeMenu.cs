/*
 * Shows the player's friend code split into three groups of four characters, and copies the
 * unspaced code to the clipboard on request.
 */
using UnityEngine;
using UnityEngine.UI;

public class FriendCodeMenu : BaseMenu {

    [SerializeField] private Text m_FriendCodeText;

    public override void Show(params object[] args) {
        base.Show(args);

        m_FriendCodeText.text = Singleton<FriendRequestManager>.Instance.PlayerFriendCode;
        // Assumes the code has at least 12 characters, or Substring throws; for example
        // ABCD1234EFGH is shown as ABCD 1234 EFGH.
        string firstPart = m_FriendCodeText.text.Substring(0, 4);
        string secondPart = m_FriendCodeText.text.Substring(4, 4);
        string thirdPart = m_FriendCodeText.text.Substring(8, 4);
        m_FriendCodeText.text = firstPart + " " + secondPart + " " + thirdPart;

        AnimateInFromCenter();
    }

    public override void Hide() {
        // The text is cleared on hide, and the next Show rebuilds it from the manager.
        m_FriendCodeText.text = "";
        base.Hide();
    }

    public void OnCopyClicked() {
        // The raw code from the manager is copied, not the spaced display text.
        UniClipboard.SetText(Singleton<FriendRequestManager>.Instance.PlayerFriendCode);
    }

    private void CopyToClipboard(string s) {
        TextEditor te = new TextEditor();
        te.text = s;
        te.SelectAll();
        te.Copy();
    }

    public void OnCloseClicked() {
        Hide();
    }
}
