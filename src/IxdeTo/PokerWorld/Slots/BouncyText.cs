/*
 * Plays a two-step DOTween scale bounce on a UI Text: it shrinks to the in-scale, then eases to
 * the out-scale once the first tween completes.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

namespace IxdeTo.PokerWorld.Slots
{
  [RequireComponent(typeof(Text))]
  public class BouncyText : MonoBehaviour
  {
    private Text m_Text;
    private Button m_Button;

    private void Awake()
    {
      m_Text = GetComponent<Text>();
      // Searches this object and its ancestors. This stays null if no Button is found.
      m_Button = GetComponentInParent<Button>();
    }

    public void Bounce()
    {
      // The out tween starts only from the first tween's OnComplete, so the two steps never
      // overlap.
      m_Text.transform.DOScale(m_InScale, m_InEaseSpeed).SetEase(m_InEasing).OnComplete(() =>
      {
        m_Text.transform.DOScale(m_OutScale, m_OutEaseSpeed).SetEase(m_OutEasing);
      });
    }

    private bool CanAnimate()
    {
      return m_Button.interactable;
    }

    [Range(0f, 1f)]
    [SerializeField]
    private float m_InScale = 0.8f;

    [SerializeField]
    private Ease m_InEasing = Ease.InExpo;
    [SerializeField]
    private float m_InEaseSpeed = 0.2f;

    [Range(0f, 1f)]
    [SerializeField]
    [Space()]
    private float m_OutScale = 1f;

    [SerializeField]
    private Ease m_OutEasing = Ease.OutBack;
    [SerializeField]
    private float m_OutEaseSpeed = 0.2f;
  }
}
