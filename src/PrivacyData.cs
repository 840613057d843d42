/*
 * Serializable record of a country code, whether the user counts as in the EU, and whether consent
 * was given.
 */
using System;
using UnityEngine;
[Serializable]
public class PrivacyData
{
    public string countryCode;
    public bool fromEU;
    public bool consentGiven;
}
