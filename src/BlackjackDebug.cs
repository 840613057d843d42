/*
 * Mirrors blackjack events into on-screen text boxes: one for the dealer, four for the first
 * player's hands and one for round state. Awake finds the boxes by object name, Init subscribes
 * the handlers and OnDestroy removes them. cardData must be assigned before any handler that
 * prints cards runs. New text is prepended, so each box reads newest first, and a dashed line
 * marks each new round.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Object = UnityEngine.Object;

public class BlackjackDebug : MonoBehaviour
{
    /// <summary>
    /// Each named object must exist when Awake runs, since GameObject.Find returns null for a
    /// missing name and GetComponent would then fail.
    /// </summary>
    private Text debugDealer, debugPlayer1, debugPlayer2, debugPlayer3, debugPlayer4, debugRoundState;
    /// <summary>
    /// Used only to format hands through LogCards.
    /// </summary>
    [HideInInspector] public BlackjackCardData cardData;
    private string totalLog;

    private void Awake()
    {
        debugDealer = GameObject.Find("DealerText").GetComponent<Text>();
        debugPlayer1 = GameObject.Find("PlayerText1").GetComponent<Text>();
        debugPlayer2 = GameObject.Find("PlayerText2").GetComponent<Text>();
        debugPlayer3 = GameObject.Find("PlayerText3").GetComponent<Text>();
        debugPlayer4 = GameObject.Find("PlayerText4").GetComponent<Text>();
        debugRoundState = GameObject.Find("RoundStateText").GetComponent<Text>();
    }

    /// <summary>
    /// Subscriptions start only when Init is called, not in Awake; OnDestroy removes the same nine
    /// handlers.
    /// </summary>
    public void Init()
    {
        BlackjackEventHandler.BlackjackStartEvent += BlackjackStartEvent;
        BlackjackEventHandler.BlackjackNewRoundEvent += BlackjackNewRoundEvent;
        BlackjackEventHandler.BlackjackWaitingForBetEvent += HandleBetting;
        BlackjackEventHandler.BlackjackPlayerBetActionEvent += HandleBetAction;
        BlackjackEventHandler.BlackjackDealCardsEvent += HandleDealCards;
        BlackjackEventHandler.BlackjackWaitingForHandActionEvent += HandlePlayHands;
        BlackjackEventHandler.BlackjackHandActionEvent += HandlePlayHandAction;
        BlackjackEventHandler.BlackjackEndRoundEvent += HandleEndRound;
        BlackjackEventHandler.BankruptEvent += HandleBankrupt;
    }

    private void OnDestroy()
    {
        BlackjackEventHandler.BlackjackStartEvent -= BlackjackStartEvent;
        BlackjackEventHandler.BlackjackNewRoundEvent -= BlackjackNewRoundEvent;
        BlackjackEventHandler.BlackjackWaitingForBetEvent -= HandleBetting;
        BlackjackEventHandler.BlackjackPlayerBetActionEvent -= HandleBetAction;
        BlackjackEventHandler.BlackjackDealCardsEvent -= HandleDealCards;
        BlackjackEventHandler.BlackjackWaitingForHandActionEvent -= HandlePlayHands;
        BlackjackEventHandler.BlackjackHandActionEvent -= HandlePlayHandAction;
        BlackjackEventHandler.BlackjackEndRoundEvent -= HandleEndRound;
        BlackjackEventHandler.BankruptEvent -= HandleBankrupt;
    }

    /// <summary>
    /// Only a resumed game prints its state; a fresh start just marks the log.
    /// </summary>
    private void BlackjackStartEvent(BlackjackGameData gameData, bool startedFromSave)
    {
        AddToLogFile("------------------------------------------- \n\n");
        AddToLogFile("BlackjackStartEvent\n");
        if (startedFromSave)
        {
            // The last action is read only while CurrentPlayersTurn is a valid player index; past
            // the last player it is left out.
            AddToPlayerDebug(0,
                "Started from save; roundState:" + gameData.State + ", current player turn:" +
                gameData.CurrentPlayersTurn + ", hand turn:" + gameData.CurrentHandTurn +
                (gameData.CurrentPlayersTurn < gameData.Players.Count
                    ? ", lastAction:" + gameData.Players[gameData.CurrentPlayersTurn].LastAction
                    : ""));
            // Only player 0's hands are printed.
            UpdateDebugPlayerText(gameData.Players[0]);
            UpdateDebugDealerText(gameData);
        }
    }
    
    private void HandleBankrupt()
    {
        AddToPlayerDebug(0, "OUT OF CHIPS!\n");
    }

    private void HandleBetting(BlackjackHandInfo hand, BlackjackPlayerInfo player, BlackjackGameData gameData)
    {
        AddToPlayerDebug(0, "Player chips:" + player.TotalChips + "\n");
        AddToPlayerDebug(0, "Waiting for bet\n");
    }

    private void HandleBetAction(BlackjackHandInfo hand, BlackjackPlayerInfo player)
    {
        AddToPlayerDebug(0, "Placed $" + hand.Bet + " bet\n");
    }

    private void HandleDealCards(BlackjackGameData gameData)
    {
        UpdateDebugDealerText(gameData);
        UpdateDebugPlayerText(gameData.Players[0]);
        // Only player 0's first hand is checked for a natural blackjack.
        if (gameData.Players[0].Hands[0].Blackjack)
            AddToPlayerDebug(0, "Blackjack!\n");
    }

    private void HandlePlayHands(List<BlackjackAction> actions, BlackjackHandInfo hand, BlackjackPlayerInfo player,
        BlackjackGameData gameData)
    {
        // A split ace gets no action prompt; it is reported as standing and the method returns.
        if (hand.Split && hand.Cards[0].Value == (int)BlackjackCardData.CardValue.Ace)
        {
            AddToPlayerDebug(gameData.CurrentHandTurn, "Split ace, stand\n");
            return;
        }

        // Below 21 the offered actions are listed; exactly 21 and busts only get a message.
        if (hand.LowValue < 21)
        {
            // Indexed by the BlackjackAction value, so the enum must keep the order None, Hit,
            // Stand, Double, Split for these names to match.
            List<string> actionStrings = new List<string> {"None", "Hit", "Stand", "Double", "Split"};
            string availableActions = "";
            for (int i = 0; i < actions.Count; i++)
                availableActions += actionStrings[(int)actions[i]] + ", ";

            AddToPlayerDebug(gameData.CurrentHandTurn, "Request action:" + availableActions + "\n");
        }
        else if (hand.LowValue == 21)
        {
            AddToPlayerDebug(gameData.CurrentHandTurn, "regular 21!\n");
        }
        else
        {
            // A hand at 24, for example, prints "24 :'(".
            AddToPlayerDebug(gameData.CurrentHandTurn, hand.LowValue + " :'(\n");
        }
    }

    /// <summary>
    /// Hit and double reprint the acting hand, and a split reprints it and the new hand at the next
    /// index. A stand only logs the action name.
    /// </summary>
    private void HandlePlayHandAction(BlackjackHandInfo hand, BlackjackPlayerInfo player, BlackjackGameData gameData)
    {
        AddToPlayerDebug(gameData.CurrentHandTurn, hand.LastAction + "\n");
        switch (hand.LastAction)
        {
            case BlackjackAction.HIT:
            case BlackjackAction.DOUBLE:
                UpdateDebugPlayerText(player, gameData.CurrentHandTurn);
                break;
            case BlackjackAction.SPLIT:
                UpdateDebugPlayerText(player, gameData.CurrentHandTurn);
                UpdateDebugPlayerText(player, gameData.CurrentHandTurn + 1);
                break;
            case BlackjackAction.STAND:
                break;
        }
    }

    private void HandleEndRound(BlackjackGameData gameData)
    {
        // Outcomes are judged against the dealer's first hand.
        BlackjackHandInfo dealerHand = gameData.DealerInfo.Hands[0];
        // With a dealer blackjack, each of player 0's hands pushes if it is also a blackjack and
        // loses otherwise, and the dealer's cards are not reprinted.
        if (dealerHand.Blackjack)
        {
            for (int i = 0; i < gameData.Players[0].Hands.Count; i++)
            {
                if (gameData.Players[0].Hands[i].Blackjack)
                    AddToPlayerDebug(i, "Push\n");
                else
                    AddToPlayerDebug(i, "Lost\n");
            }

            AddToDealerDebug("Dealer blackjack!\n");
        }
        else //dealer has no blackjack
        {
            UpdateDebugDealerText(gameData);
            // A dealer low total over 21 is reported as a win for every hand of player 0.
            if (dealerHand.LowValue > 21)
            {
                for (int i = 0; i < gameData.Players[0].Hands.Count; i++)
                {
                    AddToPlayerDebug(i, "Won!\n");
                }

                AddToDealerDebug("Dealer bust!\n");
            }
            else
            {
                // Otherwise only hands whose last action is STAND are compared by HighValue, and
                // other hands get no outcome line. The index h alone picks the text box, so
                // same-index hands of different players share a box. Example: standing on 19
                // against a dealer 18 prints "Won!".
                for (int p = 0; p < gameData.Players.Count; p++)
                {
                    for (int h = 0; h < gameData.Players[p].Hands.Count; h++)
                    {
                        if (gameData.Players[p].Hands[h].LastAction == BlackjackAction.STAND)
                        {
                            if (gameData.Players[p].Hands[h].HighValue > dealerHand.HighValue)
                                AddToPlayerDebug(h, "Won!\n");
                            else if (gameData.Players[p].Hands[h].HighValue == dealerHand.HighValue)
                                AddToPlayerDebug(h, "Push\n");
                            else
                                AddToPlayerDebug(h, "Lost\n");
                        }
                    }
                }
            }
        }
        // Printed after the outcome lines, so it appears above them.
        if (gameData.Players[0].WonChips > 0)
        {
            AddToPlayerDebug(0, "Won $" + gameData.Players[0].WonChips + " chips!\n");
        }
    }

    /// <summary>
    /// The separator goes above the previous round's text, and the new round's lines then stack
    /// above it.
    /// </summary>
    private void BlackjackNewRoundEvent(BlackjackGameData obj)
    {
        debugDealer.text = "-------------\n" + debugDealer.text;
        debugPlayer1.text = "-------------\n" + debugPlayer1.text;
        debugPlayer2.text = "-------------\n" + debugPlayer2.text;
        debugPlayer3.text = "-------------\n" + debugPlayer3.text;
        debugPlayer4.text = "-------------\n" + debugPlayer4.text;
        AddToLogFile("BlackjackNewRoundEvent");
    }

    #region Update Texts

    /// <summary>
    /// handIndex -1 prints every hand of the player into boxes by position; any other value prints
    /// only that hand.
    /// </summary>
    private void UpdateDebugPlayerText(BlackjackPlayerInfo player, int handIndex = -1)
    {
        if (handIndex == -1)
        {
            for (int i = 0; i < player.Hands.Count; i++)
            {
                string log = "";
                log += cardData.LogCards(player.Hands[i].Cards);
                log += "\n";
                AddToPlayerDebug(i, log);
            }
        }
        else
        {
            AddToPlayerDebug(handIndex, cardData.LogCards(player.Hands[handIndex].Cards) + "\n");
        }
    }

    /// <summary>
    /// Indices 0 to 3 select the four player boxes; any other index changes no box.
    /// </summary>
    private void AddToPlayerDebug(int handIndex, string log)
    {
        if (handIndex == 0)
            debugPlayer1.text = log + debugPlayer1.text;
        if (handIndex == 1)
            debugPlayer2.text = log + debugPlayer2.text;
        if (handIndex == 2)
            debugPlayer3.text = log + debugPlayer3.text;
        if (handIndex == 3)
            debugPlayer4.text = log + debugPlayer4.text;
        AddToLogFile("player hand " + handIndex + ": " + log);
    }

    /// <summary>
    /// All dealer hands are joined into one block and then prepended to the dealer box.
    /// </summary>
    private void UpdateDebugDealerText(BlackjackGameData gameData)
    {
        string log = "";
        for (int i = 0; i < gameData.DealerInfo.Hands.Count; i++)
        {
            log += cardData.LogCards(gameData.DealerInfo.Hands[i].Cards);
            log += "\n";
        }

        debugDealer.text = log + debugDealer.text;
        AddToLogFile("dealer: " + log);
    }

    private void AddToDealerDebug(string log)
    {
        debugDealer.text = log + debugDealer.text;
        AddToLogFile("dealer: " + log);
    }

    #endregion

    private void AddToLogFile(string log)
    {
    }
}
