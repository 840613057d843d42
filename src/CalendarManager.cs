/*
 * Runs a time-limited daily-objective calendar. Remote settings supply the start and end dates,
 * one objective per day, the chest rewards and the translations. The manager builds one
 * CalendarDay per objective plus a final end day, whose progress counts the claimed days. When
 * remote settings complete, it loads the stored save, rebuilds the calendar, merges the saved
 * progress into it and then checks the connection, which sets Online and toggles the current day's
 * listeners. The objective, completion and claim handlers update day state, write it through
 * SaveAndLoadProxy and schedule or cancel local notifications; these handlers and Save do nothing
 * while Online is false.
 */
using IxdeTo.PokerWorld.Chests;
using IxdeTo.PokerWorld.Chests.Spines;
using IxdeTo.PokerWorld.Items;
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;

public class CalendarManager : Singleton<CalendarManager>{

    /// <summary>
    /// Key under which the JSON form of CalendarSaveData is loaded, saved and deleted through
    /// SaveAndLoadProxy.
    /// </summary>
    private const string SAVE_KEY = "CalendarSaveData";
    /// <summary>
    /// Remote-setting keys read by LoadCalendar; the settings, objectives and translations each
    /// arrive as one JSON string.
    /// </summary>
    private const string SETTINGS_KEY = "CALENDAR";
    private const string OBJECTIVES_KEY = "CALENDAR_OBJECTIVES";
    private const string TRANSLATIONS_KEY = "CALENDAR_TRANSLATIONS";
    /// <summary>
    /// LoadRewards reads these keys in this order and joins the strings before parsing, so one
    /// rewards JSON document may be split across them.
    /// </summary>
    private readonly string[] REWARD_KEYS = new string[5] { "CALENDAR_REWARDS_1", "CALENDAR_REWARDS_2", "CALENDAR_REWARDS_3", "CALENDAR_REWARDS_4", "CALENDAR_REWARDS_5" };
    /// <summary>
    /// Null after ClearSave until Save rebuilds it; Load replaces it with a fresh object when
    /// nothing is stored.
    /// </summary>
    private CalendarSaveData _saveData;
    private CalendarSettings _settings;
    private RewardsSettings _rewardsSettings;
    private ObjectivesSettings _objectivesSettings;
    private CalendarTranslations _calendarTranslations;
    /// <summary>
    /// One entry per objective, with each day's index equal to its position; LoadCalendar replaces
    /// the list on every call.
    /// </summary>
    private List<CalendarDay> _calendarDays = new List<CalendarDay>();
    /// <summary>
    /// Extra day after the last regular one: its index and target equal the day count, and its
    /// progress is the number of claimed days.
    /// </summary>
    private CalendarDay _endDay;

    /// <summary>
    /// Filled by LoadCalendar; when TryParse fails, the out argument leaves DateTime.MinValue here.
    /// </summary>
    private DateTime _startDateTime;
    private DateTime _endDateTime;

    /// <summary>
    /// Lets OnSceneLoaded act only on the first qualifying scene load of this instance, whichever
    /// branch it took.
    /// </summary>
    private bool shownOnStartUp = false;

    /// <summary>
    /// Whole days elapsed since the start time, captured in LoadCalendar; it equals or exceeds the
    /// day count once the regular days are over, which activates the end day.
    /// </summary>
    public int CurrentDayIndex;

    /// <summary>
    /// Written only by CheckInternet; while false, day events are dropped and Save returns early,
    /// so progress made offline is not stored.
    /// </summary>
    public bool Online = false;

    public Sprite regularSpecialBorderPatternSprite;
    public Sprite weekendSpecialBorderPatternSprite;
    public Sprite festiveSpecialBorderPatternSprite;
    public Sprite chipsImageSprite;
    public Sprite topImageSprite;
    public Sprite specialImageFinalDaySprite;
    public Sprite[] specialImageSprites;

    /// <summary>
    /// Overwritten by LoadCalendar with colors parsed from the hex strings in the settings.
    /// </summary>
    public Color32 titleColor;
    public Color32 activeDayColor;
    public Color32 activeDayBgColor;
    public Color32 standardDayBgColor;
    public Color32 weekendDayBgColor;
    public Color32 festiveDayBgColor;
    public Color32 missedDayBgColor;
    public Color32 standardDayFillColor;
    public Color32 weekendDayFillColor;
    public Color32 festiveDayFillColor;

    #region Properties

    /// <summary>
    /// True while some regular day is COMPLETED but not claimed; set on completion of the current
    /// day, recomputed after each claim and on load.
    /// </summary>
    private bool _claimsAvailable = false;

    /// <summary>
    /// Readiness flags that HasLoadedRemoteImages combines with AND; image loading sets the image
    /// flags, and ProcessRewardsJSON sets this one.
    /// </summary>
    private bool m_RewardsLoaded;
    private bool m_BorderPattern1Loaded;
    private bool m_BorderPattern2Loaded;
    private bool m_BorderPattern3Loaded;
    private bool m_ChipsImageLoaded;
    private bool m_TopImageLoaded;
    private bool m_SpecialImageLoaded;
    private bool m_SpecialImageFinalDayLoaded;

    public CalendarSettings Settings { get { return _settings; } }
    public CalendarDay EndDay { get { return _endDay; } }
    /// <summary>
    /// Requires the rewards to have been parsed; before that, _rewardsSettings is null and this
    /// access throws.
    /// </summary>
    public string AllDaysClaimedReward { get { return _rewardsSettings.allClaimsReward;} } 

    public bool ClaimsAvailable { get { return _claimsAvailable; } }

    #endregion Properties

    #region Init

    /// <summary>
    /// These subscriptions drive the lifecycle: RemoteSettings.Completed starts loading, and the
    /// calendar events move days through their states.
    /// </summary>
    private void Start() {
        SceneManager.sceneLoaded += OnSceneLoaded;
        CalendarEvents.OnCalendarDayObjectiveUpdated += DayUpdated;
        CalendarEvents.OnCalendarDayObjectiveCompleted += DayCompleted;
        CalendarEvents.OnCalendarDayClaimed += DayClaimed;
        LanguageManager.OnLanguageChanged += OnLanguageChanged;
        RemoteSettings.Completed += RemoteSettingsCompleted;
        InputManager.OnKeyDownInput += OnKeyDownInput;
    }

