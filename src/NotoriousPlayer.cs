/*
 * Serializable data for one notorious player: name, avatar, level, type, spot, challenge
 * requirement and appearance percentages (0 to 100) for each cluster.
 */
using UnityEngine;
using UnityEngine.Serialization;

[System.Serializable]
public class NotoriousPlayer
{
    public string playerName;
    public Sprite avatar;
    public int level;

    internal int notoriousListPosition;

    public PlayerTypes PlayerType;
    public string spotId;

    public ChallengeRequirement challengeRequirement;
    [Header("Appearance perctages per Cluster (0-100%)")]
    public int[] percentagePerCluster = new int[6];

    public bool lockedByBeta = false;
}
