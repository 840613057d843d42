/*
 * Localized message card that starts at 90% scale and fully transparent on Awake. Animate then
 * fades it in and scales it to full size over half a second with an ease-out curve. Its tweens are
 * killed when it is disabled or destroyed, so no fade or scale keeps running on a hidden or
 * removed card.
 */
using DG.Tweening;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class BuddyMessage : MonoBehaviour
{
    [SerializeField] private Text m_MessageText;
    [SerializeField] private Transform m_IconHolder;
    [SerializeField] private CanvasGroup m_CanvasGroup;
    [SerializeField, Space] private GameObject[] m_NotoriousLaurels;

    public void Init(string messageKey)
    {
        m_MessageText.text = LanguageManager.GetText(messageKey);
    }

    void Awake()
    {
        SetDefaultValues();
    }

    void OnDisable()
    {
        KillTweens();
    }

    private void OnDestroy()
    {
        KillTweens();
    }

    void SetDefaultValues()
    {
        transform.localScale = new Vector3(0.9f, 0.9f, 0.9f);
        m_CanvasGroup.alpha = 0;
    }

    public void Animate()
    {
        m_CanvasGroup.DOFade(1f, 0.5f);
        transform.DOScale(1f, 0.5f).SetEase(Ease.OutExpo);
    }

    void KillTweens()
    {
        m_CanvasGroup.DOKill();
        transform.DOKill();
    }
}
