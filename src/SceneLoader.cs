/*
 * Keeps one loading overlay alive across scenes and wraps each scene change in a fade. LoadScene
 * records the current and target scenes, takes a notification lock and starts a fade-in chosen by
 * target; the fade-in's completion clears tweens and starts the async load. When Unity reports the
 * new scene loaded, SceneLoaded starts the matching fade-out, whose completion hides the overlay,
 * raises OnFadeOutComplete and releases the lock. The first-time intro depends on the
 * IntroAnimationDone save key, and its short or long form on an A/B reply received through
 * APIManager.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using TMPro;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class SceneLoader : MonoBehaviour {
    #region Variable declaration

    public static Action OnLoadScene;
    public static Action OnFadeOutComplete;

    [Header("Loading Screen Attributes")]
    public CanvasGroup blackBackground;

    [Space]
    public CanvasGroup logo;

    public Image loader;
    public Image line;
    public TextMeshProUGUI loaderText;
    public TextMeshProUGUI tipText;

    [Space]
    public Text introText;

    private string _tipPreset;
    /// <summary>
    /// Holds localization keys rather than text; one is picked at random and translated each time
    /// the start-screen loading view opens.
    /// </summary>
    private List<string> tips;

    private string _sceneToLoad;
    private string _previousScene;
    private bool _shortIntro;

    public static SceneLoader Instance { get; private set; }

    #endregion

    #region Editor functions

    public void Awake() {
        CreateInstance();
    }
    #endregion
    /// <summary>
    /// The first instance becomes Instance and survives scene loads; any later copy destroys its
    /// own GameObject.
    /// </summary>
    private void CreateInstance() {
        if (Instance == null) {
            Instance = this;
            DontDestroyOnLoad(gameObject);
        }
        else {
            Destroy(gameObject);
        }
    }

    void Start() {
        Init();
    }

    private void OnSceneLoaded(Scene args1, LoadSceneMode args2) {
        SceneLoaded();
    }
    public Scene GetActiveScene() {
        return SceneManager.GetActiveScene();
    }
    private void Init() {
        APIManager.OnAPIActionComplete += OnAPIActionComplete;
        // Subscribing before sending lets the handler catch the reply even if it comes back at
        // once; until a matching reply arrives, ShortIntro stays false.
        Singleton<APIManager>.Instance.ReportAPIAction("abTest", "shortIntro");

        SceneManager.sceneLoaded += OnSceneLoaded;

        tips = new List<string>();
        
        tips.Add("TIP_1");
        tips.Add("TIP_2");
        tips.Add("TIP_3");
        tips.Add("TIP_4");
        tips.Add("TIP_5");
        tips.Add("TIP_6");
        tips.Add("TIP_7");
        tips.Add("TIP_8");

        // TIP_9 is added only while no "saveKeyReferFriend" entry is saved, and TIP_10 and TIP_11
        // only when the friend list is empty, both checked once here.
        if (!Singleton<SaveAndLoadProxy>.Instance.HasKey("saveKeyReferFriend")) {
            tips.Add("TIP_9");
        }

        if (Singleton<FriendManager>.Instance.GetPlayerFriendsList.Count == 0) {
            tips.Add("TIP_10");
            tips.Add("TIP_11");
        }

        // Called directly because the sceneLoaded subscription only covers later loads, so the
        // scene open at startup still gets its fade-out.
        SceneLoaded();
    }
    private void OnDestroy() {
        SceneManager.sceneLoaded -= OnSceneLoaded;
        APIManager.OnAPIActionComplete -= OnAPIActionComplete;
    }
    /// <summary>
    /// Executed every time a scene is loaded.
    /// </summary>
    private void SceneLoaded() {
        // The fade-out depends on the scene just entered and on _previousScene set by LoadScene;
        // the world scene plays an intro fade-out whenever IntroAnimationDone is unsaved (LoadInt
        // returns the -1 default), whatever the previous scene was.
        string sceneName = SceneManager.GetActiveScene().name;

        switch (sceneName) {
            case "WorldSceneNewV3":
                if (Singleton<SaveAndLoadProxy>.Instance.LoadInt("IntroAnimationDone", -1) != -1) {
                    if (_previousScene == "StartScreen") {
                        FadeOutLoadingScreen(true);
                    }
                    else {
                        FadeOutLoadingScreen(false);
                    }
                }
                else {
                    // FTUE intro
                    if (ShortIntro) {
                        FadeOutShortIntro();
                    }
                    else {
                        FadeOutIntro();
                    }
                }
                break;
            case "Poker":
            case "Blackjack":
            case "Slots":
                if (_previousScene == "StartScreen") {
                    FadeOutLoadingScreen(true);
                }
                else {
                    FadeOutLoadingScreen(false);
                }
                break;
            case "StartScreen":
                FadeOutLoadingScreen(false);
                break;
            default:
                Debug.LogError("ERROR: Unknown scene name was given => " + sceneName);
                break;
        }
    }
    /// <param name="sceneName"> is the name of the scene that you want to load. </param>
    public void LoadScene(string sceneName) {
        // The lock is keyed by this GameObject's name and released by the same name in
        // OnFadeOutCompleted, so the two calls must stay paired.
        Singleton<NotificationManager>.Instance.AddLock(gameObject.name);
        _previousScene = SceneManager.GetActiveScene().name;
        _sceneToLoad = sceneName;

        // Here the intro fade-in is chosen only when leaving StartScreen with IntroAnimationDone
        // unsaved; an unknown name logs an error and starts no fade, so no load follows.
        switch (sceneName) {
            case "WorldSceneNewV3":
                if (_previousScene == "StartScreen") {
                    if (Singleton<SaveAndLoadProxy>.Instance.LoadInt("IntroAnimationDone", -1) != -1) {
                        FadeInLoadingScreen(true);
                    }
                    else {
                        // FTUE intro
                        if (ShortIntro) {
                            FadeInShortIntro();
                        }
                        else {
                            FadeInIntro();
                        }
                    }
                }
                else {
                    FadeInLoadingScreen(false);
                }
                break;
            case "Poker":
            case "Blackjack":
            case "Slots":
                if (_previousScene == "StartScreen") {
                    FadeInLoadingScreen(true);
                }
                else {
                    FadeInLoadingScreen(false);
                }
                break;
            case "StartScreen":
                FadeInLoadingScreen(false);
                break;
            default:
                Debug.LogError("ERROR: Unknown scene name was given => " + sceneName);
                break;
        }
    }

    private void FadeInLoadingScreen(bool showStartScreenAttributes) {
        blackBackground.gameObject.SetActive(true);
        loader.gameObject.SetActive(true);
        loaderText.gameObject.SetActive(true);

        logo.alpha = 0.0f;
        loader.color = new Color(1.0f, 1.0f, 1.0f, 0.0f);
        blackBackground.alpha = 0.0f;
        loaderText.alpha = 0.0f;
        tipText.alpha = 0.0f;

        loaderText.text = LanguageManager.GetText("LOADING");

        if (showStartScreenAttributes) {
            line.gameObject.SetActive(true);
            logo.gameObject.SetActive(true);
            tipText.gameObject.SetActive(true);

            logo.alpha = 1.0f;

            // The line's 0.5 s tween triggers the load; the tip fade (0.25 s delay plus 0.2 s) and
            // loader fades (0.2 s plus 0.2 s) end by 0.45 s, before OnFadeInCompleted clears all
            // tweens.
            line.DOFade(0.2f, 0.5f).SetEase(Ease.OutSine).OnComplete(OnFadeInCompleted);

            blackBackground.DOFade(1.0f, 0.5f).SetEase(Ease.InSine);
            // Random.Range with int arguments excludes the upper bound, so the index runs from 0
            // to tips.Count - 1.
            tipText.text = "<color=#ED1A50><b><size=40>" + LanguageManager.GetText("TIP") + ":</size></b></color> " + LanguageManager.GetText(tips[UnityEngine.Random.Range(0, tips.Count)]);
            tipText.DOFade(1.0f, 0.2f).SetEase(Ease.InSine).SetDelay(0.25f);
        }
        else {
            blackBackground.DOFade(1.0f, 0.5f).SetEase(Ease.InSine).OnComplete(OnFadeInCompleted);
        }
        loader.DOFade(1.0f, 0.2f).SetEase(Ease.InSine).SetDelay(0.2f);
        loaderText.DOFade(1.0f, 0.2f).SetEase(Ease.InSine).SetDelay(0.2f);
    }

    private void FadeOutLoadingScreen(bool showStartScreenAttributes) {
        // The background is forced opaque and fades only after a 0.4 s delay over 0.5 s, ending at
        // 0.9 s, well after the 0.2 s element fades have deactivated their objects.
        blackBackground.alpha = 1.0f;

        if (showStartScreenAttributes) {
            line.DOFade(0.0f, 0.2f).SetEase(Ease.OutSine).OnComplete(() => line.gameObject.SetActive(false));
            logo.DOFade(0.0f, 0.2f).SetEase(Ease.OutSine).OnComplete(() => logo.gameObject.SetActive(false));
        }

        tipText.DOFade(0.0f, 0.2f).SetEase(Ease.OutSine).OnComplete(() => tipText.gameObject.SetActive(false));
        loader.DOFade(0.0f, 0.2f).SetEase(Ease.OutSine).OnComplete(() => loader.gameObject.SetActive(false));
        loaderText.DOFade(0.0f, 0.2f).SetEase(Ease.OutSine).OnComplete(() => loaderText.gameObject.SetActive(false));
        blackBackground.DOFade(0.0f, 0.5f).SetEase(Ease.OutSine).SetDelay(0.4f).OnComplete(OnFadeOutCompleted);
    }

    /// <summary>
    /// The short intro is a bare 0.1 s fade to black with no loader or tip, so the load starts
    /// almost at once.
    /// </summary>
    private void FadeInShortIntro(float duration = 0.1f) {
        blackBackground.gameObject.SetActive(true);
        blackBackground.alpha = 0.0f;
        blackBackground.DOFade(1.0f, duration).SetEase(Ease.InSine).OnComplete(OnFadeInCompleted);
    }

    private void FadeOutShortIntro(float duration = 0.3f) {
        blackBackground.gameObject.SetActive(true);
        blackBackground.DOFade(0.0f, duration).SetEase(Ease.InSine).OnComplete(OnFadeOutCompleted);
        if (introText.gameObject.activeInHierarchy) {
            introText.DOFade(0.0f, 0.5f).SetEase(Ease.InSine);
        }
    }

    /// <summary>
    /// OnFadeInCompleted waits for the intro text: its fade starts at 1.0 s and ends at 1.5 s, half
    /// a second after the background is fully black.
    /// </summary>
    private void FadeInIntro(float duration = 0.5f) {
        introText.gameObject.SetActive(true);
        blackBackground.gameObject.SetActive(true);
        blackBackground.alpha = 0.0f;
        blackBackground.DOFade(1.0f, duration).SetEase(Ease.InSine);
        introText.DOFade(1.0f, duration).OnComplete(OnFadeInCompleted).SetDelay(1.0f).SetEase(Ease.Linear);
    }

    /// <summary>
    /// The background clears between 0.1 s and 0.4 s while the text only starts fading at 1.0 s, so
    /// the text stays over the scene until its end at 1.5 s triggers OnFadeOutCompleted.
    /// </summary>
    private void FadeOutIntro(float duration = 0.3f) {
        introText.gameObject.SetActive(true);
        blackBackground.gameObject.SetActive(true);
        blackBackground.DOFade(0.0f, duration).SetEase(Ease.InSine).SetDelay(0.1f);
        introText.DOFade(0.0f, 0.5f).OnComplete(OnFadeOutCompleted).SetEase(Ease.InSine).SetDelay(1.0f);
    }

    private void OnFadeInCompleted() {
        // Clear kills every DOTween tween in the game, not only this loader's, before the
        // coroutine starts the load.
        DOTween.Clear(false);

		StartCoroutine(LoadAScene());
    }

    private void OnFadeOutCompleted() {
        blackBackground.gameObject.SetActive(false);
        if (OnFadeOutComplete != null) {
            OnFadeOutComplete();
        }
        Singleton<NotificationManager>.Instance.RemoveLock(gameObject.name);
    }

    public string PreviousSceneName {
        get { return _previousScene; }
    }
    /// <summary>
    /// Waits for the end of two frames so the covered screen is rendered before OnLoadScene
    /// listeners run and the load begins; completion is picked up through sceneLoaded, not the
    /// returned operation.
    /// </summary>
    private IEnumerator LoadAScene() {

        yield return new WaitForEndOfFrame();
        yield return new WaitForEndOfFrame();

        if (OnLoadScene != null) {
            OnLoadScene();
        }
        
        SceneManager.LoadSceneAsync(_sceneToLoad);
    }

    /// <summary>
    /// A null args[0] or a missing "itemAmount" entry selects the long intro; otherwise
    /// Convert.ToBoolean decides, so true or "True" selects the short one.
    /// </summary>
    private void OnAPIActionComplete(string actionName, IAPIProxy apiProxy, string message, object[] args) {
        if (actionName == "abTest" && message == "shortIntro") {
            Dictionary<string, object> abSaveItem = (Dictionary<string, object>)args[0];
            if (abSaveItem != null && abSaveItem.ContainsKey("itemAmount")) {
                _shortIntro = Convert.ToBoolean(abSaveItem["itemAmount"]);
            }
            else {
                _shortIntro = false;
            }
            Debug.Log("Show " + (_shortIntro ? "short" : "long") + " intro");
        }
    }

    public bool ShortIntro => _shortIntro;
}
