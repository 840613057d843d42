/*
 * Tracks whether any timed offer or scheduled discount is live and shows a countdown for whichever
 * ends first. Activation events collect offers and set IsActive. On each time tick, Check drops
 * expired offers, decides whether an offer or the discount ends sooner and remembers the soonest
 * offer's index, and then the timer UI is shown or hidden.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class ItemActiveChecker : MonoBehaviour
{
    private bool chipLabelIsOn;

    [SerializeField] GameObject m_TimerImage;

    [SerializeField] Text m_ShortestTimerText;

    private bool m_ItemIsActive;

    /// <summary>
    /// Live offers; entries leave when they expire in Check or when a product of the same type is
    /// bought.
    /// </summary>
    private List<OfferData> m_ListWithOffers = new List<OfferData>();

    private bool m_OfferIsShortest;

    /// <summary>
    /// Index of the soonest-ending offer, valid only while m_OfferIsShortest is true.
    /// </summary>
    private int m_ShortestTimePos;

    public Action<bool> OnActiveStateChanged;

    private void Awake() {
        OfferManager.OnFoundActivatedOffers += OnFoundActivatedOffers;
        ScheduledDiscountManager.OnScheduledDiscountActivated += OnScheduledDiscountActivated;
        OfferManager.OnOfferActivated += OnOfferActivated;
        TimeManager.OnTimeValueUpdated += OnTimeValueUpdated;
        ShopManager.OnShopProductBought += OnShopProductBought;
    }

    private void OnDestroy() {
        OfferManager.OnFoundActivatedOffers -= OnFoundActivatedOffers;
        ScheduledDiscountManager.OnScheduledDiscountActivated -= OnScheduledDiscountActivated;
        OfferManager.OnOfferActivated -= OnOfferActivated;
        TimeManager.OnTimeValueUpdated -= OnTimeValueUpdated;
        ShopManager.OnShopProductBought -= OnShopProductBought;
    }

    private void OnFoundActivatedOffers(OfferData offerData) {
        IsActive = true;
        m_ListWithOffers.Add(offerData);
    }

    private void OnScheduledDiscountActivated(DiscountItem discountItem) {
        IsActive = true;
    }

    private void OnOfferActivated(OfferData offerData) {
        IsActive = true;
        m_ListWithOffers.Add(offerData);
    }

    private void OnTimeValueUpdated() {
        // Check runs first so the flags and index that ShowShortestTime reads match the current
        // time.
        Check();

        if (m_ItemIsActive) {
            m_TimerImage.SetActive(true);
            m_ShortestTimerText.text = ShowShortestTime;
        } else {
            m_TimerImage.SetActive(false);
        }
    }

    private void OnShopProductBought(ShopProduct shopProduct)
    {
        for (int i = 0; i < m_ListWithOffers.Count; i++)
        {
            if (shopProduct.type == m_ListWithOffers[i].type.ToString())
            {
                m_ListWithOffers.RemoveAt(i);
            }
        }
    }

    private string ShowShortestTime {
        get {
            if (m_OfferIsShortest) {
                // Remaining seconds of the soonest offer: its expire time minus the current real
                // time.
                return UITools.FormatTimeSeconds((int) m_ListWithOffers[m_ShortestTimePos].expireTime - TimeManager.Instance.RealTime);
            } else {
                return UITools.FormatTimeSeconds(ScheduledDiscountManager.Instance.GetDiscountActiveTimer);
            }
        }
    }

    private void Check() {
        m_ShortestTimePos = 0;
        m_OfferIsShortest = false;

        // Walks backwards so that RemoveAt does not shift entries that have not been checked yet.
        // Any live offer that ends before the discount makes the offers' timer the shortest.
        for (int i = m_ListWithOffers.Count - 1; i >= 0; i--) {
            if (m_ListWithOffers[i].expireTime <= TimeManager.Instance.RealTime) {
                m_ListWithOffers.RemoveAt(i);
            } else if (ScheduledDiscountManager.Instance.GetDiscountActiveTimer > 0 && i < m_ListWithOffers.Count) {
                if (m_ListWithOffers[i].expireTime - TimeManager.Instance.RealTime < ScheduledDiscountManager.Instance.GetDiscountActiveTimer) {
                    m_OfferIsShortest = true;
                }
            } else {
                // With no discount time left, any live offer is shown instead.
                m_OfferIsShortest = true;
            }
        }

        if (m_OfferIsShortest) {
            // Keeps the offer with the least remaining time; the index moves only on a strictly
            // smaller value, so ties keep the earlier entry.
            for (int i = 0; i < m_ListWithOffers.Count; i++) {
                if (m_ListWithOffers[i].expireTime - TimeManager.Instance.RealTime < 
                    m_ListWithOffers[m_ShortestTimePos].expireTime - TimeManager.Instance.RealTime) {
                    m_ShortestTimePos = i;
                }
            }
        }

        // Clearing the flag keeps ShowShortestTime from indexing an empty list.
        if (m_ListWithOffers.Count == 0) {
            m_OfferIsShortest = false;
        }

        // Deactivates only when no offers remain and the discount timer has gone negative.
        if (m_ListWithOffers.Count <= 0 && ScheduledDiscountManager.Instance.GetDiscountActiveTimer < 0) {
            IsActive = false;
        }
    }

    public bool IsActive {
        get { return m_ItemIsActive; }
        // Listeners are notified only when the value flips, so repeated activations send one
        // event.
        private set {
            bool oldState = m_ItemIsActive;
            m_ItemIsActive = value;

            if (oldState != m_ItemIsActive && OnActiveStateChanged != null) {
                OnActiveStateChanged(m_ItemIsActive);
            }
        }
    }
}
