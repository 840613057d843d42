/*
 * Each time the menu is enabled its items shrink to zero and then pop back to full size one after
 * another.
 */
using System.Collections;
using UnityEngine;
using DG.Tweening;

public class StatusSymbolMenuItemAnimation : MonoBehaviour
{
    [SerializeField]
    private Transform[] _itemTransforms;

    void OnEnable()
    {
        for(int i = 0; i < _itemTransforms.Length; i++)
        {
            _itemTransforms[i].localScale = Vector2.zero;
        }

        StartCoroutine(Animate());
    }

    private IEnumerator Animate()
    {
        for (int i = 0; i < _itemTransforms.Length; i++)
        {
            // Items start 0.05s apart, so the third begins at 0.15s, each scaling up over 0.5s
            // with an overshoot ease.
            yield return new WaitForSeconds(0.05f);
            _itemTransforms[i].DOScale(1f, 0.5f).SetEase(Ease.OutBack);
        }
    }
}
