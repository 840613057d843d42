using UnityEngine;
using UnityEngine.UI;

namespace IxdeTo.PokerWorld.Slots.PayTables
{
    /// <summary>
    /// Element of pay-table to hold symbol and payouts
    /// </summary>
    public struct EntryData
    {
        /// <summary>
        /// Amount of symbols you need to hit
        /// </summary>
        public int symbolAmount;
        /// <summary>
        /// Symbol value on the slot machine
        /// </summary>
        public int symbolValue;
        /// <summary>
        /// Payout multitpliaction value
        /// </summary>
        public long multiplyValue;

        /// <summary>
        /// Costructor
        /// </summary>
        public EntryData(int symbolAmount, int symbolValue, long multiplyValue)
        {
            this.symbolAmount = symbolAmount;
            this.symbolValue = symbolValue;
            this.multiplyValue = multiplyValue;
        }
    }

    /// <summary>
    /// Pay table entry element
    /// </summary>
    public class Entry : MonoBehaviour
    {
        public EntryData data { get; set; }

        [SerializeField] private EntrySymbol[] m_Symbols;
        [SerializeField] private Text m_MultiplyValue;

        /// <summary>
        /// Sets the data and update the UI
        /// </summary>
        public void SetData(EntryData data)
        {
            this.data = data;

            for (int i = 0; i < m_Symbols.Length; i++)
            {
                // Slots past the hit count get -1, which SetSymbol receives for slots beyond
                // symbolAmount. With 3 hits on 5 slots, the last two get -1.
                if (i < data.symbolAmount)
                {
                    m_Symbols[i].SetSymbol(data.symbolValue);
                }
                else
                {
                    m_Symbols[i].SetSymbol(-1);
                }

                // This is set on every pass but always to the same value; with no symbol slots it
                // is never set.
                m_MultiplyValue.text = data.multiplyValue.ToString();
            }
        }
    }
}
