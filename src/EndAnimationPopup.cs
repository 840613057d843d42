/*
 * Fades the background in over 0.15 seconds on Show, and tells MapEvents the popup was clicked
 * when it is hidden.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class EndAnimationPopup : BaseMenu {
    public CanvasGroup background;

    public override void Show(params object[] args) {
        base.Show(args);
        background.DOFade(1f, 0.15f);
    }

    public override void Hide() {
        base.Hide();
        MapEvents.ClickedEndAnimationPopup();
    }
}