    /// <summary>
    /// Non-release builds only: V opens a fixed level-4 chest through ChestManager with the
    /// calendar source, without touching day state or the save.
    /// </summary>
    private void OnKeyDownInput(KeyCode key)
    {
        if (GameManager.Instance.releaseBuild)
            return;

        if (key == KeyCode.V)
        {
            Chest chest = new Chest(4, new List<Item>{ItemLibrary.GetItem("custom_avatar_1", 1),
            ItemLibrary.GetItem("superSpinToken", 2)
            ,ItemLibrary.GetItem("custom_avatar_2", 1)
            ,ItemLibrary.GetItem("megaSpinToken", 1)
            ,ItemLibrary.GetItem("currency_chips", 100000)
            ,ItemLibrary.GetItem("currency_tickets", 4)});
            ChestManager.Instance.OpenChest(chest.level, chest.items, SkinName.gold_ribbon_ornament, "calendar", 4);
        }
    }

    /// <summary>
    /// Detaches the scene, calendar, language and remote-settings handlers added in Start, so these
    /// events stop calling into a destroyed instance.
    /// </summary>
    public override void OnDestroy() {
        SceneManager.sceneLoaded -= OnSceneLoaded;
        CalendarEvents.OnCalendarDayObjectiveUpdated -= DayUpdated;
        CalendarEvents.OnCalendarDayObjectiveCompleted -= DayCompleted;
        CalendarEvents.OnCalendarDayClaimed -= DayClaimed;
        LanguageManager.OnLanguageChanged -= OnLanguageChanged;
        RemoteSettings.Completed -= RemoteSettingsCompleted;
    }

    public void Init() {

    }

    /// <summary>
    /// Order matters: Load must fill _saveData before LoadCalendar compares ids and merges
    /// progress. CheckInternet needs the rebuilt days to pick the day whose listeners it toggles.
    /// The handler runs on every completion, whether or not the settings changed.
    /// </summary>
    private void RemoteSettingsCompleted(bool wasUpdatedFromServer, bool settingsChanged, int serverResponse) {
        Debug.Log("CalendarManager; RemoteSettingsCompleted; wasUpdatedFromServer:" + wasUpdatedFromServer + "; settingsChanged:" + settingsChanged + "; serverResponse:" + serverResponse);
        Load();
        LoadCalendar();
        CheckInternet(false);
    }

    /// <summary>
    /// Acts at most once per instance when a scene other than StartScreen loads. Missing images or
    /// rewards raise one event, and an unfinished intro or a scene other than the world scene
    /// raises another. Otherwise the menu opens when online and a no-internet event fires when
    /// offline. shownOnStartUp is set in every branch, so a deferred case is not retried here.
    /// </summary>
    private void OnSceneLoaded(Scene scene, LoadSceneMode arg1) {
        if (scene.name == "StartScreen")
            return;

        if (IsCalendarActive() && !shownOnStartUp) {
            if (!HasLoadedRemoteImages()) {
                if (CalendarEvents.OnRemoteImagesNotLoadedCorrectly != null)
                    CalendarEvents.OnRemoteImagesNotLoadedCorrectly();
            } else if (!ClusterAnimationManager.IsIntroAnimationDone || scene.name != "WorldSceneNewV3") {
                if (CalendarEvents.OnCalendarActivatedDuringIntro != null)
                    CalendarEvents.OnCalendarActivatedDuringIntro();
            } else {
                if (Online)
                    MenuManager.Instance.Show<CalendarMenu>();
                else if (CalendarEvents.OnCalendarActiveNoInternet != null)
                    CalendarEvents.OnCalendarActiveNoInternet();
            }
            shownOnStartUp = true;
        }
    }

    #endregion Init

    #region Events

    /// <summary>
    /// Stores only the changed day, through the single-day path of Save.
    /// </summary>
    private void DayUpdated(CalendarDay day) {
        if (!Online) {
            return;
        }

        Save(day);
    }

    /// <summary>
    /// A completion for any day other than the current one changes no state, but a save still runs.
    /// If the current index is past the last regular day, GetDay returns null and Save(null)
    /// rewrites the whole record.
    /// </summary>
    private void DayCompleted(CalendarDay day) {
        if (!Online) {
            return;
        }
        
        CalendarDay current_day = GetDay(CurrentDayIndex);
        if (day == current_day) {
            current_day.state = CalendarDayState.COMPLETED;
            current_day.completedInRegion = Singleton<GameProgressInfo>.Instance.Region;
            // Set directly instead of recounted, because only the current day can become completed
            // here.
            _claimsAvailable = true;
        }
        
        Save(current_day);
        HandleClaimRewardNotification();
    }

    /// <summary>
    /// The guards reject double claims and days without a chest. The chest is opened before the
    /// claimed flag is set and saved.
    /// </summary>
    private void DayClaimed(CalendarDay day) {
        if (!Online) {
            return;
        }

        if (day.claimed) {
            Debug.LogError("Calendar day " + day.index + " is already claimed!");
            return;
        }

        if (day.chest == null) {
            Debug.LogError("Calendar day " + day.index + " has no chest reward!");
            return;
        }

        ChestManager.Instance.OpenChest(day.chest.level, day.chest.items, day.skin, "calendar", day.completedInRegion);

        // An index equal to the day count identifies the end day. It is closed and fully saved,
        // and the per-day claim bookkeeping below is skipped.
        if (day.index == _calendarDays.Count) {
            _endDay.claimed = true;
            _endDay.state = CalendarDayState.COMPLETED;
            if (CalendarEvents.OnCalendarCompleted != null)
                CalendarEvents.OnCalendarCompleted(day.chest);

            Save();
            return;
        }
        else {
            day.claimed = true;
            // End-day progress is recounted from every claimed flag rather than incremented;
            // claims on days 0, 2 and 5 give progress 3 whatever the order.
            int days_claimed = 0;
            for (int i = 0; i < _calendarDays.Count; i++) {
                if (_calendarDays[i].claimed)
                    days_claimed++;
            }
            _endDay.objective.progress = days_claimed;
            CalendarEvents.OnFinalDayProgressUpdated?.Invoke();
        }

        Save(day);

        // Pending claims are rescanned after this claim; a single completed, unclaimed day keeps
        // the flag true.
        _claimsAvailable = false;
        for (int i = 0; i < _calendarDays.Count; i++) {
            if (_calendarDays[i].state == CalendarDayState.COMPLETED && !_calendarDays[i].claimed) {
                _claimsAvailable = true;
                break;
            }
        }

        if (!_claimsAvailable) {
            // Once nothing is left to claim, the end chest is recalculated from the new claimed
            // count whenever the claimed day is not after the current day.
            if (CurrentDayIndex >= day.index) {
                CalculateEndReward();
            }
            if (CalendarEvents.OnAllClaimableDaysClaimed != null)
                CalendarEvents.OnAllClaimableDaysClaimed();
        }

        HandleClaimRewardNotification();
        // Progress 1 means this was the first claim; the end-reward reminder is scheduled only
        // then, and only while the end-reward date is still ahead.
        if(_endDay.objective.progress == 1 && DateTime.Now < GetEndRewardDay()) {
            ScheduleEndRewardNotification();
        }
    }

