/// <summary>
/// String constants naming three player mood states, one of them undefined.
/// </summary>
public class MoodTypes
{
    public const string UNDEFINED = "undefined";
    public const string STEAMY = "steamy";
    public const string NERVOUS = "nervous";
}
