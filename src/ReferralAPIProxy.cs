using System.Collections.Generic;
using Referral;

/// <summary>
/// Handles the refer-a-friend actions on the referral back end: signs the player in, creates the
/// player's referral link, listens for the friends who joined through it (completing with their
/// ids on every answer) and saves the invitees already rewarded.
/// </summary>
public class ReferralAPIProxy : IAPIProxy
{
	private List<string> _interestedActions = new List<string>() {
		APIActionList.REFER_FRIEND_AUTHENTICATE_USER,
		APIActionList.REFER_FRIEND_CREATE_REFERRAL_LINK,
		APIActionList.REFER_FRIEND_ADD_INVITEE_LISTENER,
		APIActionList.REFER_FRIEND_SAVE_PROCESSED_INVITEES_TO_DB
	};
	public List<string> interestedActions => _interestedActions;

	private int _instanceId;
	public int instanceId { get => _instanceId; set => _instanceId = value; }

	private string _userId;

	public void ReportAction(string actionName, BuildPlatform platform, params object[] args)
	{
		switch (actionName)
		{
			case APIActionList.REFER_FRIEND_AUTHENTICATE_USER:
				ReferralBackend.SignIn((error, userId) => {
					if (error == null) _userId = userId;
					Answer(actionName, error, userId);
				});
				break;
			case APIActionList.REFER_FRIEND_CREATE_REFERRAL_LINK:
				ReferralBackend.CreateReferralLink(_userId, (error, link) => Answer(actionName, error, link));
				break;
			case APIActionList.REFER_FRIEND_ADD_INVITEE_LISTENER:
				ReferralBackend.ListenForInvitees(_userId, (error, invitees) => Answer(actionName, error, invitees));
				break;
			case APIActionList.REFER_FRIEND_SAVE_PROCESSED_INVITEES_TO_DB:
				ReferralBackend.SaveProcessedInvitees(_userId, (string) args[0], (error, json) => Answer(actionName, error, json));
				break;
		}
	}

	public void Start() {

	}

	private void Answer(string actionName, string error, object result)
	{
		if (error == null)
			APIManager.Instance.CompleteAPIAction(actionName, this, "", result);
		else
			APIManager.Instance.FailAPIAction(actionName, this, error);
	}
}
