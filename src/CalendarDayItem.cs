/*
 * Renders one day tile of a calendar grid from a CalendarDay and CalendarSettings. Init first
 * decides whether the tile is the final gift day. Either AdjustToCalendarState or SetEndDay then
 * picks texts, borders, colors and the objective bar from the day's state, and SetDate and
 * UpdateChestVisual fill in the date label and the chest animation. Calendar and menu events
 * re-run these steps when the day is claimed, its objective advances or completes, or all
 * claimable days are claimed. Colors, sprites and the current day all come from the
 * CalendarManager singleton, and handlers added along the way are removed in OnDisable.
 */
using System;
using TMPro;
using IxdeTo.PokerWorld.Chests;
using IxdeTo.PokerWorld.Chests.Spines;
using UnityEngine;
using UnityEngine.UI;

public class CalendarDayItem : MonoBehaviour
{
    [SerializeField] private Image m_Background;
    [SerializeField] private Text m_DayText;
    [SerializeField] private Text m_DateText;
    [SerializeField] private Button m_ClaimButton;
    
    [SerializeField] private GameObject m_Objective;
    [SerializeField] private Text m_BottomText;
    [SerializeField] private Text m_ObjectiveText;
    [SerializeField] private Text m_ProgressText;
    [SerializeField] private Text m_TextFill;
    [SerializeField] private RectTransform m_FillMask;
    [SerializeField] private RectTransform m_FillImage;
    [SerializeField] private Image m_FillBorder;

    /// <summary>
    /// Counter of claimed days used by the final tile; ActivateBottomPart hides it on regular
    /// tiles.
    /// </summary>
    [SerializeField] private Text m_DaysClaimedText;
    /// <summary>
    /// Prompt shown on the active final tile instead of the claim button while earlier days can
    /// still be claimed.
    /// </summary>
    [SerializeField] private Text m_ClaimPreviousText;

    [SerializeField] private Image m_Border;
    [SerializeField] private GameObject m_SpecialBorder;
    [SerializeField] private Image m_SpecialBorderPattern;
    [SerializeField] private Image m_SpecialImage;

    [SerializeField] private GameObject m_CurrentDayBorder;
    [SerializeField] private Image m_BorderGlow;
    [SerializeField] private Image m_BorderHighlight;
    [SerializeField, Space(20)] private ChestVisual m_ChestVisual;
    [SerializeField] private ParticleSystem m_FinalDayParticles;

    /// <summary>
    /// Day being shown. The objective event handlers replace it with the day they receive, so later
    /// redraws use the newest progress.
    /// </summary>
    private CalendarDay m_CalendarDay;
    private CalendarSettings m_CalendarSettings;

    /// <summary>
    /// Marks the final gift tile. It routes drawing to SetEndDay, widens the tile in
    /// IncreaseSizeCurrentDay, and gates the end-day handlers and particles in OnDisable.
    /// </summary>
    private bool m_EndDay;

    public CalendarDay calendarDay { get { return m_CalendarDay; } }
    public bool EndDay { get { return m_EndDay; } }

    public void Init(CalendarDay calendarDay, CalendarSettings calendarSettings)
    {
        m_CalendarDay = calendarDay;
        m_CalendarSettings = calendarSettings;
        // The tile is the final gift day when the day's index equals the manager's day count; e.g.
        // with 28 days, the day of index 28 takes the end-day layout.
        if (CalendarManager.Instance.GetDays().Count == calendarDay.index)
        {
            m_EndDay = true;
        }
        if (!m_EndDay)
        {
            AdjustToCalendarState();
        }
        else
        {
            SetEndDay();
        }
        SetDate();
        gameObject.SetActive(true);
        UpdateChestVisual();
    }

    /// <summary>
    /// Maps the day state to a chest animation. Inactive and missed days show a closed chest, the
    /// active day a glowing closed chest, a completed unclaimed day a wiggling closed chest, and a
    /// claimed day an open chest. The delay is passed through to the visual; the claim handler uses
    /// 0.5 seconds.
    /// </summary>
    private void UpdateChestVisual(float delay = 0f)
    {
        if (m_ChestVisual != null)
        {
            switch (m_CalendarDay.state)
            {
                case CalendarDayState.INACTIVE:
                case CalendarDayState.MISSED:
                    m_ChestVisual.SetValues(AnimationName.idle_closed, m_CalendarDay.skin, true, delay);
                    break;
                case CalendarDayState.COMPLETED:
                    if (!m_CalendarDay.claimed)
                        m_ChestVisual.SetValues(AnimationName.idle_closed_wiggle, m_CalendarDay.skin, true, delay);
                    else
                        m_ChestVisual.SetValues(AnimationName.open_idle, m_CalendarDay.skin, true, delay);
                    break;
                case CalendarDayState.ACTIVE:
                    m_ChestVisual.SetValues(AnimationName.idle_closed_glow, m_CalendarDay.skin, true, delay);
                    break;
            }
        }
    }

