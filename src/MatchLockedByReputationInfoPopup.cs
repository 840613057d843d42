/*
 * Shows the base popup for a spot, then clears its areas-to-complete text field.
 */
using UnityEngine;
using UnityEngine.UI;

public class MatchLockedByReputationInfoPopup : InfoPopup
{
    public Text areasToCompleteText;

    public override void Show(Spot spot)
    {
        base.Show(spot);
        areasToCompleteText.text = "";
    }
}