    /// <summary>
    /// Only the title and special-day names are translated again; other day data is untouched. The
    /// loop runs only when days exist, which requires _settings to have been parsed.
    /// </summary>
    private void OnLanguageChanged() {
        if (_settings != null) {
            _settings.title = GetTitleTranslation();
        }
        for (int i = 0; i < _calendarDays.Count; i++) {
            CalendarDay day = _calendarDays[i];
            // Special days are found by their position in specialIndex, which is also the index
            // into specialImages and the name lists.
            int specialIndex = _settings.specialIndex.IndexOf(i);
            if (specialIndex != -1) {
                day.imageUrl = _settings.specialImages[specialIndex];
                day.dayName = GetSpecialTranslation(specialIndex);
            }
        }
    }

    #endregion Events

    #region Load data

    /// <summary>
    /// Rebuilds every day from the remote settings and merges the saved progress. Listeners on the
    /// old days are switched off first, so the discarded objects stop reacting to objective events.
    /// </summary>
    public void LoadCalendar() {
        for (int i = 0; i < _calendarDays.Count; i++) {
            _calendarDays[i].EnableListeners(false);
        }
        if (_endDay != null) {
            _endDay.EnableListeners(false);
        }
        _calendarDays = new List<CalendarDay>();

        string settings_string = RemoteSettings.GetString(SETTINGS_KEY);
        string objectives_string = RemoteSettings.GetString(OBJECTIVES_KEY);
        string translations_string = RemoteSettings.GetString(TRANSLATIONS_KEY);

        Debug.Log("settingsString:" + settings_string + ", objectivesString:" + objectives_string + ", translationsString:" + translations_string);

        // Without settings the method stops here with an empty day list; the earlier _settings and
        // _endDay stay in place.
        if (string.IsNullOrEmpty(settings_string))
            return;

        _settings = JsonUtility.FromJson<CalendarSettings>(settings_string);

        // A failed parse leaves the MinValue that TryParse writes; a successful one parses the
        // same text again.
        if (DateTime.TryParse(_settings.startTime, out _startDateTime)) {
            _startDateTime = DateTime.Parse(_settings.startTime);
        }
        if (DateTime.TryParse(_settings.endTime, out _endDateTime)) {
            _endDateTime = DateTime.Parse(_settings.endTime);
        }
        
        Debug.Log("CalendarManager; startDate:" + _startDateTime.ToLongDateString() + ", endDate:" + DateTime.Parse(_settings.endTime).ToLongDateString());

        _objectivesSettings = JsonUtility.FromJson<ObjectivesSettings>(objectives_string);
        _calendarTranslations = JsonUtility.FromJson<CalendarTranslations>(translations_string);

        // Computed before IsCalendarActive and the day loop, which both read it.
        CurrentDayIndex = GetCurrentDayIndex();

        //if save data contains another id remove save data, calendar calendar settings has changed
        if (_saveData != null && _settings.id != _saveData.id) {
            Debug.Log("Set save data to null because id doesn't match");
            // ClearSave's own Save call writes nothing here, because the day list was just
            // emptied, so _saveData simply stays null.
            ClearSave();
        }

        // An inactive calendar keeps an empty day list; IsCalendarActive also clears the save when
        // the clock is outside the date window.
        if (!IsCalendarActive()) {
            return;
        }

        CalendarEvents.OnRemoteSettingsLoaded?.Invoke();

        if (_settings != null) {
            _settings.title = GetTitleTranslation();
        }

        // Saved days are matched to objectives by position, so a count mismatch discards the save
        // instead of shifting progress onto the wrong days.
        if (_saveData != null && _objectivesSettings != null && _saveData.days != null && _objectivesSettings.objectives.Count != _saveData.days.Count) {
            Debug.Log("Set save data to null because objective count doesn't match");
            ClearSave();
        }

        // Days follow the start date one by one: day i falls on the start plus i days, so a Friday
        // start puts indices 1 and 2 on the weekend.
        for (int i = 0; i < _objectivesSettings.objectives.Count; i++) {
            CalendarObjective objective = _objectivesSettings.objectives[i];
            CalendarDay day = new CalendarDay {
                objective = objective
            };

            DateTime dateTime = _startDateTime.AddDays(i);
    
            DayOfWeek dayOfWeek = dateTime.DayOfWeek;
            day.date = dateTime;
            day.index = i;
            // Skin precedence: plain ribbon, an ornament ribbon for weekend or special days, and
            // plain black for missed days, which overrides both.
            day.skin = SkinName.black_ribbon;

            if (dayOfWeek == DayOfWeek.Saturday || dayOfWeek == DayOfWeek.Sunday) {
                day.weekend = true;
                day.skin = SkinName.black_ribbon_ornament;
            }

            int specialIndex = _settings.specialIndex.IndexOf(i);
            if (specialIndex != -1) {
                day.imageUrl = _settings.specialImages[specialIndex];
                day.dayName = GetSpecialTranslation(specialIndex);
                day.special = true;
                day.skin = SkinName.black_ribbon_ornament;
            }

            // The initial state comes only from the clock: the current index is ACTIVE, later days
            // are INACTIVE and earlier ones MISSED, until the save merge below.
            if (i == CurrentDayIndex) {
                day.state = CalendarDayState.ACTIVE;
            } else if (i > CurrentDayIndex) {
                day.state = CalendarDayState.INACTIVE;
            } else if (i < CurrentDayIndex) {
                day.state = CalendarDayState.MISSED;
            }

            if (day.state == CalendarDayState.MISSED) {
                day.skin = SkinName.black;
            }

            _calendarDays.Add(day);
        }

        // The end day targets the full day count, so its progress reaches the target only when
        // every regular day is claimed.
        _endDay = new CalendarDay {
            objective = new CalendarObjective {
                progress = 0,
                target = _calendarDays.Count
            },
            index = _calendarDays.Count,
            state = CalendarDayState.INACTIVE
        };
        _endDay.skin = SkinName.gold_ribbon_ornament;
        // Once the clock has passed the last regular day, for example index 30 in a 30-day
        // calendar, the end day becomes ACTIVE.
        if (CurrentDayIndex >= _calendarDays.Count) {
            _endDay.state = CalendarDayState.ACTIVE;
        }

        LoadImages();

        // Claims are recounted from the merged save, so any earlier value of the flag is
        // discarded.
        _claimsAvailable = false;
        int claimedDays = 0;
        if (_saveData != null && _saveData.days != null) {
            int lastProgressedDay = 0;
            // Relies on the count check above, so saved entry i belongs to day i.
            for (int i = 0; i < _saveData.days.Count; i++) {
                CalendarDaySaveData saveData = _saveData.days[i];
                CalendarDay day = _calendarDays[i];
                day.claimed = saveData.claimed;
                if (day.claimed)
                    claimedDays++;
                // Only COMPLETED is taken from the save; ACTIVE, INACTIVE and MISSED come from the
                // current date, so yesterday's active day now reads as missed.
                if (saveData.state == CalendarDayState.COMPLETED) {
                    day.state = saveData.state;
                }
                day.objective.progress = saveData.objective.progress;
                day.completedInRegion = saveData.completedInRegion;

                // Catches a day whose progress reached its target without a completion having been
                // stored.
                if (day.state == CalendarDayState.ACTIVE && day.objective.progress >= day.objective.target) {
                    day.state = CalendarDayState.COMPLETED;
                }

                if (day.state == CalendarDayState.COMPLETED && !day.claimed) {
                    _claimsAvailable = true;
                }

                // Any progress marks the player as engaged, which later lets CheckInternet show
                // the offline popup without a button press.
                if (day.objective.progress > 0) {
                    m_HasProgress = true;
                    lastProgressedDay = i;
                }
            }
            // The end-day claim is read without a null check on endDay.
            _endDay.claimed = _saveData.endDay.claimed;
            _endDay.objective.progress = claimedDays;

            // Days before the last day with progress that were never completed become MISSED; with
            // progress last on index 4, unfinished days 0 to 3 get the black skin.
            for (int i = 0; i < _calendarDays.Count; i++) {
                if (i < lastProgressedDay) {
                    CalendarDay day = _calendarDays[i];
                    if (day.state != CalendarDayState.COMPLETED) {
                        day.state = CalendarDayState.MISSED;
                        day.skin = SkinName.black;
                    }
                }
            }
        }

        // Rewards are parsed after the states are final, because chests are only calculated for
        // completed, unclaimed days and for the current day.
        LoadRewards();

        titleColor = UITools.HexToColor(_settings.titleColor);
        activeDayColor = UITools.HexToColor(_settings.activeDayColor);
        activeDayBgColor = UITools.HexToColor(_settings.activeDayBgColor);
        standardDayBgColor = UITools.HexToColor(_settings.standardDayBgColor);
        weekendDayBgColor = UITools.HexToColor(_settings.weekendDayBgColor);
        festiveDayBgColor = UITools.HexToColor(_settings.festiveDayBgColor);
        missedDayBgColor = UITools.HexToColor(_settings.missedDayBgColor);
        standardDayFillColor = UITools.HexToColor(_settings.standardDayFillColor);
        weekendDayFillColor = UITools.HexToColor(_settings.weekendDayFillColor);
        festiveDayFillColor = UITools.HexToColor(_settings.festiveDayFillColor);

        // Writes the merged state back. Nothing is written while Online is false, as on the first
        // load, because CheckInternet runs after LoadCalendar.
        Save();
    }

