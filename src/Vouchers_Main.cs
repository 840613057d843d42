/*
 * Shop product enums for a display tag, a product's currency type and seasonal themes; Season is
 * serializable so it can be set in the Inspector.
 */
using System; using System.Collections; using Facebook.Unity; using UnityEngine;  
using GameSparks.Api.Requests;
using GameSparks.Core;
using GameSparks.Platforms;
using TMPro;
using UnityEngine.SceneManagement;
using GameSparks.Api.Responses;
using LogEvent = GameSparks.Api.Requests.LogEventRequest;
using UnityEngine.UI;
using Firebase.Messaging;
using DG.Tweening;
using Random = UnityEngine.Random;

public enum ShopProductTag {
    NONE, BEST_VALUE, MOST_POPULAR, DISCOUNT
}

public enum ShopProductCurrencyType {
    CHIPS, TICKET, SPIN_TOKEN, MULTIPLIER
}

[Serializable]
public enum Season {
    Christmas, Halloween, Easter
}
