using UnityEngine;

/// <summary>
/// Promotion of another game. What to show comes from remote settings under CROSS_PROMOTION;
/// with nothing configured no promotion is shown.
/// </summary>
public class CrossPromotionManager : Singleton<CrossPromotionManager>
{
    private const string CROSS_PROMOTION = "CROSS_PROMOTION";
    private const string SAVE_KEY_CROSS_PROMOTION = "CrossPromotionData";

    private CrossPromotionData _crossPromotionData;
    private CrossPromotionSaveData _saveData;

    public void Init()
    {
        Load();
        LoadRemoteData();
        RemoteSettings.Completed += RemoteSettingsCompleted;
    }

    public override void OnDestroy()
    {
        base.OnDestroy();
        RemoteSettings.Completed -= RemoteSettingsCompleted;
    }

    private void RemoteSettingsCompleted(bool wasUpdatedFromServer, bool settingsChanged, int serverResponse)
    {
        LoadRemoteData();
    }

    private void LoadRemoteData()
    {
        string jsonString = RemoteSettings.GetString(CROSS_PROMOTION);
        _crossPromotionData = string.IsNullOrEmpty(jsonString) ? null : JsonUtility.FromJson<CrossPromotionData>(jsonString);
    }

    /// <summary>
    /// True when the end of the game should show the promotion: it is enabled, the player has not
    /// followed it yet and is in its paying segment range (both bounds inclusive).
    /// </summary>
    public bool ShowEndGameCrossPromotion()
    {
        if (_crossPromotionData == null || _crossPromotionData.endGameCrossPromotion == null) return false;

        EndGameCrossPromotion endGame = _crossPromotionData.endGameCrossPromotion;
        if (!endGame.enabled || _saveData.stopShowing) return false;

        int payingSegment = ShopManager.Instance.GetUserPayingSegment();
        return payingSegment >= endGame.minPayingSegment && payingSegment <= endGame.maxPayingSegment;
    }

    /// <summary>
    /// The player followed the promotion, so it is not shown again.
    /// </summary>
    public void StopShowing()
    {
        _saveData.stopShowing = true;
        Save();
    }

    #region SAVE & LOAD

    private void Load()
    {
        string content = SaveAndLoadProxy.Instance.Load(SAVE_KEY_CROSS_PROMOTION);
        _saveData = string.IsNullOrEmpty(content) ? new CrossPromotionSaveData() : JsonUtility.FromJson<CrossPromotionSaveData>(content);
    }

    private void Save()
    {
        SaveAndLoadProxy.Instance.Save(SAVE_KEY_CROSS_PROMOTION, JsonUtility.ToJson(_saveData));
    }
    #endregion
}
