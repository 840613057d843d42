/*
 * Runs a daily objective cycle: the player is offered three objectives drawn from the config and
 * picks one to activate. Progress comes from a progress checker, and the objective ends in a
 * claimed reward or a failure. All state lives in one ObjectivesSaveData that Load reads in Start
 * and Save writes as JSON. Every Save also re-derives the state and raises
 * OnObjectivesManagerStateChanged when it differs. A once-per-second timer re-checks an active
 * objective and resets the daily count of drawn offers when the date, shifted back eight hours,
 * changes.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class ObjectivesManager : Singleton<ObjectivesManager>
{
    public delegate void ObjectiveProgressChanged(int currentAmount, int previousAmount);
    public delegate void ObjectivesManagerStateDelegate(ObjectivesManagerState objectiveManager);

    public static ObjectivesManagerStateDelegate OnObjectivesManagerStateChanged;
    public static ObjectiveProgressChanged OnObjectiveProgressChanged;
    public static System.Action<string, ObjectiveData> OnObjectiveStatisticsSaved;
	public static System.Action OnObjectivesIntroduced;

    private const string SAVE_KEY = "ObjectivesSaveData";
    /// <summary>
    /// Number of objectives in one offer, and also the number of offers that may be drawn per
    /// objective day.
    /// </summary>
    private const int MAX_COUNT_NEW_OBJECTIVES = 3;
    private const int MIN_MATCHES_WON_FOR_INTRODUCING = 6;
    private const int HOUR_TO_REFILL_OBJECTIVES = 8;
    /// <summary>
    /// Objective types activated recently are left out of new offers; the history stays below this
    /// count.
    /// </summary>
    private const int SKIP_OBJECTIVETYPE_COUNT = 5;
    /// <summary>
    /// Indexed by the shop update index, so that index must lie in 0 to 6; scales chip rewards and
    /// WIN_CHIPS targets.
    /// </summary>
    private float[] _rewardMultiplierList = new[] { 1f, 3f, 10f, 40f, 80f, 120f, 200f };

    private List<ObjectiveData> _objectivesConfigList;
    private ObjectivesSaveData _saveData;
    private static System.Random _random = new System.Random();
    private ObjectivesManagerState _currentState;
    private DateTime _lastDayPlayed;
    private ObjectiveProgressChecker _progressChecker;


    /// <summary>
    /// Load must run before the subscriptions and the first OnInterval, since the handlers read
    /// _saveData.
    /// </summary>
    private void Start()
    {
        _objectivesConfigList = ObjectivesConfig.objectDataList;

        _progressChecker = new ObjectiveProgressChecker();
        Load();

        InputManager.OnKeyDownInput += OnKeyDownInput;
        _progressChecker.OnUpdateProgress += IncreaseProgressOfCurrentObjective;
        _progressChecker.OnResetProgress += OnResetProgress;
        MapEvents.OnCometReachedTarget += OnCometReachedTarget;

        MatchManager.OnMatchPlayed += OnMatchPlayed;

        // InvokeRepeating first fires after one second, so the direct call covers startup.
        OnInterval();
        InvokeRepeating(nameof(OnInterval), 1.0f, 1.0f);
    }

    private void OnInterval()
    {
        // The objective day starts at 08:00 local time: e.g. at 07:30 on the 5th the shifted time
        // is 23:30 on the 4th, which is still the 4th's day.
        DateTime time = DateTime.Now.AddHours(-HOUR_TO_REFILL_OBJECTIVES);

        // Only an active objective can move to COMPLETED or FAILED by time alone, so other states
        // are not re-checked here.
        if (_currentState == ObjectivesManagerState.IN_PROGRESS)
        {
            SetObjectiveState();
        }

        // _lastDayPlayed stays the default DateTime when no stamp parsed, so the first interval
        // then counts as a new day.
        if (!(time.Year == _lastDayPlayed.Year &&
            time.Month == _lastDayPlayed.Month &&
            time.Day == _lastDayPlayed.Day))
        {
            _lastDayPlayed = time;

            // A still unchosen offer counts as the day's first draw, so it stays available and
            // only two more can be drawn.
            if (_saveData.selectedNewObjectives == null || _saveData.selectedNewObjectives.Count == 0)
            {
                _saveData.selectedNewObjectivesCount = 0;
            }
            else
            {
                _saveData.selectedNewObjectivesCount = 1;
            }
            Save();
        }
    }

    public void DebugIncreaseProgress()
    {
        IncreaseProgressOfCurrentObjective(1);
    }

    /// <summary>
    /// Counts matches played with no active objective; the reminder logic reads this count.
    /// </summary>
    private void OnMatchPlayed(object sender, MatchResultEventArgs e)
    {
        if (!IsObjectiveActive())
        {
            _saveData.matchesPlayedSinceUsingObjectives++;
            Save();
        }
    }

    private void OnCometReachedTarget(Comet comet, Spot spot)
    {
        // The reminder needs all of: introduced, no active objective, more than 3 such matches,
        // fewer than 2 reminders so far, more than 8 wins, and offers still left today. Showing it
        // resets the match count.
        if(_saveData.introduced && !IsObjectiveActive() && _saveData.matchesPlayedSinceUsingObjectives > 3 && 
            _saveData.reminderTipShownCount < 2 && 
            Singleton<Statistics>.Instance.data.totalMatchesWon > MIN_MATCHES_WON_FOR_INTRODUCING + 2 &&
            GetObjectivesState() != ObjectivesManagerState.IDLE_WITHOUT_OBJECTIVES)
        {
            _saveData.reminderTipShownCount++;
            _saveData.matchesPlayedSinceUsingObjectives = 0;
            Save();

            Singleton<PersonalMessageManager>.Instance.EnqueueMessage(new PersonalMessageParams(PersonalMessageType.Buddy,
                "OBJECTIVES_REMINDER_BUDDY_MESSAGE",
                null,
                "START",
                Singleton<PersonalMessageManager>.Instance.ButtonActions[PersonalMessageButtonAction.OpenObjectivesMenu],
                "NO_THANKS",
                Singleton<PersonalMessageManager>.Instance.ButtonActions[PersonalMessageButtonAction.CloseMessage]));
        }

        // More than 6 wins introduces the objectives; IntroduceObjectives does nothing once
        // introduced.
        if (Singleton<Statistics>.Instance.data.totalMatchesWon > MIN_MATCHES_WON_FOR_INTRODUCING)
        {
            IntroduceObjectives();
        }
    }

    /// <summary>
    /// Debug keys: 7 opens the menu, 8 adds one progress, 9 wipes the save, reloads a fresh one and
    /// introduces again.
    /// </summary>
    private void OnKeyDownInput(KeyCode key)
    {
        switch (key)
        {
            case KeyCode.Alpha7:
                MenuManager.Instance.Show<ObjectiveMenu>();
                break;
            case KeyCode.Alpha8:
                IncreaseProgressOfCurrentObjective(1);
                break;
            case KeyCode.Alpha9:
                Singleton<SaveAndLoadProxy>.Instance.Delete(SAVE_KEY);
                Load();

                IntroduceObjectives();
                break;
        }
    }

    public bool AreThereNewObjectives()
    {
        // True while fewer than three offers were drawn today and no drawn offer is waiting to be
        // chosen.
        if (_saveData.selectedNewObjectivesCount < MAX_COUNT_NEW_OBJECTIVES && (_saveData.selectedNewObjectives == null || _saveData.selectedNewObjectives.Count == 0))
        {
            return true;
        }
        return false;
    }

    public List<ObjectiveData> GetNewObjectives()
    {
        // A pending full offer is returned unchanged, so repeated calls neither draw nor count
        // again.
        if (_saveData.selectedNewObjectives != null && _saveData.selectedNewObjectives.Count == MAX_COUNT_NEW_OBJECTIVES)
        {
            return _saveData.selectedNewObjectives;
        }

        List<ObjectiveData> tempList = new List<ObjectiveData>(_objectivesConfigList);

        // Precondition: at least three config entries must remain after the recent types are
        // removed, or the indexing below throws.
        RemoveObjectivesWithPreviousSelectedTypes(tempList, _saveData.previousSelectedObjectiveTypes);
        Shuffle(tempList);

        _saveData.selectedNewObjectives = new List<ObjectiveData>();

        // The first shuffled entry is taken as it is; the next two are a short one and a long one
        // that prefer a group different from it.
        ObjectiveData longLastingObjective = tempList[0];
        tempList.RemoveAt(0);

        _saveData.selectedNewObjectives.Add(ObjectiveData.Copy(longLastingObjective));
      
        _saveData.selectedNewObjectives.Add(ObjectiveData.Copy(GetObjective(tempList, true, longLastingObjective.objectiveGroup)));
        _saveData.selectedNewObjectives.Add(ObjectiveData.Copy(GetObjective(tempList, false, longLastingObjective.objectiveGroup)));

        // Shuffled again, so the first entry is not always the freely drawn one.
        Shuffle(_saveData.selectedNewObjectives);

        for (int i = 0; i < MAX_COUNT_NEW_OBJECTIVES; i++)
        {
            var objective = _saveData.selectedNewObjectives[i];

            // Scaling applies to the copies only, e.g. a 500 chip reward with multiplier 10
            // becomes 5000; the cast drops fractions.
            if (objective.rewardType == ShopProductCurrencyType.CHIPS)
            {
                objective.rewardAmount = (int)(objective.rewardAmount * GetRewardMultiplier());
            }

            if (objective.objectiveType == ObjectiveType.WIN_CHIPS)
            {
                objective.targetAmount = (int)(objective.targetAmount * GetRewardMultiplier());
            }
        }

        // Counts the draw toward the daily limit checked by AreThereNewObjectives and
        // SetObjectiveState.
        _saveData.selectedNewObjectivesCount++;
        Save();

        return _saveData.selectedNewObjectives;
    }

    /// <summary>
    /// Removes and returns the first entry whose duration is at most 7200 (short) or at least 36000
    /// (long) and whose group differs from ignoreGroup; the list's last entry is accepted whatever
    /// its group. With no match it takes the first remaining entry, which throws if the list is
    /// empty.
    /// </summary>
    private ObjectiveData GetObjective(List<ObjectiveData> objectiveList, bool shortDuration, ObjectiveGroup ignoreGroup)
    {
        for (int i = 0; i < objectiveList.Count; i++)
        {
            if (shortDuration)
            {
                if (objectiveList[i].duration <= 7200 && (i == objectiveList.Count - 1 || objectiveList[i].objectiveGroup != ignoreGroup))
                {
                    var objective = objectiveList[i];
                    objectiveList.RemoveAt(i);
                    return objective;
                }
            }
            else
            {
                if (objectiveList[i].duration >= 36000)
                {
                    if (i == objectiveList.Count - 1 || objectiveList[i].objectiveGroup != ignoreGroup)
                    {
                        var objective = objectiveList[i];
                        objectiveList.RemoveAt(i);
                        return objective;
                    }
                }
            }
        }

        var selectedObjective = objectiveList[0];
        objectiveList.RemoveAt(0);

        return selectedObjective;
    }

    private void RemoveObjectivesWithPreviousSelectedTypes(List<ObjectiveData> objectiveList, List<ObjectiveType> objectivesTypes)
    {
        for (int i = 0; i < objectivesTypes.Count; i++)
        {
            var type = objectivesTypes[i];

            // Walks backward so RemoveAt doesn't shift entries not yet visited.
            for (int j = objectiveList.Count - 1; j >= 0; j--)
            {
                if (objectiveList[j].objectiveType == type)
                {
                    objectiveList.RemoveAt(j);
                }
            }

        }
    }

    /// <summary>
    /// Fisher–Yates shuffle with the shared Random: each position i swaps with a random index from
    /// i to the end.
    /// </summary>
    private static void Shuffle<T>(List<T> list)
    {
        int n = list.Count;
        for (int i = 0; i < n; i++)
        {
            int r = i + (int)(_random.Next(n - i));
            T t = list[r];
            list[r] = list[i];
            list[i] = t;
        }
    }

    public ObjectivesManagerState GetObjectivesState()
    {
        return _currentState;
    }

    public ObjectiveData GetActiveObjective()
    {
        if (_saveData != null && IsObjectiveActive())
        {
            return _saveData.currentObjective;
        }
        return null;
    }

    public void ActivateObjective(ObjectiveData objective)
    {
        GameEvents.ObjectiveStarted(objective);

        _saveData.currentObjective = ObjectiveData.Copy(objective);
        // endTime is absolute: the current real time plus the duration. Progress restarts at 0 and
        // the pending offer is dropped.
        _saveData.currentObjective.endTime = Singleton<TimeManager>.Instance.RealTime + objective.duration;
        _saveData.currentObjective.currentAmount = 0;
        _saveData.selectedNewObjectives = null;
        _saveData.matchesPlayedSinceUsingObjectives = 0;

        _saveData.previousSelectedObjectiveTypes.Add(objective.objectiveType);

        // Adding and then trimming at 5 keeps at most the four latest types: e.g. four stored plus
        // one new makes five, and the oldest is removed.
        if (_saveData.previousSelectedObjectiveTypes.Count >= SKIP_OBJECTIVETYPE_COUNT)
        {
            _saveData.previousSelectedObjectiveTypes.RemoveAt(0);
        }

        Save();
    }

    /// <summary>
    /// Returns the active objective and clears it, counting it as completed; it does not check that
    /// the target was reached. Returns null when none is active.
    /// </summary>
    public ObjectiveData ObjectiveRewardClaimed()
    {
        if (!IsObjectiveActive())
        {
            return null;
        }

        var result = _saveData.currentObjective;

        _saveData.currentObjective = null;
        _saveData.amountCompleted++;
        Save();

        return result;
    }

    public void ObjectiveFailed()
    {
        _saveData.currentObjective = null;
        Save();
    }

    public bool IsObjectiveActive()
    {
        // A null slot and one whose id is empty both count as no objective.
        return _saveData.currentObjective != null && !string.IsNullOrEmpty(_saveData.currentObjective.id);
    }

    /// <summary>
    /// Seconds until the next 08:00 local refill: at 10:00 the shifted time is 02:00, so the refill
    /// is tomorrow at 08:00, 79200 s away; at 07:00 it is today at 08:00, 3600 s away.
    /// </summary>
    public int GetRefillDuration()
    {
        DateTime time = DateTime.Now.AddHours(-HOUR_TO_REFILL_OBJECTIVES);
        var nextDayTime = time.AddDays(1);
        DateTime objectivesRefillTime = new DateTime(nextDayTime.Year, nextDayTime.Month, nextDayTime.Day, HOUR_TO_REFILL_OBJECTIVES, 0, 0, DateTimeKind.Local);
        return (int)(objectivesRefillTime - DateTime.Now).TotalSeconds;
    }

    /// <summary>
    /// Replaces {amount} in the localized text, short-formatting chip targets, and upper-cases the
    /// result.
    /// </summary>
    public string GetObjectiveText(ObjectiveData data)
    {
        if (data.objectiveType == ObjectiveType.WIN_CHIPS)
        {
            return LanguageManager.GetText(data.objectiveDesciptionKey).Replace("{amount}", UITools.ShortFormatNumber(data.targetAmount, false)).ToUpper();
        }
        else
        {
            return LanguageManager.GetText(data.objectiveDesciptionKey).Replace("{amount}", data.targetAmount.ToString()).ToUpper();
        }
    }

    /// <summary>
    /// Static relay that lets other code raise OnObjectiveStatisticsSaved with a state label and an
    /// objective.
    /// </summary>
    public static void ObjectiveStatisticsSaved(string state, ObjectiveData data)
    {
        if (OnObjectiveStatisticsSaved != null)
        {
            OnObjectiveStatisticsSaved(state, data);
        }
    }

	/// <summary>
	/// Runs once: the setter stores and saves introduced before listeners are told and the intro
	/// message is queued.
	/// </summary>
	private void IntroduceObjectives()
	{
		if(_saveData.introduced)
		{
			return;
		}

		ObjectivesIntroduced = true;
		if (OnObjectivesIntroduced != null)
		{
			OnObjectivesIntroduced();
		}

		Singleton<PersonalMessageManager>.Instance.EnqueueMessage(new PersonalMessageParams(PersonalMessageType.Buddy,
            "OBJECTIVES_INTRO_BUDDY_MESSAGE",
            null,
            "START",
            Singleton<PersonalMessageManager>.Instance.ButtonActions[PersonalMessageButtonAction.OpenObjectivesMenu],
            "NO_THANKS",
            Singleton<PersonalMessageManager>.Instance.ButtonActions[PersonalMessageButtonAction.CloseMessage]));

    }

	public bool ObjectivesIntroduced
	{
		set
		{
			_saveData.introduced = value;
			Save();
		}
		get
		{
			// Read before Load has run, the flag is false.
			if (_saveData == null) return false;
			return _saveData.introduced;
		}
	}

	private float GetRewardMultiplier()
	{
		return _rewardMultiplierList[ShopManager.Instance.ShopUpdateIndex];
	}

    private void IncreaseProgressOfCurrentObjective(int amountToAdd)
    {
        if (IsObjectiveActive())
        {
            var previousAmount = _saveData.currentObjective.currentAmount;

            _saveData.currentObjective.currentAmount += amountToAdd;

            // Progress is clamped at the target: e.g. 9 of 10 plus 3 gives 10, and listeners
            // receive 10 and 9.
            if (_saveData.currentObjective.currentAmount > _saveData.currentObjective.targetAmount)
            {
                _saveData.currentObjective.currentAmount = _saveData.currentObjective.targetAmount;
            }

            Save();

            if (OnObjectiveProgressChanged != null)
            {
                OnObjectiveProgressChanged(_saveData.currentObjective.currentAmount, previousAmount);
            }
        }
    }

    /// <summary>
    /// Sets the active objective's progress back to 0 when the checker reports a reset.
    /// </summary>
    private void OnResetProgress()
    {
        if (IsObjectiveActive())
        {
            var previousAmount = _saveData.currentObjective.currentAmount;

            _saveData.currentObjective.currentAmount = 0;

            Save();

            if (OnObjectiveProgressChanged != null)
            {
                OnObjectiveProgressChanged(_saveData.currentObjective.currentAmount, previousAmount);
            }
        }
    }

    /// <summary>
    /// Derives the state in priority order. No save data or not introduced gives INACTIVE. With no
    /// active objective it is IDLE_WITHOUT_OBJECTIVES when all three draws are used and none is
    /// pending, else IDLE_WITH_OBJECTIVES. An active objective is COMPLETED once its target is
    /// reached, even past endTime, then FAILED after endTime, else IN_PROGRESS. Listeners hear only
    /// changes.
    /// </summary>
    private void SetObjectiveState()
    {
        var previousState = ObjectivesManagerState.INACTIVE;

        if (_saveData == null)
        {
            previousState = ObjectivesManagerState.INACTIVE;
        }
        else if (!_saveData.introduced)
        {
            previousState = ObjectivesManagerState.INACTIVE;
        }
        else if (!IsObjectiveActive())
        {
            if (_saveData.selectedNewObjectivesCount >= MAX_COUNT_NEW_OBJECTIVES && (_saveData.selectedNewObjectives == null || _saveData.selectedNewObjectives.Count == 0))
            {
                previousState = ObjectivesManagerState.IDLE_WITHOUT_OBJECTIVES;
            }
            else
            {
                previousState = ObjectivesManagerState.IDLE_WITH_OBJECTIVES;
            }
        }
        else
        {
            if (_saveData.currentObjective.currentAmount >= _saveData.currentObjective.targetAmount)
            {
                previousState = ObjectivesManagerState.COMPLETED;
            }
            else if (_saveData.currentObjective.endTime < Singleton<TimeManager>.Instance.RealTime)
            {
                previousState = ObjectivesManagerState.FAILED;
            }
            else
            {
                previousState = ObjectivesManagerState.IN_PROGRESS;
            }
        }

        if (_currentState != previousState)
        {
            _currentState = previousState;
            if (OnObjectivesManagerStateChanged != null)
            {
                OnObjectivesManagerStateChanged(_currentState);
            }
        }
    }

    private void Load()
    {
        var jsonData = Singleton<SaveAndLoadProxy>.Instance.Load(SAVE_KEY);

        if (string.IsNullOrEmpty(jsonData))
        {
            // A fresh save is written at once, so the key exists from then on.
            _saveData = new ObjectivesSaveData();
            Save();
        }
        else
        {
            _saveData = JsonUtility.FromJson<ObjectivesSaveData>(jsonData);
            // Parsed with the current culture, in the same format Save writes. If a change of device
            // locale makes this parse fail, the next interval treats the day as new. Save has already
            // shifted the stamp like the time in OnInterval.
            DateTime lastDayPlayed;
            if (DateTime.TryParse(_saveData.lastDayPlayed, out lastDayPlayed))
            {
                _lastDayPlayed = lastDayPlayed;
            }
        }
        SetObjectiveState();
    }

    private void Save()
    {
        // Every save stamps the objective day's time (local time shifted back as in OnInterval) and
        // then re-evaluates the state, so listeners see changes immediately.
        _saveData.lastDayPlayed = Convert.ToString(DateTime.Now.AddHours(-HOUR_TO_REFILL_OBJECTIVES));
        Singleton<SaveAndLoadProxy>.Instance.Save(SAVE_KEY, JsonUtility.ToJson(_saveData));
        SetObjectiveState();
    }
}