    /// <summary>
    /// The final tile's label goes blank once the current time reaches the end reward day and shows
    /// that date until then. Today's tile adds the weekday, e.g. "Monday, 3 March" against "3
    /// March" for other days, in the current language.
    /// </summary>
    private void SetDate()
    {
        CalendarDay today = CalendarManager.Instance.GetDay(CalendarManager.Instance.CurrentDayIndex);
        if (m_DateText != null)
        {
            if (m_EndDay)
            {
                if (DateTime.Now >= CalendarManager.Instance.GetEndRewardDay())
                {
                    m_DateText.text = "";
                }
                else
                {
                    m_DateText.text = ConvertedDateTime(CalendarManager.Instance.GetEndRewardDay(), "d MMMM", true);
                }
            }
            else
            {
                if (m_CalendarDay == today)
                {
                    m_DateText.text = ConvertedDateTime(m_CalendarDay.date, "dddd, d MMMM", true);
                }
                else
                {
                    m_DateText.text = ConvertedDateTime(m_CalendarDay.date, "d MMMM", true);
                }
            }
        }
    }

    /// <summary>
    /// Formats with the current language's culture. When toTitleCase is set, the text is lowercased
    /// first because TextInfo.ToTitleCase leaves words that are entirely upper case unchanged; this
    /// way "MONDAY" still becomes "Monday".
    /// </summary>
    private string ConvertedDateTime(DateTime dateTime, string format, bool toTitleCase)
    {
        string convertedString = dateTime.ToString(format, LanguageManager.CultureInfoByCurrentLanguage);
        if (toTitleCase)
        {
            return LanguageManager.CultureInfoByCurrentLanguage.TextInfo.ToTitleCase(convertedString.ToLower());
        }
        return convertedString;
    }

