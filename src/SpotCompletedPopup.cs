/// <summary>
/// Shows the base popup, then sets its top text from the spot's id.
/// </summary>
public class SpotCompletedPopup : InfoPopup
{
    public LanguageText topText;

    public override void Show(Spot spot)
    {
        base.Show(spot);
        topText.ShowText(spot.spotId, true);
    }
}
