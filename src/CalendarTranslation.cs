/*
 * Serializable localized calendar text: a title and a list of special names.
 */
using System;
using System.Collections.Generic;

[Serializable]
public class CalendarTranslation
{
	public string title;

	public List<string> specialNames;
}
