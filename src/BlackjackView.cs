/*
 * Renders a blackjack table by reacting to game events. It builds card objects under one container
 * per player hand and one for the dealer, lays them out, and drives outlines, value badges, chip
 * stacks, result texts and dealer messages from the BlackjackGameData each event carries. The
 * handlers for betting, dealing, hand actions and round end call BlackjackEventHandler.Hold, run a
 * coroutine of tweens and waits, and call BlackjackEventHandler.Continue when it ends. Per-card
 * outline lists are kept parallel to the card children of each container, and both layout and
 * sorting order depend on that alignment. Hand index i also selects playerCardsParents[i],
 * chipBets[i] and m_CardValues[i].
 */
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class BlackjackView : MonoBehaviour
{
    public Transform dealerCardsParent;

    /// <summary>
    /// Indexed by hand number: container i holds the cards of player hand i, and its child order is
    /// the card order used for layout and sorting.
    /// </summary>
    [SerializeField] List<Transform> playerCardsParents;
    public BlackjackSpotLights blackjackSpotLights;
    public BlackjackResultTexts blackjackResultTexts;

    public BlackjackBetInterface betInterface;
    public BankruptInterface bankruptInterface;
    /// <summary>
    /// One chip stack per hand index; the bet animation only uses entry 0.
    /// </summary>
    public List<BlackjackChipBet> chipBets;

    [SerializeField] BlackjackDecisionInterface m_BlackJackDecisionInterface;
    [SerializeField] Text m_DealerActionText;

    /// <summary>
    /// Outline objects for each card, parallel to the card children: the dealer lists hold one
    /// entry per card, and the player lists hold one list per hand, then one entry per card. They
    /// stay null until DestroyHands first assigns them, so DestroyHands must run, through Reset or
    /// a save restore, before any card is created.
    /// </summary>
    List<GameObject> dealerCardHighlights;
    List<List<GameObject>> cardHighlights;
    List<GameObject> dealerCardLowlights;
    List<List<GameObject>> cardLowlights;



    /// <summary>
    /// These events are reached through their type, so they are static and outlive this object;
    /// each subscription made here is removed in OnDestroy.
    /// </summary>
    private void Awake()
    {
        BlackjackEventHandler.BlackjackStartEvent += BlackjackStartEvent;
        BlackjackEventHandler.BlackjackWaitingForBetEvent += BlackjackWaitingForBetEvent;
        BlackjackEventHandler.BlackjackPlayerBetActionEvent += BlackjackPlayerBetActionEvent;
        BlackjackEventHandler.BlackjackNewRoundEvent += BlackjackNewRoundEvent;
        BlackjackEventHandler.BlackjackDealCardsEvent += BlackjackDealCardsEvent;
        BlackjackEventHandler.BlackjackWaitingForHandActionEvent += BlackjackWaitingForHandActionEvent;
        BlackjackEventHandler.BlackjackHandActionEvent += BlackjackHandActionEvent;
        BlackjackEventHandler.BlackjackEndRoundEvent += BlackjackEndRoundEvent;
        BlackjackEventHandler.BankruptEvent += BankruptEvent;
        BlackjackEventHandler.BlackjackEndGameEvent += BlackjackEndGameEvent;

        AdManager.OnInterstitialFinished += OnInterstitialFinished;
        GameEvents.OnUserChipsChanged += OnUserChipsChanged;
    }

    private void Start()
    {
        // Requests the interstitial tied to the blackjack-start timing as soon as the view starts.
        AdManager.Instance.ShowInterstitialAd(AdTiming.BLACKJACK_START);
    }

    private void OnDestroy()
    {
        BlackjackEventHandler.BlackjackStartEvent -= BlackjackStartEvent;
        BlackjackEventHandler.BlackjackWaitingForBetEvent -= BlackjackWaitingForBetEvent;
        BlackjackEventHandler.BlackjackPlayerBetActionEvent -= BlackjackPlayerBetActionEvent;
        BlackjackEventHandler.BlackjackNewRoundEvent -= BlackjackNewRoundEvent;
        BlackjackEventHandler.BlackjackDealCardsEvent -= BlackjackDealCardsEvent;
        BlackjackEventHandler.BlackjackWaitingForHandActionEvent -= BlackjackWaitingForHandActionEvent;
        BlackjackEventHandler.BlackjackHandActionEvent -= BlackjackHandActionEvent;
        BlackjackEventHandler.BlackjackEndRoundEvent -= BlackjackEndRoundEvent;
        BlackjackEventHandler.BankruptEvent -= BankruptEvent;
        BlackjackEventHandler.BlackjackEndGameEvent -= BlackjackEndGameEvent;

        AdManager.OnInterstitialFinished -= OnInterstitialFinished;
        GameEvents.OnUserChipsChanged -= OnUserChipsChanged;


        // Stops pending delay coroutines, so their Continue calls never run. It also kills every
        // DOTween tween, not only the tweens on this view's objects.
        StopAllCoroutines();
        DOTween.KillAll();
    }

    void OnInterstitialFinished(bool showedAd)
    {

    }



    #region RECEIVE REQUESTS

    /// <summary>
    /// Loads the card prefab on every start, and every later CreateCard depends on it. Only a game
    /// restored from a save rebuilds the table here. Its hands are created with saveData set, so
    /// cards appear at once with no sound or drop animation.
    /// </summary>
    void BlackjackStartEvent(BlackjackGameData gameData, bool startedFromSave)
    {
        cardPrefab = Resources.Load("BlackjackCard") as GameObject;

        if (startedFromSave)
        {
            if (gameData.State == BlackjackState.EndRound)
            {
                // The coroutine receives the user's chips minus the first player's WonChips and
                // only waits 0.01 seconds.
                StartCoroutine(ShowDelayedHUDChips(PlayerManager.Instance.UserChips - gameData.Players[0].WonChips));
            }
            
            betInterface.Init(gameData.BetChipValues);

            // Resets the outline lists before hands are recreated. Player hands must then be
            // created in index order, because each CreateHand call appends the outline list that
            // hand i's cards are filed under.
            DestroyHands();

            for (int i = 0; i < gameData.Players[0].Hands.Count; i++)
            {
                BlackjackHandInfo hand = gameData.Players[0].Hands[i];
                CreateHand(gameData, hand, playerCardsParents[i].transform, i, gameData.CurrentHandTurn == i, true);
                playerCardsParents[i].gameObject.SetActive(true);
            }
            // Only the first m_DealerCards cards are copied into m_DealerHandInfo. CreateHand
            // likewise caps the dealer at that count and calls FlipCard on card 1, which matches
            // the live deal.
            if(gameData.DealerInfo.Hands != null && gameData.DealerInfo.Hands.Count > 0)
            {
                for (int i = 0; i < m_DealerCards; i++)
                {
                    m_DealerHandInfo.Add(gameData.DealerInfo.Hands[0].Cards[i]);
                }
                CreateHand(gameData, gameData.DealerInfo.Hands[0], dealerCardsParent, gameData.CurrentHandTurn, false, true);
            }

            // Decision buttons are restored only when the saved turn belongs to the local player.
            if (gameData.State == BlackjackState.PlayHands)
            {
                var player = gameData.Players[gameData.CurrentPlayersTurn];
                if (player.PlayerId == PlayerManager.Instance.UserInfo.PlayerId)
                {
                    m_BlackJackDecisionInterface.ShowActiveButtons(player.AvailableActions, player, gameData);
                }
            }
            
            // Runs after every hand exists, so layout and sorting see all cards; no animation is
            // used.
            SetActiveHandPositions(gameData.Players[0].Hands.Count, gameData.CurrentHandTurn);
            SetDealerCardSpacing();
        }
    }

    /// <summary>
    /// Returns the x step between cards from how many cards the hand's container already holds.
    /// Values are negative, so later cards sit further left. The active hand keeps -4 up to three
    /// cards, -3.5 for four or five, and -3 above five. Other hands are squeezed to -2.5, -2 and
    /// -1.75 for the same ranges. handIndex must be a valid playerCardsParents index even when a
    /// caller overrides the result.
    /// </summary>
    float GetCardSpacing(int currentHandTurn, int handIndex)
    {
        float cardSpacing = m_CardMaxSpacing;

        if (handIndex != currentHandTurn)
        {
            if (playerCardsParents[handIndex].transform.childCount > 3)
                cardSpacing = -2f;
            if (playerCardsParents[handIndex].transform.childCount > 5)
                cardSpacing = -1.75f;
            else if (playerCardsParents[handIndex].transform.childCount <= 3)
                cardSpacing = -2.5f;
        }
        else
        {
            if (playerCardsParents[handIndex].transform.childCount > 3)
                cardSpacing = m_CardMaxSpacing + 0.5f;
            if (playerCardsParents[handIndex].transform.childCount > 5)
                cardSpacing = m_CardMaxSpacing + 1;
        }

        return cardSpacing;
    }

    /// <summary>
    /// Spreads hands 19 units apart around zero, shifts each container so its fan of cards stays
    /// centred, and re-lays every card with its sorting order. With two hands, center is 9.5, so
    /// before the shift hand 0 sits at 9.5 and hand 1 at -9.5. Passing -1 as currentHandTurn treats
    /// every hand as inactive.
    /// </summary>
    void SetActiveHandPositions(int handAmount, int currentHandTurn, bool animate = false)
    {
        float duration = 0.2f;
        float center = (m_HandSpacing * (handAmount - 1)) / 2;

        for (int i = 0; i < handAmount; i++)
        {
            float cardAmount = playerCardsParents[i].transform.childCount;

            float cardSpacing = GetCardSpacing(currentHandTurn, i);

            // Cards beyond two push the container right by half their extra width. The active hand
            // with four cards uses spacing -3.5, which gives (4 - 2) * 1.75 = 3.5. With fewer than
            // two cards this value is clamped to 0.
            float correctCenter = (cardAmount - 2) * (cardSpacing / -2);
            if (correctCenter < 0)
            {
                correctCenter = 0f;
            }

            // Any spacing narrower than the maximum takes this correction, including every
            // inactive hand, and the result is not clamped. Continuing the example: 3.5 - (-4 -
            // -3.5) / -2 = 3.25. A two-card inactive hand at -2.5 ends at -0.75.
            if (cardSpacing > m_CardMaxSpacing)
            {
                correctCenter -= (m_CardMaxSpacing - cardSpacing) / -2;
            }

            if (animate)
                playerCardsParents[i].transform.DOLocalMoveX(center - (m_HandSpacing * i) + correctCenter, duration);
            else
                playerCardsParents[i].transform.localPosition = new Vector2(center - (m_HandSpacing * i) + correctCenter, 0f);

            // Every child needs outline entries at the same hand and card index, because
            // SetCardSortingOrder reads them.
            for (int j = 0; j < cardAmount; j++)
            {
                var card = playerCardsParents[i].transform.GetChild(j);

                if (animate)
                    card.DOLocalMoveX(j * cardSpacing, duration);
                else
                    card.localPosition = new Vector2(j * cardSpacing, card.localPosition.y);

                SetCardSortingOrder(card, i, j, currentHandTurn);
            }
        }
    }

    /// <summary>
    /// Gives each hand a band of 20 orders and lifts the active hand by 102 so it draws over the
    /// others. The active hand's outlines sit at 100 and 101 of its band, just under its cards.
    /// Example: with hand 1 active, its card 2 gets 124, its highlight 120 and its lowlight 121.
    /// Inactive outlines drop to -2 and -1. Bands overlap once a hand reaches 20 cards.
    /// </summary>
    void SetCardSortingOrder(Transform card, int handIndex, int cardIndex, int currentHandTurn)
    {
        card.GetComponent<MeshRenderer>().sortingOrder = (20 * handIndex + cardIndex) + (handIndex == currentHandTurn ? 102 : 0);

        cardHighlights[handIndex][cardIndex].GetComponent<MeshRenderer>().sortingOrder = handIndex == currentHandTurn ? (20 * handIndex + 100) : -2;
        cardLowlights[handIndex][cardIndex].GetComponent<MeshRenderer>().sortingOrder = handIndex == currentHandTurn ? (20 * handIndex + 101) : -1;
    }

    /// <summary>
    /// The dealer uses a fixed centre of 2.22 and always the -4 spacing. Three cards give (3 - 2) *
    /// 2 = 2, so the container goes to x 4.22; its y and z are kept.
    /// </summary>
    void SetDealerCardSpacing(bool animate = false)
    {
        float duration = 0.2f;
        float center = 2.22f;
        int cardAmount = dealerCardsParent.transform.childCount;

        float cardSpacing = m_CardMaxSpacing;

        float correctCenter = (cardAmount - 2) * (cardSpacing / -2);
        if (correctCenter < 0)
        {
            correctCenter = 0f;
        }

        if (animate)
            dealerCardsParent.transform.DOLocalMoveX(center + correctCenter, duration);
        else
            dealerCardsParent.transform.localPosition = new Vector3(center + correctCenter, dealerCardsParent.transform.localPosition.y, dealerCardsParent.transform.localPosition.z);

        for (int i = 0; i < cardAmount; i++)
        {
            var card = dealerCardsParent.transform.GetChild(i);

            if (animate)
                card.DOLocalMoveX(i * cardSpacing, duration);
            else
                card.localPosition = new Vector2(i * cardSpacing, card.localPosition.y);
        }
    }


	IEnumerator ShowDelayedHUDChips(long chips)
	{
		yield return new WaitForSeconds(0.01f);
	}

	/// <summary>
	/// Only the local player gets the bet interface; the parameterless Init is used here, unlike
	/// the restore path.
	/// </summary>
	void BlackjackWaitingForBetEvent(BlackjackHandInfo handInfo, BlackjackPlayerInfo playerInfo, BlackjackGameData gameData)
    {

	    if (playerInfo.PlayerId == PlayerManager.Instance.UserInfo.PlayerId)
		{
		    betInterface.Init();
		}
	}

	private void OnUserChipsChanged(long arg1, long arg2)
    {
	    // Refreshes which bet buttons are usable whenever the user's chip count changes.
	    if (betInterface != null)
		{
		    betInterface.SetButtonsActive();
		}
	}

	void BlackjackPlayerBetActionEvent(BlackjackHandInfo handInfo, BlackjackPlayerInfo playerInfo)
    {
        // This Hold is paired with the Continue at the end of BetActionDelay.
        BlackjackEventHandler.Hold();
        StartCoroutine(BetActionDelay(handInfo, playerInfo));
    }

    /// <summary>
    /// Shows the bet on chip stack 0 only, popping it in from zero scale over 0.15 seconds. About
    /// 0.45 seconds pass in total before Continue.
    /// </summary>
    IEnumerator BetActionDelay(BlackjackHandInfo handInfo, BlackjackPlayerInfo playerInfo)
    {
        yield return new WaitForSeconds(0.1f);
        SoundManager.Instance.PlaySound("Bet1");
        chipBets[0].UpdateAmount(betInterface.GetBetSprites(), handInfo.Bet);
        chipBets[0].gameObject.SetActive(true);
        chipBets[0].gameObject.transform.localScale = Vector3.zero;
        yield return new WaitForSeconds(0.1f);
        chipBets[0].gameObject.transform.DOScale(1f, 0.15f);
        yield return new WaitForSeconds(0.25f);
        BlackjackEventHandler.Continue();
    }

    void BlackjackNewRoundEvent(BlackjackGameData gameData)
    {
        // Reset also empties m_DealerHandInfo, which the deal appends to, so each round starts
        // counting dealer slots from zero.
        Reset();
    }

    void BlackjackDealCardsEvent(BlackjackGameData gameData)
    {
        BlackjackEventHandler.Hold();
        StartCoroutine(DealCardsDelay(gameData));
    }

    /// <summary>
    /// Deals player hands first, then the dealer's after 0.3 seconds. StartCoroutine runs
    /// CreateCardHand up to its first wait, so only the first card of each animated hand exists
    /// when positions are set below. Later cards are placed at their own slot by CreateCard. Hand j
    /// of every player goes into container j.
    /// </summary>
    IEnumerator DealCardsDelay(BlackjackGameData gameData)
    {
        SoundManager.Instance.PlaySound("DealCard1");

        for (int i = 0; i < gameData.Players.Count; i++)
        {
            for (int j = 0; j < gameData.Players[i].Hands.Count; j++)
            {
                CreateHand(gameData, gameData.Players[i].Hands[j], playerCardsParents[j].transform, gameData.CurrentHandTurn);
                playerCardsParents[j].gameObject.SetActive(true);
            }
        }
        SetActiveHandPositions(gameData.Players[0].Hands.Count, gameData.CurrentHandTurn);

        yield return new WaitForSeconds(0.3f);

        // The dealt dealer cards are appended here; the list's count later gives the slot for each
        // card the dealer draws.
        for (int i = 0; i < gameData.DealerInfo.Hands[0].Cards.Count; i++)
        {
            m_DealerHandInfo.Add(gameData.DealerInfo.Hands[0].Cards[i]);
        }

        CreateHand(gameData, gameData.DealerInfo.Hands[0], dealerCardsParent, gameData.CurrentHandTurn);

        SetDealerCardSpacing();

        yield return new WaitForSeconds(0.6f);

        // When the first hand is a blackjack, PlayerTurn runs now and an extra 0.5 seconds pass
        // before Continue.
        if (gameData.Players[0].Hands[0].Blackjack)
        {
            PlayerTurn(gameData);
            yield return new WaitForSeconds(0.5f);
        }

        BlackjackEventHandler.Continue();
    }

    void BlackjackWaitingForHandActionEvent(List<BlackjackAction> actions, BlackjackHandInfo handInfo, BlackjackPlayerInfo playerInfo, BlackjackGameData gameData)
    {
        // PlayerTurn clears every red lowlight, so lost hands are marked again at the end of this
        // handler, after the animated layout.
        PlayerTurn(gameData);

        for (int i = 0; i < playerInfo.AvailableActions.Count; i++)
        {
        }

        if (playerInfo.PlayerId == PlayerManager.Instance.UserInfo.PlayerId)
        {
            m_BlackJackDecisionInterface.ShowActiveButtons(actions, playerInfo, gameData);
        }

        SetActiveHandPositions(gameData.Players[0].Hands.Count, gameData.CurrentHandTurn, true);

        // LowlightHand lights only the hand it is given and hides the others. When several hands
        // are lost, only the last one checked keeps its red outline.
        for (int i = 0; i < gameData.Players[0].Hands.Count; i++)
        {
            CheckPlayerHandLostDuringPlay(gameData, i);
        }
    }

    void BlackjackHandActionEvent(BlackjackHandInfo handInfo, BlackjackPlayerInfo playerInfo, BlackjackGameData gameData)
    {
        // Values and chips are refreshed first. A split then rebuilds all hands, and any other
        // action adds one card to the current hand. Both paths Hold, hide the buttons and Continue
        // at the end of their coroutine.
        PlayerMoveDone(gameData);

        if (handInfo.Split)
        {
            // Clears Split on every hand of the passed player info, changing that data in place.
            for (int i = 0; i < playerInfo.Hands.Count; i++)
            {
                playerInfo.Hands[i].Split = false;
            }

            SoundManager.Instance.PlaySound("Bet1");
            BlackjackEventHandler.Hold();
            m_BlackJackDecisionInterface.DeactivateButtons();
            StartCoroutine(SplitCardDelay(gameData, handInfo, playerInfo, gameData.CurrentHandTurn));
        }
        else
        {
            BlackjackEventHandler.Hold();
            m_BlackJackDecisionInterface.DeactivateButtons();
            StartCoroutine(AddCardDelay(handInfo, playerInfo, gameData));
        }
    }

    /// <summary>
    /// Only AddedCards[0] is drawn, into the current hand's container with its outline lit, and
    /// play continues 0.5 seconds later.
    /// </summary>
    IEnumerator AddCardDelay(BlackjackHandInfo handInfo, BlackjackPlayerInfo playerInfo, BlackjackGameData gameData)
    {
        CreatePlayerCard(gameData, handInfo.AddedCards[0], playerCardsParents[gameData.CurrentHandTurn].transform, gameData.CurrentHandTurn);
        yield return new WaitForSeconds(0.5f);
        BlackjackEventHandler.Continue();
    }

    /// <summary>
    /// Animates a split. The other hands slide outward by half the hand spacing and the split pair
    /// slides to x 9.5 and -10.75. Then every player hand is destroyed and rebuilt with split set,
    /// while the dealer's cards stay. Only hands currentHandTurn and currentHandTurn + 1 are
    /// rebuilt through CreateCardHand. Their card 1 is created hidden 10 units up and queued in
    /// m_PlayerCards, then dropped in one at a time.
    /// </summary>
    IEnumerator SplitCardDelay(BlackjackGameData gameData, BlackjackHandInfo handInfo, BlackjackPlayerInfo playerInfo, int currentHandTurn)
    {
        HandleEndHandTurn(gameData, currentHandTurn);

        for (int i = 0; i < playerInfo.Hands.Count; i++)
        {
            // Lower-index hands sit further right (center - 19 * i), so they move right by 9.5 and
            // higher-index hands move left.
            if (i < currentHandTurn)
            {
                playerCardsParents[i].transform.DOLocalMoveX(playerCardsParents[i].transform.localPosition.x + m_HandSpacing / 2, 0.25f);
            }
            if (i > currentHandTurn)
            {
                playerCardsParents[i].transform.DOLocalMoveX(playerCardsParents[i].transform.localPosition.x - m_HandSpacing / 2, 0.25f);
            }
        }

        playerCardsParents[currentHandTurn].transform.GetChild(0).transform.DOLocalMoveX(9.5f, 0.25f);
        playerCardsParents[currentHandTurn].transform.GetChild(1).transform.DOLocalMoveX(-10.75f, 0.25f);
        yield return new WaitForSeconds(0.25f);

        // Passing true keeps the dealer's cards and their outline lists while the player
        // containers are emptied.
        DestroyHands(true);

        for (int i = 0; i < playerInfo.Hands.Count; i++)
        {
            CreateHand(gameData, playerInfo.Hands[i], playerCardsParents[i].transform, i, currentHandTurn == i, false, true);
            playerCardsParents[i].gameObject.SetActive(true);
        }

        Debug.Log("gameData.Players[0].Hands.Count:" + gameData.Players[0].Hands.Count + ", gameData.CurrentHandTurn:" + gameData.CurrentHandTurn);

        SetActiveHandPositions(gameData.Players[0].Hands.Count, gameData.CurrentHandTurn);

        // CreateCardHand makes card 1 0.15 seconds after card 0, so this 0.2 second wait lets
        // every hidden card reach m_PlayerCards before the loop reads it.
        yield return new WaitForSeconds(0.2f);

        // Each queued card is shown and dropped from y 10 to 0 over 0.35 seconds, one after
        // another, and the current hand's outlines are reapplied each time.
        for (int i = 0; i < m_PlayerCards.Count; i++)
        {
            m_PlayerCards[i].GetComponent<MeshRenderer>().enabled = true;
            SoundManager.Instance.PlaySound("DealCard2", pitch: Random.Range(0.8f, 1.1f));
            m_PlayerCards[i].transform.localPosition = new Vector3(m_PlayerCards[i].transform.localPosition.x, 10f, 0f);
            m_PlayerCards[i].transform.DOLocalMoveY(0f, 0.35f);
            HighlightHand(currentHandTurn);

            yield return new WaitForSeconds(0.35f);
        }

        // The queue is emptied so the next split starts fresh.
        m_PlayerCards.Clear();
        yield return new WaitForSeconds(0.15f);
        BlackjackEventHandler.Continue();
    }

    /// <summary>
    /// Ends player interaction and collapses every hand to inactive spacing with -1. EndRoundDelay
    /// then plays the dealer's reveal and the results, and calls Continue.
    /// </summary>
    void BlackjackEndRoundEvent(BlackjackGameData gameData)
    {
        BlackjackEventHandler.Hold();
        PlayerTurnIsOver(gameData);
        SetActiveHandPositions(gameData.Players[0].Hands.Count, -1, true);
        StartCoroutine(EndRoundDelay(gameData));
    }

    IEnumerator EndRoundDelay(BlackjackGameData gameData)
    {
        yield return new WaitForSeconds(0.25f);

        // A bust last hand is marked red first. PlayerTurnIsOver then runs with lastHandLost set,
        // which skips UpdateChipBet.
        if (gameData.Players[0].Hands[gameData.Players[0].Hands.Count - 1].HighValue > 21)
        {
            CheckPlayerHandLostDuringPlay(gameData, gameData.Players[0].Hands.Count - 1);
            yield return new WaitForSeconds(0.75f);

            PlayerTurnIsOver(gameData, true);
            SetActiveHandPositions(gameData.Players[0].Hands.Count, -1, true);
        }

        // Skipped when every hand busted. Otherwise the hidden card is replaced rather than
        // turned: its outline entries and child at index 1 are removed, and a new card is built at
        // slot 1 (x -4) without FlipCard. dealerFlip makes it spin in. Destroy takes effect at
        // frame end, so the new card is appended as a later child.
        if (PlayerIsNotBusted(gameData))
        {
            dealerCardHighlights.RemoveAt(1);
            dealerCardLowlights.RemoveAt(1);
            Destroy(dealerCardsParent.GetChild(1).gameObject);
            CreateCard(gameData, gameData.DealerInfo.Hands[0].Cards[1], dealerCardsParent, 0, 1, true, true);
            DealerTurn(gameData, 1);

            // With no drawn cards, the badge jumps straight from the two-card value to the
            // dealer's last hand value.
            if (gameData.DealerInfo.Hands[0].AddedCards.Count == 0)
            {
                DealerTurn(gameData, gameData.DealerInfo.Hands[0].HandValues.Count - 1);
                yield return new WaitForSeconds(0.5f);
            }
        }

        if (gameData.DealerInfo.Hands[0].AddedCards.Count != 0)
        {
            yield return new WaitForSeconds(1f);

            // Drawn card i takes slot m_DealerHandInfo.Count - 1 after it is appended, so with two
            // dealt cards the first drawn card goes to slot 2 (x -8). Its badge shows HandValues[i
            // + 2], and the action text is chosen with index i + 1.
            for (int i = 0; i < gameData.DealerInfo.Hands[0].AddedCards.Count; i++)
            {
                DealerTurn(gameData, i + 2);
                ShowDealerAction(gameData, i + 1);
                m_DealerHandInfo.Add(gameData.DealerInfo.Hands[0].AddedCards[i]);
                CreateCard(gameData, gameData.DealerInfo.Hands[0].AddedCards[i], dealerCardsParent, 0, m_DealerHandInfo.Count - 1, true);
                SetDealerCardSpacing(true);

                // The final value, the action text and the blue end-of-turn badge appear only
                // after the last drawn card, and only when the first hand is not a blackjack.
                if (!gameData.Players[0].Hands[0].Blackjack && i == gameData.DealerInfo.Hands[0].AddedCards.Count - 1)
                {
                    DealerTurn(gameData, gameData.DealerInfo.Hands[0].HandValues.Count - 1);
                    yield return new WaitForSeconds(1f);

                    ShowDealerAction(gameData, gameData.DealerInfo.Hands[0].HandValues.Count - 1);
                    yield return new WaitForSeconds(0.5f);

                    DealerTurnIsOver(gameData);
                }

                yield return new WaitForSeconds(1f);
            }
        }
        else
        {
            yield return new WaitForSeconds(0.5f);
            if (!gameData.Players[0].Hands[0].Blackjack)
            {
                ShowDealerAction(gameData, gameData.DealerInfo.Hands[0].HandValues.Count - 1);
            }
            yield return new WaitForSeconds(0.5f);
            DealerTurnIsOver(gameData);
            yield return new WaitForSeconds(0.5f);
        }

        // The base pitch drops 0.05 per hand, giving 0.9 for two hands. GetPitchSound raises it
        // 0.05 per won hand and resets it on any other result, so consecutive wins play at 0.95,
        // then 1.0.
        m_PitchSound = 1f - (gameData.Players[0].Hands.Count * 0.05f);

        int hands = gameData.Players[0].Hands.Count;
        // Results are shown hand by hand. Each hand becomes the active hand for one second, then
        // its result text and outlines are cleared.
        for (int i = 0; i < hands; i++)
        {
            CheckIfPlayerHandHasWon(gameData, i, m_PitchSound);
            SetActiveHandPositions(hands, i, true);
            yield return new WaitForSeconds(1f);

            HandleEndHandTurn(gameData, i);
            yield return new WaitForSeconds(0.25f);
        }

        SetActiveHandPositions(hands, -1, true);

        yield return new WaitForSeconds(0.25f);

        bool lost = false;

        // lost ends up reflecting only the last hand, because WON and PUSH both reset it.
        for (int i = 0; i < hands; i++)
        {
            chipBets[i].GetCardValuePosition(hands);

            if (gameData.Players[0].Hands[i].Result == BlackjackResult.WON)
            {
                chipBets[i].SetAllValues(chipBets[i].chipAmount, 0L, 0.5f, m_Yellow);
                yield return new WaitForSeconds(0.35f);
                MenuParticleManager.Instance.SpawnParticles(chipBets[i].m_PresetPositions[i], ParticleTarget.Chips, 100, 0.15f);
                lost = false;
            }
            else if (gameData.Players[0].Hands[i].Result == BlackjackResult.LOST)
            {
                lost = true;
            }
            else if (gameData.Players[0].Hands[i].Result == BlackjackResult.PUSH)
            {
                chipBets[i].SetAllValues(chipBets[i].chipAmount, 0L, 0.5f, Color.white);
                yield return new WaitForSeconds(0.35f);
                MenuParticleManager.Instance.SpawnParticles(chipBets[i].m_PresetPositions[i], ParticleTarget.Chips, 100, 0.15f);
                lost = false;
            }

            yield return new WaitForSeconds(0.25f);
        }

        // A single lost hand waits 0.75 seconds; any other outcome waits 1.5 seconds before
        // Continue.
        if (lost == false || gameData.Players[0].Hands.Count > 1)
        {
            yield return new WaitForSeconds(1.5f);
        }
        else
        {
            yield return new WaitForSeconds(0.75f);
        }

        BlackjackEventHandler.Continue();
    }

    void BankruptEvent()
    {
        // Reset hides the bankrupt interface along with the table, so it is shown again
        // afterwards.
        Reset();
        bankruptInterface.gameObject.SetActive(true);
    }

    void BlackjackEndGameEvent(BlackjackGameData obj)
    {
        // Hides every hand container and the dealer container without destroying their cards.
        for (int i = 0; i < playerCardsParents.Count; i++)
        {
            playerCardsParents[i].gameObject.SetActive(false);
        }
        dealerCardsParent.gameObject.SetActive(false);
    }

    #endregion

    #region CARDS

    /// <summary>
    /// Adds a new outline list pair for each player hand, so calls for player hands must follow
    /// hand index order. Hands outside CurrentHandTurn and the hand after it are forced to appear
    /// at once. For example, with CurrentHandTurn 1, hands 1 and 2 animate while hands 0 and 3
    /// appear instantly. On the instant path the dealer is capped at m_DealerCards cards; the
    /// animated path creates all of them.
    /// </summary>
    void CreateHand(BlackjackGameData gameData, BlackjackHandInfo handInfo, Transform parent, int currentHand, bool highlight = false, bool saveData = false, bool split = false)
    {
        if (parent != dealerCardsParent)
        {
            cardHighlights.Add(new List<GameObject>());
            cardLowlights.Add(new List<GameObject>());
            
            if(currentHand < gameData.CurrentHandTurn || currentHand > gameData.CurrentHandTurn + 1)
            {
                saveData = true;
            }
        }

        if(saveData)
        {
            int max = handInfo.Cards.Count;
            if(parent == dealerCardsParent)
            {
                max = m_DealerCards;
            }
            for (int i = 0; i < max; i++)
            {
                GameObject card = CreateCard(gameData, handInfo.Cards[i], parent, currentHand, i, highlight, false, saveData, split);
                if (parent == dealerCardsParent && i == 1)
                {
                    card.GetComponent<BlackjackCardImage>().FlipCard();
                }
            }
        }
        else
        {
            StartCoroutine(CreateCardHand(gameData, handInfo, parent, currentHand, highlight, saveData, split));
        }
    }

    /// <summary>
    /// Creates one card every 0.15 seconds and calls FlipCard on the dealer's card 1 as it appears.
    /// </summary>
    IEnumerator CreateCardHand(BlackjackGameData gameData, BlackjackHandInfo handInfo, Transform parent, int currentHand, bool highlight = false, bool saveData = false, bool split = false)
    {
        for (int i = 0; i < handInfo.Cards.Count; i++)
        {
            GameObject card = CreateCard(gameData, handInfo.Cards[i], parent, currentHand, i, highlight, false, saveData, split);
            if (parent == dealerCardsParent && i == 1)
            {
                card.GetComponent<BlackjackCardImage>().FlipCard();
            }
            yield return new WaitForSeconds(0.15f);
        }
    }

    /// <summary>
    /// Spacing is read from the container's child count before the new card is parented, and the
    /// dealer always uses -4. saveData skips sound and motion. dealerFlip spins the card from 90 to
    /// 360 degrees around z. split leaves card 0 unmoved and hides card 1 for SplitCardDelay. The
    /// caller must ensure cardIndex equals the card's position in the outline list, because sorting
    /// reads that entry.
    /// </summary>
    GameObject CreateCard(BlackjackGameData gameData, CardInfo cardInfo, Transform parent, int currentHand, int cardIndex, bool highlight = false, bool dealerFlip = false, bool saveData = false, bool split = false)
    {
        float cardSpacing = GetCardSpacing(gameData.CurrentHandTurn, currentHand);
        if (parent == dealerCardsParent)
        {
            cardSpacing = m_CardMaxSpacing;
        }

        GameObject card = Instantiate(cardPrefab);
        // The card has no parent yet, and SetParent with false keeps local values, so this
        // position becomes its local position.
        card.transform.position = new Vector3(cardIndex * cardSpacing, 0, 0);
        card.transform.SetParent(parent, false);

        if (!saveData)
        {
            if (!dealerFlip)
            {
                if (!split)
                {
                    SoundManager.Instance.PlaySound("DealCard2", pitch: Random.Range(0.8f, 1.1f));
                    card.transform.localPosition = new Vector3(cardIndex * cardSpacing, 10f, 0f);
                    card.transform.DOLocalMoveY(0f, 0.35f);
                }
                else if (cardIndex == 1)
                {
                    card.GetComponent<MeshRenderer>().enabled = false;
                    card.transform.localPosition = new Vector3(cardIndex * cardSpacing, 10f, 0f);
                    m_PlayerCards.Add(card);
                    highlight = false;
                }
            }
            else
            {
                SoundManager.Instance.PlaySound("DealCard2", pitch: Random.Range(0.8f, 1.1f));
                card.transform.localRotation = Quaternion.Euler(new Vector3(0, 0, 90f));
                card.transform.DOLocalRotate(new Vector3(0, 0, 360f), 0.35f, RotateMode.Fast);
            }
        }

        card.GetComponent<BlackjackCardImage>().Init(cardInfo.cardColor, cardInfo.cardValue);

        // Both outline children are found by name. The red one always starts hidden; the other
        // stays on only when highlight is set.
        GameObject cardHighlight = card.transform.Find("BlackjackCardOutline").gameObject;

        GameObject cardLowlight = card.transform.Find("BlackjackRedOutline").gameObject;
        cardLowlight.SetActive(false);

        if (!highlight)
        {
            cardHighlight.SetActive(false);
        }

        if (parent == dealerCardsParent)
        {
            dealerCardHighlights.Add(cardHighlight);
            dealerCardLowlights.Add(cardLowlight);
        }
        else
        {
            // currentHand indexes the list pair CreateHand added, so that hand's list must already
            // exist.
            cardHighlights[currentHand].Add(cardHighlight);
            cardLowlights[currentHand].Add(cardLowlight);
        }

        if (parent != dealerCardsParent)
        {
            SetCardSortingOrder(card.transform, currentHand, cardIndex, gameData.CurrentHandTurn);
        }
        else
        {
            // Dealer cards sort by slot alone, so later cards draw over earlier ones.
            card.GetComponent<MeshRenderer>().sortingOrder = cardIndex;
        }
        return card;
    }

    /// <summary>
    /// Assigned in BlackjackStartEvent; every CreateCard instantiates from it.
    /// </summary>
    GameObject cardPrefab;

    /// <summary>
    /// Appends a card at the next slot, given by the container's current child count, with its
    /// outline lit, then re-lays all hands with animation.
    /// </summary>
    void CreatePlayerCard(BlackjackGameData gameData, CardInfo cardInfo, Transform parent, int currentHand)
    {
        CreateCard(gameData, cardInfo, parent, currentHand, playerCardsParents[currentHand].transform.childCount, true);

        if (parent != playerCardsParents[currentHand].transform)
            return;

        SetActiveHandPositions(gameData.Players[0].Hands.Count, gameData.CurrentHandTurn, true);
    }

    /// <summary>
    /// Assigns fresh outline lists instead of clearing the old ones. Destroy takes effect at frame
    /// end, so DetachChildren removes the cards from the player containers at once, letting
    /// childCount and GetChild see only cards created afterwards. With player set, the dealer's
    /// cards and lists are kept. Dealer cards are destroyed but not detached.
    /// </summary>
    void DestroyHands(bool player = false)
    {
        cardHighlights = new List<List<GameObject>>();
        cardLowlights = new List<List<GameObject>>();

        for (int i = 0; i < playerCardsParents.Count; i++)
        {
            for (int j = 0; j < playerCardsParents[i].transform.childCount; j++)
            {
                Destroy(playerCardsParents[i].transform.GetChild(j).gameObject);
            }

            playerCardsParents[i].transform.DetachChildren();
        }

        for (int i = 0; i < playerCardsParents.Count; i++)
            playerCardsParents[i].gameObject.SetActive(false);

        if (player)
            return;

        dealerCardHighlights = new List<GameObject>();
        dealerCardLowlights = new List<GameObject>();

        for (int i = 0; i < dealerCardsParent.childCount; i++)
        {
            Destroy(dealerCardsParent.GetChild(i).gameObject);
        }
    }

    #endregion

    #region BLACKJACK

    /// <summary>
    /// Player value badges indexed by hand; the dealer has a separate one.
    /// </summary>
    [SerializeField] List<BlackjackCardValue> m_CardValues;
    [SerializeField] BlackjackCardValue m_CardValueDealer;

    /// <summary>
    /// Shows a single number when both values match, otherwise "low/high", for example "7/17". Each
    /// call then adds IncreaseX to the badge's x.
    /// </summary>
    void AddCardValueHand(int hand, BlackjackGameData gameData)
    {
        if (gameData.Players[0].Hands[hand].LowValue == gameData.Players[0].Hands[hand].HighValue)
        {
            m_CardValues[hand].cardText.text = gameData.Players[0].Hands[hand].HighValue.ToString();
        }
        else
        {
            m_CardValues[hand].cardText.text = gameData.Players[0].Hands[hand].LowValue.ToString() + "/" + gameData.Players[0].Hands[hand].HighValue.ToString();
        }

        m_CardValues[hand].transform.localPosition += new Vector3(m_CardValues[hand].IncreaseX(), 0, 0f);
    }

    /// <summary>
    /// Lights every dealer outline and shows HandValues[getHandValue] on a yellow badge.
    /// </summary>
    void DealerTurn(BlackjackGameData gameData, int getHandValue)
    {
        HighlightHandDealer();
        m_CardValueDealer.transform.localPosition = m_CardValueDealer.DealerPosition();
        m_CardValueDealer.cardText.text = gameData.DealerInfo.Hands[0].HandValues[getHandValue].ToString();
        m_CardValueDealer.cardValueImage.color = m_Yellow;
        m_CardValueDealer.cardText.color = Color.black;
        m_CardValueDealer.gameObject.SetActive(true);
    }

    /// <summary>
    /// UnHighlightHand also clears player outlines. The badge turns blue and shows the dealer's
    /// HighValue.
    /// </summary>
    void DealerTurnIsOver(BlackjackGameData gameData)
    {
        UnHighlightHand();
        m_CardValueDealer.transform.localPosition = m_CardValueDealer.DealerPosition();
        m_CardValueDealer.cardText.text = gameData.DealerInfo.Hands[0].HighValue.ToString();
        m_CardValueDealer.cardValueImage.color = m_Blue;
        m_CardValueDealer.cardText.color = Color.white;
        m_CardValueDealer.gameObject.SetActive(true);
    }

    /// <summary>
    /// Message priority: dealer blackjack first; then more than two Cards entries, meaning hits;
    /// then, with two cards, stands, shown only if some player hand is not bust. No message is set
    /// when every player hand busted with two dealer cards.
    /// </summary>
    void ShowDealerAction(BlackjackGameData gameData, int getHandValue)
    {
        if (gameData.DealerInfo.Hands[0].Blackjack)
        {
            m_DealerActionText.gameObject.SetActive(true);
            m_DealerActionText.text = LanguageManager.GetText("WON_WITH_BLACKJACK").ToUpper();
        }
        else if (gameData.DealerInfo.Hands[0].Cards.Count > 2)
        {
            m_DealerActionText.gameObject.SetActive(true);
            m_DealerActionText.text = LanguageManager.GetText("DEALER_HITS").ToUpper();

            // Stands replaces hits only for the last hand value and only when that value is under
            // 22. For example, a final 19 reads stands and any earlier index reads hits.
            if (getHandValue == gameData.DealerInfo.Hands[0].HandValues.Count - 1 && gameData.DealerInfo.Hands[0].HandValues[getHandValue] < 22)
            {
                m_DealerActionText.text = LanguageManager.GetText("DEALER_STANDS").ToUpper();
            }
        }
        else if (PlayerIsNotBusted(gameData))
        {
            m_DealerActionText.gameObject.SetActive(true);
            m_DealerActionText.text = LanguageManager.GetText("DEALER_STANDS").ToUpper();
        }
    }

    /// <summary>
    /// Spotlights and outlines the current hand, clears every red lowlight, and refreshes values
    /// and chips.
    /// </summary>
    void PlayerTurn(BlackjackGameData gameData)
    {

        blackjackSpotLights.ShowSpot(gameData.CurrentHandTurn, gameData.Players[0].Hands.Count);
        HighlightHand(gameData.CurrentHandTurn);
        UnLowlightHand();
        ShowHandValuePlayer(gameData);
        UpdateChipBet(gameData);
    }

    void PlayerMoveDone(BlackjackGameData gameData)
    {
        ShowHandValuePlayer(gameData);
        UpdateChipBet(gameData);
    }

    /// <summary>
    /// Hides buttons, spots, result texts and all outlines. Every badge then shows HighValue in
    /// blue, replacing the "low/high" text ShowHandValuePlayer just wrote.
    /// </summary>
    void PlayerTurnIsOver(BlackjackGameData gameData, bool lastHandLost = false)
    {
        m_BlackJackDecisionInterface.DeactivateButtons();
        blackjackSpotLights.HideAllSpots();
        blackjackResultTexts.HideAllSpots();
        UnHighlightHand();
        UnLowlightHand();
        ShowHandValuePlayer(gameData);
        if (!lastHandLost)
        {
            UpdateChipBet(gameData);
        }
        for (int i = 0; i < gameData.Players[0].Hands.Count; i++)
        {
            m_CardValues[i].cardText.text = gameData.Players[0].Hands[i].HighValue.ToString();
            m_CardValues[i].cardValueImage.color = m_Blue;
            m_CardValues[i].cardText.color = Color.white;
        }
    }

    /// <summary>
    /// Running pitch for win sounds, set at round end and updated by GetPitchSound.
    /// </summary>
    float m_PitchSound;

    /// <summary>
    /// GetPitchSound is called for every result, so a loss or push resets the rising win pitch. Won
    /// hands also increment handsWon.
    /// </summary>
    void CheckIfPlayerHandHasWon(BlackjackGameData gameData, int hand, float pitchSound)
    {
        blackjackResultTexts.GetBlackjackResultHands(gameData.Players[0].Hands.Count);
        float pitch = GetPitchSound(gameData, hand, pitchSound);

        if (gameData.Players[0].Hands[hand].Result == BlackjackResult.WON)
        {
            chipBets[hand].SetAllValues(chipBets[hand].chipAmount, gameData.Players[0].Hands[hand].WonChips, 0.5f, m_Yellow, true);
            SoundManager.Instance.PlaySound("PlayerWinsHand", pitch: pitch);
            PlayerHandHasWon(gameData, hand);
            handsWon++;
        }
        else if (gameData.Players[0].Hands[hand].Result == BlackjackResult.LOST)
        {
            SoundManager.Instance.PlaySound("PlayerLosesHand");
            chipBets[hand].SetAllValues(chipBets[hand].chipAmount, 0L, 0.5f, m_Red);
            PlayerHandHasLost(gameData, hand);
        }
        else if (gameData.Players[0].Hands[hand].Result == BlackjackResult.PUSH)
        {
            SoundManager.Instance.PlaySound("AddTickets");
            PlayerHandHasPush(gameData, hand);
        }
    }

    /// <summary>
    /// Only marks hands whose result is already LOST; other hands are left as they are.
    /// </summary>
    void CheckPlayerHandLostDuringPlay(BlackjackGameData gameData, int hand)
    {
        if (gameData.Players[0].Hands[hand].Result == BlackjackResult.LOST)
        {
            m_CardValues[hand].cardValueImage.color = m_Red;
            m_CardValues[hand].cardText.color = Color.white;
            LowlightHand(hand);
        }
    }

    void PlayerHandHasWon(BlackjackGameData gameData, int hand)
    {
        m_CardValues[hand].cardValueImage.color = m_Yellow;
        m_CardValues[hand].cardText.color = Color.black;
        blackjackSpotLights.ShowSpot(hand, gameData.Players[0].Hands.Count, false);
        HighlightHand(hand);

        if (gameData.Players[0].Hands[hand].Blackjack)
        {
            blackjackResultTexts.currentHands[hand].text = LanguageManager.GetText("WON_WITH_BLACKJACK").ToUpper();
            blackjackResultTexts.currentHands[hand].color = new Color32(255, 181, 15, 255);
            blackjackResultTexts.ShowSpot(hand, gameData.Players[0].Hands.Count);
        }
        else
        {
            blackjackResultTexts.currentHands[hand].text = LanguageManager.GetText("WIN").ToUpper();
            blackjackResultTexts.currentHands[hand].color = new Color32(255, 181, 15, 255);
            blackjackResultTexts.ShowSpot(hand, gameData.Players[0].Hands.Count);
        }
    }

    void PlayerHandHasLost(BlackjackGameData gameData, int hand)
    {
        m_CardValues[hand].cardValueImage.color = m_Red;
        m_CardValues[hand].cardText.color = Color.white;
        LowlightHand(hand);

        blackjackResultTexts.currentHands[hand].text = LanguageManager.GetText("LOSE").ToUpper();
        blackjackResultTexts.currentHands[hand].color = new Color32(171, 0, 56, 255);
        blackjackResultTexts.ShowSpot(hand, gameData.Players[0].Hands.Count);
    }

    void PlayerHandHasPush(BlackjackGameData gameData, int hand)
    {
        m_CardValues[hand].cardValueImage.color = m_Blue;
        m_CardValues[hand].cardText.color = Color.white;
        blackjackResultTexts.currentHands[hand].text = LanguageManager.GetText("PUSH").ToUpper();
        blackjackResultTexts.currentHands[hand].color = Color.white;
        blackjackResultTexts.ShowSpot(hand, gameData.Players[0].Hands.Count);
    }

    void HandleEndHandTurn(BlackjackGameData gameData, int hand)
    {
        UnHighlightHand();
        UnLowlightHand();
        blackjackSpotLights.HideAllSpots();
        blackjackResultTexts.HideSpot(hand);
    }

    /// <summary>
    /// Returns true as soon as any hand has HighValue of 21 or less. It returns false when every
    /// hand is over 21 or there are no hands.
    /// </summary>
    bool PlayerIsNotBusted(BlackjackGameData gameData)
    {
        bool notBusted = false;
        for (int i = 0; i < gameData.Players[0].Hands.Count; i++)
        {
            if (gameData.Players[0].Hands[i].HighValue > 21)
            {
                notBusted = false;
            }
            else
            {
                notBusted = true;
            }

            if (notBusted)
            {
                break;
            }
        }

        return notBusted;
    }

    /// <summary>
    /// Works on the m_PitchSound field rather than its pitchSound parameter: it adds 0.05 after a
    /// WON and resets to 1 - 0.05 per hand otherwise.
    /// </summary>
    float GetPitchSound(BlackjackGameData gameData, int hand, float pitchSound)
    {
        if (gameData.Players[0].Hands[hand].Result == BlackjackResult.WON)
        {
            m_PitchSound += 0.05f;
        }
        else
        {
            m_PitchSound = 1f - (gameData.Players[0].Hands.Count * 0.05f);
        }

        return m_PitchSound;
    }

    /// <summary>
    /// Repositions, labels and colours every hand badge; the current hand is yellow with black text
    /// and the others are blue.
    /// </summary>
    void ShowHandValuePlayer(BlackjackGameData gameData)
    {
        for (int i = 0; i < gameData.Players[0].Hands.Count; i++)
        {
            m_CardValues[i].GetCardValuePosition(gameData.Players[0].Hands.Count);

            // A blackjack shows one number even when the values differ; for example, low 11 and
            // high 21 shows "21", while low 7 and high 17 shows "7/17".
            if (gameData.Players[0].Hands[i].LowValue == gameData.Players[0].Hands[i].HighValue || gameData.Players[0].Hands[i].Blackjack)
            {
                m_CardValues[i].cardText.text = gameData.Players[0].Hands[i].HighValue.ToString();
            }
            else
            {
                m_CardValues[i].cardText.text = gameData.Players[0].Hands[i].LowValue.ToString() + "/" + gameData.Players[0].Hands[i].HighValue.ToString();
            }
            if (i == gameData.CurrentHandTurn)
            {
                m_CardValues[i].cardValueImage.color = m_Yellow;
                m_CardValues[i].cardText.color = Color.black;
            }
            else
            {
                m_CardValues[i].cardValueImage.color = m_Blue;
                m_CardValues[i].cardText.color = Color.white;
            }
            m_CardValues[i].transform.localPosition = m_CardValues[i].m_PresetPositions[i];
            // Badges are only ever switched on here, so a hand with HighValue 0 keeps whatever
            // visibility it had.
            if (gameData.Players[0].Hands[i].HighValue > 0)
            {
                m_CardValues[i].gameObject.SetActive(true);
            }
        }
    }

    /// <summary>
    /// Doubled hands use the double-bet sprites. Hands with no bet are skipped and are never hidden
    /// here.
    /// </summary>
    void UpdateChipBet(BlackjackGameData gameData)
    {
        for (int i = 0; i < gameData.Players[0].Hands.Count; i++)
        {            
            var hand = gameData.Players[0].Hands[i];

            if (hand.Bet > 0)
            {
                if (hand.Doubled)
                {
                    chipBets[i].UpdateAmount(betInterface.GetDoubleBetSprites(), hand.Bet);
                }
                else
                {
                    chipBets[i].UpdateAmount(betInterface.GetBetSprites(), hand.Bet);
                }
                chipBets[i].gameObject.SetActive(true);
            }
        }
    }

    /// <summary>
    /// Only the given hand's player outlines are lit and all others are hidden; -1 hides every
    /// player outline. Dealer outlines are untouched.
    /// </summary>
    void HighlightHand(int currentHandTurn = -1)
    {
        for (int i = 0; i < cardHighlights.Count; i++)
        {
            for (int j = 0; j < cardHighlights[i].Count; j++)
            {
                cardHighlights[i][j].SetActive(i == currentHandTurn);
            }
        }
    }

    void HighlightHandDealer()
    {
        for (int i = 0; i < dealerCardHighlights.Count; i++)
        {
            dealerCardHighlights[i].SetActive(true);
        }
    }

    void UnHighlightHand()
    {
        for (int i = 0; i < dealerCardHighlights.Count; i++)
        {
            dealerCardHighlights[i].SetActive(false);
        }

        for (int i = 0; i < cardHighlights.Count; i++)
        {
            for (int j = 0; j < cardHighlights[i].Count; j++)
            {
                cardHighlights[i][j].SetActive(false);
            }
        }
    }

    /// <summary>
    /// Only the given hand's red outlines are shown, so each call hides the red outlines of every
    /// other hand.
    /// </summary>
    void LowlightHand(int currentHandTurn = -1)
    {
        for (int i = 0; i < cardLowlights.Count; i++)
        {
            for (int j = 0; j < cardLowlights[i].Count; j++)
            {
                cardLowlights[i][j].SetActive(i == currentHandTurn);
            }
        }
    }

    void LowlightHandDealer()
    {
        for (int i = 0; i < dealerCardLowlights.Count; i++)
        {
            dealerCardLowlights[i].SetActive(true);
        }
    }

    void UnLowlightHand()
    {
        for (int i = 0; i < dealerCardLowlights.Count; i++)
        {
            dealerCardLowlights[i].SetActive(false);
        }

        for (int i = 0; i < cardLowlights.Count; i++)
        {
            for (int j = 0; j < cardLowlights[i].Count; j++)
            {
                cardLowlights[i][j].SetActive(false);
            }
        }
    }

    /// <summary>
    /// Clears the table between rounds: chips, bankrupt panel, all cards and outline lists, spots,
    /// texts, dealer message, dealer card record and badges. Badges are set back to white on white.
    /// </summary>
    void Reset()
    {
        for (int i = 0; i < chipBets.Count; i++)
        {
            chipBets[i].gameObject.SetActive(false);
        }

        bankruptInterface.gameObject.SetActive(false);
        DestroyHands();
        blackjackSpotLights.HideAllSpots();
        blackjackResultTexts.HideAllSpots();
        m_DealerActionText.gameObject.SetActive(false);
        m_DealerHandInfo.Clear();

        for (int i = 0; i < m_CardValues.Count; i++)
        {
            m_CardValues[i].gameObject.SetActive(false);
            m_CardValues[i].cardValueImage.color = Color.white;
            m_CardValues[i].cardText.color = Color.white;
        }

        m_CardValueDealer.gameObject.SetActive(false);

        handsWon = 0;
    }

    /// <summary>
    /// Counts won hands; incremented in CheckIfPlayerHandHasWon and zeroed by Reset.
    /// </summary>
    int handsWon = 0;

    #endregion

    #region CARDS

    /// <summary>
    /// Dealer cards placed this round; its count gives the slot for the next dealer card.
    /// </summary>
    List<CardInfo> m_DealerHandInfo = new List<CardInfo>();
    /// <summary>
    /// Cap on dealer cards restored from a save and on the instant dealer path of CreateHand.
    /// </summary>
    int m_DealerCards = 2;
    /// <summary>
    /// Distance between neighbouring hand containers; splits move hands by half of it.
    /// </summary>
    float m_HandSpacing = 19f;
    /// <summary>
    /// Widest, most negative card step; it is the dealer's spacing and the active hand's spacing
    /// with up to three cards.
    /// </summary>
    float m_CardMaxSpacing = -4f;

    /// <summary>
    /// Hidden card 1 of each freshly split hand, waiting for SplitCardDelay to drop it in.
    /// </summary>
    List<GameObject> m_PlayerCards = new List<GameObject>();

	/// <summary>
	/// Yellow marks the active or winning badge, red a lost hand, and blue an idle or finished
	/// badge.
	/// </summary>
	Color32 m_Yellow = new Color32(255, 181, 15, 255);
    Color32 m_Red = new Color32(171, 0, 56, 255);
    Color32 m_Blue = new Color32(43, 86, 121, 255);

	#endregion
}
