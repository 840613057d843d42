/*
 * Serializable save record tying a spot id to its cluster, type and data.
 */
using UnityEngine;

[System.Serializable]
public class SpotSavedata
{
    public string spotId;
    public ClusterID clusterId;
    public SpotType spotType;
    public SpotData data;
}
