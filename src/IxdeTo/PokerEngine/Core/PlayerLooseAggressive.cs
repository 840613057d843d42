/*
 * Fills the inherited PlayerConfig fields for one bot profile from a skill level and a few random
 * draws. The level becomes two percentage scales. lev rises with the level and stops at 100.
 * counterLevel falls as the level rises, and it moves the steamy, nervous and memory settings. The
 * rest are fixed per-street tables and bluff caps, some drawn at random, so two profiles built at
 * the same level can differ.
 */
namespace IxdeTo.PokerEngine.Core {

	public class PlayerLooseAggressive : PlayerConfig {
		/// <summary>
		/// For levels 0 to 20 both scales run from 0 to 100. Above 20, lev stays at 100 while
		/// counterLevel drops below zero: level 25 gives counterLevel -25, which lifts steamyLevel
		/// to 60 - (-5) = 65.
		/// </summary>
		public PlayerLooseAggressive (int __level) {
			name = "PlayerLooseAggressive";

			relevantBetDivider = 0.8f;
			raiseModifier = 0.9f;
			bluffRaiseModifier = 0.8f;

			// The min draw comes from a range that ends at 2 and the max draw from one that starts
			// at 2, so slowPlayRandomMin never exceeds slowPlayRandomMax, whether or not RandomInt
			// includes its upper bound.
			slowPlayRandomMin = PokerMath.RandomInt (0, 2);
			slowPlayRandomMax = PokerMath.RandomInt (2, 5);

			// Integer arithmetic yields (20 - level) * 5 before Round sees it: level 0 gives 100,
			// level 10 gives 50 and level 20 gives 0.
			double counterLevel = PokerMath.Round (((20 - __level) * 100) / 20);
			// This is the level times 5, capped at 100: level 7 gives 35 and level 30 gives 100.
			double lev = (__level < 20 ? __level : 20) * 100 / 20;

			// A float literal stored in a double keeps float precision, so 0.9f is held as about
			// 0.89999998.
			double categoryCallBoost = 0.9f;
			double callLimitMin = 4f;
			// Level 20 gives 4 + 100 * 0.9 / 100, about 4.9. Level 0 leaves the minimum of 4.
			callLimit = callLimitMin + (lev * categoryCallBoost) / 100;
			// Scaling by 10 around PokerMath.Round makes the rounding act on the first decimal
			// place, so 4.8999… comes out as 4.9.
			callLimit = PokerMath.Round (callLimit * 10f) / 10f;

			callLimitInfluence = 20;
			bluffCallLimit = 2.8f;

			// This table has twelve entries. The written products such as 10 * 2 are simply the
			// values 20, 28, 32 and so on.
			rankingToPossibility_array = new int[12] { 15, 10 * 2, 23, 14 * 2, 16 * 2, 18 * 2, 20 * 2, 21 * 2, 22 * 2, 23 * 2, 24 * 2, 25 * 2 };

			// Across the streets the first value rises 1, 5, 7, 9 while the second falls 9, 5, 3,
			// 0.
			feelAndPoss_preflop_array = new int[2] { 1, 9 };
			feelAndPoss_flop_array = new int[2] { 5, 5 };
			feelAndPoss_turn_array = new int[2] { 7, 3 };
			feelAndPoss_river_array = new int[2] { 9, 0 };

			// All eight raise-amount tables have eleven entries, so one index fits every street,
			// min and max alike.
			raiseAmountMin_preflop_array = new double[11] { 0f, 0f, 0f, 0f, 0f, 0f, 0f, 0f, 1f, 1.5f, 0.5f };
			raiseAmountMin_flop_array = new double[11] { 0f, 0f, 0f, 0f, 0f, 0f, 1f, 1.5f, 2f, 1.5f, 2f };
			raiseAmountMin_turn_array = new double[11] { 0f, 0f, 0f, 0f, 0f, 1f, 1.5f, 1.5f, 2f, 2f, 1.5f };
			raiseAmountMin_river_array = new double[11] { 0f, 0f, 0f, 0f, 1f, 1f, 0.5f, 1f, 1f, 2f, 2.5f };

			raiseAmountMax_preflop_array = new double[11] { 0f, 0f, 0f, 0f, 0f, 0f, 1f, 2f, 3f, 3.5f, 4f };
			raiseAmountMax_flop_array = new double[11] { 0f, 0f, 0f, 0f, 0f, 1f, 2f, 2.5f, 3.5f, 3.5f, 5f };
			raiseAmountMax_turn_array = new double[11] { 0f, 0f, 0f, 1f, 1f, 2f, 2.5f, 3f, 3.5f, 4f, 10f };
			raiseAmountMax_river_array = new double[11] { 0f, 0f, 0f, 0f, 2f, 2.5f, 3f, 4f, 5f, 10f, 14f };

			bluffConfig = new BluffConfig ();

			// Both dictionaries are keyed by the exact strings preflop, flop, turn and river. Each
			// array holds ten entries, one fewer than the raise-amount tables.
			bluffConfig.raiseMin = new System.Collections.Generic.Dictionary<string, double[]> ();
			bluffConfig.raiseMax = new System.Collections.Generic.Dictionary<string, double[]> ();

			//preflop
			bluffConfig.raiseMin ["preflop"] = new double[10] { 0f, 0f, 0.5f, 1f, 2f, 2f, 1.5f, 1.5f, 2f, 2.5f };
			bluffConfig.raiseMax ["preflop"] = new double[10] { 1, 1.5f, 2f, 2f, 3f, 4f, 5f, 6f, 7, 8f };

			//flop
			bluffConfig.raiseMin ["flop"] = new double[10] { 0f, 0f, 0.5f, 1f, 2f, 1f, 1f, 0.5f, 1f, 1f };
			bluffConfig.raiseMax ["flop"] = new double[10] { 1f, 2f, 3f, 4f, 3f, 4f, 5f, 6f, 7f, 8f };

			//turn
			bluffConfig.raiseMin ["turn"] = new double[10] { 0f, 0f, 0.5f, 1f, 2f, 2f, 2.5f, 2f, 2.5f, 2.5f };
			bluffConfig.raiseMax ["turn"] = new double[10] { 1f, 1.5f, 2f, 2f, 3f, 4f, 5f, 5f, 6f, 7f };

			//river
			bluffConfig.raiseMin ["river"] = new double[10] { 0f, 0f, 0.5f, 1f, 2f, 2f, 2.5f, 3f, 3f, 3f };
			bluffConfig.raiseMax ["river"] = new double[10] { 1, 1.5f, 2f, 2f, 3f, 4f, 5f, 6f, 7f, 8f };

			bluffConfig.stealMaxConfig = 6f;
			// As the random factor goes from 0 to 1, stealMax spans 4 to 10.
			bluffConfig.stealMax = PokerMath.Round (PokerMath.RandomDouble (0f, 1f) * bluffConfig.stealMaxConfig) + 4f;

			bluffConfig.riskyStealMaxConfig = 4f;
			// This uses a ceiling, not rounding: only a factor of exactly 0 leaves riskyStealMax
			// at 4, and any larger factor gives 5 up to 8.
			bluffConfig.riskyStealMax = PokerMath.CeilToDouble (PokerMath.RandomDouble (0f, 1f) * bluffConfig.riskyStealMaxConfig) + 4f;

			bluffConfig.fakeMaxConfig = 6f;
			bluffConfig.fakeMax = PokerMath.Round (PokerMath.RandomDouble (0f, 1f) * bluffConfig.fakeMaxConfig) + 4f;

			bluffConfig.smallScareMaxConfig = 5f;
			// smallScareMax spans 3 to 8, and fakeMax above spans 4 to 10.
			bluffConfig.smallScareMax = PokerMath.Round (PokerMath.RandomDouble (0f, 1f) * bluffConfig.smallScareMaxConfig) + 3f;

			ranking_state_obj = new System.Collections.Generic.Dictionary<string, int> () { { "preflop", 3 }, { "flop", 4 }, { "turn", 6 }, { "river", 7 }
			};

			rank_preflop = new PlayerRankObject ();
			rank_flop = new PlayerRankObject ();
			rank_turn = new PlayerRankObject ();
			rank_river = new PlayerRankObject ();

			// Each street owns its own PlayerRankObject. The feel values climb from 0 to at most
			// 95.
			rank_preflop.ranking_feel_array = new double[11] { 0f, 2f, 5f, 10f, 15f, 20f, 25f, 34f, 50f, 75f, 85f };
			rank_flop.ranking_feel_array = new double[11] { 0f, 6f, 28f, 35f, 40, 45, 55, 65, 70, 80f, 95f };
			rank_turn.ranking_feel_array = new double[11] { 0f, 10f, 15f, 30f, 42, 50, 64, 73, 82f, 90f, 95f };
			rank_river.ranking_feel_array = new double[11] { 0f, 10f, 15f, 30f, 42f, 55f, 60f, 64f, 73f, 82f, 90f };

			rank_preflop.ranking_baToCall_array = new double[11] { 0, 0, 0, 1, 2, 3, 4, 5, 6, 7, 8 };
			rank_flop.ranking_baToCall_array = new double[11] { 0, 0, 1, 2, 3, 4, 5, 6, 7, 8, 9 };
			rank_turn.ranking_baToCall_array = new double[11] { 0, 1, 2, 3, 4, 5, 6, 7, 8, 9, 10 };
			rank_river.ranking_baToCall_array = new double[11] { 0, 1, 2, 3, 4, 5, 6, 7, 8, 9, 10 };

			// Despite the PF suffix, these locals fill the raise-turn tables of all four streets.
			double raiseT_PF_1 = 0.1f;
			double raiseT_PF_2 = 0.2f;
			double raiseT_PF_3 = 0.25f;
			double raiseT_PF_4 = 0.3f;
			double raiseT_PF_5 = 0.4f;
			double raiseT_PF_6 = 0.5f;
			double raiseT_PF_7 = 0.6f;
			double raiseT_PF_8 = 0.7f;

			double raiseHist_PF_1 = 0.1f;
			double raiseHist_PF_2 = 0.25f;
			double raiseHist_PF_3 = 0.5f;
			double raiseHist_PF_4 = 0.6f;
			double raiseHist_PF_5 = 0.7f;

			// Each street gets a new array with equal contents, so changing one street's table at
			// run time leaves the others as they are.
			rank_preflop.hist_raiseTurn_array = new double[11] { 0, 0, 0, raiseT_PF_1, raiseT_PF_2, raiseT_PF_3, raiseT_PF_4, raiseT_PF_5, raiseT_PF_6, raiseT_PF_7, raiseT_PF_8 };
			rank_flop.hist_raiseTurn_array = new double[11] { 0, 0, 0, raiseT_PF_1, raiseT_PF_2, raiseT_PF_3, raiseT_PF_4, raiseT_PF_5, raiseT_PF_6, raiseT_PF_7, raiseT_PF_8 };
			rank_turn.hist_raiseTurn_array = new double[11] { 0, 0, 0, raiseT_PF_1, raiseT_PF_2, raiseT_PF_3, raiseT_PF_4, raiseT_PF_5, raiseT_PF_6, raiseT_PF_7, raiseT_PF_8 };
			rank_river.hist_raiseTurn_array = new double[11] { 0, 0, 0, raiseT_PF_1, raiseT_PF_2, raiseT_PF_3, raiseT_PF_4, raiseT_PF_5, raiseT_PF_6, raiseT_PF_7, raiseT_PF_8 };

			// The last three positions use the literals 0.5, 0.6 and 0.7 rather than the raiseHist
			// locals.
			rank_preflop.hist_raiseRound_array = new double[11] { 0, 0, 0, raiseHist_PF_1, raiseHist_PF_2, raiseHist_PF_3, raiseHist_PF_4, raiseHist_PF_5, 0.5f, 0.6f, 0.7f };
			rank_flop.hist_raiseRound_array = new double[11] { 0, 0, 0, raiseHist_PF_1, raiseHist_PF_2, raiseHist_PF_3, raiseHist_PF_4, raiseHist_PF_5, 0.5f, 0.6f, 0.7f };
			rank_turn.hist_raiseRound_array = new double[11] { 0, 0, 0, raiseHist_PF_1, raiseHist_PF_2, raiseHist_PF_3, raiseHist_PF_4, raiseHist_PF_5, 0.5f, 0.6f, 0.7f };
			rank_river.hist_raiseRound_array = new double[11] { 0, 0, 0, raiseHist_PF_1, raiseHist_PF_2, raiseHist_PF_3, raiseHist_PF_4, raiseHist_PF_5, 0.5f, 0.6f, 0.7f };

			// Later streets demand more: position 0 holds 0 preflop, 1 on the flop, 2 on the turn
			// and 3 on the river.
			rank_preflop.alreadyEnoughIn_array = new double[11] { 0, 1, 2, 3, 4, 5, 6, 7, 8, 9, 10 };
			rank_flop.alreadyEnoughIn_array = new double[11] { 1, 2, 3, 4, 5, 6, 7, 8, 9, 10, 11 };
			rank_turn.alreadyEnoughIn_array = new double[11] { 2, 3, 4, 5, 6, 8, 10, 12, 14, 16, 18 };
			rank_river.alreadyEnoughIn_array = new double[11] { 3, 4, 5, 6, 7, 9, 11, 13, 15, 17, 20 };

			// Lookups must match these keys exactly. The raise keys contain a double underscore,
			// the plain ones a single underscore.
			decideConf = new System.Collections.Generic.Dictionary<string, DecideBalanceObject> ();
			decideConf ["decision_balance_preflop_obj"] = new DecideBalanceObject (0, 14, 3, 2, 0, 0, 0);
			decideConf ["decision_balance_flop_obj"] = new DecideBalanceObject (0, 6, 3, 3, 0, 0, 0);
			decideConf ["decision_balance_turn_obj"] = new DecideBalanceObject (0, 5, 3, 3, 0, 0, 0);
			decideConf ["decision_balance_river_obj"] = new DecideBalanceObject (0, 5, 3, 4, 0, 0, 0);

			decideConf ["decision_balance__raise_preflop_obj"] = new DecideBalanceObject (7.3f, 4, 6, 6, 10, 4, 4);
			decideConf ["decision_balance__raise_flop_obj"] = new DecideBalanceObject (6.4f, 5, 4, 4, 4, 3f, 3f);
			decideConf ["decision_balance__raise_turn_obj"] = new DecideBalanceObject (6.4f, 5, 4, 4, 4, 3f, 3f);
			decideConf ["decision_balance__raise_river_obj"] = new DecideBalanceObject (6.1f, 6, 4, 4, 5, 4f, 2f);

			negRating_alreadyRaised_preflop = new double[11] { 0, 0, 1, 2, 3, 4, 6, 7, 8, 8, 9 };
			negRating_alreadyRaised_flop = new double[11] { 0, 1, 2, 3, 5, 7, 7, 8, 8, 9, 10 };
			negRating_alreadyRaised_turn = new double[11] { 0, 2, 3, 5, 6, 7, 7, 8, 8, 9, 10 };
			// Only the river table starts above zero, at position 0 with a value of 2.
			negRating_alreadyRaised_river = new double[11] { 2, 3, 4, 6, 6, 7, 7, 8, 8, 9, 10 };

			slowPlay_obj = new PlayerStateObject (6, 4, 3, 1);

			//steamy
			steamyObj = new SteamyObject ();
			// At level 10 counterLevel is 50, so steamyLevel is 60 - 10 = 50 and tiltLevel is 80 -
			// 9 = 71. At level 20 they stay at 60 and 80.
			steamyObj.steamyLevel = 60d - PokerMath.Round (counterLevel * (20) / 100);
			steamyObj.tiltLevel = 80d - PokerMath.Round (counterLevel * (18) / 100);
			// Step sizes grow as the level falls: step goes from 6 at level 20 to 10 at level 0.
			steamyObj.step = 6d + PokerMath.Round (counterLevel * (4) / 100);
			steamyObj.maxBa = 15d - PokerMath.Round (counterLevel * (11) / 100);
			steamyObj.reduction = 8d - PokerMath.Round (counterLevel * (4) / 100);
			steamyObj.reductionGoodCall = 5d - PokerMath.Round (counterLevel * (3) / 100);
			steamyObj.reductionRatioWhenSteamed = 7d;
			steamyObj.stepBadBeat = 5d + PokerMath.Round (counterLevel * (15) / 100);
			steamyObj.stepClosed = 2d + PokerMath.Round (counterLevel * (4) / 100);
			steamyObj.maxBaBadBeat = 20d - PokerMath.Round (counterLevel * (6) / 100);
			// This reads steamyLevel, so it must stay after that assignment. It gives 40 at level
			// 20 and 60 at level 0.
			steamyObj.steamyDiffMax = 100d - steamyObj.steamyLevel;
			steamyObj.stepDevider = 10d - PokerMath.Round (counterLevel * (5) / 100);
			// Round applies to the whole scaled term before the addition, so at level 20 the call
			// and raise caps stay at 0.8 and 1.2.
			steamyObj.InflMax_call = 0.8f + PokerMath.Round ((double)(counterLevel * (0.50f) / 100));
			steamyObj.InflMax_raise = 1.2f + PokerMath.Round ((double)(counterLevel * (0.90f) / 100));

			//onfire
			onFireObj = new OnFireObject ();
			onFireObj.penalty = 1f;
			onFireObj.negStep = 5.4f;
			onFireObj.posStep = 2.2f;

			//nervous
			nervousObj = new NervousObject ();
			// Unlike the steamy block, negStep, certaintyPenalty and both ranking limits here do
			// not depend on the level.
			nervousObj.negStep = -5.8f;
			nervousObj.certaintyPenalty = 0.3f;
			nervousObj.maxUnsure = 2d - PokerMath.Round (counterLevel * (0.5f) / 100);
			nervousObj.maxUnsureRanking = 26d;
			nervousObj.maxBA = 19d - PokerMath.Round (counterLevel * (3) / 100);
			nervousObj.maxBaRanking = 70d;
			// This uses the same formula as steamyLevel, so the two thresholds are always equal,
			// and nervousTiltLevel always equals tiltLevel.
			nervousObj.nervousLevel = 60d - PokerMath.Round (counterLevel * (20) / 100);
			nervousObj.nervousTiltLevel = 80d - PokerMath.Round (counterLevel * (18) / 100);

			//memory
			maxMem = 2.8f - (counterLevel * 1) / 100;
			mem_reli = 15;
			mem_reli_noRaise = 5;
			maxMem_noRaise = 3.3f;

			//TooManyCallen
			toManyCalled_preflop_obj = new PlayerToManyCalledObject (2, 7, 0.4f);
			toManyCalled_flop_obj = new PlayerToManyCalledObject (2, 7, 0.4f);
			toManyCalled_turn_obj = new PlayerToManyCalledObject (2, 6, 0.5f);
			toManyCalled_river_obj = new PlayerToManyCalledObject (2, 6, 0.7f);
			minCatToRaiseExtraHouse = 7.5f;

		}
	}
}
