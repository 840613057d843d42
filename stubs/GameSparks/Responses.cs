// Stand-in for the GameSparks SDK responses (GameSparks.Api.Responses): typed views over the response JSON the stand-in's store gives.
using GameSparks.Core;

namespace GameSparks.Api.Responses
{
    public class GSTypedResponse
    {
        protected readonly GSData response;

        public GSTypedResponse(GSData data) { response = data ?? new GSData(); }

        public string JSONString { get { return response.JSON; } }
        public GSData Errors { get { return response.GetGSData("error"); } }
        public bool HasErrors { get { return Errors != null; } }
    }

    public class LogEventResponse : GSTypedResponse
    {
        public LogEventResponse(GSData data) : base(data) { }
        public GSData ScriptData { get { return response.GetGSData("scriptData"); } }
    }

    public class AccountDetailsResponse : GSTypedResponse
    {
        public AccountDetailsResponse(GSData data) : base(data) { }
        public string UserId { get { return response.GetString("userId"); } }
        public _Location Location { get { return new _Location(response.GetGSData("location")); } }

        public class _Location : GSTypedResponse
        {
            public _Location(GSData data) : base(data) { }
            public string Country { get { return response.GetString("country"); } }
        }
    }

    public class FacebookConnectResponse : GSTypedResponse
    {
        public FacebookConnectResponse(GSData data) : base(data) { }
    }

    public class LeaderboardDataResponse : GSTypedResponse
    {
        public LeaderboardDataResponse(GSData data) : base(data) { }
        public GSEnumerable<_LeaderboardData> Data { get { return new GSEnumerable<_LeaderboardData>(response.GetGSDataList("data"), d => new _LeaderboardData(d)); } }

        public class _LeaderboardData : GSTypedResponse
        {
            public _LeaderboardData(GSData data) : base(data) { }
        }
    }

    public class ListChallengeResponse : GSTypedResponse
    {
        public ListChallengeResponse(GSData data) : base(data) { }
        public GSEnumerable<_Challenge> ChallengeInstances { get { return new GSEnumerable<_Challenge>(response.GetGSDataList("challengeInstances"), d => new _Challenge(d)); } }

        public class _Challenge : GSTypedResponse
        {
            public _Challenge(GSData data) : base(data) { }
            public string ChallengeId { get { return response.GetString("challengeId"); } }
            public _PlayerDetail Challenger { get { return new _PlayerDetail(response.GetGSData("challenger")); } }
            public GSEnumerable<_PlayerDetail> Challenged { get { return new GSEnumerable<_PlayerDetail>(response.GetGSDataList("challenged"), d => new _PlayerDetail(d)); } }

            public class _PlayerDetail : GSTypedResponse
            {
                public _PlayerDetail(GSData data) : base(data) { }
                public string Id { get { return response.GetString("id"); } }
                public string Name { get { return response.GetString("name"); } }
                public GSData ExternalIds { get { return response.GetGSData("externalIds") ?? new GSData(); } }
            }
        }
    }

    public class ListGameFriendsResponse : GSTypedResponse
    {
        public ListGameFriendsResponse(GSData data) : base(data) { }
        public GSEnumerable<_Player> Friends { get { return new GSEnumerable<_Player>(response.GetGSDataList("friends"), d => new _Player(d)); } }

        public class _Player : GSTypedResponse
        {
            public _Player(GSData data) : base(data) { }
        }
    }

    public class PushRegistrationResponse : GSTypedResponse
    {
        public PushRegistrationResponse(GSData data) : base(data) { }
    }
}
