/*
 * Starts the API layer by copying the build platform from GameManager into the APIManager
 * singleton and subscribing to APIManager's static ready, completion and failure events. It then
 * registers each proxy by type name, together with the platforms that proxy applies to, and calls
 * APIManager.Init last. GameManager.AddGameObjects calls Init during its own Init, after the
 * GameManager instance has been assigned, so GameManager.Instance is non-null here.
 */
using System.Collections.Generic;
using UnityEngine;

public class APIManagerProxy : Singleton<APIManagerProxy> {
	
	/// <summary>
	/// Must run after GameManager.Instance is set, because its first line reads buildPlatform
	/// through it. Calling Init a second time would add the three event handlers again, so each
	/// event would then reach them twice.
	/// </summary>
	public void Init()
	{
		// The platform is assigned first, so it is already in place when the registrations and
		// APIManager.Init below run.
		Singleton<APIManager>.Instance.platform = GameManager.Instance.buildPlatform;
		// Subscribing before APIManager.Init means that a ready, completion or failure event
		// raised during Init still reaches these handlers.
		APIManager.OnAPIManagerReady += OnAPIManagerReady;
		APIManager.OnAPIActionComplete += OnAPIActionComplete;
		APIManager.OnAPIActionFail += OnAPIActionFail;
		
		// Each registration pairs a proxy type name with the platforms it applies to. Names given
		// as literals are not checked by the compiler, so renaming such a class means updating its
		// string here by hand.
		Singleton<APIManager>.Instance.AddAPIProxy("UnityAdsAPIProxy"		       ,new List<BuildPlatform>(){BuildPlatform.GooglePlay, BuildPlatform.iOS});
		Singleton<APIManager>.Instance.AddAPIProxy("SteamInAppAPIProxy"		   	   ,new List<BuildPlatform>(){BuildPlatform.Steam});
		Singleton<APIManager>.Instance.AddAPIProxy("UnityInAppAPIProxy"	           ,new List<BuildPlatform>(){BuildPlatform.GooglePlay, BuildPlatform.iOS});
		Singleton<APIManager>.Instance.AddAPIProxy("FacebookInAppApiProxy"	       ,new List<BuildPlatform>(){BuildPlatform.Gameroom});
		Singleton<APIManager>.Instance.AddAPIProxy("DeltaDNAAPIProxy"	           ,new List<BuildPlatform>(){BuildPlatform.GooglePlay, BuildPlatform.iOS, BuildPlatform.Steam, BuildPlatform.Gameroom});
		Singleton<APIManager>.Instance.AddAPIProxy("AppsflyerAPIProxy"	           ,new List<BuildPlatform>(){BuildPlatform.GooglePlay, BuildPlatform.iOS});
		Singleton<APIManager>.Instance.AddAPIProxy("AndroidLocalNotificationAPIProxy" ,new List<BuildPlatform>(){BuildPlatform.GooglePlay});
		Singleton<APIManager>.Instance.AddAPIProxy("IOSLocalNotificationApiProxy"	  ,new List<BuildPlatform>(){BuildPlatform.iOS});
		Singleton<APIManager>.Instance.AddAPIProxy("iOSRateUsPopupAPIProxy"			  ,new List<BuildPlatform>(){BuildPlatform.iOS});
		Singleton<APIManager>.Instance.AddAPIProxy("FacebookAPIProxy"				  ,new List<BuildPlatform>(){BuildPlatform.iOS, BuildPlatform.GooglePlay, BuildPlatform.Gameroom});
		
		// typeof(T).ToString() yields the type's full name, so renaming the class keeps this
		// registration in step, and deleting the class fails compilation.
		Singleton<APIManager>.Instance.AddAPIProxy(typeof(GSFacebookConnectAPIProxy).ToString()       ,new List<BuildPlatform>(){BuildPlatform.iOS, BuildPlatform.GooglePlay, BuildPlatform.Gameroom});
		Singleton<APIManager>.Instance.AddAPIProxy(typeof(GSSavePlayerAPIProxy).ToString()     	   ,new List<BuildPlatform>(){BuildPlatform.iOS, BuildPlatform.GooglePlay, BuildPlatform.Gameroom});
		Singleton<APIManager>.Instance.AddAPIProxy(typeof(GSGetFriendlistAPIProxy).ToString()          ,new List<BuildPlatform>(){BuildPlatform.iOS, BuildPlatform.GooglePlay, BuildPlatform.Gameroom});
		Singleton<APIManager>.Instance.AddAPIProxy(typeof(GSAccountDetailsAPIProxy).ToString()       ,new List<BuildPlatform>(){BuildPlatform.iOS, BuildPlatform.GooglePlay, BuildPlatform.Gameroom});
		Singleton<APIManager>.Instance.AddAPIProxy(typeof(GSDeletePlayerAPIProxy).ToString()         ,new List<BuildPlatform>(){BuildPlatform.iOS, BuildPlatform.GooglePlay, BuildPlatform.Gameroom});
		Singleton<APIManager>.Instance.AddAPIProxy(typeof(GSRetrieveLeaderboardAPIProxy).ToString()  ,new List<BuildPlatform>(){BuildPlatform.iOS, BuildPlatform.GooglePlay, BuildPlatform.Gameroom});
		// Unlike the other GameSparks proxies around it, this one lists only iOS and GooglePlay,
		// without Gameroom.
		Singleton<APIManager>.Instance.AddAPIProxy(typeof(GSRegisterPushAPIProxy).ToString()         ,new List<BuildPlatform>(){BuildPlatform.iOS, BuildPlatform.GooglePlay});
		
		Singleton<APIManager>.Instance.AddAPIProxy(typeof(GSSendFriendRequestAPIProxy).ToString()       ,new List<BuildPlatform>(){BuildPlatform.iOS, BuildPlatform.GooglePlay, BuildPlatform.Gameroom});
		Singleton<APIManager>.Instance.AddAPIProxy(typeof(GSGetFriendRequestsAPIProxy).ToString()       ,new List<BuildPlatform>(){BuildPlatform.iOS, BuildPlatform.GooglePlay, BuildPlatform.Gameroom});
		Singleton<APIManager>.Instance.AddAPIProxy(typeof(GSGetFriendCodeAPIProxy).ToString()           ,new List<BuildPlatform>(){BuildPlatform.iOS, BuildPlatform.GooglePlay, BuildPlatform.Gameroom});
		Singleton<APIManager>.Instance.AddAPIProxy(typeof(GSCompleteFriendRequestAPIProxy).ToString()   ,new List<BuildPlatform>(){BuildPlatform.iOS, BuildPlatform.GooglePlay, BuildPlatform.Gameroom});
		Singleton<APIManager>.Instance.AddAPIProxy(typeof(GSAddFriendByCodeAPIProxy).ToString()         ,new List<BuildPlatform>(){BuildPlatform.iOS, BuildPlatform.GooglePlay, BuildPlatform.Gameroom});
		Singleton<APIManager>.Instance.AddAPIProxy(typeof(GSWithdrawFriendRequestAPIProxy).ToString()   ,new List<BuildPlatform>(){BuildPlatform.iOS, BuildPlatform.GooglePlay, BuildPlatform.Gameroom});
		Singleton<APIManager>.Instance.AddAPIProxy(typeof(GSGetDeclinedFriendRequestsAPIProxy).ToString()   ,new List<BuildPlatform>(){BuildPlatform.iOS, BuildPlatform.GooglePlay, BuildPlatform.Gameroom});
		Singleton<APIManager>.Instance.AddAPIProxy(typeof(GSChallengeMessagesListenerAPIProxy).ToString()   ,new List<BuildPlatform>(){BuildPlatform.iOS, BuildPlatform.GooglePlay, BuildPlatform.Gameroom});
		
		Singleton<APIManager>.Instance.AddAPIProxy("FirebaseMessagingAPIProxy" ,new List<BuildPlatform>(){BuildPlatform.GooglePlay});
		Singleton<APIManager>.Instance.AddAPIProxy(typeof(DMPApiProxy).ToString()			   	  ,new List<BuildPlatform>(){BuildPlatform.GooglePlay});
		Singleton<APIManager>.Instance.AddAPIProxy(typeof(ReferralAPIProxy).ToString()		   	  ,new List<BuildPlatform>(){BuildPlatform.GooglePlay, BuildPlatform.iOS});
		
		// Called last, after every proxy has been added, so all the registrations above are in
		// place when APIManager initialises.
		Singleton<APIManager>.Instance.Init();
	}
	
	/// <summary>
	/// Only logs a line; Init subscribes it to APIManager.OnAPIManagerReady.
	/// </summary>
	private void OnAPIManagerReady()
	{
		Debug.Log("APIManagerProxy; OnAPIManagerReady;");
	}

	/// <summary>
	/// The signature must match the delegate type of APIManager.OnAPIActionComplete for the += in
	/// Init to compile. An action name with no case label passes through the switch with no effect.
	/// </summary>
	private void OnAPIActionComplete(string actionName, IAPIProxy senderAPI, string message, params object[] args)
	{
		switch(actionName)
		{
		case APIActionList.INIT_DB:
			break;
		}
	}

	/// <summary>
	/// Has the same signature and switch as the completion handler, and Init subscribes it to
	/// OnAPIActionFail.
	/// </summary>
	private void OnAPIActionFail(string actionName, IAPIProxy senderAPI, string message, params object[] args)
	{
		switch(actionName)
		{
		case APIActionList.INIT_DB:
			break;
		}
	}

}
