using System;

/// <summary>
/// The Payload of a Google Play purchase receipt: the purchase data and its signature.
/// </summary>
[Serializable]
public class GooglePlayPayload
{
    public string json;
    public string signature;
}
