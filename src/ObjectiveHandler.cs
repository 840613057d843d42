/*
 * Listens for objectives manager state changes from Awake to OnDestroy and turns completion,
 * failure and running out of objectives into game events, passing the active objective for the
 * first two.
 */
using UnityEngine;

public class ObjectiveHandler : MonoBehaviour
{
	private ObjectiveData _currentObjective;

	private void Awake()
	{
		ObjectivesManager.OnObjectivesManagerStateChanged += OnObjectivesManagerStateChanged;
	}

	private void OnDestroy()
	{
		ObjectivesManager.OnObjectivesManagerStateChanged -= OnObjectivesManagerStateChanged;
	}

	private void OnObjectivesManagerStateChanged(ObjectivesManagerState objectiveState)
	{
		GetCurrentObjective(objectiveState);
	}

	private void GetCurrentObjective(ObjectivesManagerState objectiveState)
	{
		// The active objective is fetched on every change, even for states that do not use it;
		// states other than the three below raise nothing.
		_currentObjective = ObjectivesManager.Instance.GetActiveObjective();
		switch (objectiveState)
		{
			case ObjectivesManagerState.COMPLETED:
				GameEvents.ObjectiveCompleted(_currentObjective);
				break;
			case ObjectivesManagerState.FAILED:
				GameEvents.ObjectiveFailed(_currentObjective);
				break;
			case ObjectivesManagerState.IDLE_WITHOUT_OBJECTIVES:
				GameEvents.OutOfObjectives();
				break;
		}
	}
}
