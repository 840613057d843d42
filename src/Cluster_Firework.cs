/// <summary>
/// Cluster colors and cluster IDs, each with NONE at zero, so a default value is NONE.
/// </summary>
public enum ClusterColor
{
    NONE,
    Blue,
    Purple,
    Orange,
    Pink,
    Green,
    Red
}

public enum ClusterID
{
    NONE,
    CLUSTER1,
    CLUSTER2,
    CLUSTER3,
    CLUSTER4,
    CLUSTER5,
    CLUSTER6
}
