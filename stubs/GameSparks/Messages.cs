// Stand-in for the GameSparks SDK's pushed messages (GameSparks.Api.Messages): no server pushes here, so a Listener runs only when a test invokes it with a message it builds from JSON.
using System;
using GameSparks.Core;

namespace GameSparks.Api.Messages
{
    public abstract class GSMessage
    {
        protected readonly GSData data;

        protected GSMessage(GSData data) { this.data = data ?? new GSData(); }

        public string Summary { get { return data.GetString("summary"); } }
    }

    public class ChallengeIssuedMessage : GSMessage
    {
        public static Action<ChallengeIssuedMessage> Listener;
        public ChallengeIssuedMessage(GSData data) : base(data) { }
    }

    public class ChallengeDeclinedMessage : GSMessage
    {
        public static Action<ChallengeDeclinedMessage> Listener;
        public ChallengeDeclinedMessage(GSData data) : base(data) { }
    }

    public class ChallengeWithdrawnMessage : GSMessage
    {
        public static Action<ChallengeWithdrawnMessage> Listener;
        public ChallengeWithdrawnMessage(GSData data) : base(data) { }
    }

    public class ScriptMessage : GSMessage
    {
        public static Action<ScriptMessage> Listener;
        public ScriptMessage(GSData data) : base(data) { }
        public string ExtCode { get { return data.GetString("extCode"); } }
    }
}
