/*
 * Starts, saves, resumes and ends blackjack matches. Init loads any stored save and hooks the
 * save, end-game and scene-loaded events. StartTournament fills the match's bets from the player's
 * region, checks chips and loads the Blackjack scene. When that scene loads, the saved state, or
 * null, is handed to the controller. The save event writes the game, the cards and the current
 * match as JSON under one key, and the end-game event deletes that save and returns to the world
 * scene.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;

public class BlackJackManager : Singleton<BlackJackManager>, ITournamentManager
{
    private BlackjackSaveData _saveData;
    private BlackJackInfo _currentMatch;
    private const string BLACKJACK_SAVE_KEY = "blackjackSaveKey";
    /// <summary>
    /// Holds one row per region, and each number is an index into the fiche table, since
    /// NotEnoughChips reads the first one through GetFicheValue(int).
    /// </summary>
    private List<List<int>> _bettingAmountsByRegion = new List<List<int>>
    {
        new List<int> {2, 3, 4, 5},
        new List<int> {3, 4, 5, 6},
        new List<int> {3, 4, 5, 6},
        new List<int> {4, 5, 6, 7},
        new List<int> {5, 6, 7, 8},
        new List<int> {6, 7, 8, 9}
    };

    /// <summary>
    /// Maximum bet per region, matched by position to the rows of _bettingAmountsByRegion.
    /// </summary>
    private List<int> _maxBettingAmounts = new List<int>
    {
        50000,
        200000,
        400000,
        1000000,
        5000000,
        20000000,
    };


    public void Init()
    {
        LoadGame();
        BlackjackEventHandler.SaveGameEvent += SaveGame;
        BlackjackEventHandler.BlackjackEndGameEvent += BlackjackEndGameEvent;
        SceneManager.sceneLoaded += OnSceneLoaded;
    }

    /// <summary>
    /// The save is discarded before leaving, so a later LoadGame or StartSavedTournament finds
    /// nothing to resume.
    /// </summary>
    private void BlackjackEndGameEvent(BlackjackGameData obj)
    {
        DeleteSaveData();
        SceneLoader.Instance.LoadScene("WorldSceneNewV3");
    }

    private void OnSceneLoaded(Scene scene, LoadSceneMode arg1)
    {
        if (scene.name == "Blackjack")
        {
            // _saveData is null for a fresh match and holds the stored game when resuming.
            BlackjackController.Instance.StartBlackjack(_saveData);
        }
    }

    public BlackJackInfo CurrentBlackjackInfo => _currentMatch;

    public int GetMaxBetAmount()
    {
        return _currentMatch.maxBetAmount;
    }

    /// <summary>
    /// Tries to set up to start a match
    /// </summary>
    /// <returns>True if starting, false if not enough chips</returns>
    public bool StartTournament(TournamentInfo tournamentInfo)
    {
        // Any other TournamentInfo type is refused before _currentMatch is touched.
        if (!(tournamentInfo is BlackJackInfo))
        {
            return false;
        }
        _currentMatch = (BlackJackInfo)tournamentInfo;
        // Region is one-based and is clamped into the table. Region 1 maps to row 0 ({2,3,4,5},
        // max 50000), 0 or below also uses row 0, and 7 or above uses the last row (max 20000000).
        int region = GameProgressInfo.Instance.Region - 1;
        if (region < 0)
        {
            region = 0;
        }

        if (region >= _bettingAmountsByRegion.Count)
        {
            region = _bettingAmountsByRegion.Count - 1;
        }

        // The row list itself is assigned, not a copy, so changing bettingAmounts changes the
        // table row.
        _currentMatch.bettingAmounts = _bettingAmountsByRegion[region];
        _currentMatch.maxBetAmount = _maxBettingAmounts[region];
        Debug.Log("_currentMatch.maxBetAmount:" + _currentMatch.maxBetAmount + ", GameProgressInfo.Instance.Region:" +
                  GameProgressInfo.Instance.Region);

        // Compares the fiche value of the first bet index against the player's chips; on failure a
        // message offers the chip shop and no scene loads.
        if (NotEnoughChips(_currentMatch))
        {
            Singleton<PersonalMessageManager>.Instance.EnqueueMessage(new PersonalMessageParams(
                PersonalMessageType.Buddy,
                "NOT_ENOUGH_CHIPS_MESSAGE",
                null,
                "GET_MORE", Singleton<PersonalMessageManager>.Instance.ButtonActions[PersonalMessageButtonAction.OpenShopOnChips],
                "NO_THANKS", Singleton<PersonalMessageManager>.Instance.ButtonActions[PersonalMessageButtonAction.CloseMessage])
            ); 
            return false;
        }

        SceneLoader.Instance.LoadScene("Blackjack");
        GameManager.Instance.LastPlayedMatch = _currentMatch.spotId;
        SoundManager.Instance.FadeOut("WorldMusic");
        return true;
    }

    /// <summary>
    /// Resumes a stored match, and StartTournament then refills its betting amounts and max bet
    /// from the current region. If the saved match can no longer afford its first bet, the save is
    /// deleted and false is returned.
    /// </summary>
    public bool StartSavedTournament()
    {
        if (_saveData != null)
        {
            if (NotEnoughChips(_saveData.blackjackInfo))
            {
                DeleteSaveData();
                return false;
            }

            StartTournament(_saveData.blackjackInfo);
            return true;
        }

        return false;
    }

    public bool NotEnoughChips(BlackJackInfo tournamentInfo)
    {
        // bettingAmounts[0] stands for the smallest bet; an empty list makes the indexer throw
        // here.
        int ficheValue = FicheManager.Instance.GetFicheValue(tournamentInfo.bettingAmounts[0]);
        if (ficheValue > PlayerManager.Instance.UserChips)
        {
            return true;
        }

        return false;
    }

    public void EndTournament()
    {
        BlackjackController.Instance.StopBlackjack();
    }

    private void DeleteSaveData()
    {
        Singleton<SaveAndLoadProxy>.Instance.Delete(BLACKJACK_SAVE_KEY);
        _saveData = null;
        _currentMatch = null;
    }

    private void SaveGame(BlackjackGameData gameData, BlackjackCardData cardData)
    {
        _saveData = new BlackjackSaveData();
        _saveData.gameData = gameData;
        _saveData.cardData = cardData;
        // Storing the match with the game lets StartSavedTournament replay it after LoadGame.
        _saveData.blackjackInfo = _currentMatch;
        string saveString = JsonUtility.ToJson(_saveData);
        Singleton<SaveAndLoadProxy>.Instance.Save(BLACKJACK_SAVE_KEY, saveString);
    }

    /// <summary>
    /// _saveData is cleared before reading, so a null or empty save string leaves it null while
    /// _currentMatch keeps its earlier value.
    /// </summary>
    public void LoadGame()
    {
        _saveData = null;
        string saveString = Singleton<SaveAndLoadProxy>.Instance.Load(BLACKJACK_SAVE_KEY);
        if (!string.IsNullOrEmpty(saveString))
        {
            _saveData = JsonUtility.FromJson<BlackjackSaveData>(saveString);
            _currentMatch = _saveData.blackjackInfo;
        }
    }
}
