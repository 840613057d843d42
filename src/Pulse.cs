/*
 * While the object is enabled, it loops a scale pulse between its current scale and 1.25.
 */
using DG.Tweening;
using UnityEngine;

public class Pulse : MonoBehaviour
{
    private void OnEnable()
    {
        // The tween id includes the instance id, so each object can stop only its own loop.
        transform.DOScale(1.25f, 0.4f).SetLoops(-1, LoopType.Yoyo).SetEase(Ease.OutQuad).SetId("LoopPulse" + GetInstanceID());
    }

    void OnDisable()
    {
        DOTween.Kill("LoopPulse" + GetInstanceID(), false);
        // Resetting the scale makes the next pulse start from 1, whatever point the loop was
        // stopped at.
        transform.localScale = Vector3.one;
    }
}