    /// <summary>
    /// Sets the header label: "TODAY" for the current day, the configured dayName for special days
    /// and the localized weekday otherwise. The special image is hidden up front and is only shown
    /// again by branches that find a sprite for this special day.
    /// </summary>
    private void AdjustToCalendarState()
    {
        CalendarDay today = CalendarManager.Instance.GetDay(CalendarManager.Instance.CurrentDayIndex);
        if (m_CalendarDay == today)
        {
            m_DayText.text = LanguageManager.GetText("TODAY").ToUpper();
        }
        else
        {
            if (m_CalendarDay.special)
            {
                m_DayText.text = m_CalendarDay.dayName;
            }
            else
            {
                m_DayText.text = ConvertedDateTime(m_CalendarDay.date, "dddd", true);
            }
        }
        m_SpecialImage.gameObject.SetActive(false);
        switch (m_CalendarDay.state)
        {
            // Future days show the objective bar with a patterned border chosen by kind: festive,
            // weekend or regular.
            case CalendarDayState.INACTIVE:
                ActivateBottomPart(false, true, false);
                if (m_CalendarDay.special)
                {
                    ActivateBorder(true, false, CalendarManager.Instance.festiveSpecialBorderPatternSprite);
                    ColorFestiveDay();
                    // The sprite slot is the position of this day's index in the settings'
                    // specialIndex list, so that list and specialImageSprites must stay aligned;
                    // e.g. specialIndex [5, 12] maps day 12 to specialImageSprites[1].
                    int specialIndex = m_CalendarSettings.specialIndex.IndexOf(m_CalendarDay.index);
                    if (CalendarManager.Instance.specialImageSprites[specialIndex] != null)
                    {
                        m_SpecialImage.gameObject.SetActive(true);
                        m_SpecialImage.sprite = CalendarManager.Instance.specialImageSprites[specialIndex];
                    }
                }
                else if (m_CalendarDay.weekend)
                {
                    ActivateBorder(true, false, CalendarManager.Instance.weekendSpecialBorderPatternSprite);
                    ColorWeekendDay();
                }
                else
                {
                    ActivateBorder(true, false, CalendarManager.Instance.regularSpecialBorderPatternSprite);
                    ColorStandardDay();
                }
                break;
            case CalendarDayState.ACTIVE:
                {
                    // OnCalendarDayObjectiveUpdated removes itself before it calls back into this
                    // method, so that path adds exactly one handler back while the day is still
                    // active.
                    CalendarEvents.OnCalendarDayObjectiveUpdated += OnCalendarDayObjectiveUpdated;
                    ActivateBottomPart(false, true, false);
                    ActivateBorder(false, true);
                    IncreaseSizeCurrentDay();
                    ColorCurrentDay();

                    break;
                }
            // Completed days show the claim button until they are claimed, then a CLAIMED! label.
            // If the completed day is today, the tile keeps the current-day highlight instead of
            // the patterned border.
            case CalendarDayState.COMPLETED:
                {
                    if (!m_CalendarDay.claimed)
                    {
                        ActivateBottomPart(true, false, false);
                    }
                    else
                    {
                        // Activate CLAIMED text
                        ActivateBottomPart(false, false, true, LanguageManager.GetText("CLAIMED") + "!");
                    }
                    if (m_CalendarDay != today)
                    {
                        if (m_CalendarDay.special)
                        {
                            ActivateBorder(true, false, CalendarManager.Instance.festiveSpecialBorderPatternSprite);
                            ColorFestiveDay();
                            int specialIndex = m_CalendarSettings.specialIndex.IndexOf(m_CalendarDay.index);
                            if (CalendarManager.Instance.specialImageSprites[specialIndex] != null)
                            {
                                m_SpecialImage.gameObject.SetActive(true);
                                m_SpecialImage.sprite = CalendarManager.Instance.specialImageSprites[specialIndex];
                            }
                        }
                        else if (m_CalendarDay.weekend)
                        {
                            ActivateBorder(true, false, CalendarManager.Instance.weekendSpecialBorderPatternSprite);
                            ColorWeekendDay();
                        }
                        else
                        {
                            ActivateBorder(true, false, CalendarManager.Instance.regularSpecialBorderPatternSprite);
                            ColorStandardDay();
                        }
                    }
                    else
                    {
                        ActivateBorder(false, true);
                        IncreaseSizeCurrentDay();
                        ColorCurrentDay();
                    }
                    break;
                }
            // Missed days show MISSED! with the plain border, no highlight and no pattern. Only
            // days that are neither special nor weekend get the missed background.
            case CalendarDayState.MISSED:
                {
                    ActivateBottomPart(false, false, true, LanguageManager.GetText("MISSED") + "!");
                    ActivateBorder(false, false);
                    if (m_CalendarDay.special)
                    {
                        ColorFestiveDay();
                        int specialIndex = m_CalendarSettings.specialIndex.IndexOf(m_CalendarDay.index);
                        if (CalendarManager.Instance.specialImageSprites[specialIndex] != null)
                        {
                            m_SpecialImage.gameObject.SetActive(true);
                            m_SpecialImage.sprite = CalendarManager.Instance.specialImageSprites[specialIndex];
                        }
                    }
                    else if (m_CalendarDay.weekend)
                    {
                        ColorWeekendDay();
                    }
                    else
                    {
                        ColorMissedDay();
                    }
                    break;
                }
        }
    }
    
