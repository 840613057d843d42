/*
 * Stores which reward type an icon stands for, sets its sprite, and keeps the exact amount while
 * its label shows a shortened form. SetValue writes to the label every time, even when
 * UsesValueLabel is false.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace IxdeTo.PokerWorld.Chests
{
    /// <summary>
    /// The icon a chest reward shows for one RewardType, with an optional amount label.
    /// </summary>
    public class ChestVisualIcon : MonoBehaviour
    {
        [SerializeField] private RewardType m_Type;
        [SerializeField] private bool m_UsesValueLabel;
        [SerializeField] private TextMeshProUGUI m_ValueLabel;
        [SerializeField] private Image m_Icon;

        public RewardType Type { get { return m_Type; } }
        public bool UsesValueLabel { get { return m_UsesValueLabel; } }
        public long Value { get; private set; }

        public void SetValue(long value)
        {
            Value = value;
            // Value keeps the full number, because the label text may be shortened by
            // ShortFormatNumber.
            m_ValueLabel.text = UITools.ShortFormatNumber(value);
        }

        public void SetIcon(Sprite icon)
        {
            m_Icon.sprite = icon;
        }
    }
}
