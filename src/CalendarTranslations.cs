/*
 * Serializable calendar text set, with one CalendarTranslation field for each of seven languages.
 */
using System;

[Serializable]
public class CalendarTranslations
{
	public CalendarTranslation english;

	public CalendarTranslation german;

	public CalendarTranslation spanish;

	public CalendarTranslation french;

	public CalendarTranslation italian;

	public CalendarTranslation portuguese;

	public CalendarTranslation russian;
}