    /// <summary>
    /// Lays out the final gift tile and adds four handlers, which OnDisable removes only while
    /// m_EndDay is set. Only the INACTIVE and ACTIVE states get extra setup; any other state keeps
    /// just the shared settings above the switch.
    /// </summary>
    private void SetEndDay()
    {
        CalendarEvents.OnFinalDayProgressUpdated += OnFinalDayProgressUpdated;
        CalendarEvents.OnAllClaimableDaysClaimed += OnAllClaimableDaysClaimed;
        BaseMenu.OnMenuOpened += OnMenuOpened;
        BaseMenu.OnMenuClosed += OnMenuClosed;

        m_DayText.text = LanguageManager.GetText("FINAL_GIFT").ToUpper();
        m_Objective.SetActive(false);
        m_BottomText.gameObject.SetActive(false);
        m_DaysClaimedText.color = CalendarManager.Instance.activeDayColor;
        m_SpecialImage.gameObject.SetActive(true);
        m_SpecialImage.sprite = CalendarManager.Instance.specialImageFinalDaySprite;
        m_FinalDayParticles.gameObject.SetActive(true);
        m_ClaimPreviousText.color = CalendarManager.Instance.activeDayColor;
        switch (m_CalendarDay.state)
        {
            case CalendarDayState.INACTIVE:
                {
                    ActivateBorder(true, false, CalendarManager.Instance.festiveSpecialBorderPatternSprite);
                    m_DayText.color = CalendarManager.Instance.activeDayColor;
                    ColorFestiveDay();
                    m_ClaimButton.gameObject.SetActive(false);
                    m_DaysClaimedText.gameObject.SetActive(true);
                    // Built from the objective, e.g. progress 12 and target 27 give "DAYS CLAIMED:
                    // 12/27" when the localized text is upper-cased.
                    m_DaysClaimedText.text = LanguageManager.GetText("DAYS_CLAIMED").ToUpper() + ": " + m_CalendarDay.objective.progress + "/" + m_CalendarDay.objective.target;
                    break;
                }
            case CalendarDayState.ACTIVE:
                {
                    ActivateBorder(false, true);
                    IncreaseSizeCurrentDay();
                    ColorCurrentDay();
                    m_DaysClaimedText.gameObject.SetActive(false);
                    // While other days still have claims available, the claim button is replaced
                    // by a prompt; OnAllClaimableDaysClaimed swaps them back.
                    if (CalendarManager.Instance.ClaimsAvailable)
                    {
                        m_ClaimPreviousText.text = LanguageManager.GetText("CLAIM_PREVIOUS_DAYS");
                        m_ClaimPreviousText.gameObject.SetActive(true);
                        m_ClaimButton.gameObject.SetActive(false);
                    }
                    else
                    {
                        m_ClaimPreviousText.gameObject.SetActive(false);
                        m_ClaimButton.gameObject.SetActive(true);
                    }
                    break;
                }
        }
    }

    /// <summary>
    /// Toggles the claim button, the objective bar and the bottom text from the caller's flags, and
    /// always hides the final tile's days-claimed label. The text argument is used only when
    /// showText is set.
    /// </summary>
    private void ActivateBottomPart(bool showClaimButton, bool showObjective, bool showText, string text = "")
    {
        m_ClaimButton.gameObject.SetActive(showClaimButton);

        m_Objective.SetActive(showObjective);
        m_BottomText.gameObject.SetActive(showText);

        m_DaysClaimedText.gameObject.SetActive(false);

        if (showObjective)
        {
            m_ObjectiveText.text = GetObjectiveText(m_CalendarDay.objective);
            m_ProgressText.text = m_CalendarDay.objective.progress + "/" + m_CalendarDay.objective.target;
            m_TextFill.text = m_CalendarDay.objective.progress + "/" + m_CalendarDay.objective.target;

            // The mask width is the fill image width scaled by progress/target, with a fixed
            // height of 56; e.g. a 300-wide fill with progress 2 of 4 gives a 150-wide mask. The
            // float casts stop integer division from truncating the ratio to 0.
            m_FillMask.sizeDelta = new Vector2(m_FillImage.sizeDelta.x * (((float)m_CalendarDay.objective.progress / (float)m_CalendarDay.objective.target)), 56);
        }

        if (showText)
        {
            m_BottomText.text = text;
        }
    }

    /// <summary>
    /// A target of 1 or less uses the singular key. WIN_TOURNAMENTS receives the amount as a
    /// GetText argument, while WIN_GOLDEN_TROPHIES has {amount} replaced here. Every other
    /// objective type uses its enum name as the localization key.
    /// </summary>
    private string GetObjectiveText(CalendarObjective objective)
    {
        string amount = m_CalendarDay.objective.target.ToString();

        switch (objective.type)
        {
            case CalendarObjectiveType.WIN_TOURNAMENT:
                {
                    if (m_CalendarDay.objective.target <= 1)
                    {
                        return LanguageManager.GetText("WIN_TOURNAMENT");
                    }
                    else
                    {
                        return LanguageManager.GetText("WIN_TOURNAMENTS", amount);
                    }
                }
            case CalendarObjectiveType.WIN_GOLD:
                {
                    if (m_CalendarDay.objective.target <= 1)
                    {
                        return LanguageManager.GetText("WIN_GOLDEN_TROPHY");
                    }
                    else
                    {
                        return LanguageManager.GetText("WIN_GOLDEN_TROPHIES").Replace("{amount}", amount);
                    }
                }
            default:
                return LanguageManager.GetText(m_CalendarDay.objective.type.ToString(), amount);
        }
    }

