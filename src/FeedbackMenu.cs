/*
 * A menu holding title and subtitle text references and three click handlers.
 */
using UnityEngine;
using UnityEngine.UI;

public class FeedbackMenu : BaseMenu {

    public Text titleText;
    public Text subtitleText;

    public void NoClicked() {

    }

    public void YesClicked() {

    }

    public void CloseClicked() {

    }

}
