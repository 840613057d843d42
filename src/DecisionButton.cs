/*
 * Handles one decision button. OnClick maps an action string either to a PokerDecision for the
 * local player or to a preset amount on the DecisionGestures bet bar. Bet and raise take two
 * clicks: while newBetBar.selectedBet is false, a click relabels the button "Confirm" and calls
 * BetButtonClicked; once it is true, the click sends the bar's chipBet. After a sent decision the
 * bar is hidden and reset, while the preset and first-click branches leave it open.
 */
using UnityEngine;
using UnityEngine.UI;

public class DecisionButton : MonoBehaviour
{
    public string btnName;
    public Slider betBar;

    public DecisionGestures newBetBar;

    PokerPlayerInfo _playerInfo;
    Text _smallBet;
    Text _mediumBet;
    Text _allInBet;

    long _highestBet;

    long _betValue;

    public DecisionButtonPanel buttonPanel;

    // Use this for initialization
    void Start()
    {
        // Replaces any inspector assignment, so an active object named DecisionGestures must exist
        // when Start runs.
        newBetBar = GameObject.Find("DecisionGestures").GetComponent<DecisionGestures>();
    }

    // Update is called once per frame
    void Update()
    {

    }

    private void OnEnable()
    {
        // Restores the configured label on every enable, clearing any "Confirm" left from an
        // unfinished bet.
        GetComponentInChildren<Text>().text = btnName;
    }

    /// <summary>
    /// The slider spans from the highest bet to the stack and starts at the low end; for example,
    /// highestBet 200 with stack 1000 gives 200..1000 starting at 200.
    /// </summary>
    public void SetPlayerInfo(PokerPlayerInfo info, long highestBet = 0)
    {
        _playerInfo = info;
        _highestBet = highestBet;
        betBar.minValue = _highestBet;
        betBar.maxValue = _playerInfo.Stack;
        betBar.value = betBar.minValue;
    }

    public void OnClick(string action)
    {
        bool closeWindow = true;

        int id = PlayerManager.Instance.UserInfo.PlayerId;
        
        switch(action)
        {
            case "fold":
                // Fold, check, call and all-in send an amount of 0.
                PokerEventHandler.PokerDecision(id, PokerAction.FOLD, 0);
                break;
            case "check":
                PokerEventHandler.PokerDecision(id, PokerAction.CHECK, 0);
                break;
            case "call":
                PokerEventHandler.PokerDecision(id, PokerAction.CALL, 0);
                break;
            case "allin":
                PokerEventHandler.PokerDecision(id, PokerAction.ALLIN, 0);
                break;
            case "bet":
                if (newBetBar.selectedBet)
                {
                    // chipBet is truncated to a whole long when sent.
                    PokerEventHandler.PokerDecision(id, PokerAction.BET, (long)newBetBar.chipBet);
                }
                else
                {
                    SelectedBet();
                    newBetBar.BetButtonClicked();
                    closeWindow = false;
                }
                break;
            case "raise":
                if (newBetBar.selectedBet)
                {
                    PokerEventHandler.PokerDecision(id, PokerAction.RAISE, (long)newBetBar.chipBet);
                }
                else
                {
                    SelectedBet();
                    newBetBar.BetButtonClicked();
                    closeWindow = false;
                }
                break;
            case "pot":
                // Presets only move the bar and keep it open; halfpot uses integer division, so a
                // pot of 125 gives 62.
                newBetBar.SetChipBet(buttonPanel.totalChipsPot);
                closeWindow = false;
                break;
            case "halfpot":
                newBetBar.SetChipBet(buttonPanel.totalChipsPot/2);
                closeWindow = false;
                break;
            case "potallin":
                newBetBar.SetChipBet(buttonPanel.pokerPlayer.Stack);
                closeWindow = false;
                break;
        }

        // Action strings that match no case also close and reset the bar.
        if(closeWindow)
        {
            newBetBar.Show(false);
            newBetBar.Reset();
        }
    }


    public void SelectedBet()
    {
        GetComponentInChildren<Text>().text = "Confirm";
    }

    public void DeselectedBet()
    {
        GetComponentInChildren<Text>().text = btnName;
    }
}
