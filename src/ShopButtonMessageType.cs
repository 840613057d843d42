/*
 * Message kinds for the shop button, with NONE at zero.
 */
using UnityEngine;
using UnityEngine.UI;


public enum ShopButtonMessageType { NONE, SHOP_UPDATE, OFFER_ADDED, REMOVE_ADS }
