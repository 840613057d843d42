/*
 * Once Init has subscribed, checks on every scene load whether the app version is below a minimum
 * version from Unity RemoteSettings, and if so shows VersionLockMenu at the end of the frame. A
 * non-empty remote value is saved through SaveAndLoadProxy, and that saved value is used when the
 * remote one is empty.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.SceneManagement;

public class VersionLockManager : Singleton<VersionLockManager>
{
    private static string MINIMUM_VERSION = "MINIMUM_VERSION";

    public void Init()
    {

        SceneManager.sceneLoaded += OnSceneLoaded;
    }

    public override void OnDestroy()
    {
        SceneManager.sceneLoaded -= OnSceneLoaded;
    }

    void OnSceneLoaded(Scene arg0, LoadSceneMode arg1)
    {
        string serviceVersion = RemoteSettings.GetString(MINIMUM_VERSION);
        string localVersion = SaveAndLoadProxy.Instance.Load(MINIMUM_VERSION);

        //If the remote settings don't work it retrieves the last minimum version that we saved locally
        if (string.IsNullOrEmpty(serviceVersion))
        {
            serviceVersion = localVersion;
        }
        else
        {
            SaveAndLoadProxy.Instance.Save(MINIMUM_VERSION, serviceVersion);
        }

        if (!string.IsNullOrEmpty(serviceVersion))
        {
            if (IsVersionAOld(Application.version, serviceVersion))
            {
                StartCoroutine(Delay());
            }
        }
    }

    IEnumerator Delay()
    {
        yield return new WaitForEndOfFrame();
        string title = LanguageManager.GetText("NEW_VERSION").ToUpper();
        string message = LanguageManager.GetText("VERSION_LOCK_MESSAGE");
        string buttonText = LanguageManager.GetText("UPDATE").ToUpper();
        MenuManager.Instance.Show<VersionLockMenu>(title, message, buttonText);
    }

    /// <summary>
    /// Compares the dot-separated parts as integers up to the shorter length and returns at the
    /// first difference; equal prefixes return false. Example: 1.2.9 against 1.3 is true at the
    /// second part, while 1.2 against 1.2.1 is false. A non-numeric part makes int.Parse throw
    /// FormatException.
    /// </summary>
    bool IsVersionAOld(string versionA, string versionB)
    {
        //Returns true if versionA is prior to versionB

        string[] versionNumbersA = versionA.Split('.');

        string[] versionNumbersB = versionB.Split('.');

        int minimumCicles = versionNumbersA.Length;

        if(minimumCicles > versionNumbersB.Length)
        {
            minimumCicles = versionNumbersB.Length;
        }

        for (int i = 0; i < minimumCicles; i++)
        {
            int vA = int.Parse(versionNumbersA[i]);
            int vB = int.Parse(versionNumbersB[i]);

            if(vA < vB)
            {
                return true;
            }
            else if(vA > vB)
            {
                return false;
            }
        }
        return false;
    }
}
