using System;
using System.Globalization;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Shared UI helpers: the game's colours, number and time formatting, and counting labels.
/// </summary>
public static class UITools
{
    public static readonly Color COLOR_RED = HexToColor("#F5184B");
    public static readonly Color COLOR_BLUE = HexToColor("#51AEFA");

    private const string CURRENCY_SYMBOL = "$";
    private static readonly string[] NUMBER_SUFFIXES = { "K", "M", "B", "T" };

    /// <summary>
    /// "RRGGBB" or "RRGGBBAA", with or without a leading '#'.
    /// </summary>
    public static Color HexToColor(string hex)
    {
        hex = hex.TrimStart('#');
        float r = int.Parse(hex.Substring(0, 2), NumberStyles.HexNumber) / 255f;
        float g = int.Parse(hex.Substring(2, 2), NumberStyles.HexNumber) / 255f;
        float b = int.Parse(hex.Substring(4, 2), NumberStyles.HexNumber) / 255f;
        float a = hex.Length >= 8 ? int.Parse(hex.Substring(6, 2), NumberStyles.HexNumber) / 255f : 1f;
        return new Color(r, g, b, a);
    }

    /// <summary>
    /// "mm:ss", or "hh:mm:ss" from one hour up; negative times show as "00:00".
    /// </summary>
    public static string FormatTimeSeconds(long seconds)
    {
        if (seconds < 0)
        {
            seconds = 0;
        }

        long hours = seconds / 3600;
        long minutes = seconds / 60 % 60;
        long secs = seconds % 60;
        return hours > 0
            ? string.Format("{0:00}:{1:00}:{2:00}", hours, minutes, secs)
            : string.Format("{0:00}:{1:00}", minutes, secs);
    }

    public static string ShortFormatNumber(this int value, bool currencySymbol = false, long threshold = 1000, int digits = 3)
    {
        return ShortFormatNumber((long)value, currencySymbol, threshold, digits);
    }

    /// <summary>
    /// Below threshold the whole number is shown (9,999); from it on the number is cut to
    /// "digits" significant digits with a suffix: 1500 gives 1.5K, 12345 gives 12.3K, 2000000
    /// gives 2M. Digits are dropped, never rounded up.
    /// </summary>
    public static string ShortFormatNumber(this long value, bool currencySymbol = false, long threshold = 1000, int digits = 3)
    {
        string text;
        if (Math.Abs(value) < Math.Max(threshold, 1000))
        {
            text = value.ToString("N0", CultureInfo.InvariantCulture);
        }
        else
        {
            double scaled = value;
            int suffix = -1;
            while (Math.Abs(scaled) >= 1000 && suffix < NUMBER_SUFFIXES.Length - 1)
            {
                scaled /= 1000;
                suffix++;
            }

            int decimals = Math.Max(0, digits - ((long)Math.Abs(scaled)).ToString().Length);
            double factor = Math.Pow(10, decimals);
            scaled = Math.Truncate(scaled * factor) / factor;
            text = scaled.ToString("0." + new string('#', decimals), CultureInfo.InvariantCulture) + NUMBER_SUFFIXES[suffix];
        }

        return currencySymbol ? CURRENCY_SYMBOL + text : text;
    }

    public static string StringFormatCurrency(long value)
    {
        return CURRENCY_SYMBOL + StringFormatCurrencyWithoutSymbol(value);
    }

    public static string StringFormatCurrencyWithoutSymbol(long value)
    {
        return value.ToString("N0", CultureInfo.InvariantCulture);
    }

    /// <summary>
    /// Counts the label from one chip amount to another over "speed" seconds, in the currency
    /// format (with or without the symbol), then calls onComplete.
    /// </summary>
    public static void TweenChips(Text text, long from, long to, float speed, bool currencySymbol, Action onComplete)
    {
        long value = from;
        DOTween.To(() => value, x =>
        {
            value = x;
            text.text = currencySymbol ? StringFormatCurrency(value) : StringFormatCurrencyWithoutSymbol(value);
        }, to, speed).OnComplete(() =>
        {
            if (onComplete != null)
            {
                onComplete();
            }
        });
    }

    /// <summary>
    /// Counts the label from one ticket amount to another over "speed" seconds; tickets are shown
    /// unformatted.
    /// </summary>
    public static void TweenTickets(Text text, long from, int to, float speed, Action onComplete)
    {
        long value = from;
        DOTween.To(() => value, x =>
        {
            value = x;
            text.text = value.ToString();
        }, (long)to, speed).OnComplete(() =>
        {
            if (onComplete != null)
            {
                onComplete();
            }
        });
    }

    /// <summary>
    /// Seconds since 1970-01-01 UTC to a UTC DateTime.
    /// </summary>
    public static DateTime UnixTimeStampToDateTime(double unixTimeStamp)
    {
        return new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc).AddSeconds(unixTimeStamp);
    }
}
