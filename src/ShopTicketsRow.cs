/*
 * Serializable row of up to fifteen ticket images in a shop display, laid out and lit by its
 * owner. Tickets are hidden by zero alpha rather than deactivation: SetDefaultPositions and Reset
 * make all transparent and place the row, and SetTicketCount turns a subset opaque white.
 * SetTicketCount only lights tickets, so callers reset the row before showing a new count.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

[Serializable]
public class ShopTicketsRow
{
    [SerializeField]
    [Range(0,15), Tooltip("Maximum amount of tickets in the row.")]
    private int m_MaxTicketsInRow = 15;
    [SerializeField]
    private List<Image> m_Tickets = new List<Image>();
    private float m_TicketOffset = 20f;

    public int maxTicketsInRow { get => m_MaxTicketsInRow; }

    public void SetDefaultPositions(ShopTicketRowPosition position)
    {
        SetPosition(position);
        for (int i = 0; i < m_Tickets.Count; i++)
        {
            // Tickets are spaced 20 units apart along x from the row origin, so index 3 sits at x
            // = 60.
            m_Tickets[i].transform.localPosition = new Vector2(i * m_TicketOffset, 0f);
            m_Tickets[i].color = new Color(1f, 1f, 1f, 0f);
        }
    }

    public void SetPosition(ShopTicketRowPosition position)
    {
        switch (position)
        {
            case ShopTicketRowPosition.Back:
                // Moves the shared parent of the tickets, reached through the first one, so the
                // list needs at least one entry.
                m_Tickets[0].transform.parent.localPosition = new Vector2(0f, 10f);
                break;
            case ShopTicketRowPosition.Front:
                m_Tickets[0].transform.parent.localPosition = new Vector2(0f, -30f);
                break;
            case ShopTicketRowPosition.Middle:
                m_Tickets[0].transform.parent.localPosition = Vector2.zero;
                break;
            default:
                break;
        }
    }

    public void SetTicketCount(int ticketAmount, ShopTicketAlignment alignment, bool overwriteMaxTicketsInRowToAbsoluteMax = false)
    {
        // The flag lifts the limit to fifteen, the row size the indices below are written for.
        int ticketsInRow = overwriteMaxTicketsInRowToAbsoluteMax ? 15 : m_MaxTicketsInRow;
        switch (alignment)
        {
            case ShopTicketAlignment.Left:

                // Left fills from index 0 and caps at the row limit, so 20 tickets in a 15 row
                // light indices 0 to 14.
                int ticketsToSet = ticketAmount >= ticketsInRow ? ticketsInRow : ticketAmount;
                for (int i = 0; i < ticketsToSet; i++)
                {
                    m_Tickets[i].color = Color.white;
                }
                
                break;
            case ShopTicketAlignment.Right:

                // Right fills backwards from the last slot, so 4 tickets in a 15 row light indices
                // 14, 13, 12 and 11.
                for (int i = ticketsInRow - 1; i >= ticketsInRow - ticketAmount; i--)
                {
                    m_Tickets[i].color = Color.white;
                }
                
                break;
            case ShopTicketAlignment.Center:

                // The middle comes from the inspector maximum, not the overridden one, and uses
                // integer division, so a maximum of 15 gives 7; a single ticket then lights index
                // 6.
                int middle = Mathf.RoundToInt(m_MaxTicketsInRow / 2);

                if (ticketAmount == 1)
                {
                    m_Tickets[middle-1].color = Color.white;
                }
                else 
                {
                    int amountOfTicketsOnOuterSide = Mathf.RoundToInt(ticketAmount / 2);
                    // Half the amount rounded down goes right of the middle, and the offset is 1
                    // for odd amounts, added to the left side.
                    int amountOfTicketsOffset = ticketAmount - (amountOfTicketsOnOuterSide * 2);

                    for (int i = middle; i < (middle + amountOfTicketsOnOuterSide >= 15 ? 15 : middle + amountOfTicketsOnOuterSide); i++)
                    {
                        m_Tickets[i].color = Color.white;
                    }

                    // The middle index is lit by both loops. With 15 slots, 4 tickets light 7-8
                    // and then 7 down to 5 (indices 5-8); 5 tickets light 7-8 and then 7 down to 4
                    // (indices 4-8).
                    for (int i = middle; i >= (middle - amountOfTicketsOnOuterSide <= 0 ? 0 : middle - (amountOfTicketsOnOuterSide + amountOfTicketsOffset)); i--)
                    {
                        m_Tickets[i].color = Color.white;
                    }
                }

                break;
            default:
                break;
        }
    }

    public void Reset(ShopTicketRowPosition resetToPos = ShopTicketRowPosition.Middle)
    {
        SetPosition(resetToPos);
        for (int i = 0; i < m_Tickets.Count; i++)
        {
            m_Tickets[i].color = new Color(1f, 1f, 1f, 0f);
        }
    }
}
