/*
 * A serializable record that pairs a ClusterID with six colors: land, sea, halo, spot, table and
 * poker background. Each value sits in a private serialized field, so Unity can store it in the
 * inspector, and a plain get/set property lets code read and write it.
 */
using UnityEngine;

[System.Serializable]
public class ClusterData
{
    /// <summary>
    /// This field has no initializer, so it keeps the enum's default value until it is set in the
    /// inspector or through Cluster.
    /// </summary>
    [SerializeField]
    ClusterID cluster;
    public ClusterID Cluster
    {
        get
        {
            return cluster;
        }
        set
        {
            cluster = value;
        }
    }

    /// <summary>
    /// Every color starts as opaque black, so an entry left unset in the inspector shows as black
    /// rather than transparent.
    /// </summary>
    [SerializeField]
    Color landColor = Color.black;
    public Color LandColor
    {
        get
        {
            return landColor;
        }
        set
        {
            landColor = value;
        }
    }
    [SerializeField]
    Color seaColor = Color.black;
    public Color SeaColor
    {
        get
        {
            return seaColor;
        }
        set
        {
            seaColor = value;
        }
    }
    [SerializeField]
    Color haloColor = Color.black;
    public Color HaloColor
    {
        get
        {
            return haloColor;
        }
        set
        {
            haloColor = value;
        }
    }
    [SerializeField]
    Color spotColor = Color.black;
    public Color SpotColor
    {
        get
        {
            return spotColor;
        }
        set
        {
            spotColor = value;
        }
    }
    [SerializeField]
    Color tableColor = Color.black;
    public Color TableColor
    {
        get
        {
            return tableColor;
        }
        set
        {
            tableColor = value;
        }
    }
    [SerializeField]
    Color pokerBackgroundColor = Color.black;
    public Color PokerBackgroundColor
    {
        get
        {
            return pokerBackgroundColor;
        }
        set
        {
            pokerBackgroundColor = value;
        }
    }
}
