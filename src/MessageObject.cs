/*
 * Serializable message data: key or raw text, sender index, action, shown flag.
 */
using UnityEngine;

[System.Serializable]
public class MessageObject
{
    public string message;
    public string messageKey;
    public int playerIndex;
    public string action;
    public bool shown;
}
