/*
 * Serializable detection and ban state: cooldown end time, realtime at ban, and two flags.
 */
using System;

[Serializable]
public class DetectionData
{
	public long cooldownEndTime;

	public int realtimeWhenBanned;

	public bool detectionFound;

	public bool playerIsBanned;
}
