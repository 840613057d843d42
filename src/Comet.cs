/*
 * Flies a comet object along a path with DOTween, then hides it and reports its arrival through
 * MapEvents. The first Fly follows a Catmull-Rom curve over a given duration, while a helper
 * transform traces the same curve more slowly with sine easing. The second Fly steps through the
 * points at a fixed speed and returns the total time. Both store the destination spot for
 * CleanUpComet to report when the tween ends.
 */
using UnityEngine;
using DG.Tweening;

public class Comet : MonoBehaviour {
    Vector3 _lastTweenPos = Vector3.zero;
    public ParticleSystem dust;

    [Header("Customization")]
    public Transform innerGlow;

    public Transform helper;
    public Transform effect;
    public float helperDuration;
    Spot lastSpot;

    /// <summary>
    /// Main comet flight.
    /// </summary>
    public void Fly(Vector3[] points, float duration, Spot endSpot)
    {
        transform.localPosition = points[0];

        // The helper is fetched from CometManager only once and reused on later flights.
        if (helper == null)
            helper = CometManager.Instance.GetHelper();

        helper.localPosition = points[0];

        this.gameObject.SetActive(true);
        lastSpot = endSpot;

        // The helper takes 33% longer, so duration 3 gives 3.99 and it still trails the comet when
        // the comet arrives.
        helperDuration = duration + (duration * 0.33f);

        transform.DOPath(points, duration, PathType.CatmullRom, PathMode.Full3D, 5).OnComplete((CleanUpComet)).SetEase(Ease.Linear);

        if (helper != null)
            helper.DOPath(points, helperDuration, PathType.CatmullRom, PathMode.Full3D, 5).SetEase(Ease.InOutSine);
    }

    /// <summary>
    /// Backup pathing engine.
    /// </summary>
    public float Fly(Vector3[] points, Spot endSpot)
    {
        this.gameObject.SetActive(true);
        lastSpot = endSpot;

        Sequence pathMovement = DOTween.Sequence();

        // Starting at the last point and appending moves toward earlier indices flies the path in
        // reverse.
        transform.localPosition = points[points.Length - 1];
        Vector3 lastTweenPos = transform.localPosition;
        _lastTweenPos = lastTweenPos;

        for (int i = points.Length - 2; i >= 0; i--)
        {
            Vector3 thisPoint = points[i];
            // Dividing by 8 keeps a constant speed of 8 units per second, so a 16-unit hop lasts 2
            // seconds.
            float currentTweenDur = Vector3.Distance(lastTweenPos, thisPoint) / 8;
            var thisTween = transform.DOLocalMove(points[i], currentTweenDur);
            thisTween.SetEase(Ease.Linear);
            pathMovement.Append(thisTween);
            lastTweenPos = points[i];
        }

        float thisDuration = pathMovement.Duration();
        pathMovement.Play().SetEase(Ease.Linear).OnComplete((CleanUpComet)).SetEase(Ease.OutSine);

        return thisDuration;
    }

    private void CleanUpComet()
    {
        this.gameObject.SetActive(false);
        MapEvents.CometReachedTarget(this, lastSpot);
    }
    private void LateUpdate()
    {
        // Records the position reached each frame, after tweens have moved it.
        _lastTweenPos = transform.localPosition;
    }
}
