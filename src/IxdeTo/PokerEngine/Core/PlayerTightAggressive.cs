/*
 * Fills every PlayerConfig table for one bot profile from a level. Two helpers carry the level:
 * counterLevel falls toward 0 as the level rises, and lev rises to 100 and stays there. Only
 * callLimit and the steamy, nervous and memory figures follow them. The slow-play bounds and the
 * four bluff maxima are drawn at random during construction, so two instances at the same level
 * can differ.
 */
namespace IxdeTo.PokerEngine.Core {

	// Tight in what it plays (call limits, feel tables and nervousness as the tight passive
	// profile), aggressive in how it plays (lower raise aim, more bluffs, less slow play).
	public class PlayerTightAggressive : PlayerConfig {
		public PlayerTightAggressive (int __level) {
			name = "PlayerTightAggressive";

			relevantBetDivider = 1f;
			raiseModifier = 0.9f;
			bluffRaiseModifier = 0.8f;

			// 0 to 2 and 3 to 4, so the min never ends up above the max.
			slowPlayRandomMin = PokerMath.RandomInt (0, 3);
			slowPlayRandomMax = PokerMath.RandomInt (3, 5);

			// Same level scaling as the sibling profiles: counterLevel 100 at level 0 and 0 at
			// level 20, lev the level capped at 20 and scaled to 0..100.
			double counterLevel = PokerMath.Round (((20 - __level) * 100) / 20);
			// Both helpers use integer arithmetic before any conversion: (20 - level) * 100 / 20
			// is exactly 5 * (20 - level), so level 7 gives counterLevel 65 and lev 35.
			double lev = (__level < 20 ? __level : 20) * 100 / 20;

			// The f-suffixed literals are floats widened to double, so 0.7f is slightly under 0.7.
			// At level 10, callLimit is 4.5 + 50 * 0.7 / 100, just under 4.85 before the
			// one-decimal rounding.
			double categoryCallBoost = 0.7f;
			double callLimitMin = 4.5f;
			// 4.5 at level 0 up to 5.2 at level 20, rounded to one decimal.
			callLimit = callLimitMin + (lev * categoryCallBoost) / 100;
			callLimit = PokerMath.Round (callLimit * 10f) / 10f;

			// callLimitInfluence and bluffCallLimit are fixed; of the call limits only callLimit
			// depends on the level.
			callLimitInfluence = 20;
			bluffCallLimit = 3.4f;

			// Eleven entries, one per ranking slot from 0 to 10, rising from 20 to 50. Every other
			// per-slot table in this profile has the same length.
			rankingToPossibility_array = new int[11] { 10 * 2, 23, 14 * 2, 16 * 2, 18 * 2, 20 * 2, 21 * 2, 22 * 2, 23 * 2, 24 * 2, 25 * 2 };

			// Across the streets the pair shifts weight from its second entry to its first, ending
			// at 9 and 0 on the river, the street where getInfo returns no separate showdown
			// InfoRO.
			feelAndPoss_preflop_array = new int[2] { 1, 9 };
			feelAndPoss_flop_array = new int[2] { 5, 5 };
			feelAndPoss_turn_array = new int[2] { 7, 3 };
			feelAndPoss_river_array = new int[2] { 9, 0 };

			// Each min entry stays at or below the max entry at the same index.
			raiseAmountMin_preflop_array = new double[11] { 0f, 0f, 0f, 0f, 0f, 0f, 0f, 0f, 1f, 1.5f, 0.5f };
			raiseAmountMin_flop_array = new double[11] { 0f, 0f, 0f, 0f, 0f, 0f, 1f, 1.5f, 2f, 1.5f, 2f };
			raiseAmountMin_turn_array = new double[11] { 0f, 0f, 0f, 0f, 0f, 1f, 1.5f, 1.5f, 2f, 2f, 1.5f };
			raiseAmountMin_river_array = new double[11] { 0f, 0f, 0f, 0f, 1f, 1f, 0.5f, 1f, 1f, 2f, 2.5f };

			// In the lowest slots both min and max are 0. The first non-zero max is at slot 6
			// preflop, slot 5 on the flop and slot 4 on the turn and river.
			raiseAmountMax_preflop_array = new double[11] { 0f, 0f, 0f, 0f, 0f, 0f, 2f, 4f, 4f, 5f, 6f };
			raiseAmountMax_flop_array = new double[11] { 0f, 0f, 0f, 0f, 0f, 1f, 3f, 3.5f, 5f, 6f, 8f };
			raiseAmountMax_turn_array = new double[11] { 0f, 0f, 0f, 0f, 1f, 3f, 4.5f, 5.5f, 6f, 7f, 10f };
			raiseAmountMax_river_array = new double[11] { 0f, 0f, 0f, 0f, 2f, 4f, 5.5f, 6.5f, 7.5f, 10f, 13f };

			bluffConfig = new BluffConfig ();

			// The bluff tables hold 10 entries per street rather than 11, so slot 10 of a ranking
			// table has no counterpart here.
			bluffConfig.raiseMin = new System.Collections.Generic.Dictionary<string, double[]> ();
			bluffConfig.raiseMax = new System.Collections.Generic.Dictionary<string, double[]> ();

			//preflop
			bluffConfig.raiseMin ["preflop"] = new double[10] { 0f, 0f, 0.5f, 1f, 2f, 2f, 1.5f, 1.5f, 2f, 2.5f };
			bluffConfig.raiseMax ["preflop"] = new double[10] { 1, 1.5f, 2f, 3f, 3.5f, 5f, 5.5f, 6.5f, 6.5f, 6.5f };

			//flop
			bluffConfig.raiseMin ["flop"] = new double[10] { 0f, 0f, 0.5f, 1f, 2f, 1.5f, 1.5f, 1f, 1.5f, 2f };
			bluffConfig.raiseMax ["flop"] = new double[10] { 1f, 2f, 3f, 4f, 3f, 4f, 5f, 6f, 7f, 7f };

			//turn
			bluffConfig.raiseMin ["turn"] = new double[10] { 0f, 0f, 0.5f, 1f, 2f, 2f, 2.5f, 2f, 2.5f, 2.5f };
			bluffConfig.raiseMax ["turn"] = new double[10] { 1f, 1.5f, 2f, 2f, 3f, 4f, 5f, 6f, 6f, 7f };

			//river
			bluffConfig.raiseMin ["river"] = new double[10] { 0f, 0f, 0.5f, 1f, 2f, 2f, 2.5f, 3f, 3f, 3f };
			bluffConfig.raiseMax ["river"] = new double[10] { 1, 2f, 2f, 2f, 3f, 4f, 5f, 6f, 7f, 7f };

			// Between the tight passive and the loose aggressive ranges: stealMax 2 to 6,
			// riskyStealMax 1 to 3, fakeMax 3 to 6, smallScareMax 2 to 6.
			bluffConfig.stealMaxConfig = 4f;
			bluffConfig.stealMax = PokerMath.Round (PokerMath.RandomDouble (0f, 1f) * bluffConfig.stealMaxConfig) + 2f;

			bluffConfig.riskyStealMaxConfig = 2f;
			bluffConfig.riskyStealMax = PokerMath.CeilToDouble (PokerMath.RandomDouble (0f, 1f) * bluffConfig.riskyStealMaxConfig) + 1f;

			bluffConfig.fakeMaxConfig = 3f;
			bluffConfig.fakeMax = PokerMath.Round (PokerMath.RandomDouble (0f, 1f) * bluffConfig.fakeMaxConfig) + 3f;

			bluffConfig.smallScareMaxConfig = 4f;
			bluffConfig.smallScareMax = PokerMath.Round (PokerMath.RandomDouble (0f, 1f) * bluffConfig.smallScareMaxConfig) + 2f;

			// Whole numbers rising 3, 4, 6, 7 from preflop to river, stored under the same four
			// street names the selectors use.
			ranking_state_obj = new System.Collections.Generic.Dictionary<string, int> () { { "preflop", 3 }, { "flop", 4 }, { "turn", 6 }, { "river", 7 }
			};

			// Each street gets its own PlayerRankObject and its own array instances, so editing
			// one street's table leaves the other streets unchanged.
			rank_preflop = new PlayerRankObject ();
			rank_flop = new PlayerRankObject ();
			rank_turn = new PlayerRankObject ();
			rank_river = new PlayerRankObject ();

			// Each feel table rises steadily with the ranking slot.
			rank_preflop.ranking_feel_array = new double[11] { 0f, 2f, 5f, 10f, 15f, 20f, 25f, 34f, 52f, 76f, 86f };
			rank_flop.ranking_feel_array = new double[11] { 0f, 6f, 28f, 35f, 40, 45, 55, 66, 72, 81f, 95f };
			rank_turn.ranking_feel_array = new double[11] { 0f, 10f, 15f, 30f, 42, 50, 63, 72, 81f, 91f, 95f };
			rank_river.ranking_feel_array = new double[11] { 0f, 10f, 15f, 30f, 42f, 54f, 60f, 64f, 72f, 82f, 90f };

			// Each table steps up by 1 per slot; the later the street, the sooner it starts, so
			// preflop ends at 8, the flop at 9, and the turn and river at 10.
			rank_preflop.ranking_baToCall_array = new double[11] { 0, 0, 0, 1, 2, 3, 4, 5, 6, 7, 8 };
			rank_flop.ranking_baToCall_array = new double[11] { 0, 0, 1, 2, 3, 4, 5, 6, 7, 8, 9 };
			rank_turn.ranking_baToCall_array = new double[11] { 0, 1, 2, 3, 4, 5, 6, 7, 8, 9, 10 };
			rank_river.ranking_baToCall_array = new double[11] { 0, 1, 2, 3, 4, 5, 6, 7, 8, 9, 10 };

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

			// All four streets share the same values, including those from the _PF_ constants.
			// Slots 0 to 2 are 0, and slots 3 to 10 run from 0.1 to 0.7.
			rank_preflop.hist_raiseTurn_array = new double[11] { 0, 0, 0, raiseT_PF_1, raiseT_PF_2, raiseT_PF_3, raiseT_PF_4, raiseT_PF_5, raiseT_PF_6, raiseT_PF_7, raiseT_PF_8 };
			rank_flop.hist_raiseTurn_array = new double[11] { 0, 0, 0, raiseT_PF_1, raiseT_PF_2, raiseT_PF_3, raiseT_PF_4, raiseT_PF_5, raiseT_PF_6, raiseT_PF_7, raiseT_PF_8 };
			rank_turn.hist_raiseTurn_array = new double[11] { 0, 0, 0, raiseT_PF_1, raiseT_PF_2, raiseT_PF_3, raiseT_PF_4, raiseT_PF_5, raiseT_PF_6, raiseT_PF_7, raiseT_PF_8 };
			rank_river.hist_raiseTurn_array = new double[11] { 0, 0, 0, raiseT_PF_1, raiseT_PF_2, raiseT_PF_3, raiseT_PF_4, raiseT_PF_5, raiseT_PF_6, raiseT_PF_7, raiseT_PF_8 };

			// Slots 3 to 7 take 0.1 to 0.7 from the raiseHist_PF values, and slots 8 to 10 are
			// written out as 0.5, 0.6 and 0.7, identical on every street.
			rank_preflop.hist_raiseRound_array = new double[11] { 0, 0, 0, raiseHist_PF_1, raiseHist_PF_2, raiseHist_PF_3, raiseHist_PF_4, raiseHist_PF_5, 0.5f, 0.6f, 0.7f };
			rank_flop.hist_raiseRound_array = new double[11] { 0, 0, 0, raiseHist_PF_1, raiseHist_PF_2, raiseHist_PF_3, raiseHist_PF_4, raiseHist_PF_5, 0.5f, 0.6f, 0.7f };
			rank_turn.hist_raiseRound_array = new double[11] { 0, 0, 0, raiseHist_PF_1, raiseHist_PF_2, raiseHist_PF_3, raiseHist_PF_4, raiseHist_PF_5, 0.5f, 0.6f, 0.7f };
			rank_river.hist_raiseRound_array = new double[11] { 0, 0, 0, raiseHist_PF_1, raiseHist_PF_2, raiseHist_PF_3, raiseHist_PF_4, raiseHist_PF_5, 0.5f, 0.6f, 0.7f };

			// Later streets start higher and climb faster: preflop runs from 0 to 10, the river
			// from 3 to 20.
			rank_preflop.alreadyEnoughIn_array = new double[11] { 0, 1, 2, 3, 4, 5, 6, 7, 8, 9, 10 };
			rank_flop.alreadyEnoughIn_array = new double[11] { 1, 2, 3, 4, 5, 6, 7, 8, 9, 10, 11 };
			rank_turn.alreadyEnoughIn_array = new double[11] { 2, 3, 4, 5, 6, 8, 10, 12, 14, 16, 18 };
			rank_river.alreadyEnoughIn_array = new double[11] { 3, 4, 5, 6, 7, 9, 11, 13, 15, 17, 20 };

			decideConf = new System.Collections.Generic.Dictionary<string, DecideBalanceObject> ();
			// The keys are plain strings; the raise entries below use a double underscore, which
			// is part of their key text.
			decideConf ["decision_balance_preflop_obj"] = new DecideBalanceObject (0, 14, 3, 2, 0, 0, 0);
			decideConf ["decision_balance_flop_obj"] = new DecideBalanceObject (0, 6, 3, 3, 0, 0, 0);
			decideConf ["decision_balance_turn_obj"] = new DecideBalanceObject (0, 5, 3, 3, 0, 0, 0);
			decideConf ["decision_balance_river_obj"] = new DecideBalanceObject (0, 5, 3, 4, 0, 0, 0);

			// The raise entries set all seven constructor arguments to non-zero values, while the
			// entries above leave the first and last three at 0.
			decideConf ["decision_balance__raise_preflop_obj"] = new DecideBalanceObject (7.2f, 4, 6, 6, 10, 4, 4);
			decideConf ["decision_balance__raise_flop_obj"] = new DecideBalanceObject (6.3f, 5, 4, 4, 4, 3f, 3f);
			decideConf ["decision_balance__raise_turn_obj"] = new DecideBalanceObject (6.3f, 5, 4, 4, 4, 3f, 3f);
			decideConf ["decision_balance__raise_river_obj"] = new DecideBalanceObject (6.2f, 6, 4, 4, 5, 4f, 2f);

			// Every row rises with the slot; only the river row starts above 0.
			negRating_alreadyRaised_preflop = new double[11] { 0, 0, 1, 2, 3, 4, 6, 7, 8, 8, 9 };
			negRating_alreadyRaised_flop = new double[11] { 0, 1, 2, 3, 5, 7, 7, 8, 8, 9, 10 };
			negRating_alreadyRaised_turn = new double[11] { 0, 2, 3, 5, 6, 7, 7, 8, 8, 9, 10 };
			negRating_alreadyRaised_river = new double[11] { 2, 3, 4, 6, 6, 7, 7, 8, 8, 9, 10 };

			// Between the tight passive 8, 7, 6, 1 and the loose profiles' 6, 4, 3, 1.
			slowPlay_obj = new PlayerStateObject (7, 5, 4, 1);

			//steamy
			steamyObj = new SteamyObject ();
			// At level 0 (counterLevel 100) these give steamyLevel 40, tiltLevel 62, step 10,
			// maxBa 4 and stepBadBeat 20. At level 20 (counterLevel 0) the bases 60, 80, 6, 15 and
			// 5 apply unchanged.
			steamyObj.steamyLevel = 60d - PokerMath.Round (counterLevel * (20) / 100);
			steamyObj.tiltLevel = 80d - PokerMath.Round (counterLevel * (18) / 100);
			steamyObj.step = 6d + PokerMath.Round (counterLevel * (4) / 100);
			steamyObj.maxBa = 15d - PokerMath.Round (counterLevel * (11) / 100);
			steamyObj.reduction = 8d - PokerMath.Round (counterLevel * (4) / 100);
			steamyObj.reductionGoodCall = 5d - PokerMath.Round (counterLevel * (3) / 100);
			steamyObj.reductionRatioWhenSteamed = 7d;
			steamyObj.stepBadBeat = 5d + PokerMath.Round (counterLevel * (15) / 100);
			steamyObj.stepClosed = 2d + PokerMath.Round (counterLevel * (4) / 100);
			steamyObj.maxBaBadBeat = 20d - PokerMath.Round (counterLevel * (6) / 100);
			// Reads the steamyLevel stored above.
			steamyObj.steamyDiffMax = 100d - steamyObj.steamyLevel;
			steamyObj.stepDevider = 10d - PokerMath.Round (counterLevel * (5) / 100);
			steamyObj.InflMax_call = 0.8f + PokerMath.Round ((double)(counterLevel * (0.50f) / 100));
			steamyObj.InflMax_raise = 1.2f + PokerMath.Round ((double)(counterLevel * (0.90f) / 100));

			//onfire
			onFireObj = new OnFireObject ();
			// The on-fire figures are fixed and do not depend on the level.
			onFireObj.penalty = 1f;
			onFireObj.negStep = 5.4f;
			onFireObj.posStep = 2.2f;

			//nervous
			nervousObj = new NervousObject ();
			// Scales with lev like the tight passive profile.
			nervousObj.negStep = -5.8f - PokerMath.Round (lev * (10) / 100);
			// At level 0 negStep is -5.8, maxUnsureRanking 26 and maxBaRanking 70; at level 20
			// they are -15.8, 18 and 40.
			nervousObj.certaintyPenalty = 0.3f;
			nervousObj.maxUnsure = 2d - PokerMath.Round (counterLevel * (0.5f) / 100);
			nervousObj.maxUnsureRanking = 26d - PokerMath.Round (lev * (8) / 100);
			nervousObj.maxBA = 19d - PokerMath.Round (counterLevel * (3) / 100);
			nervousObj.maxBaRanking = 70d - PokerMath.Round (lev * (30) / 100);
			// nervousLevel and nervousTiltLevel use the same formulas as steamyLevel and
			// tiltLevel, so each pair is equal at every level.
			nervousObj.nervousLevel = 60d - PokerMath.Round (counterLevel * (20) / 100);
			nervousObj.nervousTiltLevel = 80d - PokerMath.Round (counterLevel * (18) / 100);

			//memory
			maxMem = 2.8f - (counterLevel * 1) / 100;
			mem_reli = 15;
			mem_reli_noRaise = 3;
			maxMem_noRaise = 3.3f;

			//TooManyCallen
			toManyCalled_preflop_obj = new PlayerToManyCalledObject (2, 6, 0.6f);
			toManyCalled_flop_obj = new PlayerToManyCalledObject (2, 6, 0.6f);
			toManyCalled_turn_obj = new PlayerToManyCalledObject (2, 6, 0.7f);
			toManyCalled_river_obj = new PlayerToManyCalledObject (2, 7, 0.8f);
			minCatToRaiseExtraHouse = 8f;

		}
	}
}
