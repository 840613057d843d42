/*
 * Holds an upper-case flag and a pattern/replacement string pair, which default to false and empty
 * strings.
 */
using UnityEngine;

public class LanguageObject
{
    public bool upperCase = false;
    public string replacePattern = "";
    public string replaceString = "";

    public LanguageObject(bool _upperCase = false, string _replacePattern = "", string _replaceString = "")
    {
        upperCase = _upperCase;
        replacePattern = _replacePattern;
        replaceString = _replaceString;
    }
}
