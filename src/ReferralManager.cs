using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Refer a friend: the player sends a referral and gets chips for every friend who joins through
/// it. The referral back end is reached with the REFER_FRIEND actions; until a proxy answers the
/// authentication the feature is not available and the free chips menu hides it.
/// </summary>
public class ReferralManager : Singleton<ReferralManager>
{
    public static Action OnInviteSend;

    private const string PROCESSED_INVITEES_SAVEKEY = "SavedProcessedInvitees";
    private const string REFER_FRIEND_ENABLED = "REFER_FRIEND_ENABLED";

    /// <summary>
    /// One entry per cluster, indexed by ClusterID - 1.
    /// </summary>
    private int[] _chipsAmountPerCluster = new int[] { 1000, 6000, 20000, 50000, 100000, 150000 };

    private SavedProcessedInvitees _processedInvitees;
    private bool _isFeatureAvailable;

    public bool IsFeatureAvailable
    {
        get { return _isFeatureAvailable; }
    }

    public bool AllowFriendReferral
    {
        get { return RemoteSettings.GetBool(REFER_FRIEND_ENABLED); }
    }

    public int[] ChipsAmountPerCluster
    {
        get { return _chipsAmountPerCluster; }
    }

    public void Init()
    {
        string saved = SaveAndLoadProxy.Instance.Load(PROCESSED_INVITEES_SAVEKEY);
        _processedInvitees = string.IsNullOrEmpty(saved) ? new SavedProcessedInvitees() : JsonUtility.FromJson<SavedProcessedInvitees>(saved);

        APIManager.OnAPIActionComplete += OnAPIActionComplete;
        Singleton<APIManager>.Instance.ReportAPIAction(APIActionList.REFER_FRIEND_AUTHENTICATE_USER);
    }

    public override void OnDestroy()
    {
        base.OnDestroy();
        APIManager.OnAPIActionComplete -= OnAPIActionComplete;
    }

    public int GetRewardAmount()
    {
        return _chipsAmountPerCluster[(int)Singleton<GameProgressInfo>.Instance.ClusterID - 1];
    }

    public void SendReferral()
    {
        Singleton<APIManager>.Instance.ReportAPIAction(APIActionList.REFER_FRIEND_CREATE_REFERRAL_LINK);
    }

    private void OnAPIActionComplete(string actionName, IAPIProxy apiProxy, string message, object[] args)
    {
        switch (actionName)
        {
            case APIActionList.REFER_FRIEND_AUTHENTICATE_USER:
                _isFeatureAvailable = true;
                Singleton<APIManager>.Instance.ReportAPIAction(APIActionList.REFER_FRIEND_ADD_INVITEE_LISTENER);
                break;
            // The referral link was created and shared.
            case APIActionList.REFER_FRIEND_CREATE_REFERRAL_LINK:
                OnInviteSend?.Invoke();
                break;
            // args[0] holds the ids of the friends who joined through the player's referral.
            case APIActionList.REFER_FRIEND_ADD_INVITEE_LISTENER:
                RewardInvitees((List<string>)args[0]);
                break;
        }
    }

    /// <summary>
    /// Each friend pays once: the ids are kept as processed, and ReferFriendMenu adds the chips
    /// when it closes.
    /// </summary>
    private void RewardInvitees(List<string> invitees)
    {
        int newInvitees = 0;
        foreach (string invitee in invitees)
        {
            if (!_processedInvitees.list.Contains(invitee))
            {
                _processedInvitees.list.Add(invitee);
                newInvitees++;
            }
        }

        if (newInvitees == 0) return;

        string json = JsonUtility.ToJson(_processedInvitees);
        SaveAndLoadProxy.Instance.Save(PROCESSED_INVITEES_SAVEKEY, json);
        Singleton<APIManager>.Instance.ReportAPIAction(APIActionList.REFER_FRIEND_SAVE_PROCESSED_INVITEES_TO_DB, json);

        int reward = GetRewardAmount() * newInvitees;
        MenuManager.Instance.Show<ReferFriendMenu>(LanguageManager.GetText("REFER_FRIEND").ToUpper(), UITools.ShortFormatNumber(reward, true, 10000, 3), LanguageManager.GetText("REFER_FRIEND_REWARD"), null, reward);
    }
}
