// Stand-in for the GameSparks SDK requests (GameSparks.Api.Requests): each answers on a later frame from the stand-in's store, or with an empty success.
using System;
using System.Text.Json.Nodes;
using GameSparks.Api.Responses;
using GameSparks.Core;
using UnityEngine;

namespace GameSparks.Api.Requests
{
    public abstract class GSTypedRequest<TRequest, TResponse> where TRequest : GSTypedRequest<TRequest, TResponse>
    {
        protected readonly JsonObject m_Request = new JsonObject();
        readonly Func<GSData, TResponse> m_Make;

        protected GSTypedRequest(Func<GSData, TResponse> make)
        {
            m_Make = make;
            m_Request["@class"] = "." + GetType().Name;
        }

        protected TRequest Set(string name, JsonNode value) { m_Request[name] = value; return (TRequest)this; }

        /// <summary>The store key this request answers from.</summary>
        protected virtual string StoreKey { get { return GetType().Name; } }

        /// <summary>The answer when the store holds none: an empty success.</summary>
        protected virtual JsonObject DefaultResponse() { return new JsonObject(); }

        protected virtual void OnAnswered(GSData response) { }

        /// <summary>
        /// Nothing goes over the network as in the real SDK: the request is recorded in
        /// SentRequests and answered from the store or DefaultResponse, and OnAnswered and the
        /// callback run on a later frame.
        /// </summary>
        public void Send(Action<TResponse> callback)
        {
            string sent = m_Request.ToJsonString();
            GameSparksStandIn.SentRequests.Add(sent);
            string stored = GameSparksStandIn.Lookup(StoreKey);
            JsonObject body = stored != null ? GSData.Parse(stored) : DefaultResponse();
            body["@class"] = "." + GetType().Name.Replace("Request", "Response");
            var data = new GSData(body);
            Debug.Log("GameSparks stand-in: " + sent + " -> " + data.JSON);
            Later.Run(() =>
            {
                OnAnswered(data);
                callback?.Invoke(m_Make(data));
            });
        }
    }

    public class LogEventRequest : GSTypedRequest<LogEventRequest, LogEventResponse>
    {
        public LogEventRequest() : base(d => new LogEventResponse(d)) { }

        public LogEventRequest SetEventKey(string eventKey) { return Set("eventKey", eventKey); }
        public LogEventRequest SetEventAttribute(string name, string value) { return Set(name, value); }
        public LogEventRequest SetEventAttribute(string name, long value) { return Set(name, value); }
        public LogEventRequest SetEventAttribute(string name, GSData value) { return Set(name, value?.m_Node.DeepClone()); }

        protected override string StoreKey { get { return (string)m_Request["eventKey"]; } }
        protected override JsonObject DefaultResponse() { return new JsonObject { ["scriptData"] = new JsonObject() }; }
    }

    public class AccountDetailsRequest : GSTypedRequest<AccountDetailsRequest, AccountDetailsResponse>
    {
        public AccountDetailsRequest() : base(d => new AccountDetailsResponse(d)) { }

        protected override JsonObject DefaultResponse()
        {
            return new JsonObject
            {
                ["userId"] = GameSparksStandIn.LocalUserId,
                ["displayName"] = GameSparksStandIn.LocalDisplayName,
                ["location"] = new JsonObject()
            };
        }
    }

    public class FacebookConnectRequest : GSTypedRequest<FacebookConnectRequest, FacebookConnectResponse>
    {
        public FacebookConnectRequest() : base(d => new FacebookConnectResponse(d)) { }

        public FacebookConnectRequest SetAccessToken(string accessToken) { return Set("accessToken", accessToken); }
        public FacebookConnectRequest SetDoNotLinkToCurrentPlayer(bool value) { return Set("doNotLinkToCurrentPlayer", value); }
        public FacebookConnectRequest SetSwitchIfPossible(bool value) { return Set("switchIfPossible", value); }

        /// <summary>
        /// The access token is never checked, unlike on a real server: any token, or none, signs in
        /// the local player unless the store holds another answer.
        /// </summary>
        protected override JsonObject DefaultResponse()
        {
            return new JsonObject
            {
                ["authToken"] = "local-auth-token",
                ["displayName"] = GameSparksStandIn.LocalDisplayName,
                ["newPlayer"] = false,
                ["userId"] = GameSparksStandIn.LocalUserId
            };
        }

        protected override void OnAnswered(GSData response)
        {
            string userId = response.GetString("userId");
            if (response.GetGSData("error") == null && userId != null) GS.RaiseAuthenticated(userId);
        }
    }

    public class LeaderboardDataRequest : GSTypedRequest<LeaderboardDataRequest, LeaderboardDataResponse>
    {
        public LeaderboardDataRequest() : base(d => new LeaderboardDataResponse(d)) { }

        public LeaderboardDataRequest SetEntryCount(long entryCount) { return Set("entryCount", entryCount); }
        public LeaderboardDataRequest SetLeaderboardShortCode(string shortCode) { return Set("leaderboardShortCode", shortCode); }
        public LeaderboardDataRequest SetSocial(bool social) { return Set("social", social); }

        protected override JsonObject DefaultResponse() { return new JsonObject { ["data"] = new JsonArray() }; }
    }

    public class ListChallengeRequest : GSTypedRequest<ListChallengeRequest, ListChallengeResponse>
    {
        public ListChallengeRequest() : base(d => new ListChallengeResponse(d)) { }

        public ListChallengeRequest SetEntryCount(long entryCount) { return Set("entryCount", entryCount); }
        public ListChallengeRequest SetShortCode(string shortCode) { return Set("shortCode", shortCode); }
        public ListChallengeRequest SetState(string state) { return Set("state", state); }

        /// <summary>Received and issued requests are separate lists on the server, so each state has its own key.</summary>
        protected override string StoreKey { get { return "ListChallengeRequest." + (string)m_Request["state"]; } }

        protected override JsonObject DefaultResponse() { return new JsonObject { ["challengeInstances"] = new JsonArray() }; }
    }

    public class ListGameFriendsRequest : GSTypedRequest<ListGameFriendsRequest, ListGameFriendsResponse>
    {
        public ListGameFriendsRequest() : base(d => new ListGameFriendsResponse(d)) { }

        protected override JsonObject DefaultResponse() { return new JsonObject { ["friends"] = new JsonArray() }; }
    }

    public class PushRegistrationRequest : GSTypedRequest<PushRegistrationRequest, PushRegistrationResponse>
    {
        public PushRegistrationRequest() : base(d => new PushRegistrationResponse(d)) { }

        public PushRegistrationRequest SetDeviceOS(string deviceOS) { return Set("deviceOS", deviceOS); }
        public PushRegistrationRequest SetPushId(string pushId) { return Set("pushId", pushId); }
    }
}
