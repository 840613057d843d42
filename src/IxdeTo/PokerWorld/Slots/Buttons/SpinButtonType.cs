using System;
using UnityEngine.UI;

namespace IxdeTo.PokerWorld.Slots.Buttons
{
    /// <summary>
    /// One look of the spin button; SpinButton shows the one whose type matches its own.
    /// </summary>
    [Serializable]
    public class SpinButtonType
    {
        public Type type;
        public Button button;
        public Text text;
        public BouncyText bouncyText;
        public Image[] attributes;
        public float maxFadeAmount;
    }
}
