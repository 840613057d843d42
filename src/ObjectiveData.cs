/*
 * Serializable description of one objective: its kind and group, target and progress, timing, and
 * reward. It serves both as a config entry and as the saved active objective.
 */
using System;

[Serializable]
public class ObjectiveData
{
    public string id;
    public ObjectiveCountType countType;
    public ObjectiveType objectiveType;
    public ObjectiveGroup objectiveGroup;
    public string objectiveDesciptionKey;
    public int targetAmount;
    public int currentAmount;
    public int duration;
    public int endTime;
    public ShopProductCurrencyType rewardType;
    public int rewardAmount;

    /// <summary>
    /// Field-by-field copy that leaves objectiveGroup and endTime at their defaults;
    /// ActivateObjective sets endTime afterwards.
    /// </summary>
    public static ObjectiveData Copy(ObjectiveData objectiveData)
    {
        return new ObjectiveData()
        {
            id = objectiveData.id,
            countType = objectiveData.countType,
            objectiveType = objectiveData.objectiveType,
            objectiveDesciptionKey = objectiveData.objectiveDesciptionKey,
            targetAmount = objectiveData.targetAmount,
            currentAmount = objectiveData.currentAmount,
            duration = objectiveData.duration,
            rewardType = objectiveData.rewardType,
            rewardAmount = objectiveData.rewardAmount
        };
    }
}
