/*
 * Shows per-seat win indicators for a 5- or 8-seat table. Init selects and activates the seat
 * group and hides every indicator; the other methods use that group.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class WonText : MonoBehaviour {

    public Transform seats8;
    public Transform seats5;

    private Transform seats;

    public void Init(int tableSize) {
        seats5.gameObject.SetActive(false);
        seats8.gameObject.SetActive(false);

        if (tableSize == 8) {
            seats = seats8;
        } else {
            seats = seats5;
        }

        seats.gameObject.SetActive(true);

        HideAllText();
    }

    public void HideAllText() {
        WinIndicator[] __WonTexts = seats.GetComponentsInChildren<WinIndicator>();

        foreach (WinIndicator wonText in __WonTexts) {
            wonText.Hide();
        }
    }

    public void ShowText(int seatIndex, PokerHandInfo handInfo, int potIndex) {
        for (int i = 0; i < seats.childCount; i++) {
            WinIndicator __WonText = seats.GetChild(i).GetComponent<WinIndicator>();
            // Only the indicator whose name equals the seat index is shown, with the hand info and
            // pot index.
            if (__WonText.name == "" + seatIndex) {
                __WonText.Show(true, handInfo, potIndex);
            }
        }
    }
}
