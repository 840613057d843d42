using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Keeps a list of option data alongside a Unity UI Dropdown.
/// </summary>
public class DropdownSettings : MonoBehaviour
{
    [SerializeField]
    private Dropdown m_Dropdown;

    private List<Dropdown.OptionData> m_OptionData = new List<Dropdown.OptionData>();

    public Dropdown dropdown
    {
        get
        {
            return m_Dropdown;
        }
        set
        {
            m_Dropdown = value;
        }
    }

    public List<Dropdown.OptionData> optionData
    {
        get
        {
            return m_OptionData;
        }
        set
        {
            m_OptionData = value;
        }
    }

    private void Update()
    {
        // Pressing C in any frame clears both the dropdown options and the stored list.
        if (Input.GetKeyDown(KeyCode.C))
        {
            ClearItems();
        }
    }

    public void ClearItems()
    {
        // Clears both the dropdown and the stored list so they stay in step.
        m_Dropdown.ClearOptions();
        m_OptionData.Clear();
    }

    public void AddItemsToDropdown(List<string> itemNames)
    {
        // Each name becomes one option text, appended in list order to the stored option data,
        // and only the options added by this call are then passed to the dropdown.
        List<Dropdown.OptionData> newItems = new List<Dropdown.OptionData>();
        for (int i = 0; i < itemNames.Count; i++)
        {
            Dropdown.OptionData item = new Dropdown.OptionData
            {
                text = itemNames[i]
            };
            m_OptionData.Add(item);
            newItems.Add(item);
        }
        m_Dropdown.AddOptions(newItems);
    }
}
