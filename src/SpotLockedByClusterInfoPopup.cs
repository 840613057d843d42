/*
 * Explains that a spot is locked behind a region, and can hide itself and scroll the camera to
 * that region's main spot.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class SpotLockedByClusterInfoPopup : InfoPopup
{
    public LanguageText topText;
    public LanguageText clusterText;
    private Spot _spot;

    public override void Show(Spot spot)
    {
        base.Show(spot);
        _spot = spot;
        topText.ShowText(spot.spotId, true);
        // The spot's clusterId is one-based here: clusterId 3 is looked up as ClusterID 2, and the
        // text key uses the returned cluster's id.
        clusterText.ShowText("REGION_" + (int)WorldManager.Instance.GetCluster((ClusterID)(spot.clusterId - 1)).clusterId, true);
        clusterText._textField.color = ClusterManager.Instance.GetLandColorOfCluster((ClusterID)(spot.clusterId - 1));
    }

    /// <summary>
    /// Uses the spot stored by Show, so Show must have run first.
    /// </summary>
    public void ScrollToClusterToUnlock()
    {
        Hide();
        CameraControl.Instance.ScrollTo(((Component)WorldManager.Instance.GetMainSpotOfCluster((ClusterID)(_spot.clusterId - 1))).transform, 1f, Ease.OutSine);
    }
}
