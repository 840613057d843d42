/*
 * Closes the hamburger menu and opens the leave menu that matches the active scene name: Poker,
 * Blackjack or Slots.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class HamburgerMenuLeaveRoomButton : HamburgerMenuBaseButton
{
    void Start()
    {
    }

    void Update()
    {
    }

    public override void OnClick()
    {
        base.OnClick();
        var activeSceneName = SceneManager.GetActiveScene().name;
        Debug.Log("LeavePokerClicked activeSceneName= " + activeSceneName);
        // Any other scene name matches no case, so only the hamburger menu closes.
        switch (activeSceneName)
        {
            case "Poker":
                MenuManager.Instance.Show<LeavePokerMenu>();
                break;
            case "Blackjack":
                MenuManager.Instance.Show<LeaveBlackjackMenu>();
                break;
            case "Slots":
                MenuManager.Instance.Show<LeaveSlotsMenu>();
                break;
        }
    }
}
