// Stand-in for the DeltaDNA analytics SDK (DDNA, GameEvent, Engagement, Configuration, Settings, Logger, push notifications): records and logs events; Engage answers with no parameters; no push token arrives.
using System;
using System.Collections.Generic;
using System.Text.Json;
using UnityEngine;
#pragma warning disable CS0067 // events nothing raises: no push notification arrives here

namespace DeltaDNA
{
    public class DDNA
    {
        static readonly DDNA s_Instance = new DDNA();
        public static DDNA Instance { get { return s_Instance; } }

        /// <summary>Every event recorded, oldest first (for tests).</summary>
        public readonly List<GameEvent> RecordedEvents = new List<GameEvent>();

        Logger.Level m_Level = Logger.Level.WARNING;

        public string ClientVersion { get; set; }
        public string Platform { get; set; }
        /// <summary>
        /// The user ID is fixed here. The DeltaDNA SDK generates and stores a new ID for a
        /// first-time user.
        /// </summary>
        public string UserID { get; private set; } = "local-ddna-user";
        public AndroidNotifications AndroidNotifications { get; } = new AndroidNotifications();
        public IosNotifications IosNotifications { get; } = new IosNotifications();

        public void SetLoggingLevel(Logger.Level level) { m_Level = level; }

        public void StartSDK(Configuration config)
        {
            if (config.useApplicationVersion) ClientVersion = Application.version;
            Log("started for user " + UserID + ", client version " + ClientVersion + ", platform " + Platform);
        }

        public void RecordEvent(GameEvent gameEvent)
        {
            // Events are only kept in memory and logged. The SDK queues them and uploads them to
            // its Collect service.
            RecordedEvents.Add(gameEvent);
            Log("event " + gameEvent.Name + " " + JsonSerializer.Serialize(gameEvent.Parameters));
        }

        /// <summary>Engage is not reachable here: the callback gets an empty response (no "parameters") on a later frame.</summary>
        public void RequestEngagement(Engagement engagement, Action<Dictionary<string, object>> callback)
        {
            Log("engagement requested for decision point " + engagement.DecisionPoint + ": no parameters");
            Later.Run(() => callback(new Dictionary<string, object>()));
        }

        internal void Log(string message)
        {
            if (m_Level <= Logger.Level.DEBUG) Debug.Log("DeltaDNA stand-in: " + message);
        }
    }

    public class GameEvent
    {
        public GameEvent(string name) { Name = name; }

        public string Name { get; private set; }
        public Dictionary<string, object> Parameters { get; } = new Dictionary<string, object>();

        public GameEvent AddParam(string key, object value)
        {
            Parameters[key] = value is Product p ? p.Params : value;
            return this;
        }
    }

    public class Engagement
    {
        public Engagement(string decisionPoint) { DecisionPoint = decisionPoint; }
        public string DecisionPoint { get; private set; }
    }

    public class Configuration
    {
        public string environmentKeyDev;
        public string environmentKeyLive;
        public int environmentKey;
        public string collectUrl;
        public string engageUrl;
        public string clientVersion;
        public bool useApplicationVersion;
    }

    public class Settings
    {
        public const string EVENT_TIMESTAMP_FORMAT = "yyyy-MM-dd HH:mm:ss.fff";
    }

    public class Logger
    {
        public enum Level { DEBUG, INFO, WARNING, ERROR }
    }

    public class AndroidNotifications
    {
        public event Action<string> OnDidRegisterForPushNotifications;
        public event Action<string> OnDidFailToRegisterForPushNotifications;
        public event Action<string> OnDidReceivePushNotification;
        public event Action<string> OnDidLaunchWithPushNotification;

        public void RegisterForPushNotifications(bool secondary = false) { DDNA.Instance.Log("Android push registration asked: no push token arrives here"); }
    }

    public class IosNotifications
    {
        public event Action<string> OnDidRegisterForPushNotifications;
        public event Action<string> OnDidReceivePushNotification;
        public event Action<string> OnDidLaunchWithPushNotification;

        public void RegisterForPushNotifications() { DDNA.Instance.Log("iOS push registration asked: no push token arrives here"); }
    }
}
