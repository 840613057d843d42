/*
 * Serializable tip data: id, message key and action, show counters, and shown/active flags.
 */
using System;
using UnityEngine;

[Serializable]
public class BuddyTip
{
    public BuddyTipId id;
    public int showCountMax;
    public int showCount;
    public string messageKey;
    public string messageAction;
    public bool shownInMenu = false;
    public bool active = true;
}
