/*
 * Holds a static handle to the most recently awoken instance, kept across scene loads. Log appends
 * each message on a new line of its text.
 */
using UnityEngine;
using UnityEngine.UI;

public class SteamDebugCanvas : MonoBehaviour
{
    public static SteamDebugCanvas Instance;

    string _message;
    public Text text;

    void Awake()
    {
        Instance = this;
        DontDestroyOnLoad (gameObject);
    }

    void Update()
    {
    }

    public void Log(string message)
    {
        // The newline goes before each message, so the displayed text starts with an empty line.
        _message += "\n" + message;
        text.text = _message;
    }
}