    /// <summary>
    /// Set during the save merge when any day has progress; never reset in this class.
    /// </summary>
    bool m_HasProgress;
    /// <summary>
    /// Guards against overlapping connection checks; each of the two callbacks clears it.
    /// </summary>
    bool m_InternetCheckBusy;
    /// <summary>
    /// Checks connectivity and sets Online from the result. The day is captured before the
    /// asynchronous check, so the callbacks act on that object even if the calendar is rebuilt
    /// meanwhile.
    /// </summary>
    public void CheckInternet(bool calledFromButton = false) {
        if (!IsCalendarActive()) {
            return;
        }

        if (m_InternetCheckBusy) {
            return;
        }
        m_InternetCheckBusy = true;

        // Falls back to the end day when the current index is past the regular days.
        CalendarDay day = GetCurrentDay();
        if (day == null)
            day = _endDay;

        // The first callback is the offline path: the popup appears only for engaged players or
        // button presses, and the day stops listening.
        Singleton<InternetConnection>.Instance.CheckConnection(() => {
            m_InternetCheckBusy = false;
            if (m_HasProgress || calledFromButton) {
                ShowInternetPopup();
            }
            Online = false;
            day.EnableListeners(false);
        }, () => {
            m_InternetCheckBusy = false;
            Online = true;
            // Only an ACTIVE day starts listening, so objective events can progress nothing else.
            if (day.state == CalendarDayState.ACTIVE) {
                day.EnableListeners(true);
            }

            // A button press reloads the calendar when some image or reward flag is still false,
            // then opens the menu in either case.
            if (calledFromButton) {
                if (!HasLoadedRemoteImages())
                    LoadCalendar();

                MenuManager.Instance.Show<CalendarMenu>();
            }
        });
    }

    /// <summary>
    /// Shows the localized no-connection message through MessageMenu, with the title upper-cased.
    /// </summary>
    public void ShowInternetPopup() {
        MenuManager.Instance.Show<MessageMenu>(new object[]{
                LanguageManager.GetText("NO_INTERNET_CONNECTION").ToUpper(),
                LanguageManager.GetText("LOAD_CALENDAR_FAILED")
            });
    }

