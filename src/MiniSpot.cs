/*
 * Minimap marker for one cluster: each time it is enabled it colours its spot image with the
 * cluster's land colour and shows one ring, and a click scrolls the map to the cluster's main
 * spot.
 */
using UnityEngine;
using UnityEngine.UI;

public class MiniSpot : MonoBehaviour
{
    public ClusterID cluster;
    public Image spot;

    public Image ringCompleted;
    public Image ringLocked;
    public Image ringUnlocked;

    void OnEnable()
    {
        this.Show();
    }

    void Show()
    {
        this.gameObject.SetActive(true);
        this.HandleRing();
        this.HandleSpot();
    }

    void HandleSpot()
    {
        spot.color = ClusterManager.Instance.GetLandColorOfCluster(this.cluster);
    }

    private void HandleRing()
    {
        // All three rings are hidden first so only the one chosen below stays visible; the
        // completed ring is not turned back on here.
        ringCompleted.gameObject.SetActive(false);
        ringLocked.gameObject.SetActive(false);
        ringUnlocked.gameObject.SetActive(false);

        // CLUSTER1 and any cluster with a higher enum value show the unlocked ring; lower
        // values show the locked ring.
        switch(this.cluster)
        {
            case ClusterID.CLUSTER1:
                ringUnlocked.gameObject.SetActive(true);
                break;
            default:
                if ((int)this.cluster > (int)ClusterID.CLUSTER1)
                    ringUnlocked.gameObject.SetActive(true);
                else
                    ringLocked.gameObject.SetActive(true);
                break;
        }
    }

    public void Clicked()
    {
        // Raises MapScrollTo with the id of the cluster's main spot, looked up through
        // WorldManager.
        MapEvents.MapScrollTo(WorldManager.Instance.GetMainSpotOfCluster(this.cluster).spotId);
    }
}
