/*
 * Passes mouse clicks to mySpot, ignoring them while input is locked or the pointer is over UI.
 */
using UnityEngine;

public class AvatarAnimationCollider : MonoBehaviour {
    public Spot mySpot;

    void OnMouseDown() {
        if (WorldManager.UserInputLocked || GameManager.Instance.IsPointerOverUIObject()) {
            return;
        }

        mySpot.ClickedSpot();
    }
}