    /// <summary>
    /// Picks the end-chest level from the share of claimed regular days, then lets ChestManager
    /// build the chest for that level.
    /// </summary>
    private void CalculateEndReward() {
        float claimedDays = 0;
        for (int i = 0; i < _calendarDays.Count; i++) {
            if (_calendarDays[i].claimed) {
                claimedDays++;
            }
        }

        int rewardLevel = 0;
        // Distinct levels in order of first appearance; with entries at levels 1, 1, 2 and 3 the
        // list is [1, 2, 3].
        List<int> rewardLevels = new List<int>();
        for (int i = 0; i < _rewardsSettings.endReward.Count; i++) {
            if (rewardLevels.IndexOf(_rewardsSettings.endReward[i].level) == -1) {
                rewardLevels.Add(_rewardsSettings.endReward[i].level);
            }
        }

        // Claiming every day gives the last distinct level; only this case can reach it.
        if (claimedDays == _calendarDays.Count) {
            rewardLevel = rewardLevels[rewardLevels.Count - 1];
        } else {
            // The percentage is truncated. With [1, 2, 3], the thresholds add up to 0 and then 50:
            // 3 of 10 days gives 30, which is below 50, so level 1; 7 of 10 gives 70, so level 2.
            // With a single distinct level the loop never runs and the level stays 0.
            int rewardIndex = (int)(((float)claimedDays / _calendarDays.Count) * 100f);
            int maxPercent = 0;
            for (int i = rewardLevels.Count - 1, n = 0; n < i; n++) {
                maxPercent += (int)((((float)n / (float)i) * 100f));
                if (rewardIndex < maxPercent) {
                    break;
                }
                rewardLevel = rewardLevels[n];
            }
        }

        _endDay.chest = ChestManager.Instance.CalculateReward(_rewardsSettings.endReward, rewardLevel);
    }

    /// <summary>
    /// True only when all eight flags are set: the seven image flags and the rewards flag.
    /// </summary>
    public bool HasLoadedRemoteImages() {
        if (m_RewardsLoaded
            && m_BorderPattern1Loaded && m_BorderPattern2Loaded && m_BorderPattern3Loaded
            && m_ChipsImageLoaded && m_TopImageLoaded
            && m_SpecialImageLoaded && m_SpecialImageFinalDayLoaded)
            return true;
        else
            return false;
    }

    /// <summary>
    /// Falls back to the title from the settings; languages outside the seven handled cases keep
    /// it, as do languages whose translation has no title.
    /// </summary>
    private string GetTitleTranslation() {
        if (_settings == null)
            return "";

        string title = _settings.title;

        if (_calendarTranslations != null) {
            SystemLanguage language = LanguageManager.SelectedLanguage;
            switch (language) {
                case SystemLanguage.English:
                    if (TitleTranslationExists(_calendarTranslations.english))
                        title = _calendarTranslations.english.title;
                    break;
                case SystemLanguage.German:
                    if (TitleTranslationExists(_calendarTranslations.german))
                        title = _calendarTranslations.german.title;
                    break;
                case SystemLanguage.Spanish:
                    if (TitleTranslationExists(_calendarTranslations.spanish))
                        title = _calendarTranslations.spanish.title;
                    break;
                case SystemLanguage.French:
                    if (TitleTranslationExists(_calendarTranslations.french))
                        title = _calendarTranslations.french.title;
                    break;
                case SystemLanguage.Italian:
                    if (TitleTranslationExists(_calendarTranslations.italian))
                        title = _calendarTranslations.italian.title;
                    break;
                case SystemLanguage.Portuguese:
                    if (TitleTranslationExists(_calendarTranslations.portuguese))
                        title = _calendarTranslations.portuguese.title;
                    break;
                case SystemLanguage.Russian:
                    if (TitleTranslationExists(_calendarTranslations.russian))
                        title = _calendarTranslations.russian.title;
                    break;
            }
        }

        return title;
    }

    /// <summary>
    /// A translation counts only when it exists and its title is non-empty.
    /// </summary>
    private bool TitleTranslationExists(CalendarTranslation translation) {
        if (translation != null && !string.IsNullOrEmpty(translation.title))
            return true;

        return false;
    }

    /// <summary>
    /// Unlike the title, any language not listed falls through to the English names; a missing or
    /// empty entry keeps the name from the settings.
    /// </summary>
    private string GetSpecialTranslation(int index) {
        string specialName = _settings.specialNames[index];

        if (_calendarTranslations != null) {
            SystemLanguage language = LanguageManager.SelectedLanguage;
            switch (language) {
                case SystemLanguage.English:
                default:
                    if (SpecialTranslationExists(_calendarTranslations.english, index))
                        specialName = _calendarTranslations.english.specialNames[index];
                    break;
                case SystemLanguage.German:
                    if (SpecialTranslationExists(_calendarTranslations.german, index))
                        specialName = _calendarTranslations.german.specialNames[index];
                    break;
                case SystemLanguage.Spanish:
                    if (SpecialTranslationExists(_calendarTranslations.spanish, index))
                        specialName = _calendarTranslations.spanish.specialNames[index];
                    break;
                case SystemLanguage.French:
                    if (SpecialTranslationExists(_calendarTranslations.french, index))
                        specialName = _calendarTranslations.french.specialNames[index];
                    break;
                case SystemLanguage.Italian:
                    if (SpecialTranslationExists(_calendarTranslations.italian, index))
                        specialName = _calendarTranslations.italian.specialNames[index];
                    break;
                case SystemLanguage.Portuguese:
                    if (SpecialTranslationExists(_calendarTranslations.portuguese, index))
                        specialName = _calendarTranslations.portuguese.specialNames[index];
                    break;
                case SystemLanguage.Russian:
                    if (SpecialTranslationExists(_calendarTranslations.russian, index))
                        specialName = _calendarTranslations.russian.specialNames[index];
                    break;
            }
        }

        return specialName;
    }

    /// <summary>
    /// Checks the list's length before indexing, so a shorter translation list keeps the default
    /// name instead of throwing.
    /// </summary>
    private bool SpecialTranslationExists(CalendarTranslation translation, int index) {
        if (translation != null && translation.specialNames != null && translation.specialNames.Count > index && !string.IsNullOrEmpty(translation.specialNames[index]))
            return true;

        return false;
    }

