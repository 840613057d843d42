/*
 * Decides whether a privacy consent notice is needed and whether backend use may go ahead, and
 * saves the player's answer. At start it asks the API for a test value: the result sets
 * ConsentNoticeAllowed, and a failed call turns the notice off. A notice is needed when the
 * account's country code is in the list and consent is not yet saved as given. While the notice is
 * pending, a save key marks it, so it is shown again after a scene load that comes from the start
 * screen. Accepting or declining clears that key, saves the answer and raises the matching static
 * event.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;

public class PrivacyManager : Singleton<PrivacyManager>
{
    public delegate void EmptyDelegate();
    public static EmptyDelegate OnPolicyAccepted;
    public static EmptyDelegate OnPolicyDeclined;
    
    public static readonly string SAVE_KEY_PENDING_CONSENT = "PrivacyPendingConsent";
    public static readonly string SAVE_KEY_CONSENT_GIVEN = "PrivacyConsentGiven";

    /// <summary>
    /// Country codes, compared exactly with the account's countryCode, for which consent is asked.
    /// </summary>
    List<string> _countryCodes = new List<string> { "BE", "EL", "LT", "PT", "BG", "ES", "LU", "RO", "CZ", "FR", "HU", "SI", "DK", "HR", "MT", "SK", "DE", "IT", "NL", "FI", "EE", "CY", "AT", "SE", "IE", "LV", "PL", "UK" };

    PrivacyData _data;

    private bool _consentNoticeAllowed;

    void Start()
    {
        AddListeners(true);
        APIManager.Instance.ReportAPIAction("abTest", "privacyInit");
    }

    void AddListeners (bool add)
	{
		APIManager.OnAPIActionComplete += OnAPIActionComplete;
		APIManager.OnAPIActionFail += OnAPIActionFail;
        SceneManager.sceneLoaded += OnSceneLoaded;
    }

    void OnSceneLoaded(Scene scene, LoadSceneMode arg1)
    {
        if (SceneLoader.Instance.PreviousSceneName == "StartScreen" && SaveAndLoadProxy.Instance.HasKey(SAVE_KEY_PENDING_CONSENT))
        {
            ShowConsentMessage();
        }
    }

    /// <summary>
    /// Returns true only when no answer is pending and either the account needs no consent or the
    /// notice is switched off. For example, a listed country with no saved consent and the notice
    /// allowed returns false until the player answers.
    /// </summary>
    public bool BackendAllowed(UserAccountDetails uad)
    {
        if (uad == null)
        {
            return false;
        }
        if (!SaveAndLoadProxy.Instance.HasKey(SAVE_KEY_PENDING_CONSENT))
        {
            if (!UserShouldGiveConsent(uad) || !ConsentNoticeAllowed)
            {
                return true;
            }
        }

        return false;
    }

    private void OnAPIActionFail(string actionName, IAPIProxy apiProxy, string message, object[] args)
    {
		if (actionName == "abTest")
        {
            ConsentNoticeAllowed = false;
        }
    }

    private void OnAPIActionComplete(string actionName, IAPIProxy apiProxy, string message, object[] args)
    {
        if (actionName == "abTest" && message == "privacyInit")
        {
            Dictionary<string, object> data = (Dictionary<string, object>)args[0];
            if (data != null && data.ContainsKey("itemAmount"))
            {
                // The value under "itemAmount" is converted to a bool, so a nonzero number or
                // "true" turns the notice on.
                ConsentNoticeAllowed = System.Convert.ToBoolean(data["itemAmount"]);
            }
            else
            {
                ConsentNoticeAllowed = false;
            }
        }
    }

    public bool ConsentNoticeAllowed
    {
        get => _consentNoticeAllowed;
        private set => _consentNoticeAllowed = value;
    }

    void ShowConsentMessage()
    {
        // Marking consent as pending before the message is shown lets it outlast a scene change,
        // so OnSceneLoaded can show it again.
        SaveAndLoadProxy.Instance.SaveInt(SAVE_KEY_PENDING_CONSENT, 1);
        PersonalMessageManager.Instance.ForceShowMessage(
            new PersonalMessageParams(
                PersonalMessageType.Buddy,
                "CONSENT_MESSAGE",
                null,
                "ACCEPT",
                () =>
                {
                    MenuManager.Instance.Hide("PersonalMessageMenu");
                    UserAccepts();
                },
                "",
                null,
                "",
                ShowPrivacyPolicy,
                UserDeclines
            )
        );
    }

    public void UserAccepts()
    {
        GameEvents.ButtonClicked("consent_accept");
        SaveAndLoadProxy.Instance.Delete(SAVE_KEY_PENDING_CONSENT);
        ConsentGiven = true;
        if (OnPolicyAccepted != null)
        {
            OnPolicyAccepted();
        }
    }

    void UserDeclines()
    {
        GameEvents.ButtonClicked("consent_decline");
        SaveAndLoadProxy.Instance.Delete(SAVE_KEY_PENDING_CONSENT);
        ConsentGiven = false;
        if (OnPolicyDeclined != null)
        {
            OnPolicyDeclined();
        }
    }

    public void CheckSaveDataIfConsentIsNeeded(UserAccountDetails uad)
    {
        // When no notice is needed, OnPolicyAccepted is raised at once, so listeners carry on as
        // if the player had accepted.
        if (UserShouldGiveConsent(uad) && ConsentNoticeAllowed)
        {
            ShowConsentMessage();
        }
        else if (OnPolicyAccepted != null)
        {
            OnPolicyAccepted();
        }
    }

    void ShowPrivacyPolicy()
    {
        GameEvents.ButtonClicked("consent_showPrivacy");
        Application.OpenURL(GameConfig.PRIVACY_POLICY_URL);
    }

    public bool ConsentGiven
    {
        // Saved as an int, so any nonzero saved value reads as true.
        get { return System.Convert.ToBoolean(SaveAndLoadProxy.Instance.LoadInt(SAVE_KEY_CONSENT_GIVEN)); }
        private set { SaveAndLoadProxy.Instance.SaveInt(SAVE_KEY_CONSENT_GIVEN, System.Convert.ToInt32(value)); }
    }

    bool UserShouldGiveConsent(UserAccountDetails uad)
    {
        if (!_countryCodes.Contains(uad.countryCode) || ConsentGiven)
        {
            return false;
        }
        return true;
    }

}
