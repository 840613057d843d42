/*
 * Fills one row of the last-hand result list from a player's saved result. It sets the avatar,
 * name, rank number, hand and winning cards, localized hand rank and chips won. A player ID of 0
 * is shown as the local player, with the localized "YOU" and the rank in gold. A win of zero chips
 * shows a dash in a larger font instead of a number.
 */
using UnityEngine;
using UnityEngine.UI;

public class LastHandResult : MonoBehaviour
{
    /// <summary>
    /// Fixed in the inspector, so a row's place in the hierarchy determines the rank it displays.
    /// </summary>
    [SerializeField, Header("Rank order in Hierarchy")] private int _rankingSpot;

    [SerializeField, Header("Components"), Space] private Text _rankingSpotText;
    [SerializeField] private Image _avatar;
    [SerializeField] private Text _name;
    [SerializeField] private LastHandCardImage[] _handCards;
    [SerializeField] private LastHandCardImage[] _winningCards;
    [SerializeField] private Text _handRankingText;
    [SerializeField] private Text _chipsValueText;

    [SerializeField, Space] private Image _line;

    public void SetLineActive(bool state) => _line.gameObject.SetActive(state);

    public void SetResultInfo(LastHandResultData handResultData, PokerGameData gameData)
    {
        _avatar.sprite = PlayerManager.Instance.GetPlayerFriendAvatar(_avatar.sprite, handResultData.playerName, handResultData.playerID);

        if (handResultData.playerID != 0)
        {
            _name.text = handResultData.playerName;
            _rankingSpotText.text = _rankingSpot.ToString();
        }
        else
        {
            _name.text = $"<color=#EDC362>{LanguageManager.GetText("YOU").ToUpper()}</color>";
            _rankingSpotText.text = $"<color=#EDC362>{_rankingSpot.ToString()}</color>";
        }

        for (int i = 0; i < _handCards.Length; i++)
        {
            // Indexes the saved hand by UI slot count, so the data must hold at least that many
            // hand cards.
            _handCards[i].SetCardInfo(handResultData.handCards[i].Suit, handResultData.handCards[i].Value);
        }

        // Bounded by both counts, so with fewer winning cards than slots the extra slots keep
        // whatever they showed before.
        for (int i = 0; i < _winningCards.Length && i < handResultData.winningCards.Count; i++)
        {
            _winningCards[i].SetCardInfo(handResultData.winningCards[i].Suit, handResultData.winningCards[i].Value);
        }

        // The hand value's enum name is used as the localization key.
        _handRankingText.text = LanguageManager.GetText(handResultData.handValue.ToString());

        if (handResultData.chipsWon == 0)
        {
            _chipsValueText.text = "-";
            _chipsValueText.fontSize = 65;
        }
        else
        {
            _chipsValueText.text = UITools.ShortFormatNumber(handResultData.chipsWon, true, 10000, 3);
            _chipsValueText.fontSize = 47;
        }
    }

}
