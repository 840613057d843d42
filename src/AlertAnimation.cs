/*
 * Pops the object in each time it is enabled: scale is set to zero, then eases up to full size
 * over half a second with a slight overshoot.
 */
using System.Collections;
using DG.Tweening;
using UnityEngine;

public class AlertAnimation : MonoBehaviour
{
    private void OnEnable()
    {
        StartCoroutine("EnableAnim");
    }

    private void OnDisable()
    {
        transform.DOKill();
        StopCoroutine("EnableAnim");
    }

    private IEnumerator EnableAnim()
    {
        transform.localScale = Vector2.zero;

        yield return new WaitForEndOfFrame();

        transform.DOScale(1f, 0.5f).SetEase(Ease.OutBack);
    }
}
