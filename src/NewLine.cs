/*
 * The divider marking where unseen buddy messages begin. Awake, OnEnable and OnDisable all reset
 * it to an invisible pose: zero line width, zero text scale and full transparency. Animate then
 * grows the line and text and fades it in over half a second.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class NewLine : MonoBehaviour
{
    [SerializeField]
    private Transform m_Line;

    [SerializeField]
    private Text m_Text;

    [SerializeField]
    private CanvasGroup m_CanvasGroup;

    private void Awake()
    {
        SetDefaultValues();
    }
    private void OnEnable()
    {
        SetDefaultValues();
    }

    private void OnDisable()
    {
        SetDefaultValues();
    }

    public void Animate()
    {
        m_Line.DOScaleX(1, 0.5f).SetEase(Ease.OutExpo);
        m_Text.transform.DOScale(1, 0.5f).SetEase(Ease.OutExpo);
        m_CanvasGroup.DOFade(1, 0.5f);
    }

    private void SetDefaultValues()
    {
        m_Line.localScale = new Vector3(0, 1, 1);
        m_Text.transform.localScale = Vector3.zero;
        m_CanvasGroup.alpha = 0;
    }

    private void KillTweens()
    {
        m_Line.DOKill();
        m_Text.DOKill();
    }
}
