/*
 * Plain data holder with two lists of OfferData and a flag for the out-of-chips offer.
 */
using System.Collections.Generic;

public class OfferSaveData
{
    public List<OfferData> activeOffers;
    public List<OfferData> offers;
    public bool hasSeenOutOfChipsOffer;
}
