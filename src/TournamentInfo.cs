using System;

/// <summary>
/// What every tournament kind (poker, blackjack, slots) shares; saved with JsonUtility as the last
/// played tournament.
/// </summary>
[Serializable]
public class TournamentInfo
{
    public string spotId;
    /// <summary>
    /// (int)ClusterID of the spot; daily challenges use the zero-based world index instead.
    /// </summary>
    public int clusterId;
    public TournamentType tournamentType;
    /// <summary>
    /// Lowest user level that may play; equal to the level is allowed.
    /// </summary>
    public int userLevelLock;
}
