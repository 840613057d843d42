/*
 * Shows result markers over the table. seats1 to seats4 are containers for layouts with 1 to 4
 * hands, and each child is named after a seat index. ShowSpot picks the container for the hand
 * count, turns the others off, and fades and scales in the child that matches. The chosen
 * container is kept in seats so HideSpot and HideAllSpots work on it. The dealer-win and blackjack
 * markers are separate objects, switched on by DealerWon and BlackjackPlayer and off by
 * HideAllSpots.
 */
using DG.Tweening;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class BlackjackResultTexts : MonoBehaviour
{
    [SerializeField]
    Transform seats1;
    [SerializeField]
    Transform seats2;
    [SerializeField]
    Transform seats3;
    [SerializeField]
    Transform seats4;
    [SerializeField]
    Transform dealer;
    [SerializeField]
    Transform blackjack;

    [SerializeField]
    List<Text> oneHand;
    [SerializeField]
    List<Text> twoHands;
    [SerializeField]
    List<Text> threeHands;
    [SerializeField]
    List<Text> fourHands;

    /// <summary>
    /// Points to one of the four serialized lists, chosen by GetBlackjackResultHands.
    /// </summary>
    public List<Text> currentHands;

    Transform seats;

    /// <summary>
    /// All four containers are turned off first so that only one layout shows. A hand count outside
    /// 1 to 4 keeps the container chosen by the previous call.
    /// </summary>
    public void ShowSpot(int seatIndex, int hands)
    {
        seats1.gameObject.SetActive(false);
        seats2.gameObject.SetActive(false);
        seats3.gameObject.SetActive(false);
        seats4.gameObject.SetActive(false);

        if (hands == 1)
            seats = seats1;
        if (hands == 2)
            seats = seats2;
        if (hands == 3)
            seats = seats3;
        if (hands == 4)
            seats = seats4;

        seats.gameObject.SetActive(true);
        ShowSpots(seatIndex);
    }

    /// <summary>
    /// Children are matched by name, so seatIndex 2 matches a child named "2". The match is faded
    /// from alpha 0 to 1 over 0.3 s and grows from 80% of its present scale back to that scale over
    /// 0.2 s.
    /// </summary>
    void ShowSpots(int seatIndex)
    {
        for (int i = 0; i < seats.childCount; i++)
        {
            Transform current = seats.GetChild(i);
            if (current.name == seatIndex.ToString())
            {
                current.gameObject.SetActive(true);

                CanvasGroup canvasGroup = current.GetComponent<CanvasGroup>();
                canvasGroup.alpha = 0;
                canvasGroup.DOFade(1, 0.3f);

                Vector3 startscale = new Vector3(current.localScale.x, current.localScale.y, current.localScale.z);
                current.localScale = new Vector3(startscale.x * 0.8f, startscale.y * 0.8f, startscale.z * 0.8f);
                current.DOScale(startscale, 0.2f);
            }
        }
    }

    /// <summary>
    /// The dealer and blackjack markers are hidden even when no seat container has been chosen yet.
    /// </summary>
    public void HideAllSpots()
    {
        dealer.gameObject.SetActive(false);
        blackjack.gameObject.SetActive(false);
        if (seats == null)
            return;

        for (int i = 0; i < seats.childCount; i++)
        {
            seats.GetChild(i).gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// Only fades alpha to 0 and leaves the object active; ShowSpots later resets alpha to 0 before
    /// it fades back in.
    /// </summary>
    public void HideSpot(int seatIndex)
    {
        if (seats == null)
            return;

        for (int i = 0; i < seats.childCount; i++)
        {
            Transform current = seats.GetChild(i);
            if (current.name == seatIndex.ToString())
            {
                current.GetComponent<CanvasGroup>().DOFade(0, 0.3f);
            }
        }
    }

    /// <summary>
    /// currentHands becomes the same list instance as the serialized one (for example oneHand), so
    /// changes made through currentHands change that list. Counts outside 1 to 4 leave it
    /// unchanged.
    /// </summary>
    public void GetBlackjackResultHands(int hands)
    {
        switch (hands)
        {
            case 1:
                currentHands = new List<Text>();
                currentHands = oneHand;
                break;

            case 2:
                currentHands = new List<Text>();
                currentHands = twoHands;
                break;

            case 3:
                currentHands = new List<Text>();
                currentHands = threeHands;
                break;

            case 4:
                currentHands = new List<Text>();
                currentHands = fourHands;
                break;
        }
    }

    public void DealerWon()
    {
        dealer.gameObject.SetActive(true);
    }

    public void BlackjackPlayer()
    {
        blackjack.gameObject.SetActive(true);
    }
}
