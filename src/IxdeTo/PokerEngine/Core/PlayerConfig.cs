/*
 * Holds one bot profile's tuning: scalar limits and modifiers, per-street arrays and objects, and
 * string-keyed tables, all public fields that a derived profile's constructor fills in. Each
 * street-specific value is kept as four sibling fields, and the five selectors map a street name
 * to the matching field through an exact string switch, giving null for any other name. Nothing
 * here computes a value; the class is storage plus lookup.
 */
namespace IxdeTo.PokerEngine.Core {

	/// <summary>
	/// Base of the bot profiles: the tuning tables each profile fills in its constructor and Bot reads.
	/// The per-street selectors take the street names "preflop", "flop", "turn" and "river".
	/// </summary>
	public class PlayerConfig {
		public string name;

		/// <summary>
		/// None of these fields has a default here, so a number a profile's constructor skips stays
		/// 0 and a skipped array, dictionary or object stays null.
		/// </summary>
		public double relevantBetDivider;
		public double raiseModifier;
		public double bluffRaiseModifier;

		public int slowPlayRandomMin;
		public int slowPlayRandomMax;

		public double callLimit;
		public double callLimitInfluence;
		public double bluffCallLimit;

		public int[] rankingToPossibility_array;

		/// <summary>
		/// Each per-street table is a set of four fields named by street; adding a street means a
		/// new field in every set and a new case in every selector.
		/// </summary>
		public int[] feelAndPoss_preflop_array;
		public int[] feelAndPoss_flop_array;
		public int[] feelAndPoss_turn_array;
		public int[] feelAndPoss_river_array;

		public double[] raiseAmountMin_preflop_array;
		public double[] raiseAmountMin_flop_array;
		public double[] raiseAmountMin_turn_array;
		public double[] raiseAmountMin_river_array;

		public double[] raiseAmountMax_preflop_array;
		public double[] raiseAmountMax_flop_array;
		public double[] raiseAmountMax_turn_array;
		public double[] raiseAmountMax_river_array;

		public BluffConfig bluffConfig;

		/// <summary>
		/// The string-keyed tables are read by key rather than through a selector, so the key text
		/// a profile writes is the only link between writer and reader.
		/// </summary>
		public System.Collections.Generic.Dictionary<string, int> ranking_state_obj;

		public PlayerRankObject rank_preflop;
		public PlayerRankObject rank_flop;
		public PlayerRankObject rank_turn;
		public PlayerRankObject rank_river;

		public System.Collections.Generic.Dictionary<string, DecideBalanceObject> decideConf;

		public double[] negRating_alreadyRaised_preflop;
		public double[] negRating_alreadyRaised_flop;
		public double[] negRating_alreadyRaised_turn;
		public double[] negRating_alreadyRaised_river;

		public PlayerStateObject slowPlay_obj;

		public SteamyObject steamyObj;
		public OnFireObject onFireObj;
		public NervousObject nervousObj;

		public double maxMem;
		public double mem_reli;
		public double mem_reli_noRaise;
		public double maxMem_noRaise;

		public PlayerToManyCalledObject toManyCalled_preflop_obj;
		public PlayerToManyCalledObject toManyCalled_flop_obj;
		public PlayerToManyCalledObject toManyCalled_turn_obj;
		public PlayerToManyCalledObject toManyCalled_river_obj;

		public double minCatToRaiseExtraHouse;

		// An unknown street gives null; Bot checks the rank and feel selectors for null.
		public PlayerRankObject GetRank_State (string __state) {
			// A C# string switch compares exactly, so "Flop" or " flop" falls through to null as
			// well.
			switch (__state) {
				case "preflop": return rank_preflop;
				case "flop": return rank_flop;
				case "turn": return rank_turn;
				case "river": return rank_river;
			}
			return null;
		}

		/// <summary>
		/// The selectors return the stored array itself, not a copy, so writing into the result
		/// changes this profile's table.
		/// </summary>
		public double[] GetNegRatingAlreadyRaised_State (string __state) {
			switch (__state) {
				case "preflop": return negRating_alreadyRaised_preflop;
				case "flop": return negRating_alreadyRaised_flop;
				case "turn": return negRating_alreadyRaised_turn;
				case "river": return negRating_alreadyRaised_river;
			}
			return null;
		}

		public int[] GetFeelAndPosArray_State (string __state) {
			switch (__state) {
				case "preflop": return feelAndPoss_preflop_array;
				case "flop": return feelAndPoss_flop_array;
				case "turn": return feelAndPoss_turn_array;
				case "river": return feelAndPoss_river_array;
			}
			return null;
		}

		// Despite the name, both raise selectors pick the table of the given street.
		public double[] GetRaiseAmountMin_preflop_array (string __state) {
			switch (__state) {
				case "preflop": return raiseAmountMin_preflop_array;
				case "flop": return raiseAmountMin_flop_array;
				case "turn": return raiseAmountMin_turn_array;
				case "river": return raiseAmountMin_river_array;
			}
			return null;
		}

		public double[] GetRaiseAmountMax_preflop_array (string __state) {
			switch (__state) {
				case "preflop": return raiseAmountMax_preflop_array;
				case "flop": return raiseAmountMax_flop_array;
				case "turn": return raiseAmountMax_turn_array;
				case "river": return raiseAmountMax_river_array;
			}
			return null;
		}
	}
}
