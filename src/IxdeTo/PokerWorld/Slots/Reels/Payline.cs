/*
 * Drives the payline overlays. Paylines holds two arrays that are indexed separately: m_Paylines,
 * which are coloured from Controller.Instance.LineColors by position, and m_HighlightedPaylines,
 * which are switched on or off by line index. On Start every highlighted line is hidden and then
 * the colours are applied. Each Payline caches its CanvasGroup and its starting local position in
 * Awake, so that it can be faded later.
 */
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;
using IxdeTo.PokerWorld;

namespace IxdeTo.PokerWorld.Slots.Reels
{
    public class Paylines : MonoBehaviour
    {
        [SerializeField] private Payline[] m_Paylines = null;
        [SerializeField] private Payline[] m_HighlightedPaylines = null;

        public Payline[] paylines { get { return m_Paylines; } }

        private void Start()
        {
            ResetPaylines();
            SetColors();
        }

        public void SetWinningPaylinesActive(List<LinePayoutInfo> winningLines)
        {
            for (int i = 0; i < winningLines.Count; i++)
            {
                // Each winning line's lineIndex is used directly as an index into
                // m_HighlightedPaylines, so it must fall within that array.
                HighlightPayline(winningLines[i].lineIndex);
            }
        }

        public void HighlightPayline(int paylineIndex)
        {
            m_HighlightedPaylines[paylineIndex].gameObject.SetActive(true);
        }

        public void ResetPayline(int index)
        {
            m_HighlightedPaylines[index].gameObject.SetActive(false);
        }

        public void ResetPaylines()
        {
            for (int i = 0; i < m_HighlightedPaylines.Length; i++)
            {
                ResetPayline(i);
            }
        }

        private void SetColors()
        {
            // With no Controller the lines keep their authored colours.
            if (Controller.Instance == null)
            {
                return;
            }

            for (int i = 0; i < m_Paylines.Length; i++)
            {
                // LineColors must have at least as many entries as m_Paylines, because colour i
                // goes to payline i.
                m_Paylines[i].SetColor(Controller.Instance.LineColors[i]);
            }
        }
    }

    public class Payline : MonoBehaviour
    {
        [SerializeField] private Text[] m_Numbers = null;
        [SerializeField] private Image[] m_Lines = null;

        public Vector2 defaultPosition { get; private set; }

        private CanvasGroup m_CanvasGroup;

        private Color m_Color;

        private void Awake()
        {
            m_CanvasGroup = GetComponent<CanvasGroup>();
            // Recorded in Awake, before any movement, so it holds the authored layout position.
            defaultPosition = transform.localPosition;
        }

        public void SetColor(Color color)
        {
            m_Color = color;

            for (int i = 0; i < m_Numbers.Length; i++)
            {
                m_Numbers[i].color = m_Color;
            }

            for (int i = 0; i < m_Lines.Length; i++)
            {
                m_Lines[i].color = m_Color;
            }
        }

        /// <summary>
        /// Needs a CanvasGroup on the same GameObject; Awake is where it is looked up.
        /// </summary>
        public void FadePayline(float alpha, float time)
        {
            m_CanvasGroup.DOFade(alpha, time);
        }
    }
}
