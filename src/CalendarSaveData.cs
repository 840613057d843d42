/*
 * Serializable calendar save record: an id, per-day records and a separate end-day record.
 */
using System;
using System.Collections.Generic;

[Serializable]
public class CalendarSaveData
{
	public int id;

	public List<CalendarDaySaveData> days;

	public CalendarDaySaveData endDay;
}
