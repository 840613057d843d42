/// <summary>
/// Language keys of the region offer packs.
/// </summary>
public class LocalizationConstants
{
    /// <summary>
    /// Each value is the same text as its constant name, so the key passed to the language lookup
    /// reads like the identifier.
    /// </summary>
    public const string STARTER_PACK = "STARTER_PACK";
    /// <summary>
    /// Each pack pairs a title key with a subtitle key of the same name plus _SUBTITLE.
    /// </summary>
    public const string STARTER_PACK_SUBTITLE = "STARTER_PACK_SUBTITLE";
    public const string SOUTH_AMERICA_PACK = "SOUTH_AMERICA_PACK";
    public const string SOUTH_AMERICA_PACK_SUBTITLE = "SOUTH_AMERICA_PACK_SUBTITLE";
    public const string EUROPE_PACK = "EUROPE_PACK";
    public const string EUROPE_PACK_SUBTITLE = "EUROPE_PACK_SUBTITLE";
    public const string ASIA_PACK = "ASIA_PACK";
    public const string ASIA_PACK_SUBTITLE = "ASIA_PACK_SUBTITLE";
    public const string AUSTRALIA_PACK = "AUSTRALIA_PACK";
    public const string AUSTRALIA_PACK_SUBTITLE = "AUSTRALIA_PACK_SUBTITLE";
    public const string WEST_COAST_PACK = "WEST_COAST_PACK";
    public const string WEST_COAST_PACK_SUBTITLE = "WEST_COAST_PACK_SUBTITLE";
}
