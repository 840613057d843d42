/*
 * Shows the result of the last poker hand: the shared table cards and one row per player result.
 * Awake collects the row components under the content transform in hierarchy order. Each enable
 * reloads the save data from MatchManager and fills rows by index. Outside the "Poker" scene, or
 * when both saved lists are empty, the not-played panel shows instead. Disable hides the rows
 * again.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class LastHandMenu : BaseMenu
{
    [SerializeField, Header("Components")] private ScrollRectEx _scrollRect;
    [SerializeField] private Transform _content;

    [SerializeField, Space] private GameObject _hideOnNotPlayedYet;
    [SerializeField] private GameObject _notPlayedYetPanel;

    [SerializeField, Space] private LastHandCardImage[] _cardsOnTable;
    private PokerGameSaveData _data;

    private List<LastHandResult> _lastHandResults = new List<LastHandResult>();

    private void Awake()
    {
        // Cached here but replaced on each enable, so the menu always shows the latest save.
        _data = Singleton<MatchManager>.Instance.GetPokerGameSaveData();
        FillLastHandResultsList();
    }

    private void OnEnable()
    {
        UpdateLastHandMenu();
    }

    private void OnDisable()
    {
        DisableResults();
    }

    private void FillLastHandResultsList()
    {
        for (int i = 0; i < _content.childCount; i++)
        {
            // Row i of the hierarchy will show result i, so the content needs at least as many
            // children as there can be results.
            _lastHandResults.Add(_content.GetChild(i).GetComponent<LastHandResult>());
        }
    }

    private void UpdateLastHandMenu()
    {
        // Any scene other than "Poker" shows the not-played panel and skips the scroll setup
        // below.
        if (SceneManager.GetActiveScene().name != "Poker")
        {
            HasPlayedRound(false);
            return;
        }

        // Without save data the panels keep their previous state and the scroll settings are left
        // untouched.
        if (Singleton<MatchManager>.Instance.GetPokerGameSaveData() == null)
        {
            return;
        }

        _data = Singleton<MatchManager>.Instance.GetPokerGameSaveData();

        if (_data.lastHandResultData.cardsOnTable.Count == 0 && _data.lastHandResultData.lastHandResultDataList.Count == 0)
        {
            HasPlayedRound(false);
        }
        else
        {
            HasPlayedRound(true);

            // Reads one saved card per UI slot, so the saved table cards must number at least as
            // many as the slots.
            for (int i = 0; i < _cardsOnTable.Length; i++)
            {
                _cardsOnTable[i].SetCardInfo(_data.lastHandResultData.cardsOnTable[i].Suit, _data.lastHandResultData.cardsOnTable[i].Value);
            }

            for (int i = 0; i < _data.lastHandResultData.lastHandResultDataList.Count; i++)
            {
                if (_data.lastHandResultData.lastHandResultDataList.Count == 0)
                {
                    break;
                }

                _lastHandResults[i].gameObject.SetActive(true);
                _lastHandResults[i].SetResultInfo(_data.lastHandResultData.lastHandResultDataList[i], _data.pokerGameData);

                // The last row hides its separator line; every row above it keeps one.
                if (i == _data.lastHandResultData.lastHandResultDataList.Count - 1)
                {
                    _lastHandResults[i].SetLineActive(false);
                }
                else
                {
                    _lastHandResults[i].SetLineActive(true);
                }
            }
        }

        _scrollRect.verticalNormalizedPosition = 1;

        // Scrolling is enabled only for more than five results: with 6 results, 5 > 4 is true, and
        // with 5 results it is false.
        if (_data.lastHandResultData.lastHandResultDataList.Count - 1 > 4)
        {
            _scrollRect.vertical = true;
        }
        else
        {
            _scrollRect.vertical = false;
        }
    }

    private void DisableResults()
    {
        // Hides every row so that a shorter result list on the next opening does not leave old
        // rows visible.
        foreach (var result in _lastHandResults)
        {
            if (result.gameObject.activeSelf)
            {
                result.gameObject.SetActive(false);
            }
        }
    }

    private void HasPlayedRound(bool state)
    {
        _notPlayedYetPanel.SetActive(!state);
        _hideOnNotPlayedYet.SetActive(state);
    }
}
