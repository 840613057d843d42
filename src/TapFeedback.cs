/*
 * Short tap effect: on creation it grows from 0.4 to full scale while fading out over 0.4 seconds,
 * then destroys its own object.
 */
using System.Collections;
using UnityEngine;
using DG.Tweening;

public class TapFeedback : MonoBehaviour
{
    void Awake()
    {
        StartCoroutine(TapAnimation());
    }

    private IEnumerator TapAnimation()
    {
        CanvasGroup cg = this.GetComponent<CanvasGroup>();
        cg.alpha = 1f;
        this.transform.localScale = new Vector3(0.4f, 0.4f, 0.4f);

        this.transform.DOScale(1f, 0.4f);
        cg.DOFade(0, 0.4f);

        yield return new WaitForSeconds(0.4f);

        Destroy(this.gameObject);
    }
}
