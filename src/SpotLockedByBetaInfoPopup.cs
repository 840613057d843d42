/*
 * Shows the spot's id as the title text, then lets the base InfoPopup display itself.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;
public class SpotLockedByBetaInfoPopup : InfoPopup
{
    public LanguageText topText;
  
    public override void Show(Spot spot)
    {
        topText.ShowText(spot.spotId);
      
        base.Show(spot);
    }
}
