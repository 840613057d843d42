using System;

public class PokerMath
{
    /// <summary>
    /// One shared generator; System.Random is not thread-safe, so call it from the main thread
    /// only.
    /// </summary>
    private static readonly System.Random random = new System.Random();

    /// <summary>
    /// Returns long value of parameter d according to midpointrounding.
    /// </summary>
    public static long RoundToLong(double d)
    {
        // The cast to long truncates after rounding; values beyond the long range do not convert
        // correctly.
        return (long)Round(d);
    }

    /// <summary>
    /// Returns double value of parameter d according to midpointrounding.
    /// </summary>
    public static double Round(double d)
    {
        // Halves round away from zero: 2.5 gives 3 and -2.5 gives -3, where Math.Round's default
        // would give 2.
        return Math.Round(d, MidpointRounding.AwayFromZero);
    }

    public static int RandomInt(int min, int max)
    {
        // The upper bound is exclusive: RandomInt(1, 4) yields 1, 2 or 3. Next throws if min >
        // max.
        return random.Next(min,max);
    }

    public static int RandomInt(int max)
    {
        return RandomInt(0,max);
    }

    public static double RandomDouble(double min,double max)
    {
        // Result is in [min, max); with min 2 and max 5, a draw of 0.5 gives 3.5.
        return random.NextDouble() * (max - min) + min;
    }

    public static double RandomDouble(double max)
    {
        return RandomDouble(0,max);
    }

    /// <summary>
    /// Returns int value of parameter d according to Math.Celing.
    /// </summary>
    public static int CeilToInt(double d)
    {
        // Casting to int overflows for values beyond the int range.
        return (int)Math.Ceiling(d);
    }

    /// <summary>
    /// Returns double value of parameter d according to Math.Celing.
    /// </summary>
    public static double CeilToDouble(double d)
    {
        return Math.Ceiling(d);
    }

}
