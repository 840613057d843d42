/*
 * Event data for an unlocked achievement: its name, an xp amount and an icon texture, all set in
 * the constructor.
 */
using System;
using UnityEngine;

public class GameServiceAchievementArgs : EventArgs
{
	public string name;
	public ulong xp;
	public Texture2D icon;
	
	public GameServiceAchievementArgs(string name, ulong xp, Texture2D icon)
	{
		this.name = name;
		this.xp = xp;
		this.icon = icon;
	}
}
