using CodeStage.AntiCheat.ObscuredTypes;
using Steamworks;
using UnityEngine;
using UnityEngine.SceneManagement;

public class SaveAndLoadProxy : Singleton<SaveAndLoadProxy>
{
    private void Start()
    {
#if !UNITY_EDITOR
        CodeStage.AntiCheat.ObscuredTypes.ObscuredPrefs.onAlterationDetected = delegate ()
        {
            if (SteamManager.Initialized)
                Debug.LogError($"{SteamFriends.GetPersonaName()} has tried to cheat by changing values in regedit (SteamID={SteamUser.GetSteamID()})");
            else
                Debug.LogError($"Couldn't get the SteamUser, but someone tried to cheat by changing values in regedit");
        };
#endif
    }

    public void Save(string key, string value)
    {
        if (!Application.isPlaying)
        {
            Debug.LogError("SAVING IS NOT ALLOWED WHEN GAME ISN'T RUNNING!");
        }
        else
        {
            PlayerPrefs.SetString(key, value);
        }
    }

    public string Load(string key)
    {
        if (!Application.isPlaying)
        {
            Debug.LogError("LOADING IS NOT ALLOWED WHEN GAME ISN'T RUNNING!");
        }
        else
        {
            return PlayerPrefs.GetString(key);
        }

        return "";
    }

    public void SaveInt(string key, int value)
    {
        PlayerPrefs.SetInt(key, value);
    }

    public int LoadInt(string key)
    {
        return PlayerPrefs.GetInt(key);
    }

    public int LoadInt(string key, int defaultValue)
    {
        return PlayerPrefs.GetInt(key, defaultValue);
    }

    public void SaveFloat(string key, float value)
    {
        PlayerPrefs.SetFloat(key, value);
    }

    public float LoadFloat(string key)
    {
        return PlayerPrefs.GetFloat(key);
    }

    public void ClearKey(string key)
    {
        PlayerPrefs.SetString(key, null);
    }

    public bool HasKey(string key)
    {
        return PlayerPrefs.HasKey(key);
    }

    public void Delete(string key)
    {
        PlayerPrefs.DeleteKey(key);
    }

    public void DeleteAll()
    {
        PlayerPrefs.DeleteAll();
    }
}
