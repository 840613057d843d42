/*
 * Shows either a symbol or a blank text in a pay table entry. SetSymbol converts an int to the
 * Symbols.Type enum and shows the symbol in its NORMAL state, while the default of -1 hides the
 * symbol and shows the blank instead.
 */
using UnityEngine;
using UnityEngine.UI;

namespace IxdeTo.PokerWorld.Slots.PayTables
{
    public class EntrySymbol : MonoBehaviour
    {
        [SerializeField]
        private Symbols.Symbol m_Symbol;

        [SerializeField]
        private Text m_Blank;

        public void SetSymbol(int symbolValue = -1)
        {
            if (symbolValue != -1)
            {
                m_Symbol.SetSymbol((Symbols.Type)System.Enum.ToObject(typeof(Symbols.Type), symbolValue), Symbols.State.NORMAL);

                HasSymbolValue(true);
            }
            else
            {
                HasSymbolValue(false);
            }
        }

        /// <summary>
        /// Exactly one of the two objects is active after each call.
        /// </summary>
        private void HasSymbolValue(bool state)
        {
            m_Blank.gameObject.SetActive(!state);
            m_Symbol.gameObject.SetActive(state);
        }
    }
}
