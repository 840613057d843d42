/*
 * Keeps the time-cheat detection record as one object that lasts across scene loads, and saves the
 * record after every change. Awake loads the stored JSON before it checks whether this object
 * becomes the instance. Each property setter changes one field and then writes the whole record
 * back under one key, so each assignment is a save. OnTimeCheatDetection raises the detection
 * flag. DetectionManager reads and clears the flag and sets the ban fields.
 */
using UnityEngine;

public class DetectionCheck : MonoBehaviour
{
    /// <summary>
    /// The first DetectionCheck to run Awake becomes the instance. Later ones are destroyed.
    /// </summary>
    private static DetectionCheck _instance;

    private DetectionData m_DetectionData;
    private const string SAVE_KEY_DETECTION = "DetectionData";

    private void Awake()
    {
        // Load runs before the duplicate check, so a duplicate also reads storage before it is
        // destroyed. SaveAndLoadProxy.Instance must already exist at this point.
        Load();
        
        // Unity's bool conversion treats a destroyed object as false, so a destroyed instance is
        // replaced here.
        if (!_instance)
        {
            _instance = this;
            DontDestroyOnLoad(gameObject);
        }
        else
        {
            Destroy(transform.gameObject);
        }

    }

    public static DetectionCheck Instance
    {
        get { return _instance; }
    }

    /// <summary>
    /// Every assignment saves at once. Setting all four properties writes storage four times.
    /// </summary>
    public long DetectionDatacooldownEndTime
    {
        get { return m_DetectionData.cooldownEndTime; }
        set
        {
            m_DetectionData.cooldownEndTime = value;
            Save();
        }
    }
    public int DetectionDatarealtimeWhenBanned
    {
        get { return m_DetectionData.realtimeWhenBanned; }
        set
        {
            m_DetectionData.realtimeWhenBanned = value;
            Save();
        }
    } 
    public bool DetectionDatadetectionFound
    {
        get { return m_DetectionData.detectionFound; }
        set
        {
            m_DetectionData.detectionFound = value;
            Save();
        }
    } 
    public bool DetectionDataplayerIsBanned
    {
        get { return m_DetectionData.playerIsBanned; }
        set
        {
            m_DetectionData.playerIsBanned = value;
            Save();
        }
    } 
    
  

    /// <summary>
    ///  This method is activated ONLY if time cheating is detected.
    /// </summary>
    public void OnTimeCheatDetection()
    {
        Debug.Log(">>>>>>>>>>>>>>>>>>>>>>>>>>>>>>>>>>>>>>>>>>>>>>>>>>>> OnTimeCheatDetection");

        // This writes the field directly rather than through the property, so Save has to be
        // called explicitly below.
        m_DetectionData.detectionFound = true;

        Save();
    }

    #region Load and Save

    private void Load()
    {
        string json = SaveAndLoadProxy.Instance.Load(SAVE_KEY_DETECTION);
        // A missing or empty stored value starts a fresh record with default values.
        if (string.IsNullOrEmpty(json))
        {
            CreateNewDetectionData();
        }
        else
        {
            m_DetectionData = JsonUtility.FromJson<DetectionData>(json);

            // A null parse result also falls back to defaults, so later property access does not
            // meet a null record.
            if (m_DetectionData == null)
            {
                CreateNewDetectionData();
            } 
        }
    }

    private void CreateNewDetectionData()
    {
        m_DetectionData = new DetectionData();
    }

    private void Save()
    {
        string jsonData = JsonUtility.ToJson(m_DetectionData);
        SaveAndLoadProxy.Instance.Save(SAVE_KEY_DETECTION, jsonData);
    }

    /// <summary>
    /// This overwrites the stored detection state with defaults straight away.
    /// </summary>
    private void ResetProgress()
    {
        CreateNewDetectionData();
        Save();
    }

    #endregion
    
}
