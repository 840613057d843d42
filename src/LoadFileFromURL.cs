/*
 * Downloads a URL with WWW on a coroutine hosted by this singleton, then calls loadSuccess with
 * the finished request or loadFailed with an error string.
 */
using System;
using System.Collections;
using UnityEngine;

public class LoadFileFromURL : Singleton<LoadFileFromURL>
{
	public void Init()
	{
	}

	public void Load(string url, Action<WWW> loadSuccess, Action<string> loadFailed = null)
	{
		base.StartCoroutine(this.LoadFile(url, loadSuccess, loadFailed));
	}

	private IEnumerator LoadFile(string url, Action<WWW> loadSuccess, Action<string> loadFailed = null)
	{
		// An empty URL fails at once with "empty url"; request errors go to GameEvents and the
		// console before loadFailed is called.
		if (string.IsNullOrEmpty(url))
		{
			Debug.Log("LoadFileFromURL; NO URL");
			if (loadFailed != null)
			{
				loadFailed("empty url");
			}
		}
		else
		{
			WWW www = new WWW(url);
			yield return www;
			if (!string.IsNullOrEmpty(www.error))
			{
				GameEvents.LogError("LoadFileFromURL; failed to load file from url:" + url + ", error:" + www.error);
				Debug.LogError("LoadFileFromURL; failed to load file from url:" + url + ", error:" + www.error);
				if (loadFailed != null)
				{
					loadFailed(www.error);
				}
			}
			else
			{
				loadSuccess(www);
			}
		}
		yield break;
	}
}
