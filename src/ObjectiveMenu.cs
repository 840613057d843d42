/*
 * Shows the one child panel matching the objectives manager's current state, after deactivating
 * all of them. GetCurrentState runs on Show and is also called by the idle panel after an
 * objective starts; an INACTIVE state hides the whole menu. Hide deactivates every state panel
 * before the base hide.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class ObjectiveMenu : BaseMenu
{
    [Header("States")]
    [SerializeField] private RectTransform _idleWithoutObjectives;
    [SerializeField] private RectTransform _idleWithObjectives;
    [SerializeField] private RectTransform _inProgress;
    [SerializeField] private RectTransform _completed;
    [SerializeField] private RectTransform _failed;

    public override void Show(params object[] args)
    {
        base.Show();

        GetCurrentState();
    }

    public override void Hide()
    {
        ResetStates();

        base.Hide();
    }

    public void GetCurrentState()
    {
        // ResetStates reactivates the menu object itself, so an earlier INACTIVE hide is undone
        // before the new state is applied.
        ResetStates();

        switch (ObjectivesManager.Instance.GetObjectivesState())
        {
            case ObjectivesManagerState.INACTIVE:
                // Deactivating the menu object hides it without going through Hide.
                gameObject.SetActive(false);
                break;
            case ObjectivesManagerState.IDLE_WITHOUT_OBJECTIVES:
                _idleWithoutObjectives.gameObject.SetActive(true);
                break;
            case ObjectivesManagerState.IDLE_WITH_OBJECTIVES:
                _idleWithObjectives.gameObject.SetActive(true);
                break;
            case ObjectivesManagerState.IN_PROGRESS:
                _inProgress.gameObject.SetActive(true);
                break;
            case ObjectivesManagerState.COMPLETED:
                _completed.gameObject.SetActive(true);
                break;
            case ObjectivesManagerState.FAILED:
                _failed.gameObject.SetActive(true);
                break;
        }
    }

    private void ResetStates()
    {
        gameObject.SetActive(true);
        _idleWithoutObjectives.gameObject.SetActive(false);
        _idleWithObjectives.gameObject.SetActive(false);
        _inProgress.gameObject.SetActive(false);
        _completed.gameObject.SetActive(false);
        _failed.gameObject.SetActive(false);
    }
}
