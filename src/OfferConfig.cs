/*
 * Builds a table of offer definitions in the constructor, keyed first by OfferType and then by
 * ClusterID, and exposes it through offerDict. Only START_CLUSTER_PACK is filled in, with one
 * entry for each of six clusters. Each entry repeats its own type and cluster, so an OfferData
 * taken out of the table still carries both. Every construction creates new dictionaries and new
 * OfferData objects, so separate OfferConfig instances share no entries.
 */
using System.Collections.Generic;

public class OfferConfig
{
    /// <summary>
    /// Indexing with an OfferType other than START_CLUSTER_PACK, or with a cluster outside CLUSTER1
    /// to CLUSTER6, throws KeyNotFoundException; TryGetValue avoids that.
    /// </summary>
    public Dictionary<OfferType, Dictionary<ClusterID, OfferData>> offerDict;
    public OfferConfig()
    {
        // Filled as a local and published to offerDict in a single assignment at the end of the
        // constructor.
        Dictionary<OfferType, Dictionary<ClusterID, OfferData>> offerDef = new Dictionary<OfferType, Dictionary<ClusterID, OfferData>>();

        // Add throws ArgumentException if the same OfferType is added twice, so each type needs
        // exactly one block. CLUSTER1 gets increasePercentage 300 and the other five clusters get
        // 100. All six use maxActivations 1 and the shared default duration from CommonConstants.
        offerDef.Add(
            OfferType.START_CLUSTER_PACK,
            new Dictionary<ClusterID, OfferData>(){
                        {
                            ClusterID.CLUSTER1, new OfferData(){
                                titleKey = LocalizationConstants.STARTER_PACK,
                                subTitleKey = LocalizationConstants.STARTER_PACK_SUBTITLE,
                                type = OfferType.START_CLUSTER_PACK,
                                duration = CommonConstants.defaultOfferTime,
                                increasePercentage = 300,
                                maxActivations = 1,
                                cluster = ClusterID.CLUSTER1
                            }
                        },
                        {
                            ClusterID.CLUSTER2, new OfferData(){
                                titleKey = LocalizationConstants.SOUTH_AMERICA_PACK,
                                subTitleKey = LocalizationConstants.SOUTH_AMERICA_PACK_SUBTITLE,
                                type = OfferType.START_CLUSTER_PACK,
                                duration = CommonConstants.defaultOfferTime,
                                increasePercentage = 100,
                                maxActivations = 1,
                                cluster = ClusterID.CLUSTER2
                            }
                         },
                         {
                            ClusterID.CLUSTER3, new OfferData(){
                                titleKey = LocalizationConstants.EUROPE_PACK,
                                subTitleKey = LocalizationConstants.EUROPE_PACK_SUBTITLE,
                                type = OfferType.START_CLUSTER_PACK,
                                duration = CommonConstants.defaultOfferTime,
                                increasePercentage = 100,
                                maxActivations = 1,
                                cluster = ClusterID.CLUSTER3
                            }
                         },
                         {
                            ClusterID.CLUSTER4, new OfferData(){
                                titleKey = LocalizationConstants.ASIA_PACK,
                                subTitleKey = LocalizationConstants.ASIA_PACK_SUBTITLE,
                                type = OfferType.START_CLUSTER_PACK,
                                duration = CommonConstants.defaultOfferTime,
                                increasePercentage = 100,
                                maxActivations = 1,
                                cluster = ClusterID.CLUSTER4
                            }
                         },
                         {
                            ClusterID.CLUSTER5, new OfferData(){
                                titleKey = LocalizationConstants.AUSTRALIA_PACK,
                                subTitleKey = LocalizationConstants.AUSTRALIA_PACK_SUBTITLE,
                                type = OfferType.START_CLUSTER_PACK,
                                duration = CommonConstants.defaultOfferTime,
                                increasePercentage = 100,
                                maxActivations = 1,
                                cluster = ClusterID.CLUSTER5
                            }
                         },
                         {
                            ClusterID.CLUSTER6, new OfferData(){
                                titleKey = LocalizationConstants.WEST_COAST_PACK,
                                subTitleKey = LocalizationConstants.WEST_COAST_PACK_SUBTITLE,
                                type = OfferType.START_CLUSTER_PACK,
                                duration = CommonConstants.defaultOfferTime,
                                increasePercentage = 100,
                                maxActivations = 1,
                                cluster = ClusterID.CLUSTER6
                            }
                         }
            }
        );

        offerDict = offerDef;
    }
}
