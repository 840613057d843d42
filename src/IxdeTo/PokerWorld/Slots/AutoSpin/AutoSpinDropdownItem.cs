/*
 * Auto-spin dropdown entry. SetValue stores a spin count and writes it to the child Text, which
 * Awake must have found first. A click logs "Slots_AutoSpin_" plus the count (for example
 * "Slots_AutoSpin_10") and passes the count to OnAutoSpinDropdownItemPressed.
 */
using UnityEngine;
using UnityEngine.UI;

namespace IxdeTo.PokerWorld.Slots.AutoSpin
{
    public class AutoSpinDropdownItem : MonoBehaviour
    {
        public int value { get; private set; } = 0;

        private Text m_Text;

        void Awake()
        {
            m_Text = GetComponentInChildren<Text>();
        }


        void OnDestroy()
        {

        }

        public void SetValue(int value)
        {
            this.value = value;
            m_Text.text = value.ToString();
        }

        public void OnClick()
        {
            GameEvents.ButtonClicked("Slots_AutoSpin_" + value);

            // Null check so a click with no subscribers does not throw.
            if (Events.OnAutoSpinDropdownItemPressed != null)
                Events.OnAutoSpinDropdownItemPressed(value);
        }
    }
}
