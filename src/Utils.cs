/// <summary>
/// Formats a count of seconds as zero-padded minutes and seconds.
/// </summary>
public class Utils
{

    public static string GetTimeString(int time)
    {
        // Hours are dropped because minutes wrap at 60: 3725 gives 62 % 60 = 2 and 3725 % 60 = 5,
        // so the result is "02:05".
        string s = AddZeroes(((time/60)%60).ToString(), 2) + ":" + AddZeroes(((time)%60).ToString(), 2);
        return s;
    }

    private static string AddZeroes(string input, int length)
    {
        string s = input;
        while (s.Length < length)
        {
            s = "0" + s;
        }
        return s;
    }
}
