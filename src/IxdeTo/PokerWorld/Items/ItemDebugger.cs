/*
 * Debug panel that looks up an item by the ID typed into the input field and copies its name,
 * description, ID, category and icon into UI elements. A failed lookup blanks the panel.
 */
using UnityEngine;

namespace IxdeTo.PokerWorld.Items
{
    public class ItemDebugger : MonoBehaviour
    {
        private Item m_Item;
        [SerializeField]
        private UnityEngine.UI.Text m_ItemName;
        [SerializeField]
        private UnityEngine.UI.Text m_Description;
        [SerializeField]
        private UnityEngine.UI.Text m_ID;
        [SerializeField]
        private UnityEngine.UI.Text m_Category;
        [SerializeField]
        private UnityEngine.UI.Image m_Icon;
        [SerializeField]
        private UnityEngine.UI.InputField m_InputField;

        void Awake()
        {
            ResetValues();
        }

        public void GetItemProperties()
        {
            // The looked-up item is kept in m_Item. A null result falls through to ResetValues,
            // which clears both the fields and m_Item.
            m_Item = IxdeTo.PokerWorld.Items.ItemLibrary.GetItem(m_InputField.text, 1);

            if(m_Item != null)
                SetValues(m_Item.name, m_Item.description, m_Item.id, m_Item.category.ToString(), m_Item.icon);
            else
                ResetValues();
        }

        private void SetValues(string name, string description, string id, string category, Sprite icon)
        {
            m_ItemName.text = name;
            m_Description.text = description;
            m_ID.text = id;
            m_Category.text = category;
            m_Icon.sprite = icon;
        }

        /// <summary>
        /// Clears every text to empty and removes the icon sprite. Awake calls it so the panel
        /// starts blank.
        /// </summary>
        private void ResetValues()
        {
            SetValues("", "", "", "", null);
            m_Item = null;
        }
    }
}
