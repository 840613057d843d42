/*
 * Defines the string names under which actions are requested from and reported back by the API
 * layer. Proxies such as GSFacebookConnectAPIProxy list these names in interestedActions, and
 * APIManagerProxy switches on them when completion and failure events arrive. Matching is by
 * exact, case-sensitive string value, so use the constant rather than retyping its literal.
 */
using UnityEngine;

/// <summary>
/// Holds only const strings and is never instantiated in the shown code. Because the values are
/// const, they are compiled into each caller, so changing one means rebuilding every assembly that
/// references it. Being const also lets them serve as case labels in a switch.
/// </summary>
public class APIActionList
{

	/// <summary>
	/// APIManagerProxy has case labels for this name in both its completion handler and its failure
	/// handler.
	/// </summary>
	public const string INIT_DB = "initDB";

	public const string REFER_FRIEND_SAVE_INVITEE_TO_DB = "referFriendSaveInviteeToDB";
	public const string REFER_FRIEND_SAVE_INVITER_TO_DB = "referFriendSaveInviterToDB";
	public const string REFER_FRIEND_CHECK_INVITE_USED_ALREADY = "referFriendCheckInviteUsedAlready";
	public const string REFER_FRIEND_GET_REFERRAL_CODE = "referFriendGetReferralCode";


	public const string REFER_FRIEND_CREATE_REFERRAL_LINK = "referFriendCreateReferralLink";
	public const string REFER_FRIEND_AUTHENTICATE_USER = "referFriendAuthenticateUser";
	public const string REFER_FRIEND_ADD_INVITEE_LISTENER = "referFriendAddInviteeListener";
	public const string REFER_FRIEND_UPDATE_DEBUG_LOG = "referFriendUpdateDebugLog";
	public const string REFER_FRIEND_SAVE_PROCESSED_INVITEES_TO_DB = "referFriendSaveProcessedInviteesToDB";

	// advertising actions
	public const string SHOW_INCENTIVIZED_AD = "showIncentivizedAd";
	public const string SHOW_INTERSTITIAL_AD = "showInterstitialAd";
	public const string FETCH_INTERSTITIAL_AD = "fetchInterstitialAd";
	public const string FETCH_INCENTIVIZED_AD = "fetchIncentivizedAd";

	// iap actions
	public const string SHOP_INIT = "shopInit";
	public const string SHOP_PURCHASE_PRODUCT = "shopPurchaseProduct";

	// DataSink Actions
	public const string LOG_DESIGN_EVENT = "logDesignEvent";
	public const string LOG_BUSINESS_EVENT = "logBusinessEvent";
	public const string LOG_SINK_EVENT = "logSinkEvent";
	public const string LOG_SOURCE_EVENT = "logSourceEvent";
	/// <summary>
	/// Its value starts with an uppercase letter, unlike its neighbours, so a comparison against a
	/// hand-typed lowercase literal would not match it.
	/// </summary>
	public const string SET_CUSTOM_DIMENSION = "SetCustomDimension";

	// AB Test
	public const string AB_TEST = "abTest";
	// Notification Actions
	public const string LN_SCHEDULE_NOTIFICATION = "lnScheduleNotification";
	public const string LN_CLEAR_ALL_NOTIFICATIONS = "lnClearAllNotification";
	public const string LN_CLEAR_NOTIFICATION = "lnClearNotification";

	// rate us
	public const string RATEUS_POPUP = "rateUsPopup";
	public const string WRITE_REVIEW_POPUP = "writeReviewPopup";

	// Facebook Actions
	public const string FACEBOOK_INIT = "facebookInit";
	public const string FACEBOOK_LOGIN = "facebookLogin";
	public const string FACEBOOK_LOGOUT = "facebookLogout";
	public const string FACEBOOK_GAMESPARKS = "facebookGamesparks";
	public const string FACEBOOK_USERNAME = "facebookUserName";
	public const string FACEBOOK_INVITE = "facebookInvite";
	public const string FACEBOOK_CHECK_AUTHENTICATION = "facebookCheckAuthentication";


	// database actions
	public const string BACKEND_AUTHENTICATE = "backendAuthenticate";
	public const string BACKEND_SAVE_PROFILE = "backendSaveProfile";
	public const string BACKEND_GET_SOCIAL_FRIENDLIST = "backendGetSocialFriendlist";
	public const string BACKEND_ACCOUNT_DETAILS = "backendAccountDetails";
	public const string BACKEND_DELETE_PLAYER = "backendDeletePlayer";
	public const string BACKEND_RETRIEVE_LEADERBOARD = "backendRetrieveLeaderboard";

	// social actions
	public const string BACKEND_CREATE_FRIEND_REQUEST = "backendCreateFriendRequest";
	public const string BACKEND_GET_FRIEND_REQUESTS = "backendGetFriendRequests";
	public const string BACKEND_GET_FRIEND_CODE = "backendGetFriendCode";
	public const string BACKEND_COMPLETE_FRIEND_REQUEST = "backendCompleteFriendRequest";
	public const string BACKEND_ADD_FRIEND_BY_CODE = "backendAddFriendByCode";
	public const string BACKEND_WITHDRAW_FRIEND_REQUEST = "backendWithdrawFriendRequest";
	public const string BACKEND_GET_DECLINED_FRIEND_REQUESTS = "backendGetDeclinedFriendRequests";


	/// <summary>
	/// The value is pushMessageInit, which is not a form of the constant's name; any code that
	/// matches on raw strings must use this value.
	/// </summary>
	public const string FIREBASE_MESSAGING_INIT = "pushMessageInit";
	
	// Firebase Cloud Messaging
	public const string REGISTER_PUSH_TOKEN = "registerPushToken";

}
