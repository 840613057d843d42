/*
 * Confirmation popup for leaving slots. Show animates it in from the center, Leave hides it and
 * ends the tournament through SlotsManager, and Stay only hides it.
 */
using UnityEngine;
using UnityEngine.UI;

public class LeaveSlotsMenu : BaseMenu
{
    void Awake()
    {
    }

    void OnDestroy()
    {

    }


    public override void Show(params object[] args)
    {
        base.Show(args);

        AnimateInFromCenter();
    }

    public void LeaveClicked()
    {
        Hide();
        SlotsManager.Instance.EndTournament();
    }

    public void StayClicked()
    {
        Hide();
    }
}
