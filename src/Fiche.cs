/*
 * Controls one chip image in a stack: its sprite, its visibility, its anchored position and its
 * alpha. The sprite and position setters fetch the Image or RectTransform themselves when Awake
 * has not run yet.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

[RequireComponent(typeof(Image))]
public class Fiche : MonoBehaviour
{
    private Image m_FicheImage;
    private RectTransform m_FicheTransform;

    public bool isEnabled => m_FicheImage.enabled;

    void Awake()
    {
        m_FicheImage = GetComponent<Image>();
        m_FicheTransform = GetComponent<RectTransform>();
    }

    public void SetFicheSprite(Sprite sprite)
    {
        if (m_FicheImage == null)
        {
            m_FicheImage = GetComponent<Image>();
        }

        // Assigns only on a change, so repeated slider updates with the same sprite skip the
        // assignment.
        if (m_FicheImage.sprite != sprite)
        {
            m_FicheImage.sprite = sprite;
        }

        m_FicheImage.enabled = true;
    }

    public void ClearFiche()
    {
        if (m_FicheImage == null)
        {
            m_FicheImage = GetComponent<Image>();
        }

        m_FicheImage.sprite = null;
        m_FicheImage.enabled = false;
    }

    public void SetHeightOffset(float offset)
    {
        if (m_FicheTransform == null)
        {
            m_FicheTransform = GetComponent<RectTransform>();
        }
        // Sets y and keeps x. SetHorizontalOffset does the reverse, so the row height and the
        // random jitter don't overwrite each other.
        m_FicheTransform.anchoredPosition = new Vector2(m_FicheTransform.anchoredPosition.x, offset);

    }

    public void SetHorizontalOffset(float offset)
    {
        if (m_FicheTransform == null)
        {
            m_FicheTransform = GetComponent<RectTransform>();
        }
        m_FicheTransform.anchoredPosition = new Vector2(offset, m_FicheTransform.anchoredPosition.y);
    }

    public void SetAlpha(float alpha, bool animated = false, float duration = 0)
    {
        if (animated)
        {
            // The DOTween fade runs over the given duration. This path and the plain one both need
            // m_FicheImage from Awake.
            m_FicheImage.DOFade(alpha, duration);
            return;
        }

        m_FicheImage.color = new Color(m_FicheImage.color.r, m_FicheImage.color.g, m_FicheImage.color.b, alpha);
    }
}
