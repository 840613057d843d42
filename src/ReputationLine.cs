/*
 * Moves a reputation marker and counts its number up or down. Static fields hold the last value
 * and height across all instances, so each update starts from where the previous one ended. For
 * example, after 100 at y 50, a call with 250, y 80 and 1 s jumps to y 50, then tweens up to 80
 * while the text counts from 100 to 250.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class ReputationLine : MonoBehaviour
{
    private static double _lastReputationValue = 0;
    private static float _lastReputationPosY = 0;

    public Text reputationText;

    private RectTransform _rectTransform;
    private RectTransform RectTransform
    {
        get
        {
            if (_rectTransform == null)
            {
                _rectTransform = GetComponent<RectTransform>();
            }
            return _rectTransform;
        }
    }

    private double _repTween;

    public void UpdateReputation(long newReputation, float newPosY, float duration)
    {
        RectTransform.anchoredPosition = new Vector2(_rectTransform.anchoredPosition.x, _lastReputationPosY);

        RectTransform.DOAnchorPosY(newPosY, duration).SetEase(Ease.OutCubic);

        RepTween = _lastReputationValue;

        // Every tween step goes through the RepTween setter, which refreshes the text.
        DOTween.To(() => RepTween, x => RepTween = x, newReputation, duration).SetEase(Ease.OutCubic);

        _lastReputationValue = newReputation;
        _lastReputationPosY = newPosY;
    }

    private double RepTween
    {
        get
        {
            return _repTween;
        }
        set
        {
            _repTween = value;

            // Truncates to a whole number for display; 149.7 shows as 149.
            reputationText.text = ((long)_repTween).ToString();
        }
    }
}