    /// <summary>
    /// The five remote strings are joined without separators and parsed as one document.
    /// </summary>
    private void LoadRewards() {
        string rewards = "";
        for (int i = 0; i < REWARD_KEYS.Length; i++) {
            rewards += RemoteSettings.GetString(REWARD_KEYS[i]);
        }
        ProcessRewardsJSON(rewards);
    }

    

    /// <summary>
    /// Loads only bundled sprites; each image flag is set once its sprite is assigned.
    /// </summary>
    private void LoadImages() {
        LoadLocalImages();
    }

    /// <summary>
    /// Flags are set right after each Resources.Load call, so they report that loading was
    /// attempted, even when a missing asset yields null.
    /// </summary>
    private void LoadLocalImages()
    {
        Debug.Log("CalendarManager; Load Local Images");
        string str = "Calendar/";

        regularSpecialBorderPatternSprite = Resources.Load(str + "border_xmas01", typeof(Sprite)) as Sprite;
        m_BorderPattern1Loaded = true;
        weekendSpecialBorderPatternSprite = Resources.Load(str + "border_xmas02", typeof(Sprite)) as Sprite;
        m_BorderPattern2Loaded = true;
        festiveSpecialBorderPatternSprite = Resources.Load(str + "border_xmas03", typeof(Sprite)) as Sprite;
        m_BorderPattern3Loaded = true;
        chipsImageSprite = Resources.Load(str + "ornamentleft_christmas", typeof(Sprite)) as Sprite;
        m_ChipsImageLoaded = true;
        topImageSprite = Resources.Load(str + "headerbg_snow", typeof(Sprite)) as Sprite;
        m_TopImageLoaded = true;
        specialImageFinalDaySprite = Resources.Load(str + "briefcase_ornament_gold", typeof(Sprite)) as Sprite;
        m_SpecialImageFinalDayLoaded = true;
        // Every special day shares the first special sprite; with no special images the array
        // stays empty.
        specialImageSprites = new Sprite[_settings.specialImages.Count];
        if (specialImageSprites.Length > 0)
            specialImageSprites[0] = Resources.Load(str + "cell_ornament_xmas01", typeof(Sprite)) as Sprite;
        m_SpecialImageLoaded = true;
        for (int i = 0; i < _settings.specialImages.Count; i++) {
            specialImageSprites[i] = specialImageSprites[0];
        }
    }

    /// <summary>
    /// Downloads the sprites from baseURL and sets each flag only in the callback for that
    /// download. Borders beyond the listed count are not requested, so their flags keep their
    /// earlier values.
    /// </summary>
    private void LoadExternalImages() {
        Debug.Log("CalendarManager; Load External Images");
        // Nine-slice borders of 40 pixels on each side, applied only to the border sprites.
        Vector4 backgroundSliceRect = new Vector4(40, 40, 40, 40);
        if (_settings.borderImages.Count > 0) {
            LoadFileFromURL.Instance.Load(_settings.baseURL + _settings.borderImages[0], (www) => {
                regularSpecialBorderPatternSprite = CreateSpriteFromTexture(CreateTextureFromWWW(www), backgroundSliceRect);
                m_BorderPattern1Loaded = true;
            });
        }
        if (_settings.borderImages.Count > 1) {
            LoadFileFromURL.Instance.Load(_settings.baseURL + _settings.borderImages[1], (www) => {
                weekendSpecialBorderPatternSprite = CreateSpriteFromTexture(CreateTextureFromWWW(www), backgroundSliceRect);
                m_BorderPattern2Loaded = true;
            });
        }
        if (_settings.borderImages.Count > 2) {
            LoadFileFromURL.Instance.Load(_settings.baseURL + _settings.borderImages[2], (www) => {
                festiveSpecialBorderPatternSprite = CreateSpriteFromTexture(CreateTextureFromWWW(www), backgroundSliceRect);
                m_BorderPattern3Loaded = true;
            });
        }

        LoadFileFromURL.Instance.Load(_settings.baseURL + _settings.chipsImageURL, (www) => {
            chipsImageSprite = CreateSpriteFromTexture(CreateTextureFromWWW(www));
            m_ChipsImageLoaded = true;
        });
        LoadFileFromURL.Instance.Load(_settings.baseURL + _settings.topImageURL, (www) => {
            topImageSprite = CreateSpriteFromTexture(CreateTextureFromWWW(www));
            m_TopImageLoaded = true;
        });
        LoadFileFromURL.Instance.Load(_settings.baseURL + _settings.specialImageFinalDay, (www) => {
            specialImageFinalDaySprite = CreateSpriteFromTexture(CreateTextureFromWWW(www));
            m_SpecialImageFinalDayLoaded = true;
        });

        specialImageSprites = new Sprite[_settings.specialImages.Count];
        // Only the first special image is fetched; the callback copies it into every slot,
        // matching what LoadLocalImages does.
        LoadFileFromURL.Instance.Load(_settings.baseURL + _settings.specialImages[0], (www) => {
            specialImageSprites[0] = CreateSpriteFromTexture(CreateTextureFromWWW(www));
            m_SpecialImageLoaded = true;
            for (int i = 0; i < _settings.specialImages.Count; i++) {
                specialImageSprites[i] = specialImageSprites[0];
            }
        });
    }

    /// <summary>
    /// Copies the download into a new RGBA32 texture without mipmaps, sized from the downloaded
    /// texture.
    /// </summary>
    private Texture2D CreateTextureFromWWW(WWW www) {
        Texture2D texture = new Texture2D(www.texture.width, www.texture.height, TextureFormat.RGBA32, false);
        www.LoadImageIntoTexture(texture);
        return texture;
    }

    /// <summary>
    /// Uses the whole texture with a bottom-left pivot.
    /// </summary>
    private Sprite CreateSpriteFromTexture(Texture2D tex) {
        return Sprite.Create(tex, new Rect(0, 0, tex.width, tex.height), new Vector2(0, 0));
    }

    /// <summary>
    /// Same rectangle and pivot, with 100 pixels per unit, extrude 1, a full-rect mesh and the
    /// given nine-slice border.
    /// </summary>
    private Sprite CreateSpriteFromTexture(Texture2D tex, Vector4 sliceRect) {
        return Sprite.Create(tex, new Rect(0, 0, tex.width, tex.height), new Vector2(0, 0), 100f, 1, SpriteMeshType.FullRect, sliceRect);
    }

