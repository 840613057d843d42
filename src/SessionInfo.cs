/*
 * Counts play sessions and play-time ticks, and saves them as JSON under one save key. Init must
 * run first: it loads or creates the data, then subscribes to game activation and TimeManager
 * ticks. Each tick adds one to the current and total session time and saves. A return after more
 * than 1800 of inactivity starts a new session and raises OnSessionCountChanged with the time of
 * the session that just ended.
 */
using System;
using UnityEngine;

public class SessionInfo : Singleton<SessionInfo>
{
    public static SessionCountChanged OnSessionCountChanged;

    private const string SAVE_KEY = "SessionSaveData";

    private SessionData _sessionData;

    public void Init()
    {
        Load();

        GameEvents.OnGameActivated += OnGameActivated;

        TimeManager.OnTimeValueUpdated += OnTimeValueUpdated;
    }

    private void OnGameActivated(int durationInactive)
    {
        // Exactly 1800 does not start a new session.
        if(durationInactive > 1800)
        {
            IncreaseSessionCount();
        }
    }

    private void OnTimeValueUpdated()
    {
        _sessionData.sessionTime++;
        _sessionData.sessionTimeTotal++;
        Save();
    }
    
    private void IncreaseSessionCount()
    {
        // Captured before the reset so listeners get the length of the session that ended, e.g.
        // 2400 rather than 0.
        int sessionTimePreviousSession = _sessionData.sessionTime;
        _sessionData.sessionCount++;
        _sessionData.sessionTime = 0;
        
        Save();

        if(OnSessionCountChanged != null)
        {
            OnSessionCountChanged(_sessionData.sessionCount, sessionTimePreviousSession);
        }
    }

    /// <summary>
    /// Reading any of these properties before Init leaves _sessionData null and throws
    /// NullReferenceException.
    /// </summary>
    public int SessionCount {
        get {
            return _sessionData.sessionCount;
        }
    }

    public int SessionTime {
        get {
            return _sessionData.sessionTime;
        }
    }

    public int SessionTimeTotal {
        get {
            return _sessionData.sessionTimeTotal;
        }
    }

    private void Load()
    {
        string sessionDataString = Singleton<SaveAndLoadProxy>.Instance.Load(SAVE_KEY);

        if (string.IsNullOrEmpty(sessionDataString))
        {
            // A missing or empty save creates zeroed data and writes it at once, so counting
            // starts from session 0.
            _sessionData = new SessionData();
            Save();
        }
        else
        {
            _sessionData = JsonUtility.FromJson<SessionData>(sessionDataString);
        }
    }

    private void Save()
    {
        Singleton<SaveAndLoadProxy>.Instance.Save(SAVE_KEY, JsonUtility.ToJson(_sessionData));
    }

    [Serializable]
    public class SessionData
    {
        public int sessionCount;
        public int sessionTime;
        public int sessionTimeTotal;
    }

    public delegate void SessionCountChanged(int sessionCount, int previousSessionTime);
}
