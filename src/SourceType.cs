using GameSparks.Api.Requests;
using UnityEngine;
using GameSparks.Core;

#region REQUEST_DEFINES

/// <summary>
/// Values are implicit from zero across all groups, so adding a member mid-list shifts every later
/// value.
/// </summary>
public enum SourceType
{
    //User reward
    FIRST_SESSION, COUPON,

    //Tournament reward
    WIN_TOURNAMENT, WIN_WORLD_TOP10, WIN_BLACKJACK, WIN_SLOTS, WIN_SLOTS_FREE,

    //Challenge reward
    WIN_DAILY_CHALLENGE,

    //Objective reward
    COMPLETED_OBJECTIVE,

    //Offer rewards
    PURCHASE_START_CLUSTER_PACK, PURCHASE_OUT_OF_CHIPS, PURCHASE_OUT_OF_TICKETS, PURCHASE_SCHEDULED_OFFER, PURCHASE_REMOVE_ADS_OFFER, PURCHASE_WELCOME_BACK_OFFER,

    //Real money
    PURCHASE_CHIPS, PURCHASE_TICKET, PURCHASE_SPINNER,

    //Frre money
    FREE_DAILY_BONUS, FREE_LIKE_US, FREE_RATE_US, FREE_WATCH_VIDEO, FREE_REFER_FRIEND, FREE_SPINNER, FREE_FB_LOGIN
}

#endregion
