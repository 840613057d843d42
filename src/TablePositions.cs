/*
 * Gives anchored UI positions for table landmarks and per-seat anchors, looked up by child name.
 * Init picks the 5- or 8-seat group and must run before the seat-based getters, which search that
 * group. Pot, dealer and table-card spots are direct children of this object.
 */
using UnityEngine;

public class TablePositions : MonoBehaviour
{

    public Transform seats_5;
    public Transform seats_8;

    private Transform seats;

    /// <summary>
    /// Only sizes 5 and 8 are supported. Any other size is logged and leaves seats unchanged.
    /// </summary>
    public void Init(int tableSize)
    {
        if (tableSize == 8)
        {
            seats = seats_8;
        }
        else if (tableSize == 5)
        {
            seats = seats_5;
        }
        else
        {
            Debug.LogErrorFormat("ERROR: not supported table size was given : {0}", tableSize);
        }
    }

    public Vector2 GetPotPos()
    {
        return ((RectTransform)transform.Find("Pot")).anchoredPosition;
    }

    /// <summary>
    /// Seat anchors are named "Seat_" plus the index, for example "Seat_2".
    /// </summary>
    public Vector2 GetPlayerPos(int seatIndex)
    {
        return ((RectTransform)seats.Find("Seat_" + seatIndex)).anchoredPosition;
    }

    public Vector2 GetDealerPos()
    {
        return ((RectTransform)transform.Find("Dealer")).anchoredPosition;
    }

    public Vector2 GetDealerCardsPos()
    {
        return ((RectTransform)transform.Find("DealerCards")).anchoredPosition;
    }

    /// <summary>
    /// Valid indices are 0 to 4. An out-of-range index or a missing "TableCard_" child is logged
    /// and returns Vector2.zero instead of throwing.
    /// </summary>
    public Vector2 GetTableCardPos(int index)
    {
        if (index < 0 || index >= 5)
        {
            Debug.LogError("TablePositions; GetTableCardPos; index out of range; index:" + index);
            return Vector2.zero;
        }
        RectTransform __result = ((RectTransform)transform.Find("TableCard_" + index));

        if (__result != null)
        {
            return __result.anchoredPosition;
        }

        Debug.LogError("TablePositions; GetTableCardPos; TableCard_" + index + " does not exist");
        return Vector2.zero;
    }

    public Vector2 GetChipsPosition(int seatIndex)
    {
        return ((RectTransform)seats.Find("Chips_" + seatIndex)).anchoredPosition;
    }

    public Vector2 GetDealerButtonPos(int seatIndex)
    {
        return ((RectTransform)seats.Find("DealerButton_" + seatIndex)).anchoredPosition;
    }
}
