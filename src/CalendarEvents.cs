/*
 * Global static hooks for the calendar feature; CalendarDay raises the state-changed,
 * objective-updated and objective-completed hooks. Each field is null until something subscribes,
 * so callers raise them with ?.Invoke.
 */
using System;
using IxdeTo.PokerWorld.Chests;

public class CalendarEvents
{
    public static Action<CalendarDay, CalendarDayState> OnCalendarDayStateChanged;
    public static Action<CalendarDay> OnCalendarDayObjectiveUpdated;
    public static Action<CalendarDay> OnCalendarDayObjectiveCompleted;
    public static Action<CalendarDay> OnCalendarDayClaimed;
    public static Action OnCalendarActivatedDuringIntro;
    public static Action OnRemoteImagesNotLoadedCorrectly;
    public static Action OnFinalDayProgressUpdated;
    public static Action<Chest> OnCalendarCompleted;
    public static Action OnAllClaimableDaysClaimed;
    public static Action OnRemoteSettingsLoaded;
    public static Action<int> OnAmountOfRewardsToClaimChanged;
    public static Action OnCalendarActiveNoInternet;
}
