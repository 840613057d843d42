/*
 * Holds a cluster's spots and its main spot, along with the cluster's id and display name; the
 * spot list can be built one spot at a time and the main spot set from outside.
 */
using System.Collections.Generic;
using UnityEngine;

public class WorldCluster : MonoBehaviour
{
    [SerializeField]
    List<Spot> spots;
    [SerializeField]
    Spot mainSpot;
    public ClusterID clusterId;
    public string clusterDisplayName;

    /// <summary>
    /// Adds the main spot to, or removes it from, the stored list itself and returns that same
    /// list, so the change persists and all callers share one list.
    /// </summary>
    public List<Spot> GetSpots(bool includeMainSpot = true)
    {
        if (spots.Contains(mainSpot) && !includeMainSpot)
        {
            spots.Remove(mainSpot);
        }
        else if (!spots.Contains(mainSpot) && includeMainSpot)
        {
            spots.Add(mainSpot);
        }
        return spots;
    }

    public void AddSpot(Spot spotGiven)
    {
        if (spots == null)
        {
            spots = new List<Spot>();
        }
        spots.Add(spotGiven);
    }

    public Spot GetMainSpot()
    {
        return mainSpot;
    }

    public void SetMainSpot(Spot spotGiven)
    {
        mainSpot = spotGiven;
    }
}
