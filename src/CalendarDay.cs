/*
 * Tracks one calendar day and its objective. Setting state raises the day-state event; ACTIVE
 * subscribes one game-event handler chosen by the objective type, and INACTIVE, COMPLETED or
 * MISSED unsubscribe it. Each handler ignores play in a DailyChallengeSpot, adds to
 * objective.progress and calls ProgressUpdated. ProgressUpdated caps progress at the target,
 * raises the objective-updated event and, once the objective reports completion, the
 * objective-completed event. The objective must be set before listeners are enabled, since its
 * type picks the subscription.
 */
using System;
using IxdeTo.PokerWorld.Chests;
using IxdeTo.PokerWorld.Chests.Spines;
using UnityEngine;

[Serializable]
public class CalendarDay
{
    private CalendarDayState m_State;
    public bool claimed;
    
    public CalendarObjective objective;

    public string imageUrl;

    public string dayName;
    public DateTime date;
    
    public Chest chest;
    public SkinName skin;
    
    public int index;
    
    public bool weekend;
    public bool special;
    
    public int completedInRegion;

    /// <summary>
    /// Records whether a handler is subscribed, so EnableListeners can skip repeated calls instead
    /// of adding the same handler twice.
    /// </summary>
    private bool m_ListenersEnabled;
    /// <summary>
    /// Assigning always runs StateChanged, even when the new value equals the old one, so the
    /// state-changed event fires on every assignment.
    /// </summary>
    public CalendarDayState state
    {
        get { return m_State; }
        set
        {
            m_State = value;
            StateChanged();
        }
    }

    private void StateChanged()
    {
        CalendarEvents.OnCalendarDayStateChanged?.Invoke(this, m_State);

        // Any state value not listed here leaves the subscriptions as they are.
        switch (state)
        {
            case CalendarDayState.ACTIVE:
                EnableListeners(true);
                break;
            
            case CalendarDayState.INACTIVE:
            case CalendarDayState.COMPLETED:
            case CalendarDayState.MISSED:
                EnableListeners(false);
                break;
        }
    }

    public void EnableListeners(bool enable)
    {
        if (enable == m_ListenersEnabled)
            return;
        
        // Only the event that matches objective.type is touched. The flag is still updated after
        // the switch when no case matches.
        switch (objective.type)
        {
            case CalendarObjectiveType.PLAY_HANDS:
                if (enable)
                {
                    GameEvents.OnUserHandPlayed += UserPlayedHand;
                }
                else
                {
                    GameEvents.OnUserHandPlayed -= UserPlayedHand;
                }
                break;
            
            case CalendarObjectiveType.WIN_CHIPS:
               
                if (enable)
                {
                    GameEvents.OnUserChipsWon += UserWonChips;
                }
                else
                {                    
                    GameEvents.OnUserChipsWon -= UserWonChips;
                }
                break;
            
            case CalendarObjectiveType.WIN_GOLD:
                
                
                if (enable)
                {
                    GameEvents.OnTournamentFinished += TournamentFinished;
                }
                else
                {                    
                    GameEvents.OnTournamentFinished -= TournamentFinished;
                }
                break;
            
            case CalendarObjectiveType.WIN_HANDS:
                
                
                if (enable)
                {
                    GameEvents.OnUserWonRound += UserWonRound;
                }
                else
                {                    
                    GameEvents.OnUserWonRound -= UserWonRound;
                }
                break;
            
            case CalendarObjectiveType.WIN_TOURNAMENT:
                if (enable)
                {
                    MatchManager.OnMatchWon += TournamentWon;
                }
                else
                {                    
                    MatchManager.OnMatchWon -= TournamentWon;
                }
                break;
        }
        
        m_ListenersEnabled = enable;
    }
    
    private void UserPlayedHand(bool userFolded)
    {
        // Folded hands do not count; each other hand played outside a daily challenge spot adds
        // one.
        if (Singleton<MatchManager>.Instance.CurrentSpot.spotType != SpotType.DailyChallengeSpot && !userFolded)
        {
            objective.progress++;
            
            Debug.Log("[CalendarObjective] UserPlayedHand");
            ProgressUpdated();
        }
    }
    
    private void UserWonChips(int amount)
    {
        if (Singleton<MatchManager>.Instance.CurrentSpot.spotType != SpotType.DailyChallengeSpot)
        {
            // Progress grows by the chip amount, not by one. With target 1000 and progress 900,
            // winning 250 gives 1150, which ProgressUpdated caps at 1000.
            objective.progress+= amount;
            
            Debug.Log("[CalendarObjective] UserWonChips");
            ProgressUpdated();
        }
    }
    
    private void TournamentFinished(MatchInfo matchInfo, int amountMatchesFinished, int placeFinished)
    {
        if (Singleton<MatchManager>.Instance.CurrentSpot.spotType != SpotType.DailyChallengeSpot)
        {
            // Only a first place adds one, but ProgressUpdated runs for every finish outside a
            // daily challenge spot, so the updated event still fires.
            if (placeFinished == 1)
            {
                objective.progress++;
            }
            
            Debug.Log("[CalendarObjective] TournamentFinished");
            ProgressUpdated();
        }
    }
    
    private void UserWonRound()
    {
        if (Singleton<MatchManager>.Instance.CurrentSpot.spotType != SpotType.DailyChallengeSpot)
        {
            objective.progress++;
            
            Debug.Log("[CalendarObjective] UserWonRound");
            ProgressUpdated();
        }
    }
    
    private void TournamentWon(MatchInfo matchInfo)
    {
        if (Singleton<MatchManager>.Instance.CurrentSpot.spotType != SpotType.DailyChallengeSpot)
        {
            objective.progress++;
            
            Debug.Log("[CalendarObjective] TournamentWon");
            ProgressUpdated();
        }
    }

    private void ProgressUpdated()
    {
        // Clamps any overshoot, so progress never exceeds target from here on.
        if (objective.progress >= objective.target)
        {
            objective.progress = objective.target;
        }
        
        Debug.Log($"[CalendarObjective] {objective.type.ToString()}'s Progress: {objective.progress}/{objective.target}");
        
        CalendarEvents.OnCalendarDayObjectiveUpdated?.Invoke(this);

        // Completion is read from the objective itself, and the completed event follows the
        // updated event.
        if (objective.completed)
        {
            Debug.Log($"[CalendarObjective] {objective.type.ToString()} is <color=green>Completed!</color> Sending event to the manager that this day is completed!");
            CalendarEvents.OnCalendarDayObjectiveCompleted?.Invoke(this);
        }
    }

    /// <summary>
    /// Adds one and runs the normal update path without checking the spot type or whether listeners
    /// are enabled.
    /// </summary>
    public void DebugUpdate()
    {
        Debug.Log($"[CalendarObjective] DebugUpdate");
        
        objective.progress++;
        ProgressUpdated();
    }
}
