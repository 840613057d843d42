/*
 * Serializable list of calendar objectives.
 */
using System;
using System.Collections.Generic;

[Serializable]
public class ObjectivesSettings
{
	public List<CalendarObjective> objectives;
}
