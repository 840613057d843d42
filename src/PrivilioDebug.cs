/*
 * Appends log messages on new lines to an on-screen Text field once an instance has awoken, and
 * sends them to the Unity console before that.
 */
using UnityEngine;
using UnityEngine.UI;

public class PrivilioDebug : MonoBehaviour
{
    public static PrivilioDebug instance;

    [SerializeField]
    private Text field;

    void Awake()
    {
        instance = this;
    }

    public static void Log(string message)
    {

        if (instance == null)
        {
            Debug.Log(message);
        }
        else
        {
            instance.field.text += "\n" + message;
        }
    }
}
