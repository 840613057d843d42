// Stand-in for the Google Play services Java bindings (Com.Google.Android.Gms.*) that the game's own Result.cs and Stats.cs name; types only, nothing calls them.
namespace Com.Google.Android.Gms.Common.Api
{
    public class Status { }
    public class GoogleApiClient { }
    public class PendingResult<R> { }
}

namespace Com.Google.Android.Gms.Games.Stats
{
    public class PlayerStats { }
    public class Stats_LoadPlayerStatsResultObject { }
}
