/*
 * Serializable per-day calendar save record: state, claimed flag, completedInRegion count and
 * objective.
 */
using System;

[Serializable]
public class CalendarDaySaveData
{
	public CalendarDayState state;
	public bool claimed;

	public int completedInRegion;

	public CalendarObjective objective;
}
