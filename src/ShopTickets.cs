/*
 * Spreads a ticket count across a back row and a front row of ticket images, each capped at its
 * own maxTicketsInRow.
 */
using IxdeTo.PokerWorld.Items;
using UnityEngine;

public class ShopTickets : MonoBehaviour
{
	[SerializeField] private ShopTicketsRow		m_BackRow;
	[SerializeField] private ShopTicketsRow		m_FrontRow;

	public void SetTickets(int ticketAmount, ShopTicketAlignment alignment)
	{
		m_BackRow.SetDefaultPositions(ShopTicketRowPosition.Back);
		m_FrontRow.SetDefaultPositions(ShopTicketRowPosition.Front);

		int ticketAmountLeft = ticketAmount;

		// Above the back row's cap, the back row fills and the rest, capped again, goes to the
		// front row. Otherwise the back row alone moves to the middle, e.g. with caps of 5, 8
		// tickets give 5 back and 3 front.
		if (ticketAmount > m_BackRow.maxTicketsInRow)
		{
			ticketAmountLeft -= m_BackRow.maxTicketsInRow;

			m_BackRow.SetPosition(ShopTicketRowPosition.Back);
			m_BackRow.SetTicketCount(m_BackRow.maxTicketsInRow, alignment, false);

			if (ticketAmountLeft > m_FrontRow.maxTicketsInRow)
			{
				m_FrontRow.SetTicketCount(m_FrontRow.maxTicketsInRow, alignment, false);
			}
			else
			{
				m_FrontRow.SetTicketCount(ticketAmountLeft, alignment, false);
			}
		}
		else
		{
			m_BackRow.SetPosition(ShopTicketRowPosition.Middle);
			m_BackRow.SetTicketCount(ticketAmountLeft, alignment, true);
		}
	}

	public void ResetTickets()
	{
		m_BackRow.Reset(ShopTicketRowPosition.Back);
		m_FrontRow.Reset(ShopTicketRowPosition.Front);
	}
}
