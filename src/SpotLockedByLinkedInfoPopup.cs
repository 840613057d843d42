/*
 * Explains a spot locked by its links. Large spots use a cluster layout that names the cluster's
 * color key, tinted with the cluster's land color. Other spots use a normal layout saying whether
 * one or several linking spots lock it. OnClick scrolls the camera to the cheapest active spot and
 * closes the popup.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;
public class SpotLockedByLinkedInfoPopup : InfoPopup
{
    [Header("Normal popup")]
    public LanguageText topText;
    public LanguageText bottomText;
    public RectTransform normalPopup;
    [Header("Cluster popup")]
    public LanguageText clusterTopText;
    public Text coloredText;
    public LanguageText clusterBottomText;
    public RectTransform clusterPopup;

    public override void Show(Spot spot)
    {
        // The layout is chosen and assigned to popup before base.Show is called.
        if(spot.size == SpotSize.Large)
        {
            popup = clusterPopup;
            clusterPopup.gameObject.SetActive(true);
            normalPopup.gameObject.SetActive(false);
        }
        else
        {
            popup = normalPopup;
            normalPopup.gameObject.SetActive(true);
            clusterPopup.gameObject.SetActive(false);
        }

        base.Show(spot);

        if (spot.size == SpotSize.Large)
        {
            clusterTopText.ShowText(spot.spotId, true);
            // The key is built from the cluster's int value, so cluster 2 reads COLOR_2, followed
            // by the SPOTS text.
            clusterBottomText.ShowText("COLOR_" + (int)spot.clusterId, true, " " + LanguageManager.GetText("SPOTS"));
            coloredText.color = ClusterManager.Instance.GetLandColorOfCluster(spot.clusterId);
        }
        else
        {
            topText.ShowText(spot.spotId, true);

            if (spot.lockedBySpots.Count == 1)
                bottomText.ShowText("SPOT_LOCKEDBYLINK", true);
            else
                bottomText.ShowText("SPOT_LOCKEDBYMULTIPLELINK", true);
        }
    }

    public void OnClick()
    {
        Spot cheapestSpotFromWorld = WorldManager.Instance.GetCheapestActiveSpot();
        // The camera scroll takes one second with an OutSine ease, and the popup hides right after
        // starting it.
        CameraControl.Instance.ScrollTo(cheapestSpotFromWorld.transform, 1f, DG.Tweening.Ease.OutSine);

        Hide();
    }
}
