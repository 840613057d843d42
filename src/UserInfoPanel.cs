/*
 * Drives the local user's seat on top of the shared player panel: their hole cards, a face-up pair
 * shown after folding, the hand-type label and the pot animation path. Folding and reloading a
 * folded state both show the folded pair through a delayed coroutine. The _removedCards flag lets
 * RemoveCards cancel that display if it happens during the delay, and AddCard clears the flag
 * again. Hand results highlight the user's cards that take part in the result. Results, all-in and
 * streak triggers are also forwarded as global game events.
 */
using System.Collections;
using DG.Tweening;
using UnityEngine;

public class UserInfoPanel : PlayerInfoPanel
{
    [Header("User specific stuff")] [Space] public UserCards userCards;

    public CardImage[] foldedCards;

    public RectTransform[] potPath;

    private bool _removedCards;

    public override void Init(PokerPlayerInfo info = null)
    {
        base.Init(info);
        _removedCards = false;
        // A folded state at load is restored at once, without fold animation or sound.
        if (info != null && info.Folded)
        {
            handResult.gameObject.SetActive(false);
            userCards.FoldCardsNoAnimation();
            StartCoroutine(DelayedShowFoldedCards(0f, false));
        }
    }

    public override void AddCard(CardInfo cardInfo, int index, bool animate = true)
    {
        // Cleared so a later fold can show the folded pair for the new cards.
        _removedCards = false;
        userCards.Init(cardInfo, index, animate);
    }

    public override void RemoveCards()
    {
        // Set so a DelayedShowFoldedCards coroutine still waiting does not show cards after they
        // were removed.
        _removedCards = true;
        userCards.Hide();
        // Both entries are indexed directly, so foldedCards needs at least two elements.
        foldedCards[0].Hide();
        foldedCards[1].Hide();
    }

    public override void ShowCardsFront()
    {
        userCards.ShowCards(true);
    }

    public override void ShowWon()
    {
        base.ShowWon();
        FireworkSpawner.Instance.SpawnBurst(5);
    }

    public override void Fold(bool animate)
    {
        // _folded also blocks a pending DelayedShowHandType from showing the label.
        _folded = true;
        handResult.gameObject.SetActive(false);
        if (!animate)
        {
            StartCoroutine(DelayedShowFoldedCards(0f, false));
        }
        else
        {
            StartCoroutine(DelayedShowFoldedCards(2f));
            SoundManager.Instance.PlaySound(soundFold);
            // DOTween fades the avatar to 30% opacity over 0.3 seconds while the folded cards wait
            // 2 seconds.
            avatar.GetComponent<CanvasGroup>().DOFade(0.3f, 0.3f);
        }
    }

    private IEnumerator DelayedShowFoldedCards(float showDelay, bool animateShow = true)
    {
        yield return new WaitForSeconds(showDelay);
        if (!_removedCards)
        {
            // The pair is built from the card data held by userCards, so it mirrors the hand dealt
            // through AddCard.
            foldedCards[0].Init(userCards.cardInfo[0], animateShow, true);
            foldedCards[1].Init(userCards.cardInfo[1], animateShow, true);
        }
    }

    public override void ShowHandResult(PokerHandInfo info, bool showHighlight = false)
    {
        var _sideCards = new System.Collections.Generic.List<CardInfo>(info.SideCards);
        // Side cards and result cards are merged so a user card counts as found if it appears in
        // either.
        _sideCards.AddRange(info.CardsForResult);

        for (int i = 0; i < userCards.cards.Length; i++)
        {
            CardImage card = userCards.cards[i];
            bool found = false;
            for (int j = 0; j < _sideCards.Count; j++)
            {
                CardInfo hiddenCard = _sideCards[j];
                if (card.CardInfo.Suit == hiddenCard.Suit && card.CardInfo.Value == hiddenCard.Value)
                {
                    found = true;
                }
            }

            // Matches are computed regardless, but highlighting only happens when showHighlight is
            // true.
            if (found && showHighlight) card.ShowHighlight();
        }

        // The aces check and the UserHandWon event run on every call, whether or not anything was
        // highlighted.
        CheckForJakeAces(_sideCards);

        GameEvents.UserHandWon((HandValue)info.HandValue);
    }

    private void CheckForJakeAces(System.Collections.Generic.List<CardInfo> handCards)
    {
        int acesCount = 0;
        for (int i = 0; i < handCards.Count; i++)
        {
            if (handCards[i].cardValue == 14)
            {
                acesCount++;
            }
        }

        // Four or more entries with cardValue 14 in the merged list force the message over
        // anything else showing.
        if (acesCount >= 4)
        {
            Singleton<PersonalMessageManager>.Instance.ForceShowMessage(
                new PersonalMessageParams(PersonalMessageType.Notorious, "My name is Aces... Jake Aces.",
                    NotoriousList.Instance.GetPlayer(1), "Cool", Singleton<PersonalMessageManager>.Instance.ButtonActions[PersonalMessageButtonAction.CloseMessage]));
        }
    }

    /// <summary>
    /// Overrides the base with no action, so the hand type label stays visible until something else
    /// hides it.
    /// </summary>
    public override void HideHandResult()
    {
    }

    public override void UpdateState(PokerAction action, float delay)
    {
        base.UpdateState(action, delay);
        if (action == PokerAction.ALLIN)
        {
            GameEvents.UserAllin();
        }
    }

    public override void UpdateHandType(HandValue handValue, float showDelay = 0f)
    {
        StartCoroutine(DelayedShowHandType(handValue, showDelay));
    }

    private IEnumerator DelayedShowHandType(HandValue handValue, float showDelay)
    {
        yield return new WaitForSeconds(showDelay);
        // Checked after the delay, so a fold during the wait keeps the label hidden.
        if (!_folded)
        {
            handResult.ShowText(handValue.ToString());
            handResult.gameObject.SetActive(true);
        }
    }

    public Vector3[] GetPotPath()
    {
        // Positions are copied at call time, so later movement of the markers does not affect an
        // animation already using the path.
        Vector3[] path = new Vector3[potPath.Length];
        for (int i = 0; i < potPath.Length; i++)
        {
            path[i] = potPath[i].position;
        }
        return path;
    }

    public override void TriggerOnFireEvent()
    {
        GameEvents.PlayerIsOnFire();
    }

    public override void TriggerBigStackBullyEvent()
    {
        GameEvents.PlayerIsBigStackBully();
    }

    public void OnClickAvatar()
    {
        MenuManager.Instance.Show<SocialMenu>(SocialMenuTab.Profile);
    }
}
