/*
 * Holds color sets for each map cluster in one ScriptableObject, which Instance loads on first use
 * from a Resources asset named ClusterManager. Each color getter indexes _clusters by the numeric
 * value of ClusterID, so the list order has to follow the enum order; LoadClusterData rebuilds the
 * list that way. Fixed colors for notorious and daily-challenge spots sit outside the list.
 */
using System.Collections.Generic;
using UnityEngine;

public class ClusterManager : ScriptableObject
{
    protected static ClusterManager _Instance;

	public static ClusterManager Instance
	{
		get
		{
			// Resources.Load returns null when no matching asset exists, and in that case the load
			// is tried again on the next access.
			if(_Instance == null) 
			{
				_Instance = Resources.Load("ClusterManager") as ClusterManager;
			}
      
            return _Instance;
		}
	}

    [SerializeField]
    private List<ClusterData> _clusters;

    public Color GetLandColorOfCluster(ClusterID id)
    {
        // Throws ArgumentOutOfRangeException when the list is shorter than the id's value.
        return _clusters[(int)id].LandColor; 
    }

    public Color GetSeaColorOfClusterId(ClusterID id)
    {
        return _clusters[(int)id].SeaColor; 
    }

    public Color GetHaloColorOfClusterId(ClusterID id)
    {
        return _clusters[(int)id].HaloColor; 
    }

    public Color GetSpotColorOfClusterId(ClusterID id)
    {
        return _clusters[(int)id].SpotColor;  
    }

    public Color GetTableColorOfClusterId(ClusterID id)
    {
        return _clusters[(int)id].TableColor;  
    }

    public Color GetPokerBackgroundColorOfClusterId(ClusterID id)
    {
        return _clusters[(int)id].PokerBackgroundColor; 
    }

    [Space]
    [SerializeField]
    private Color _notoriousSpotColor;

    public Color GetNotoriousSpotColor()
    {
        return _notoriousSpotColor; 
    }

    [SerializeField]
    private Color _dailyChallengeSpotColor;

    public Color GetDailyChallengeSpotColor()
    {
        return _dailyChallengeSpotColor; 
    }

    public void LoadClusterData()
    {
        // Unlike the Clusters getter, this expects _clusters to exist already.
        _clusters.Clear ();

        string[] clusterNames = System.Enum.GetNames (typeof(ClusterID));
        int clusterCount = clusterNames.Length;
        // Entry i gets Cluster (ClusterID)i, so with five enum names the entries are 0 to 4, in
        // the order the getters index.
        for (int i = 0; i < clusterCount; i++) {
            ClusterData cData = new ClusterData ();
            cData.Cluster = (ClusterID)i;
            _clusters.Add (cData);
        }
    }

    public List<ClusterData> Clusters
    {
        get
        {
            // Creates an empty list when needed, so callers never get null.
            if (_clusters == null)
            {
                _clusters = new List<ClusterData>();
            }
            return _clusters;
        }
        set
        {
            _clusters = value;
        }
    }

}
