/*
 * Passes chip, ticket and reputation amounts to their reward widgets. The reputation widget is
 * optional and is skipped when unassigned.
 */
using UnityEngine;

public class UIRewards : MonoBehaviour
{
	public UIChipReward chipReward;
	public UITicketReward ticketReward;
	public UIReputationReward reputationReward;

	public void Show(long chipAmount, int ticketAmount, float reputationAmount)
	{
		chipReward.Show(chipAmount);
		ticketReward.Show(ticketAmount);
		if (reputationReward != null)
			reputationReward.Show(reputationAmount);
		
	}

	private void Animate()
	{
	}
}
