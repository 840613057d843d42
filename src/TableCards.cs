/*
 * Manages the five community card slots, children named "Card0" to "Card4", for dealing, hiding
 * and end-of-hand highlighting. A slot counts as dealt only while its object is active, which both
 * GetActiveTableCards and ShowHandResult rely on.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class TableCards : MonoBehaviour {
    void Awake() {
    }

    public void ShowCard(int index, Vector2 pos, CardInfo cardInfo) {
        // Even and odd slots alternate between two deal sounds, each at a random pitch between 0.8
        // and 1.1.
        if (index % 2 == 0) {
            SoundManager.Instance.PlaySound("DealCard1", 0f, -1, UnityEngine.Random.Range(0.8f, 1.1f));
        } else {
            SoundManager.Instance.PlaySound("DealCard2", 0f, -1, UnityEngine.Random.Range(0.8f, 1.1f));
        }


        RectTransform __card = transform.Find("Card" + index) as RectTransform;
        __card.gameObject.SetActive(true);

        CardImage __cardImage = __card.GetComponent<CardImage>();
        __cardImage.Init(cardInfo, animateShow: true, showFront: true);
    }

    public void HideCard(int index) {
        transform.Find("Card" + index).gameObject.SetActive(value: false);
    }

    /// <summary>
    /// Collects cards only from active slots, in slot order, so before the flop the list is empty.
    /// </summary>
    public List<CardInfo> GetActiveTableCards() {
        List<CardInfo> __list = new List<CardInfo>();
        for(int i = 0; i < 5; i++) {
            Transform __cardObject = transform.Find("Card" + i);
            if(__cardObject.gameObject.activeSelf) {
                CardInfo __Card = __cardObject.GetComponent<CardInfo>();
                __list.Add(__Card);
            }
        }

        return __list;
    }

    /// <summary>
    /// Dealt cards found in the given list are highlighted and the others are shown inactive. A
    /// card matches when both Suit and Value are equal, not by reference.
    /// </summary>
    public void ShowHandResult(List<CardInfo> cards) {
        for(int i = 0; i < 5; i++) {
            Transform __cardObject = transform.Find("Card" + i);
            if(__cardObject.gameObject.activeSelf) {
                CardImage __cardImage = __cardObject.GetComponent<CardImage>();
                bool contains = false;
                for(int j = 0; j < cards.Count; j++) {
                    CardInfo __Card = cards[j];
                    if( __cardImage.CardInfo.Suit == __Card.Suit && __cardImage.CardInfo.Value == __Card.Value) {
                        contains = true;
                        break;
                    }
                }
                if(contains) {
                    __cardImage.ShowHighlight();
                } else {
                    __cardImage.ShowActive(false);
                }
            }
        }
    }
}
