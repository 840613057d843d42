/*
 * Runs a popup that opens for either a map spot or a boat spot and closes on a click or on any
 * mouse press outside the UI. Both Show overloads store their target, scale the popup in and play
 * the open sound. They show the question mark only once the stored win count is at least three.
 * Hide tells MapEvents which target closed, clears both targets, stops the tween and deactivates
 * everything. The shown flag becomes true only when the scale-in tween finishes, so LateUpdate
 * ignores presses during that first 0.25 s.
 */
using DG.Tweening;
using UnityEngine;

public class InfoPopup : MonoBehaviour
{
    public Transform background;
    public RectTransform popup;

    public GameObject questionMark;

    [HideInInspector]
    public Spot spot;

    [HideInInspector]
    public BoatSpot boatSpot;

    bool shown = false;

    public virtual void Show(Spot spot)
    {
        this.spot = spot;
        gameObject.SetActive(true);
        Animate();

        SoundManager.Instance.PlaySound("OpenSpotPopup");

        if (questionMark != null)
        {
            if (Singleton<Statistics>.Instance.data.totalMatchesWon >= 3)
            {
                questionMark.SetActive(true);
            }
            else
            {
                questionMark.SetActive(false);
            }
        }
    }

    public virtual void Show(BoatSpot boatSpot)
    {
        this.boatSpot = boatSpot;
        gameObject.SetActive(true);
        // Only the boat-spot overload turns the background on, but Hide turns it off in both
        // cases.
        background.gameObject.SetActive(true);
        Animate();

        SoundManager.Instance.PlaySound("OpenSpotPopup");

        if (questionMark != null)
        {
            if (Singleton<Statistics>.Instance.data.totalMatchesWon >= 3)
            {
                questionMark.SetActive(true);
            }
            else
            {
                questionMark.SetActive(false);
            }
        }
    }

    void Animate()
    {
        // The popup is reset to zero scale first, so every opening grows from nothing with the
        // OutBack overshoot.
        popup.localScale = Vector3.zero;
        popup.DOScale(1, .25f).SetEase(Ease.OutBack).OnComplete(() => { shown = true; });
    }

    public virtual void PopupClicked()
    {
        Hide();
    }

    public virtual void BackgroundClicked()
    {
        Hide();
    }

    public void Hide()
    {
        // Returning early keeps a second Hide in the same frame, such as a popup click plus an
        // outside press, from raising the hide event twice.
        if (!gameObject.activeSelf)
        {
            return;
        }
        Debug.Log("InfoPopup Hide; spot:" + spot + ", boatSpot:" + boatSpot);
        // The spot is checked first, so if both targets were set, only the spot event is raised.
        if (spot != null)
        {
            MapEvents.HideSpotPopup(spot);
        }
        else if (boatSpot != null)
        {
            MapEvents.HideBoatSpotPopup(boatSpot);
        }

        spot = null;
        boatSpot = null;

        // Killing the tween without completing it skips its OnComplete, so shown cannot flip back
        // to true after the popup has closed.
        popup.DOKill();
        gameObject.SetActive(false);
        background.gameObject.SetActive(false);
        shown = false;
    }

    void LateUpdate()
    {
        if (Input.GetMouseButtonDown(0))
        {
            // A press closes the popup only after the opening tween has finished and only when
            // GameManager reports the pointer is not over a UI object.
            if (shown && !GameManager.Instance.IsPointerOverUIObject())
            {
                Hide();
            }
        }
    }
}
