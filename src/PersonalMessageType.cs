using UnityEngine;
using TMPro;

/// <summary>
/// The type of the message. Defines the category of the message.
/// </summary>
public enum PersonalMessageType { Notorious, Buddy }
