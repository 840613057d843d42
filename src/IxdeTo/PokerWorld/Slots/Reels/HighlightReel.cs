/*
 * Keeps a column of symbols that can be marked as highlighted over the reels, with scale tweens
 * from DOTween. Start puts every symbol into the CHIP/INACTIVE state at unit scale. Highlight then
 * sets single entries by list position. AnimateOutHighlightedSymbols acts only on entries still in
 * the HIGHLIGHTED state.
 */
using UnityEngine;
using DG.Tweening;
using System.Collections.Generic;
using IxdeTo.PokerWorld.Slots.Symbols;

namespace IxdeTo.PokerWorld.Slots.Reels
{
    public class HighlightReel : MonoBehaviour
    {
        [SerializeField] private List<Symbol> m_Symbols = null;
        
        public List<Symbol> symbols { get { return m_Symbols; } }

        private void Start()
        {
            ResetHighlightedSymbols();
        }

        public void Highlight(int index, int value, bool animateIn = true)
        {
            // The int value is cast straight to Symbols.Type, so it must match that enum's
            // numbering.
            m_Symbols[index].SetSymbol((Symbols.Type)value, Symbols.State.HIGHLIGHTED);

            if (animateIn)
            {
                // Snap back to unit scale first so the elastic grow to 1.1 over 0.66 s always
                // starts from 1, whatever an earlier tween left behind.
                m_Symbols[index].transform.localScale = Vector2.one;
                m_Symbols[index].transform.DOScale(1.1f, 0.66f).SetEase(Ease.OutElastic);
            }
            else
            {
                // Symbol is already shown: pulse to 1.2 and settle at 1.1, taking 0.15 s each way.
                m_Symbols[index].transform.DOScale(1.2f, 0.15f).SetEase(Ease.InOutQuad).OnComplete(() =>
                {
                    m_Symbols[index].transform.DOScale(1.1f, 0.15f).SetEase(Ease.InOutQuad);
                });
            }
        }

        public void ResetHighlightedSymbol(Symbol symbol)
        {
            symbol.SetSymbol(Symbols.Type.CHIP, Symbols.State.INACTIVE);
            // Restores the unit scale that the highlight tweens enlarged.
            symbol.transform.localScale = Vector2.one;
        }

        public void ResetHighlightedSymbols()
        {
            for (int i = 0; i < m_Symbols.Count; i++)
            {
                ResetHighlightedSymbol(m_Symbols[i]);
            }
        }

        public void AnimateOutHighlightedSymbols(float time, bool resetOnComplete)
        {
            for (int i = 0; i < m_Symbols.Count; i++)
            {
                if (m_Symbols[i].state == Symbols.State.HIGHLIGHTED)
                {
                    m_Symbols[i].AnimateOut(time);
                }
            }
        }
    }
}
