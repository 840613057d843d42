/*
 * Serializable record of a reputation change, holding the old and new reputation with the level at
 * that point; ToString writes all three fields on one readable line.
 */
using System;

[System.Serializable]
public class LevelData
{
    public float oldReputation;
    public float newReputation;
    public int currentLevel;

    public LevelData(float oldReputation, float newReputation, int currentLevel)
    {
        this.oldReputation = oldReputation;
        this.newReputation = newReputation;
        this.currentLevel = currentLevel;
    }

    public override string ToString()
    {
        return string.Format("Old Reputation: {0}, New Reputation: {1}, Current Level: {2}", oldReputation, newReputation, currentLevel);
    }
}
