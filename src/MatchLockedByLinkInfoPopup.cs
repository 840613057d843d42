/*
 * Shows the base info popup for a spot and leaves its areas-to-complete text empty.
 */
using UnityEngine;
using UnityEngine.UI;

public class MatchLockedByLinkInfoPopup : InfoPopup
{
    public Text areasToCompleteText;

    public override void Show(Spot spot)
    {
        base.Show(spot);
        areasToCompleteText.text = "";
    }
}
