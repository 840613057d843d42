using TMPro;
using UnityEngine;

/// <summary>
/// Keeps one instance; later copies destroy their whole GameObject.
/// </summary>
public class TMPFontManager : MonoBehaviour
{
    public static TMPFontManager instance;

    public TMP_FontAsset defaultLanguage;
    public TMP_FontAsset russianLanguage;

    private void Awake()
    {
        if (instance == null)
        {
            instance = this;
            return;
        }
        
        Destroy(this.gameObject);
    }

    /// <summary>
    /// Returns the correct font for the selected language. If not exists it returns the default one
    /// </summary>
    /// <returns>The correct font for the selected language.</returns>
    public TMP_FontAsset GetCurrentFont()
    {
        SystemLanguage selectedLanguage = LanguageManager.SelectedLanguage;
        TMP_FontAsset font = defaultLanguage;

        switch (selectedLanguage)
        {
            case SystemLanguage.Russian:
                font = russianLanguage;
                break;
        }

        return font;
    }
}
