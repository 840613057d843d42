/*
 * Sets up the poker room's visuals for the current match spot. Start maps the spot type to a
 * PokerRoomType. Setting RoomType hides every background, table and backdrop, then enables the set
 * for that type. The arrays are indexed by position: backgrounds 0 to 2 and tables 0 to 3 must be
 * assigned in the order EnableRoom uses.
 */
using UnityEngine;


public class PokerRoom : MonoBehaviour
{
    [SerializeField]
    private GameObject[] _backgrounds;
    [SerializeField]
    private GameObject[] _tables;
    /// <summary>
    /// These backdrops are only used by the Normal and Main rooms. The spot's cluster picks which
    /// one.
    /// </summary>
    [SerializeField]
    [Space]
    private GameObject[] _backdrops;

    private PokerRoomType _roomType;

    public PokerRoomType RoomType 
    { 
        get
        {
            return _roomType;
        }
        // Each assignment rebuilds the visuals, even when the value doesn't change.
        set
        {
            _roomType = value;
            this.HideAllRooms();
            this.EnableRoom();
        }
    }

    private void Start()
    {
        SetPokerRoomType();
    }

    private void SetPokerRoomType()
    {
        switch (MatchManager.Instance.CurrentSpot.spotType)
        {
            case SpotType.Normal:
                this.RoomType = PokerRoomType.Normal;
                break;
            case SpotType.NotoriousSpot:
                this.RoomType = PokerRoomType.Notorious;
                break;
            case SpotType.MainSpot:
                this.RoomType = PokerRoomType.Main;
                break;
            case SpotType.DailyChallengeSpot:
                this.RoomType = PokerRoomType.DailyChallenge;
                break;
            // Spot types that aren't listed fall back to the Normal room.
            default:
                this.RoomType = PokerRoomType.Normal;
                break;
        } 
    }
    private void HideAllRooms()
    {
        foreach (var item in _backgrounds)
        {
            item.gameObject.SetActive(false);
        }

        foreach (var item in _tables)
        {
            item.SetActive(false);
        }

        foreach (var item in _backdrops)
        {
            item.SetActive(false);
        }
    }

    private void EnableRoom()
    {
        switch (_roomType)
        {
            case PokerRoomType.Normal:
                _backgrounds[0].gameObject.SetActive(true);
                _tables[0].SetActive(true);
                // The cluster id is read as 1-based: cluster 1 enables _backdrops[0]. The value
                // must stay within the array.
                _backdrops[(int)MatchManager.Instance.CurrentSpot.clusterId - 1].SetActive(true);
                break;
            case PokerRoomType.Main:
                // Main shares background 0 with Normal but uses its own table.
                _backgrounds[0].gameObject.SetActive(true); 
                _tables[1].SetActive(true);
                _backdrops[(int)MatchManager.Instance.CurrentSpot.clusterId - 1].SetActive(true);
                break;
            case PokerRoomType.Notorious:
                _backgrounds[1].gameObject.SetActive(true);
                _tables[2].SetActive(true);
                break;
            case PokerRoomType.DailyChallenge:
                _backgrounds[2].gameObject.SetActive(true);
                _tables[3].SetActive(true);
                break;
            default:
                return;
        }
    }

    public enum PokerRoomType
    {
        Normal,
        Main,
        Notorious,
        DailyChallenge
    };
}
