/*
 * Settings menu that loads SettingsData from GameManager, shows the music, sound effect and poker
 * speed choices on toggles, and saves them back. Awake applies the stored quality level and hides
 * several rows by child name. Show reloads the data, sets the toggle states, shows a Facebook
 * logout button when authenticated, and scales the rows in one after another. The music and sound
 * handlers save and raise static events right away once the first Show has completed. Hide saves
 * all toggle states and passes the chosen poker speed to PokerController when one exists.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class SettingsMenu : BaseMenu {

    /// <summary>
    /// Both events start with empty delegates, so they can be raised without a null check.
    /// </summary>
    public static event EventHandler MusicSettingChanged = delegate { };
    public static event EventHandler SFXSettingChanged = delegate { };

    public VerticalLayoutGroup content;
    [Space]
    public Transform[] texts;

    public Toggle musicOnToggle;
    public Toggle musicOffToggle;

    public Toggle sfxOnToggle;
    public Toggle sfxOffToggle;

    public List<Toggle> speedToggles;

    public List<Toggle> qualityToggles;

    public Button languageButton;

    public Text version;
    public Text facebookText;
    [SerializeField] private GameObject m_Logout;
    [SerializeField] private Button m_LogoutButton;

    SettingsData _data;
    /// <summary>
    /// False until the first Show finishes; MusicToggled and SFXToggled ignore any call made before
    /// then, including during that Show's toggle setup.
    /// </summary>
    private bool setupCompleted = false;

    private void Awake() {
        // Without a GameManager nothing is loaded, _data stays null and no rows are hidden.
        if (GameManager.Instance == null) {
            return;
        }

        _data = GameManager.Instance.LoadSettings();

        QualitySettings.SetQualityLevel(_data.qualityLevel);
        HideSelectedSettings();
    }

    /// <summary>
    /// Rows are collected first and deactivated afterwards. Those named Quality, Resolution,
    /// Fullscreen, Facebook or ResetGame are hidden and the others stay visible; the layout's top
    /// padding is then set to 400.
    /// </summary>
    private void HideSelectedSettings() {
        List<GameObject> hideGameObjects = new List<GameObject>();
        for (int i = 0; i < content.transform.childCount; i++) {
            Transform t = content.transform.GetChild(i);
            switch (t.name) {
                case "Quality":
                    hideGameObjects.Add(t.gameObject);
                    break;
                
                case "Resolution":
                    hideGameObjects.Add(t.gameObject);
                    break;
                
                case "Fullscreen":
                    hideGameObjects.Add(t.gameObject);
                    break;
                
                case "Facebook":
                    hideGameObjects.Add(t.gameObject);
                    break;

                // Hiding separate Reset button even in Release build, not just the debug build
                case "ResetGame":
                    hideGameObjects.Add(t.gameObject);
                    break;

                default:
                    break;
            }
        }

        for (int i = 0; i < hideGameObjects.Count; i++) {
            hideGameObjects[i].SetActive(false);
        }

        content.padding.top = 400;
    }

    public override void Show(params object[] args) {
        base.Show(args);

        if (Singleton<SocialManager>.Instance.HasFacebookAuthentication) {

            // Half of the safe area's x is subtracted from the button's fixed x of -26.21; a safe
            // area x of 80, for example, places it at -66.21.
            float centerX = Singleton<SafeAreaManager>.Instance.SafeArea.x / 2;

            m_Logout.SetActive(true);
            m_LogoutButton.GetComponent<RectTransform>().anchoredPosition = new Vector3((-26.20996f - centerX), 0.0f);
            m_LogoutButton.interactable = true;
        } else {
            m_LogoutButton.interactable = false;
            m_Logout.SetActive(false);
        }

        StartCoroutine(Animate());

        _data = GameManager.Instance.LoadSettings();

        //initialize settings
        InitToggle(musicOnToggle, musicOffToggle, _data.musicOn);
        InitToggle(sfxOnToggle, sfxOffToggle, _data.sfxOn);

        for (int i = 0; i < speedToggles.Count; i++) {
            // A speed toggle is on only if its name is Speed followed by the saved speed, such as
            // Speed2 for speed 2. Each toggle's SettingsButtonToggle gets the same state, as
            // InitToggle does for the pairs.
            if (speedToggles[i].name == "Speed" + _data.pokerSpeed) {
                speedToggles[i].isOn = true;
                speedToggles[i].GetComponent<SettingsButtonToggle>().OnValueChanged(true);
            } else {
                speedToggles[i].isOn = false;
                speedToggles[i].GetComponent<SettingsButtonToggle>().OnValueChanged(false);
            }
        }

        // The version label is Application.version, followed by " | debug" for non-release builds
        // and " | cheats" when cheats are enabled.
        string cheatsEnabledString = GameManager.Instance.cheatsEnabled ? " | cheats" : "";
        string releaseBuildString = GameManager.Instance.releaseBuild ? "" : " | debug";

        version.text = "v" + Application.version + releaseBuildString + cheatsEnabledString;

        if (!setupCompleted) {
            setupCompleted = true;
        }
    }

    /// <summary>
    /// All rows are set to scale zero. After the frame ends, each row scales to 1 over 0.5 seconds,
    /// started 0.03 seconds apart; with 10 rows the last one starts 0.27 seconds after the first.
    /// The scaleTween id lets Hide kill them.
    /// </summary>
    private IEnumerator Animate() {
        //put back to 0
        for (int i = 0; i < content.transform.childCount; i++) {
            content.transform.GetChild(i).localScale = Vector3.zero;
        }
        yield return new WaitForEndOfFrame();

        for (int i = 0; i < content.transform.childCount; i++) {
            content.transform.GetChild(i).DOScale(1f, 0.5f).SetEase(Ease.OutBack).SetId("scaleTween");

            yield return new WaitForSeconds(0.03f);
        }
    }

    /// <summary>
    /// Gives the two toggles opposite states and passes each value to its SettingsButtonToggle.
    /// </summary>
    private void InitToggle(Toggle onToggle, Toggle offToggle, bool on) {
        onToggle.isOn = on;
        offToggle.isOn = !on;

        onToggle.GetComponent<SettingsButtonToggle>().OnValueChanged(on);
        offToggle.GetComponent<SettingsButtonToggle>().OnValueChanged(!on);
    }

    public override void Hide() {

        StopCoroutine(Animate());
        // Killing the scaleTween id stops any rows that are still scaling in.
        DOTween.Kill("scaleTween");

        // The current toggle states are copied into _data and saved on every Hide, whether or not
        // the toggle handlers already saved them.
        _data.musicOn = musicOnToggle.isOn;
        _data.sfxOn = sfxOnToggle.isOn;


        // Speed stays 1 when no toggle is on or the selected name is not recognized; if several
        // are on, the last one in the list wins.
        int pokerSpeed = 1;
        for (int i = 0; i < speedToggles.Count; i++) {
            if (speedToggles[i].isOn) {
                if (speedToggles[i].name == "Speed1")
                    pokerSpeed = 1;
                else if (speedToggles[i].name == "Speed2")
                    pokerSpeed = 2;
                else if (speedToggles[i].name == "Speed3")
                    pokerSpeed = 3;
            }
        }
        _data.pokerSpeed = pokerSpeed;

        GameManager.Instance.SaveSettings(_data);

        // The new speed is applied to a poker game only when a PokerController instance exists.
        if (PokerController.Instance != null) {
            PokerController.Instance.SetSpeed(pokerSpeed);
        }

        base.Hide();
    }
    /// <summary>
    /// Saves the current settings before opening the reset confirmation dialog.
    /// </summary>
    public void ClickedReset() {
        GameManager.Instance.SaveSettings(_data);

        MenuManager.Instance.Show<DecisionMenu>(DecisionMenuType.RESET_PROGRESS);
    }

    public void MusicToggled(bool on) {
        if (!setupCompleted) return;

        _data.musicOn = on;
        GameManager.Instance.SaveSettings(_data);
        // Subscribers are notified after the save, with null event arguments.
        MusicSettingChanged(this, null);
    }

    public void SFXToggled(bool on) {
        if (!setupCompleted) return;

        _data.sfxOn = on;
        GameManager.Instance.SaveSettings(_data);

        SFXSettingChanged(this, null);
    }

    public void FacebookClicked() {

    }

    /// <summary>
    /// Records the click and opens the BACKEND_LOGOUT decision menu; nothing is logged out here.
    /// </summary>
    public void LogoutClicked() {
        GameEvents.ButtonClicked("fbLogoutClickedSettings");
        MenuManager.Instance.Show<DecisionMenu>(DecisionMenuType.BACKEND_LOGOUT);
    }

    /// <summary>
    /// Disables the button against repeated presses, raises the playerLoggedOut action, and starts
    /// polling for the result.
    /// </summary>
    public void Logout() {
        m_LogoutButton.interactable = false;

        GameEvents.GameActionDone("playerLoggedOut");
        StartCoroutine(CheckForSuccessfullLogout());
    }

    /// <summary>
    /// While Facebook authentication remains, waits 0.1 seconds and starts a new run of itself.
    /// Once authentication is gone, it hides the logout row.
    /// </summary>
    private IEnumerator CheckForSuccessfullLogout() {
        if (Singleton<SocialManager>.Instance.HasFacebookAuthentication) {
            yield return new WaitForSeconds(0.1f);
            StartCoroutine(CheckForSuccessfullLogout());
        } else {
            m_Logout.SetActive(false);
            StopCoroutine(CheckForSuccessfullLogout());
        }
    }

    /// <summary>
    /// Raises both the gameReset action and the button event before showing the reset confirmation.
    /// </summary>
    public void ResetGameClicked() {
        GameEvents.GameActionDone("gameReset");
        GameEvents.ButtonClicked("resetGameButton");
        MenuManager.Instance.Show<DecisionMenu>(DecisionMenuType.RESET_PROGRESS);
    }
}
