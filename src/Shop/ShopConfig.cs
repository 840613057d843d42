/*
 * Holds the shop's built-in catalog of chip and ticket packs as two lists of product configs,
 * which the constructor fills. Each product pairs an id and a price with a currency type and an
 * array of seven cluster entries. A chip entry sets chips, and a ticket entry sets tickets and
 * sometimes a tag. Chip packs scale one base row: within a pack the seven amounts are 1, 3, 12,
 * 36, 75, 125 and 175 times the first, and each pack's row is a multiple of CHIPSPACK_01's row.
 * Ticket packs repeat one amount across all seven entries, so every entry of a ticket pack is
 * identical.
 */
using System.Collections.Generic;
using UnityEngine;
using Shop;

namespace Shop {
	/// <summary>
	/// A MonoBehaviour whose only behavior is building the two lists. Both lists are public fields,
	/// so any holder of this component can read or replace them.
	/// </summary>
	public class ShopConfig : MonoBehaviour {

		/// <summary>
		/// Chip packs run from CHIPSPACK_01 to CHIPSPACK_10 in order of rising price, and every
		/// entry sets only chips.
		/// </summary>
		public List<ShopProductConfig> chipsProductList;
		/// <summary>
		/// Ticket packs run from TICKETPACK_01 to TICKETPACK_06 and use the same prices as the
		/// first six chip packs. Their entries set tickets, and two of the packs also set a tag.
		/// </summary>
		public List<ShopProductConfig> ticketProductList;
		/// <summary>
		/// Unity runs a MonoBehaviour's constructor before it applies serialized data. These lists
		/// therefore act as defaults, and any values saved for the public fields replace them when
		/// the component loads.
		/// </summary>
		public ShopConfig() {
			// Every chip product below lists seven entries in the same ratio pattern, and each
			// pack's multiple of the first pack is noted on its first amount. Editing one amount
			// alone breaks that pattern for its row.
			this.chipsProductList = new List<ShopProductConfig> {
				new ShopProductConfig {
					// This is the base row: 2000, then ×3 = 6000, ×12 = 24000, ×36 = 72000, ×75 =
					// 150000, ×125 = 250000 and ×175 = 350000.
					id = ShopProductId.CHIPSPACK_01,
					price = 0.99f, productType = ShopProductCurrencyType.CHIPS,
					clusterDataList = new ShopProductClusterData[] {
						new ShopProductClusterData {
							// This is entry index 0. Fields left out of an object initializer keep
							// whatever value the type starts them at, so tickets and tag are not
							// set here.
							chips = 2000,
						},
						new ShopProductClusterData {
							chips = 6000,
						},
						new ShopProductClusterData {
							chips = 24000,
						},
						new ShopProductClusterData {
							chips = 72000,
						},
						new ShopProductClusterData {
							chips = 150000,
						},
						new ShopProductClusterData {
							chips = 250000,
						},
						new ShopProductClusterData {
							chips = 350000,
						},
					},
				},
				new ShopProductConfig {
					id = ShopProductId.CHIPSPACK_02,
					price = 1.99f, productType = ShopProductCurrencyType.CHIPS,
					clusterDataList = new ShopProductClusterData[] {
						new ShopProductClusterData {
							// This row is 2.5 times the base row: 2000 × 2.5 = 5000, and 350000 ×
							// 2.5 = 875000.
							chips = 5000,
						},
						new ShopProductClusterData {
							chips = 15000,
						},
						new ShopProductClusterData {
							chips = 60000,
						},
						new ShopProductClusterData {
							chips = 180000,
						},
						new ShopProductClusterData {
							chips = 375000,
						},
						new ShopProductClusterData {
							chips = 625000,
						},
						new ShopProductClusterData {
							chips = 875000,
						},
					},
				},
				new ShopProductConfig {
					id = ShopProductId.CHIPSPACK_03,
					price = 2.99f, productType = ShopProductCurrencyType.CHIPS,
					clusterDataList = new ShopProductClusterData[] {
						new ShopProductClusterData {
							// This row is 4 times the base row: 2000 × 4 = 8000, up to 350000 × 4
							// = 1400000.
							chips = 8000,
						},
						new ShopProductClusterData {
							chips = 24000,
						},
						new ShopProductClusterData {
							chips = 96000,
						},
						new ShopProductClusterData {
							chips = 288000,
						},
						new ShopProductClusterData {
							chips = 600000,
						},
						new ShopProductClusterData {
							chips = 1000000,
						},
						new ShopProductClusterData {
							chips = 1400000,
						},
					},
				},
				new ShopProductConfig {
					id = ShopProductId.CHIPSPACK_04,
					price = 4.99f, productType = ShopProductCurrencyType.CHIPS,
					clusterDataList = new ShopProductClusterData[] {
						new ShopProductClusterData {
							// This row is 7.5 times the base row: 2000 × 7.5 = 15000, ending at
							// 350000 × 7.5 = 2625000.
							chips = 15000,
						},
						new ShopProductClusterData {
							chips = 45000,
						},
						new ShopProductClusterData {
							chips = 180000,
						},
						new ShopProductClusterData {
							chips = 540000,
						},
						new ShopProductClusterData {
							chips = 1125000,
						},
						new ShopProductClusterData {
							chips = 1875000,
						},
						new ShopProductClusterData {
							chips = 2625000,
						},
					},
				},
				new ShopProductConfig {
					id = ShopProductId.CHIPSPACK_05,
					price = 9.99f, productType = ShopProductCurrencyType.CHIPS,
					clusterDataList = new ShopProductClusterData[] {
						new ShopProductClusterData {
							// This row is 17.5 times the base row: 2000 × 17.5 = 35000, ending at
							// 6125000.
							chips = 35000,
						},
						new ShopProductClusterData {
							chips = 105000,
						},
						new ShopProductClusterData {
							chips = 420000,
						},
						new ShopProductClusterData {
							chips = 1260000,
						},
						new ShopProductClusterData {
							chips = 2625000,
						},
						new ShopProductClusterData {
							chips = 4375000,
						},
						new ShopProductClusterData {
							chips = 6125000,
						},
					},
				},
				new ShopProductConfig {
					id = ShopProductId.CHIPSPACK_06,
					price = 14.99f, productType = ShopProductCurrencyType.CHIPS,
					clusterDataList = new ShopProductClusterData[] {
						new ShopProductClusterData {
							// This row is 30 times the base row, from 60000 up to 350000 × 30 =
							// 10500000.
							chips = 60000,
						},
						new ShopProductClusterData {
							chips = 180000,
						},
						new ShopProductClusterData {
							chips = 720000,
						},
						new ShopProductClusterData {
							chips = 2160000,
						},
						new ShopProductClusterData {
							chips = 4500000,
						},
						new ShopProductClusterData {
							chips = 7500000,
						},
						new ShopProductClusterData {
							chips = 10500000,
						},
					},
				},
				new ShopProductConfig {
					id = ShopProductId.CHIPSPACK_07,
					price = 19.99f, productType = ShopProductCurrencyType.CHIPS,
					clusterDataList = new ShopProductClusterData[] {
						new ShopProductClusterData {
							// This row is 50 times the base row, from 100000 to 17500000.
							chips = 100000,
						},
						new ShopProductClusterData {
							chips = 300000,
						},
						new ShopProductClusterData {
							chips = 1200000,
						},
						new ShopProductClusterData {
							chips = 3600000,
						},
						new ShopProductClusterData {
							chips = 7500000,
						},
						new ShopProductClusterData {
							chips = 12500000,
						},
						new ShopProductClusterData {
							chips = 17500000,
						},
					},
				},
				new ShopProductConfig {
					id = ShopProductId.CHIPSPACK_08,
					price = 29.99f, productType = ShopProductCurrencyType.CHIPS,
					clusterDataList = new ShopProductClusterData[] {
						new ShopProductClusterData {
							// This row is 90 times the base row, from 2000 × 90 = 180000 up to
							// 31500000.
							chips = 180000,
						},
						new ShopProductClusterData {
							chips = 540000,
						},
						new ShopProductClusterData {
							chips = 2160000,
						},
						new ShopProductClusterData {
							chips = 6480000,
						},
						new ShopProductClusterData {
							chips = 13500000,
						},
						new ShopProductClusterData {
							chips = 22500000,
						},
						new ShopProductClusterData {
							chips = 31500000,
						},
					},
				},
				new ShopProductConfig {
					id = ShopProductId.CHIPSPACK_09,
					price = 49.99f, productType = ShopProductCurrencyType.CHIPS,
					clusterDataList = new ShopProductClusterData[] {
						new ShopProductClusterData {
							// This row is 175 times the base row, from 350000 up to 61250000. Its
							// first amount equals the last amount of CHIPSPACK_01.
							chips = 350000,
						},
						new ShopProductClusterData {
							chips = 1050000,
						},
						new ShopProductClusterData {
							chips = 4200000,
						},
						new ShopProductClusterData {
							chips = 12600000,
						},
						new ShopProductClusterData {
							chips = 26250000,
						},
						new ShopProductClusterData {
							chips = 43750000,
						},
						new ShopProductClusterData {
							chips = 61250000,
						},
					},
				},
				new ShopProductConfig {
					id = ShopProductId.CHIPSPACK_10,
					price = 69.99f, productType = ShopProductCurrencyType.CHIPS,
					clusterDataList = new ShopProductClusterData[] {
						new ShopProductClusterData {
							// This row is mostly 280 times the base row: 560000, 42000000,
							// 70000000 and 98000000. The second to fourth entries are round
							// figures off that ratio: 6000 × 280 = 1680000 against 1700000, 24000
							// × 280 = 6720000 against 7000000, and 72000 × 280 = 20160000 against
							// 20000000.
							chips = 560000,
						},
						new ShopProductClusterData {
							chips = 1700000,
						},
						new ShopProductClusterData {
							chips = 7000000,
						},
						new ShopProductClusterData {
							chips = 20000000,
						},
						new ShopProductClusterData {
							chips = 42000000,
						},
						new ShopProductClusterData {
							chips = 70000000,
						},
						new ShopProductClusterData {
							chips = 98000000,
						},
					},
				},
			};
			// This list replaces the field's value the same way the chip list does.
			this.ticketProductList = new List<ShopProductConfig> {
				new ShopProductConfig {
					// This pack has the same price as CHIPSPACK_01 and gives 1 ticket whichever of
					// its entries is read, about 0.99 per ticket.
					id = ShopProductId.TICKETPACK_01,
					price = 0.99f, productType = ShopProductCurrencyType.TICKET,
					clusterDataList = new ShopProductClusterData[] {
						new ShopProductClusterData {
							// Ticket entries leave chips unset, and also tag unless a tag is
							// given.
							tickets = 1,
						},
						new ShopProductClusterData {
							tickets = 1,
						},
						new ShopProductClusterData {
							tickets = 1,
						},
						new ShopProductClusterData {
							tickets = 1,
						},
						new ShopProductClusterData {
							tickets = 1,
						},
						new ShopProductClusterData {
							tickets = 1,
						},
						new ShopProductClusterData {
							tickets = 1,
						},
					},
				},
				new ShopProductConfig {
					id = ShopProductId.TICKETPACK_02,
					price = 1.99f, productType = ShopProductCurrencyType.TICKET,
					clusterDataList = new ShopProductClusterData[] {
						new ShopProductClusterData {
							// This pack gives 3 tickets for 1.99, about 0.66 each.
							tickets = 3,
						},
						new ShopProductClusterData {
							tickets = 3,
						},
						new ShopProductClusterData {
							tickets = 3,
						},
						new ShopProductClusterData {
							tickets = 3,
						},
						new ShopProductClusterData {
							tickets = 3,
						},
						new ShopProductClusterData {
							tickets = 3,
						},
						new ShopProductClusterData {
							tickets = 3,
						},
					},
				},
				new ShopProductConfig {
					id = ShopProductId.TICKETPACK_03,
					price = 2.99f, productType = ShopProductCurrencyType.TICKET,
					clusterDataList = new ShopProductClusterData[] {
						new ShopProductClusterData {
							// This pack gives 5 tickets for 2.99, about 0.60 each.
							tickets = 5,
						},
						new ShopProductClusterData {
							tickets = 5,
						},
						new ShopProductClusterData {
							tickets = 5,
						},
						new ShopProductClusterData {
							tickets = 5,
						},
						new ShopProductClusterData {
							tickets = 5,
						},
						new ShopProductClusterData {
							tickets = 5,
						},
						new ShopProductClusterData {
							tickets = 5,
						},
					},
				},
				new ShopProductConfig {
					id = ShopProductId.TICKETPACK_04,
					price = 4.99f, productType = ShopProductCurrencyType.TICKET,
					clusterDataList = new ShopProductClusterData[] {
						new ShopProductClusterData {
							// This pack gives 9 tickets for 4.99 and is the only one tagged
							// MOST_POPULAR. The tag is set on all seven entries, so it is present
							// whichever entry is read.
							tickets = 9,
							tag = ShopProductTag.MOST_POPULAR,
						},
						new ShopProductClusterData {
							tickets = 9,
							tag = ShopProductTag.MOST_POPULAR,
						},
						new ShopProductClusterData {
							tickets = 9,
							tag = ShopProductTag.MOST_POPULAR,
						},
						new ShopProductClusterData {
							tickets = 9,
							tag = ShopProductTag.MOST_POPULAR,
						},
						new ShopProductClusterData {
							tickets = 9,
							tag = ShopProductTag.MOST_POPULAR,
						},
						new ShopProductClusterData {
							tickets = 9,
							tag = ShopProductTag.MOST_POPULAR,
						},
						new ShopProductClusterData {
							tickets = 9,
							tag = ShopProductTag.MOST_POPULAR,
						},
					},
				},
				new ShopProductConfig {
					id = ShopProductId.TICKETPACK_05,
					price = 9.99f, productType = ShopProductCurrencyType.TICKET,
					clusterDataList = new ShopProductClusterData[] {
						new ShopProductClusterData {
							// This pack gives 20 tickets for 9.99, about 0.50 each, and has no
							// tag.
							tickets = 20,
						},
						new ShopProductClusterData {
							tickets = 20,
						},
						new ShopProductClusterData {
							tickets = 20,
						},
						new ShopProductClusterData {
							tickets = 20,
						},
						new ShopProductClusterData {
							tickets = 20,
						},
						new ShopProductClusterData {
							tickets = 20,
						},
						new ShopProductClusterData {
							tickets = 20,
						},
					},
				},
				new ShopProductConfig {
					id = ShopProductId.TICKETPACK_06,
					price = 14.99f, productType = ShopProductCurrencyType.TICKET,
					clusterDataList = new ShopProductClusterData[] {
						new ShopProductClusterData {
							// This is the largest ticket pack, 35 tickets for 14.99, about 0.43
							// each, the lowest per-ticket price here. It is the only pack tagged
							// BEST_VALUE, again on every entry.
							tickets = 35,
							tag = ShopProductTag.BEST_VALUE,
						},
						new ShopProductClusterData {
							tickets = 35,
							tag = ShopProductTag.BEST_VALUE,
						},
						new ShopProductClusterData {
							tickets = 35,
							tag = ShopProductTag.BEST_VALUE,
						},
						new ShopProductClusterData {
							tickets = 35,
							tag = ShopProductTag.BEST_VALUE,
						},
						new ShopProductClusterData {
							tickets = 35,
							tag = ShopProductTag.BEST_VALUE,
						},
						new ShopProductClusterData {
							tickets = 35,
							tag = ShopProductTag.BEST_VALUE,
						},
						new ShopProductClusterData {
							tickets = 35,
							tag = ShopProductTag.BEST_VALUE,
						},
					},
				},
			};
		}
	}

}