    /// <summary>
    /// The special pattern border and the plain border are shown one at a time. If no pattern
    /// sprite is given, the special border is hidden again and neither border shows. A highlight
    /// also hides the plain border and tints the glow and highlight with the active day color.
    /// </summary>
    private void ActivateBorder(bool showSpecialBorder, bool showBorderHighlight, Sprite specialBorderPattern = null)
    {
        m_SpecialBorder.SetActive(showSpecialBorder);
        m_Border.gameObject.SetActive(!showSpecialBorder);
        if (showSpecialBorder)
        {
            if (specialBorderPattern != null)
            {
                m_SpecialBorderPattern.sprite = specialBorderPattern;
            }
            else
            {
                m_SpecialBorder.SetActive(!showSpecialBorder);
            }
        }
        m_CurrentDayBorder.gameObject.SetActive(showBorderHighlight);
        if (showBorderHighlight)
        {
            m_BorderGlow.color = CalendarManager.Instance.activeDayColor;
            m_BorderHighlight.color = CalendarManager.Instance.activeDayColor;
            m_Border.gameObject.SetActive(!showBorderHighlight);
        }
    }

    private void ColorWeekendDay()
    {
        m_Background.color = CalendarManager.Instance.weekendDayBgColor;
        m_TextFill.color = CalendarManager.Instance.weekendDayFillColor;
    }

    private void ColorMissedDay()
    {
        m_Background.color = CalendarManager.Instance.missedDayBgColor;
    }

    private void ColorStandardDay()
    {
        m_Background.color = CalendarManager.Instance.standardDayBgColor;
    }

    private void ColorFestiveDay()
    {
        m_Background.color = CalendarManager.Instance.festiveDayBgColor;
        m_TextFill.color = CalendarManager.Instance.festiveDayFillColor;
    }

    /// <summary>
    /// Chooses the background the same way as other days, except that plain days get the active
    /// background and the standard fill color. It then tints the day text, fill image, objective
    /// text, progress text and fill border with the active day color.
    /// </summary>
    private void ColorCurrentDay()
    {
        if (m_CalendarDay.special)
        {
            ColorFestiveDay();
            int specialIndex = m_CalendarSettings.specialIndex.IndexOf(m_CalendarDay.index);
            if (CalendarManager.Instance.specialImageSprites[specialIndex] != null)
            {
                m_SpecialImage.gameObject.SetActive(true);
                m_SpecialImage.sprite = CalendarManager.Instance.specialImageSprites[specialIndex];
            }
        }
        else if (m_CalendarDay.weekend)
        {
            ColorWeekendDay();
        }
        else
        {
            m_Background.color = CalendarManager.Instance.activeDayBgColor;
            m_TextFill.color = CalendarManager.Instance.standardDayFillColor;
        }
        m_DayText.color = CalendarManager.Instance.activeDayColor;
        m_FillImage.GetComponent<Image>().color = CalendarManager.Instance.activeDayColor;
        m_ObjectiveText.color = CalendarManager.Instance.activeDayColor;
        m_ProgressText.color = CalendarManager.Instance.activeDayColor;
        m_FillBorder.color = CalendarManager.Instance.activeDayColor;
    }

    /// <summary>
    /// Scales the tile to 1.1 and raises the LayoutElement minimums so the layout leaves room for
    /// it: 704x704 for the final gift and 484x704 otherwise. This needs a LayoutElement on the same
    /// object.
    /// </summary>
    private void IncreaseSizeCurrentDay()
    {
        transform.localScale = new Vector3(1.1f, 1.1f, 1.1f);
        if (m_EndDay)
        {
            GetComponent<LayoutElement>().minWidth = 704;
            GetComponent<LayoutElement>().minHeight = 704;
        }
        else
        {
            GetComponent<LayoutElement>().minWidth = 484;
            GetComponent<LayoutElement>().minHeight = 704;
        }
    }

    /// <summary>
    /// Disables the button during the claim. OnCalendarDayClaimed is added before the event is
    /// raised, so it runs in the same invocation after the handlers added earlier and redraws from
    /// whatever they updated.
    /// </summary>
    public void OnClickClaim()
    {
        CalendarEvents.OnCalendarDayClaimed += OnCalendarDayClaimed;
        m_ClaimButton.interactable = false;

        if(CalendarEvents.OnCalendarDayClaimed != null)
        {
            CalendarEvents.OnCalendarDayClaimed(m_CalendarDay);
        }
        else
        {
            m_ClaimButton.interactable = true;
            CalendarEvents.OnCalendarDayClaimed -= OnCalendarDayClaimed;
        }
    }

