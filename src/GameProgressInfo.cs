using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// How far the player has come on the world map. The figures are taken from the map's spots when
/// the world scene loads and are kept in the save, so every scene can read them.
/// </summary>
public class GameProgressInfo : Singleton<GameProgressInfo>
{
    /// <summary>
    /// Raised with the new GameProgress when it changes.
    /// </summary>
    public static Action<int> OnGameProgressChanged;

    private const string SAVE_KEY = "GameProgressData";

    private GameProgressData _data;

    public void Init()
    {
        Load();

        MapEvents.OnWorldLoaded += UpdateProgress;
    }

    public override void OnDestroy()
    {
        MapEvents.OnWorldLoaded -= UpdateProgress;
        base.OnDestroy();
    }

    /// <summary>
    /// The active cluster: the one after the furthest cluster whose main spot is completed
    /// (CLUSTER1 to CLUSTER6).
    /// </summary>
    public ClusterID ClusterID
    {
        get { return _data.clusterId; }
    }

    /// <summary>
    /// The active cluster as a 1-based region number.
    /// </summary>
    public int Region
    {
        get { return (int)_data.clusterId; }
    }

    /// <summary>
    /// Percentage (0-100) of the active cluster's spots finished in places 1 to 3.
    /// </summary>
    public int RegionProgress
    {
        get { return _data.regionProgress; }
    }

    /// <summary>
    /// Number of spots, over all clusters, finished in places 1 to 3.
    /// </summary>
    public int GameProgress
    {
        get { return _data.gameProgress; }
    }

    /// <summary>
    /// Reads the figures from the world map and saves them; outside the world scene the saved
    /// figures stay as they are.
    /// </summary>
    public void UpdateProgress()
    {
        WorldManager world = WorldManager.Instance;
        if (world == null)
        {
            return;
        }

        ClusterID clusterId = world.GetActiveCluster();
        int gameProgress = 0;
        for (int i = 0; i < world.clusters.Length; i++)
        {
            List<Spot> spots = world.clusters[i].GetSpots(true);
            for (int j = 0; j < spots.Count; j++)
            {
                if (spots[j].data.finishedAtPosition >= 1 && spots[j].data.finishedAtPosition <= 3)
                {
                    gameProgress++;
                }
            }
        }

        bool gameProgressChanged = gameProgress != _data.gameProgress;

        _data.clusterId = clusterId;
        _data.regionProgress = (int)(world.GetClusterProgress(clusterId) * 100f);
        _data.gameProgress = gameProgress;
        Save();

        if (gameProgressChanged && OnGameProgressChanged != null)
        {
            OnGameProgressChanged(gameProgress);
        }
    }

    private void Load()
    {
        string json = Singleton<SaveAndLoadProxy>.Instance.Load(SAVE_KEY);
        _data = string.IsNullOrEmpty(json) ? new GameProgressData() : JsonUtility.FromJson<GameProgressData>(json);
    }

    private void Save()
    {
        Singleton<SaveAndLoadProxy>.Instance.Save(SAVE_KEY, JsonUtility.ToJson(_data));
    }

    [Serializable]
    public class GameProgressData
    {
        public ClusterID clusterId = ClusterID.CLUSTER1;
        public int regionProgress;
        public int gameProgress;
    }
}
