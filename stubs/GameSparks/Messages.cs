// Stand-in for the GameSparks SDK's pushed messages (GameSparks.Api.Messages): no server pushes here, so no Listener ever runs.
using System;
using GameSparks.Core;

namespace GameSparks.Api.Messages
{
    public abstract class GSMessage
    {
        /// <summary>
        /// Here data always starts as a new, empty GSData, whereas the SDK fills it from the
        /// message the server pushed.
        /// </summary>
        protected readonly GSData data = new GSData();

        public string Summary { get { return data.GetString("summary"); } }
    }

    public class ChallengeIssuedMessage : GSMessage
    {
        public static Action<ChallengeIssuedMessage> Listener;
    }

    public class ChallengeDeclinedMessage : GSMessage
    {
        public static Action<ChallengeDeclinedMessage> Listener;
    }

    public class ChallengeWithdrawnMessage : GSMessage
    {
        public static Action<ChallengeWithdrawnMessage> Listener;
    }

    public class ScriptMessage : GSMessage
    {
        public static Action<ScriptMessage> Listener;
        public string ExtCode { get { return data.GetString("extCode"); } }
    }
}
