/*
 * Shows and hides per-seat spotlight objects for a 5- or 8-seat table. Init picks the seat group
 * and must run before the other methods, since they all read seats. Each spot is a child of that
 * group, named after its seat index.
 */
using DG.Tweening;
using UnityEngine;

public class PokerSpotLights : MonoBehaviour {

    public Transform seats8;
    public Transform seats5;

    private Transform seats;

    /// <summary>
    /// Any size other than 8 uses the 5-seat layout, and only the chosen group is left active.
    /// </summary>
    public void Init(int tableSize) {
        seats5.gameObject.SetActive(false);
        seats8.gameObject.SetActive(false);

        if (tableSize == 8) {
            seats = seats8;
        } else {
            seats = seats5;
        }

        seats.gameObject.SetActive(true);

        HideAllSpots();
    }

    public void HideAllSpots() {
        for (int i = 0; i < seats.childCount; i++) {
            Transform __spot = seats.GetChild(i);
            __spot.gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// Fades alpha to zero but leaves the spots active. ShowSpot resets alpha itself, so a faded
    /// spot can be shown again.
    /// </summary>
    public void HideAllSpots(float duration) {
        for (int i = 0; i < seats.childCount; i++) {
            Transform __spot = seats.GetChild(i);
            __spot.GetComponent<CanvasGroup>().DOFade(0f, duration);
        }
    }

    public void ShowSpot(int seatIndex) {
        for (int i = 0; i < seats.childCount; i++) {
            Transform __spot = seats.GetChild(i);
            // Matches the child's name against the seat index as a string, for example the child
            // "3" for seat 3.
            if (__spot.name == "" + seatIndex) {
                __spot.gameObject.SetActive(true);

                CanvasGroup __CanvasGroup = __spot.GetComponent<CanvasGroup>();

                __CanvasGroup.alpha = 0f;
                __CanvasGroup.DOFade(1f, 0.3f);

                // Shrinks the spot to 80% and tweens back to the stored scale over 0.2s. For
                // example, 1 goes to 0.8 and back to 1, alongside a 0.3s fade-in.
                Vector3 __scale = new Vector3(__spot.localScale.x, __spot.localScale.y, __spot.localScale.z);
                __spot.localScale = new Vector3(__scale.x * 0.8f, __scale.y * 0.8f, __scale.z * 0.8f);
                __spot.DOScale(__scale, 0.2f);
            }
        }
    }
}
