/*
 * Kinds of shop offer: the start cluster pack, out-of-chips and out-of-tickets offers, and
 * scheduled, spin token, remove ads, welcome back and engagement offers.
 */
using System; using System.Collections; using System.Collections.Generic; using GameSparks.Api.Messages; using GameSparks.Api.Requests; using UnityEngine;  
using GameSparks.Api.Responses;
using GameSparks.Core;
using UnityEngine.SceneManagement;

public enum OfferType {
    START_CLUSTER_PACK,
    OUT_OF_CHIPS,
    OUT_OF_TICKETS,
    SCHEDULED_OFFER,
    SPIN_TOKEN,
    REMOVE_ADS_OFFER,
    WELCOME_BACK_OFFER,
    ENGAGEMENT
}