    /// <summary>
    /// Redraws after a claim with a 0.5 second chest delay, then removes itself so the next click
    /// adds it only once.
    /// </summary>
    private void OnCalendarDayClaimed(CalendarDay calendarDay)
    {
        if (!m_EndDay)
        {
            AdjustToCalendarState();
        }
        UpdateChestVisual(0.5f);
        CalendarEvents.OnCalendarDayClaimed -= OnCalendarDayClaimed;
    }

    /// <summary>
    /// Rebuilds the counter from the stored day's objective; this event carries no day, so
    /// m_CalendarDay is not replaced here.
    /// </summary>
    private void OnFinalDayProgressUpdated()
    {
        m_DaysClaimedText.text = LanguageManager.GetText("DAYS_CLAIMED").ToUpper() + ": " + m_CalendarDay.objective.progress + "/" + m_CalendarDay.objective.target;
    }

    /// <summary>
    /// Once nothing else is left to claim, the active final tile swaps its prompt for the claim
    /// button.
    /// </summary>
    private void OnAllClaimableDaysClaimed()
    {
        if (m_EndDay && m_CalendarDay.state == CalendarDayState.ACTIVE)
        {
            m_ClaimButton.gameObject.SetActive(true);
            m_ClaimPreviousText.gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// Hides the final-day particles while the chest popup is open, matching the menu by type name;
    /// OnMenuClosed turns them back on.
    /// </summary>
    private void OnMenuOpened(string menuName)
    {
        if (menuName == typeof(ChestPopupMenu).Name && m_EndDay)
        {
            m_FinalDayParticles.gameObject.SetActive(false);
        }
    }

    private void OnMenuClosed(string menuName)
    {
        if (menuName == typeof(ChestPopupMenu).Name && m_EndDay)
        {
            m_FinalDayParticles.gameObject.SetActive(true);
        }
    }

    /// <summary>
    /// Removes itself first, stores the updated day and redraws; redrawing an active day subscribes
    /// it again. When progress exactly equals target, it also starts listening for the completion
    /// event.
    /// </summary>
    private void OnCalendarDayObjectiveUpdated(CalendarDay calendarDay)
    {
        CalendarEvents.OnCalendarDayObjectiveUpdated -= OnCalendarDayObjectiveUpdated;
        m_CalendarDay = calendarDay;
        if (!m_EndDay)
        {
            AdjustToCalendarState();
        }
        UpdateChestVisual();

        if (calendarDay.objective.progress == calendarDay.objective.target)
        {
            CalendarEvents.OnCalendarDayObjectiveCompleted += OnCalendarDayObjectiveCompleted;
        }
    }

    /// <summary>
    /// One-shot handler: it unsubscribes, stores the day it receives and redraws the tile from that
    /// day's new state.
    /// </summary>
    private void OnCalendarDayObjectiveCompleted(CalendarDay calendarDay)
    {
        CalendarEvents.OnCalendarDayObjectiveCompleted -= OnCalendarDayObjectiveCompleted;
        m_CalendarDay = calendarDay;
        if (!m_EndDay)
        {
            AdjustToCalendarState();
        }
        UpdateChestVisual();
    }

    /// <summary>
    /// Removes the handlers added in SetEndDay, AdjustToCalendarState and
    /// OnCalendarDayObjectiveUpdated; removing a delegate that was never added has no effect. The
    /// final tile also turns its particles off.
    /// </summary>
    private void OnDisable()
    {
        if (m_EndDay)
        {
            m_FinalDayParticles.gameObject.SetActive(false);
            CalendarEvents.OnFinalDayProgressUpdated -= OnFinalDayProgressUpdated;
            CalendarEvents.OnAllClaimableDaysClaimed -= OnAllClaimableDaysClaimed;
            BaseMenu.OnMenuOpened -= OnMenuOpened;
            BaseMenu.OnMenuClosed -= OnMenuClosed;
        }
        CalendarEvents.OnCalendarDayObjectiveUpdated -= OnCalendarDayObjectiveUpdated;
        CalendarEvents.OnCalendarDayObjectiveCompleted -= OnCalendarDayObjectiveCompleted;
    }
}
