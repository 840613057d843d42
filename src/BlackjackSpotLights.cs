/*
 * Turns on a spotlight over one seat. Like the result markers, it uses one container per hand
 * count whose children are named by seat index. Awake hides every spotlight in all four
 * containers. ShowSpot moves to the container for the hand count, clears spotlights left on in the
 * previous container, then fades in the chosen one and can hide its siblings. HideSpot deactivates
 * a spotlight and sets its alpha to 0, and ShowSpots uses that zero alpha as the sign to animate
 * it in again.
 */
using DG.Tweening;
using System.Collections.Generic;
using UnityEngine;

public class BlackjackSpotLights : MonoBehaviour
{
    [SerializeField]
    Transform seats1;
    [SerializeField]
    Transform seats2;
    [SerializeField]
    Transform seats3;
    [SerializeField]
    Transform seats4;

    Transform seats;

    void Awake()
    {
        List<Transform> all = new List<Transform>() { seats1, seats2, seats3, seats4 };

        // Hide all spotlights on awake
        for (int seats = 0; seats < all.Count; seats++)
        {
            for (int child = 0; child < all[seats].childCount; child++)
            {
                HideSpot(all[seats].GetChild(child));
            }
        }
    }

    public void ShowSpot(int seatIndex, int hands, bool hideOthers = false)
    {
        seats1.gameObject.SetActive(false);
        seats2.gameObject.SetActive(false);
        seats3.gameObject.SetActive(false);
        seats4.gameObject.SetActive(false);

        // The previous container is remembered so that moving to a new hand count does not leave
        // its spotlights on; staying on the same container keeps them as they are.
        Transform oldSeats = seats;

        if (hands == 1)
            seats = seats1;
        if (hands == 2)
            seats = seats2;
        if (hands == 3)
            seats = seats3;
        if (hands == 4)
            seats = seats4;

        if (oldSeats != null && oldSeats != seats)
        {
            for (int i = 0; i < oldSeats.childCount; i++)
            {
                HideSpot(oldSeats.GetChild(i));
            }
        }

        seats.gameObject.SetActive(true);
        ShowSpots(seatIndex, hideOthers);
    }

    void ShowSpots(int seatIndex, bool hideOthers = false)
    {
        for (int i = 0; i < seats.childCount; i++)
        {
            Transform currentSpotLight = seats.GetChild(i);

            if (currentSpotLight.name == seatIndex.ToString())
            {
                currentSpotLight.gameObject.SetActive(true);

                CanvasGroup canvasGroup = currentSpotLight.GetComponent<CanvasGroup>();
                // A spotlight already at full alpha is not animated again, so calling ShowSpot
                // again for the same seat does not make it flicker. A spotlight hidden by HideSpot
                // has alpha 0 and animates in.
                if (canvasGroup.alpha != 1)
                {
                    canvasGroup.alpha = 0;
                    canvasGroup.DOFade(1, 0.3f);

                    // Scale is set to the fixed 0.8 and brought back to Vector3.one, not to its
                    // earlier scale.
                    currentSpotLight.localScale = new Vector3(0.8f, 0.8f, 0.8f);
                    currentSpotLight.DOScale(Vector3.one, 0.2f);
                }
            }
            else if (hideOthers)
            {
                HideSpot(currentSpotLight);
            }
        }
    }

    public void HideAllSpots()
    {
        if (seats == null)
            return;

        for (int i = 0; i < seats.childCount; i++)
        {
            HideSpot(seats.GetChild(i));
        }
    }

    /// <summary>
    /// Setting alpha to 0 as well as deactivating makes the alpha check in ShowSpots run the
    /// fade-in the next time this spotlight is shown.
    /// </summary>
    void HideSpot(Transform spotLight)
    {
        spotLight.gameObject.SetActive(false);
        spotLight.GetComponent<CanvasGroup>().alpha = 0;
    }
}