    /// <summary>
    /// Parses the rewards and assigns chests only to days that can be claimed now, meaning
    /// completed and unclaimed, or the current day. A parse failure is logged and leaves
    /// m_RewardsLoaded unchanged.
    /// </summary>
    private void ProcessRewardsJSON(string json) {
        Debug.Log("ProcessRewardsJSON; json:" + json);

        try {
            _rewardsSettings = JsonUtility.FromJson<RewardsSettings>(json);
        } catch {
            Debug.LogError("CalendarManager; Error parsing rewards! json: "+json);
            GameEvents.LogError("CalendarManager; Error parsing rewards! json: "+json);
            return;
        }
        
        for (int i = 0; i < _calendarDays.Count; i++) {
            CalendarDay day = _calendarDays[i];
            // If no day matches, the flag keeps its earlier value.
            if ((day.state == CalendarDayState.COMPLETED && !day.claimed) ||  i == CurrentDayIndex) {
                // The first day without a usable reward entry clears the flag and stops the loop,
                // so later days get no chest either.
                if (_rewardsSettings == null || _rewardsSettings.rewards.Count <= i || _rewardsSettings.rewards[i] == null || _rewardsSettings.rewards[i].chests == null || _rewardsSettings.rewards[i].chests.Count == 0) {
                    Debug.LogError("CalendarManager; Couldn't calculate chest reward for day " + i);
                    m_RewardsLoaded = false;
                    break;
                }
                m_RewardsLoaded = true;
                day.chest = ChestManager.Instance.CalculateReward(_rewardsSettings.rewards[i].chests);
            }
        }

        // Once the clock reaches the end day, its chest is calculated and rewards count as loaded
        // regardless of the loop above.
        if (CurrentDayIndex >= _endDay.index) {
            CalculateEndReward();
            m_RewardsLoaded = true;
        }
    }
    
    #endregion Load data

    #region Public functions

    /// <summary>
    /// Returns the live list, so callers see and change the same day objects.
    /// </summary>
    public List<CalendarDay> GetDays() {
        return _calendarDays;
    }

    public void OnComplete(WWW file) {
        Debug.Log("OnCompleteOnCompleteOnCompleteOnComplete");
    }

    /// <summary>
    /// Indices at or past the day count, including the end day's index, return null.
    /// </summary>
    public CalendarDay GetDay(int day) {
        if (day >= _calendarDays.Count) {
            return null;
        } else {
            return _calendarDays[day];
        }
    }

    /// <summary>
    /// Recomputes the index from the clock instead of reading CurrentDayIndex, so it can move on to
    /// the next day before a reload does.
    /// </summary>
    public CalendarDay GetCurrentDay() {
        int currentDay = GetCurrentDayIndex();
        return GetDay(currentDay);
    }

    /// <summary>
    /// Active means inside the start and end window, with the final reward not yet claimed and,
    /// after the regular days, at least one saved day that reached its target. Being outside the
    /// window also clears the save as a side effect.
    /// </summary>
    public bool IsCalendarActive() {
        if (_settings == null) {
            return false;
        }

        if (DateTime.Now >= _startDateTime && DateTime.Now < _endDateTime) {
            if (_saveData != null && _saveData.endDay != null && _saveData.endDay.claimed)
            {
                Debug.Log("CalendarManager; Calendar not active; Final reward has been claimed");
                return false;
            }

            // Only reached after the last regular day; a calendar with no completed day then stays
            // hidden.
            if (CurrentDayIndex >= _objectivesSettings.objectives.Count) {
                int daysCompleted = 0;
                if (_saveData != null && _saveData.days != null) {
                    for (int i = 0; i < _saveData.days.Count; i++) {
                        if (_saveData.days[i].objective.progress >= _saveData.days[i].objective.target) {
                            daysCompleted++;
                        }
                    }
                }
                if (daysCompleted == 0) {
                    Debug.Log("CalendarManager; Calendar not active; Final reward is available but no days have been completed");
                    return false;
                }
            }

            return true;
        } else {
            ClearSave();
            return false;
        }
    }

    /// <summary>
    /// False on all other days, so the claim reminder is scheduled on every day except the last.
    /// </summary>
    private bool IsLastCalendarDay() {
        if (_calendarDays == null) {
            return false;
        }

        return GetCurrentDayIndex() == _calendarDays.Count - 1;
    }

    /// <summary>
    /// Whole days elapsed, so boundaries fall at the start's time of day: start at 10:00 on day 1
    /// and now 09:00 on day 3 is 1 day 23 hours, giving index 1.
    /// </summary>
    private int GetCurrentDayIndex() {
        TimeSpan span = DateTime.Now - _startDateTime;
        return span.Days;
    }

    /// <summary>
    /// Counts completed, unclaimed regular days, and raises the count event on every call,
    /// including calls made through AreThereRewardsToClaim.
    /// </summary>
    public int GetAmountOfRewardsToClaim() {
        int claimsAvailable = 0;
        foreach (CalendarDay day in _calendarDays) {
            if (day.state == CalendarDayState.COMPLETED && !day.claimed)
                claimsAvailable++;
        }
        // The end day counts only when no regular claim is pending, it is ACTIVE and it is not yet
        // claimed.
        if (_endDay != null && !_claimsAvailable && _endDay.state == CalendarDayState.ACTIVE && !_endDay.claimed)
            claimsAvailable++;
        CalendarEvents.OnAmountOfRewardsToClaimChanged?.Invoke(claimsAvailable);
        return claimsAvailable;
    }

    private bool AreThereRewardsToClaim {
        get {
            if (GetAmountOfRewardsToClaim() > 0) {
                return true;
            } else {
                return false;
            }
        }
    }

    /// <summary>
    /// Date of the end day: the start plus the day count, for example start plus 30 days in a
    /// 30-day calendar.
    /// </summary>
    public DateTime GetEndRewardDay() {
        return _startDateTime.AddDays(_calendarDays.Count);
    }

    //############## Notifications #################

    public void UnScheduleRemindMeNotification() {
        LocalNotificationManager.Instance.UnScheduleNotification(LocalNotificationType.CALENDAR_PLAY_NEXT_DAY);
    }

