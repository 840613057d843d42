/*
 * Checks connectivity by fetching a fixed web address in a coroutine, then runs the failure or
 * success callback depending on the request's error.
 */
using UnityEngine;
using System.Collections;
using System;

public class InternetConnection : Singleton<InternetConnection>
{
	
	public void Init()
	{

		
	
	}

	/// <summary>
	/// The check runs as a coroutine on this object, so it must be active when this is called.
	/// </summary>
	public void CheckConnection(Action actionFailed, Action actionSuccess)
	{
		StartCoroutine (CheckInternetConnection (actionFailed, actionSuccess));
	}


	IEnumerator CheckInternetConnection(Action actionFailed, Action actionSuccess) {
		WWW www = new WWW ("http://google.com");
		yield return www;

		// Any non-null error counts as offline; a null callback is skipped.
		if (www.error != null) {
			Debug.Log ("CheckInternetConnection; Failed; error: " + www.error);
			if (actionFailed != null)
				actionFailed ();		
		}
		else {
			if (actionSuccess != null)
				actionSuccess ();		
		}
	}

	public void ShowNoInternetConnectionMessage(){
		MenuManager.Instance.Show<MessageMenu>(LanguageManager.GetText("NO_INTERNET_CONNECTION").ToUpper(), LanguageManager.GetText("NO_INTERNET_CONNECTION_MESSAGE"));
	}
}
