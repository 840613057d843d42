/*
 * Fills a UI Text from a localization key and re-renders it whenever the language changes. The
 * arguments given to ShowText are kept in the public fields, so each re-render repeats the same
 * formatting. When fixCrumbleText is set, Start adds a CrumbleTextFixer to the object. That fixer
 * re-assigns the text after each scene load or menu hide.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class LanguageText : MonoBehaviour
{
    public string key;
    public bool useCaps;
    public string[] replaceStrings;
    public string textToAppend;
    [Space(40)] public bool fixCrumbleText;

    internal Text _textField;

    void Start()
    {
        if (fixCrumbleText)
        {
            gameObject.AddComponent<CrumbleTextFixer> ();
        }

        // Subscribing before the first render means a language change from this point on updates
        // the text.
        LanguageManager.OnLanguageChanged += OnLanguageChanged;
        TryToShowText ();
    }

    void OnDestroy()
    {
        LanguageManager.OnLanguageChanged -= OnLanguageChanged;
    }

    void OnLanguageChanged()
    {
        TryToShowText ();
    }

    void TryToShowText()
    {
        if (!string.IsNullOrEmpty (key))
        {
            ShowText (key, useCaps, textToAppend, replaceStrings);
        }
    }

    public void ClearText()
    {
        // With the key emptied, TryToShowText does nothing on later language changes, so the
        // cleared text stays blank.
        key = "";
        replaceStrings = null;
        
        if (_textField == null)
        {
            _textField = GetComponent<Text> ();
        }

        _textField.text = "";
    }

    public void ShowText(string key, bool useCaps = false, string textToAppend = "", params string[] replaceStrings)
    {
        this.key = key;
        this.useCaps = useCaps;
        this.textToAppend = textToAppend;
        this.replaceStrings = replaceStrings;

        if (_textField == null)
        {
            _textField = GetComponent<Text> ();
        }

        if (_textField != null)
        {
            string localText = LanguageManager.GetText (key);

            if (replaceStrings != null)
            {
                // The localized string supplies placeholders such as {0} and {1}; each array
                // element fills one in order.
                localText = string.Format (localText, replaceStrings);
            }

            // Uppercasing happens after formatting, so inserted values are capitalised too, but
            // the appended text below is not.
            if (useCaps)
            {
                localText = localText.ToUpper ();
            }

            if (textToAppend != "")
            {
                localText += textToAppend;
            }

            _textField.text = localText;
        }
        else
        {
            Debug.LogErrorFormat ("LanguageText: textfield could not be found!");
        }
    }
}

public class CrumbleTextFixer : MonoBehaviour
{
    Text m_TextComponent;

    void Start()
    {
        GetOrAddTextComponent ();
        AddListeners (true);
    }

    void OnDestroy()
    {
        AddListeners (false);
    }

    void GetOrAddTextComponent()
    {
        m_TextComponent = GetComponent<Text> ();

        if (m_TextComponent == null)
        {
            m_TextComponent = gameObject.AddComponent<Text> ();
        }
    }

    void AddListeners(bool add)
    {
        if (add)
        {
            UnityEngine.SceneManagement.SceneManager.sceneLoaded += OnSceneLoaded;
            MenuManager.OnMenuHide += OnMenuHide;
        }
        else
        {
            UnityEngine.SceneManagement.SceneManager.sceneLoaded -= OnSceneLoaded;
            MenuManager.OnMenuHide -= OnMenuHide;
        }
    }

    void OnMenuHide(string menuName)
    {
        UpdateTextString ();
    }

    void OnSceneLoaded(UnityEngine.SceneManagement.Scene arg0, UnityEngine.SceneManagement.LoadSceneMode arg1)
    {
        UpdateTextString ();
    }

    /// <summary>
    /// Setting a different value first makes the second assignment a real change, so the Text
    /// rebuilds with the same string.
    /// </summary>
    void UpdateTextString()
    {
        string str = m_TextComponent.text;
        m_TextComponent.text = "";
        m_TextComponent.text = str;
    }
}