    /// <summary>
    /// Times are in seconds added to TimeManager.RealTime.
    /// </summary>
    public void ScheduleRemindMeNotification() {
        string title = LanguageManager.GetText("POKER_WORLD");
        string message = LanguageManager.GetText("CALENDAR_PLAY_NEXT_DAY_NOTIFICATION");
        // The default offset is 23.5 hours; before 08:00 it becomes 24 + (hour − 9) hours, so at
        // 06:xx the offset is 21 hours.
        double notificationTime_d = Singleton<TimeManager>.Instance.RealTime + 23 * 3600 + 30 * 60;
        int notificationTime = (int)notificationTime_d;
        if (DateTime.Now.Hour < 8)
        {
            notificationTime_d = Singleton<TimeManager>.Instance.RealTime + 24 * 3600 + (DateTime.Now.Hour - 9) * 3600;
            notificationTime = (int)notificationTime_d;
        }
        Debug.Log("######### ScheduleRemindMeNotification on " + notificationTime);
        // Non-release builds fire after 60 seconds instead.
        if (!GameManager.Instance.releaseBuild) {
            notificationTime = Singleton<TimeManager>.Instance.RealTime + 60;
        }
        LocalNotificationManager.Instance.ScheduleLocalNotification(LocalNotificationType.CALENDAR_PLAY_NEXT_DAY, title, message, notificationTime);
    }

    /// <summary>
    /// Schedules the claim reminder when the calendar is active, today is not the last day and
    /// something can be claimed; otherwise it cancels the reminder. The check also raises the
    /// reward-count event.
    /// </summary>
    private void HandleClaimRewardNotification() {
        Debug.Log("######### HandleClaimRewardNotification ");
        string title = LanguageManager.GetText("POKER_WORLD");
        if (IsCalendarActive() && !IsLastCalendarDay() && AreThereRewardsToClaim) {
            Debug.Log("######### HandleClaimRewardNotification : there are rewards to claim");
            // One day ahead in release builds, two minutes ahead otherwise.
            int notificationTime = Singleton<TimeManager>.Instance.RealTime + 60 * 60 * 24;
            if (!GameManager.Instance.releaseBuild) {
                notificationTime = Singleton<TimeManager>.Instance.RealTime + 2 * 60;
            }
            string message = LanguageManager.GetText("CALENDAR_CLAIM_REWARD_NOTIFICATION");
            LocalNotificationManager.Instance.ScheduleLocalNotification(LocalNotificationType.CALENDAR_CLAIM_REWARD, title, message, notificationTime);
        } else {
            LocalNotificationManager.Instance.UnScheduleNotification(LocalNotificationType.CALENDAR_CLAIM_REWARD);
        }
    }

    /// <summary>
    /// Targets the end-reward date at the current hour, converted into a RealTime offset.
    /// </summary>
    private void ScheduleEndRewardNotification() {
        string title = LanguageManager.GetText("POKER_WORLD");
        string message = LanguageManager.GetText("CALENDAR_CLAIM_END_REWARD_NOTIFICATION");
        DateTime endReward = GetEndRewardDay();
        int hour = DateTime.Now.Hour;

        // At 14:20 with the end reward due on a given date, the target is 14:00 on that date; the
        // seconds until then are added to RealTime.
        int notificationTime = (int)(new DateTime(endReward.Year, endReward.Month, endReward.Day, hour, 0, 0) - DateTime.Now).TotalSeconds + Singleton<TimeManager>.Instance.RealTime;
        LocalNotificationManager.Instance.ScheduleLocalNotification(LocalNotificationType.CALENDAR_CLAIM_END_REWARD, title, message, notificationTime);
    }

    #endregion Public functions

    #region Save data

    /// <summary>
    /// An empty store gives a fresh CalendarSaveData; otherwise the stored JSON is parsed.
    /// </summary>
    private void Load() {
        string save = Singleton<SaveAndLoadProxy>.Instance.Load(SAVE_KEY);
        if (string.IsNullOrEmpty(save)) {
            _saveData = new CalendarSaveData();
        } else {
            _saveData = JsonUtility.FromJson<CalendarSaveData>(save);
        }
    }

    /// <summary>
    /// Without a day, or with no saved days yet, the whole record is rebuilt from the current days;
    /// otherwise only that day and the end-day claim flag are updated. The id is set only when a
    /// new record is created here.
    /// </summary>
    public void Save(CalendarDay day = null) {
        if (!Online) {
            return;
        }

        if (_calendarDays == null || _calendarDays.Count == 0) {
            return;
        }

        if (day == null || _saveData == null || _saveData.days == null || _saveData.days.Count == 0) {
            if (_saveData == null) {
                _saveData = new CalendarSaveData();
                _saveData.id = _settings.id;
            }
            // The saved objective is the same object the day holds, so later progress appears in
            // the next serialization.
            _saveData.days = new List<CalendarDaySaveData>();

            for (int i = 0; i < _calendarDays.Count; i++) {
                CalendarDay d = _calendarDays[i];
                _saveData.days.Add(new CalendarDaySaveData { claimed = d.claimed, objective = d.objective, state = d.state, completedInRegion = d.completedInRegion });
            }
            _saveData.endDay = new CalendarDaySaveData { claimed = _endDay.claimed };
        } else {
            // Day indices outside the saved list, such as the end day's index, update nothing but
            // the end-day claim flag.
            if (day.index < _saveData.days.Count) {
                _saveData.days[day.index] = new CalendarDaySaveData { claimed = day.claimed, objective = day.objective, state = day.state, completedInRegion = day.completedInRegion };
            }

            _saveData.endDay.claimed = _endDay.claimed;
        }

        Singleton<SaveAndLoadProxy>.Instance.Save(SAVE_KEY, JsonUtility.ToJson(_saveData));
    }

    /// <summary>
    /// Deletes the stored record and forgets it in memory; the following Save rebuilds it from the
    /// current days, but only when online and when days exist.
    /// </summary>
    private void ClearSave() {
        Singleton<SaveAndLoadProxy>.Instance.Delete(SAVE_KEY);
        _saveData = null;
        Save();
    }

    #endregion Save data

    #region DEBUG

    /// <summary>
    /// Forwards to the current day's DebugUpdate by list position, so the current index must be
    /// inside the regular days.
    /// </summary>
    public void DebugUpdateProgress() {
        _calendarDays[CurrentDayIndex].DebugUpdate();
    }

    #endregion DEBUG
}
