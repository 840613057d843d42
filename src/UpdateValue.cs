/*
 * Keeps one HUD text in step with the player's chips, tickets or reputation. Start subscribes to
 * the GameEvents event matching the selected value and shows the current amount at once; OnDestroy
 * removes that same handler, so value must not change in between or the subscription is left
 * behind.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Change the HUD values.
/// </summary>
public class UpdateValue : MonoBehaviour
{
    /// <summary>
    /// Selected type of value from dropdown list.
    /// </summary>
    public HUDValues value;

    /// <summary>
    /// Reference to the HUD text object.
    /// </summary>
    public Text text;

    private void Start()
    {
        switch (value)
        {
            case HUDValues.CHIPS:
                GameEvents.OnUserChipsChanged += OnUserChipsChanged;
                // Called once directly with the current amount so the text is right before the
                // first change; every handler ignores the before argument.
                OnUserChipsChanged(0, PlayerManager.Instance.UserChips);
                break;
            case HUDValues.TICKETS:
                GameEvents.OnUserTicketsChanged += OnUserTicketsChanged;
                OnUserTicketsChanged(0, PlayerManager.Instance.UserTickets);
                break;
            case HUDValues.REPUTATION:
                GameEvents.OnUserReputationChanged += OnUserReputationChanged;
                OnUserReputationChanged(0f, PlayerManager.Instance.UserReputation);
                break;
        }
    }

    private void OnDestroy()
    {
        // A member not listed here subscribed to nothing in Start, so there is nothing to remove
        // for it.
        switch (value)
        {
            case HUDValues.CHIPS:
                GameEvents.OnUserChipsChanged -= OnUserChipsChanged;
                break;
            case HUDValues.TICKETS:
                GameEvents.OnUserTicketsChanged -= OnUserTicketsChanged;
                break;
            case HUDValues.REPUTATION:
                GameEvents.OnUserReputationChanged -= OnUserReputationChanged;
                break;
        }
    }

    private void OnUserChipsChanged(long chipsBefore, long chipsAfter)
    {
        text.text = UITools.ShortFormatNumber(chipsAfter, true);
    }

    private void OnUserTicketsChanged(int ticketsBefore, int ticketsAfter)
    {
        text.text = ticketsAfter.ToString();
    }

    private void OnUserReputationChanged(float reputationBefore, float reputationAfter)
    {
        // The cast drops the fraction, so 12.9 reputation shows as 12 and -0.5 as 0.
        text.text = ((int)reputationAfter).ToString();
    }
}
