/*
 * Dropdown of the available languages, listed by their localized names. Picking one sets
 * LanguageManager.SelectedLanguage, and each language change rebuilds the list in the new
 * language.
 */
using System.Collections.Generic;

public class LanguageSelector : DropdownSettings
{
    private void OnEnable()
    {
        LanguageManager.OnLanguageChanged += UpdateLanguages;
    }

    private void OnDisable()
    {
        LanguageManager.OnLanguageChanged -= UpdateLanguages;
    }

    private void Start()
    {
        AddLanguages();
        
        dropdown.onValueChanged.AddListener(OnSetLanguage);
        // The listener is added first, so setting the index here calls OnSetLanguage when it
        // differs from the dropdown's current value.
        dropdown.value = LanguageManager.AvailableLanguages.IndexOf (LanguageManager.SelectedLanguage);
    }

    private void UpdateLanguages()
    {
        AddLanguages();
    }

    private void AddLanguages()
    {
        List<string> dropdownItems = new List<string>();

        ClearItems();
        
        for (int i = 0; i < LanguageManager.AvailableLanguages.Count; i++)
        {
            // Each language's upper-cased ToString is the lookup key for its display name.
            dropdownItems.Add (LanguageManager.GetText(LanguageManager.AvailableLanguages[i].ToString().ToUpper()));
        }

        AddItemsToDropdown(dropdownItems);
    }

    private void OnSetLanguage(int index)
    {
        LanguageManager.SelectedLanguage = LanguageManager.AvailableLanguages[index];
        dropdown.RefreshShownValue();
    }
}
