/*
 * Caches a sprite and a string per player id in two parallel dictionaries, reached through a
 * static Instance set in Awake and cleared with both pools in OnDestroy. Adds check only the
 * sprite dictionary, so a second add for an existing id is ignored and neither entry is replaced.
 */
using UnityEngine;
using System.Collections.Generic;

public class AvatarPool : MonoBehaviour 
{
	/// <summary>
	/// Only AddAvatarToPool adds keys, and it adds to both dictionaries together, so they hold the
	/// same ids.
	/// </summary>
	Dictionary<string, Sprite> m_FacebookAvatarPool = new Dictionary<string, Sprite>();
	Dictionary<string, string> m_AvatarStringPool = new Dictionary<string, string>();

	public void AddAvatarToPool(string playerId, Sprite avatar, string avatarString)  
	{
		if(AvatarExistsInPool(playerId))
		{
			return;
		}

		m_FacebookAvatarPool.Add(playerId, avatar);
		m_AvatarStringPool.Add(playerId, avatarString);
	}

	public bool AvatarExistsInPool(string playerId) 
	{
		return m_FacebookAvatarPool.ContainsKey(playerId);
	}

	public Sprite RetrieveFacebookAvatarFromPool(string playerId)
	{
		// A linear scan that returns null when the id is absent.
		foreach(KeyValuePair<string, Sprite> pair in m_FacebookAvatarPool)
		{
			if(pair.Key == playerId)
			{
				return pair.Value;
			}
		}
		return null;
	}

	public string RetrieveAvatarStringFromPool(string playerId)
	{
		foreach(KeyValuePair<string, string> pair in m_AvatarStringPool)
		{
			if(pair.Key == playerId)
			{
				return pair.Value;
			}
		}
		return null;
	}

	void ClearPool()
	{
		m_FacebookAvatarPool.Clear();
		m_AvatarStringPool.Clear();
	}

	static AvatarPool m_Instance;
	void Awake()
	{
		m_Instance = this;
	}

	void OnDestroy()
	{
		ClearPool();
		m_Instance = null;
	}

	public static AvatarPool Instance
	{
		get
		{
			return m_Instance;
		}
	}
}
