/*
 * Fills the same inherited PlayerConfig fields as a second bot profile, from a skill level and
 * random draws. lev is the level times 5, capped at 100, and counterLevel is (20 - level) times 5.
 * lev also lowers three nervous settings here. The bluff caps are drawn from narrower, lower
 * ranges than in the loose profile. All work happens inside the constructor, in order, and
 * steamyDiffMax reads the steamyLevel set before it.
 */
namespace IxdeTo.PokerEngine.Core {

	public class PlayerTightPassive : PlayerConfig {
		/// <summary>
		/// Levels 0 to 20 keep both scales within 0 to 100. Above 20, lev stays at 100 while
		/// counterLevel becomes negative.
		/// </summary>
		public PlayerTightPassive (int __level) {
			name = "PlayerTightPassive";

			relevantBetDivider = 1f;
			raiseModifier = 1.1f;
			bluffRaiseModifier = 0.65f;

			// The min range ends at 4 where the max range begins, so slowPlayRandomMin never
			// exceeds slowPlayRandomMax.
			slowPlayRandomMin = PokerMath.RandomInt (1, 4);
			slowPlayRandomMax = PokerMath.RandomInt (4, 6);

			// Integer arithmetic gives (20 - level) * 5: level 10 gives 50.
			double counterLevel = PokerMath.Round (((20 - __level) * 100) / 20);
			// Level 4 gives 20, and any level from 20 up gives 100.
			double lev = (__level < 20 ? __level : 20) * 100 / 20;

			double categoryCallBoost = 0.6f;
			double callLimitMin = 4.6f;
			// Level 20 gives 4.6 + 0.6, about 5.2. Level 0 leaves 4.6.
			callLimit = callLimitMin + (lev * categoryCallBoost) / 100;
			// Scaling by 10 around Round keeps one decimal place, so 5.1999… becomes 5.2.
			callLimit = PokerMath.Round (callLimit * 10f) / 10f;

			callLimitInfluence = 20;
			bluffCallLimit = 3.6f;

			// This table has eleven entries, starting at 20 and ending at 50.
			rankingToPossibility_array = new int[11] { 10 * 2, 23, 14 * 2, 16 * 2, 18 * 2, 20 * 2, 21 * 2, 22 * 2, 23 * 2, 24 * 2, 25 * 2 };

			feelAndPoss_preflop_array = new int[2] { 1, 9 };
			feelAndPoss_flop_array = new int[2] { 5, 5 };
			feelAndPoss_turn_array = new int[2] { 7, 3 };
			feelAndPoss_river_array = new int[2] { 9, 0 };

			raiseAmountMin_preflop_array = new double[11] { 0f, 0f, 0f, 0f, 0f, 0f, 0f, 0f, 1f, 1.5f, 0.5f };
			raiseAmountMin_flop_array = new double[11] { 0f, 0f, 0f, 0f, 0f, 0f, 1f, 1.5f, 2f, 1.5f, 2f };
			raiseAmountMin_turn_array = new double[11] { 0f, 0f, 0f, 0f, 0f, 1f, 1.5f, 1.5f, 2f, 2f, 1.5f };
			raiseAmountMin_river_array = new double[11] { 0f, 0f, 0f, 0f, 1f, 1f, 0.5f, 1f, 1f, 2f, 2.5f };

			// The preflop maximum reaches 6 at position 7, drops to 5 and then climbs to 7.
			raiseAmountMax_preflop_array = new double[11] { 0f, 0f, 0f, 0f, 0f, 0f, 3f, 6f, 5f, 6f, 7f };
			raiseAmountMax_flop_array = new double[11] { 0f, 0f, 0f, 0f, 0f, 0f, 4.5f, 4.5f, 6f, 9f, 10f };
			raiseAmountMax_turn_array = new double[11] { 0f, 0f, 0f, 0f, 1f, 5f, 6.5f, 8f, 9f, 10f, 11f };
			raiseAmountMax_river_array = new double[11] { 0f, 0f, 0f, 0f, 2f, 5f, 8f, 9f, 10f, 11f, 12f };

			bluffConfig = new BluffConfig ();

			// Keyed by the exact street strings. Each array holds ten entries, one fewer than the
			// raise-amount tables.
			bluffConfig.raiseMin = new System.Collections.Generic.Dictionary<string, double[]> ();
			bluffConfig.raiseMax = new System.Collections.Generic.Dictionary<string, double[]> ();

			//preflop
			bluffConfig.raiseMin ["preflop"] = new double[10] { 0f, 0f, 0.5f, 1f, 2f, 2f, 1.5f, 1.5f, 2f, 2.5f };
			bluffConfig.raiseMax ["preflop"] = new double[10] { 1, 1.5f, 2f, 4f, 4f, 6f, 6f, 7f, 6f, 5f };

			//flop
			bluffConfig.raiseMin ["flop"] = new double[10] { 0f, 0f, 0.5f, 1f, 2f, 1.5f, 2f, 1.5f, 2f, 2.5f };
			bluffConfig.raiseMax ["flop"] = new double[10] { 1f, 2f, 3f, 4f, 3f, 4f, 5f, 6f, 8, 6f };

			//turn
			bluffConfig.raiseMin ["turn"] = new double[10] { 0f, 0f, 0.5f, 1f, 2f, 2f, 2.5f, 2f, 2f, 2f };
			bluffConfig.raiseMax ["turn"] = new double[10] { 1f, 1.5f, 2f, 2f, 3f, 4f, 5f, 6f, 6f, 7f };

			//river
			bluffConfig.raiseMin ["river"] = new double[10] { 0f, 0f, 0.5f, 1f, 2f, 2f, 2.5f, 2.5f, 2.5f, 2.5f };
			bluffConfig.raiseMax ["river"] = new double[10] { 1, 3f, 2f, 2f, 3f, 4f, 5f, 6f, 6f, 7f };

			bluffConfig.stealMaxConfig = 2f;
			// stealMax spans 1 to 3 as the random factor goes from 0 to 1.
			bluffConfig.stealMax = PokerMath.Round (PokerMath.RandomDouble (0f, 1f) * bluffConfig.stealMaxConfig) + 1f;

			bluffConfig.riskyStealMaxConfig = 1f;
			// There is no offset, so riskyStealMax is 0 only for a factor of exactly 0 and 1 for
			// any larger factor.
			bluffConfig.riskyStealMax = PokerMath.CeilToDouble (PokerMath.RandomDouble (0f, 1f) * bluffConfig.riskyStealMaxConfig);

			bluffConfig.fakeMaxConfig = 2f;
			// fakeMax spans 2 to 4.
			bluffConfig.fakeMax = PokerMath.Round (PokerMath.RandomDouble (0f, 1f) * bluffConfig.fakeMaxConfig) + 2f;

			bluffConfig.smallScareMaxConfig = 3f;
			// smallScareMax spans 1 to 4.
			bluffConfig.smallScareMax = PokerMath.Round (PokerMath.RandomDouble (0f, 1f) * bluffConfig.smallScareMaxConfig) + 1f;

			ranking_state_obj = new System.Collections.Generic.Dictionary<string, int> () { { "preflop", 3 }, { "flop", 4 }, { "turn", 6 }, { "river", 7 }
			};

			rank_preflop = new PlayerRankObject ();
			rank_flop = new PlayerRankObject ();
			rank_turn = new PlayerRankObject ();
			rank_river = new PlayerRankObject ();

			// Each street owns its own PlayerRankObject. The feel values climb from 0 to at most
			// 95.
			rank_preflop.ranking_feel_array = new double[11] { 0f, 2f, 5f, 10f, 15f, 20f, 25f, 34f, 52f, 77f, 87f };
			rank_flop.ranking_feel_array = new double[11] { 0f, 6f, 28f, 35f, 40, 45, 55, 66, 73, 82f, 95f };

			rank_turn.ranking_feel_array = new double[11] { 0f, 10f, 15f, 30f, 42, 50, 63, 71, 81f, 92f, 95f };
			rank_river.ranking_feel_array = new double[11] { 0f, 10f, 15f, 30f, 42f, 53f, 60f, 64f, 71f, 82f, 90f };

			rank_preflop.ranking_baToCall_array = new double[11] { 0, 0, 0, 1, 2, 3, 4, 5, 6, 7, 8 };
			rank_flop.ranking_baToCall_array = new double[11] { 0, 0, 1, 2, 3, 4, 5, 6, 7, 8, 9 };
			rank_turn.ranking_baToCall_array = new double[11] { 0, 1, 2, 3, 4, 5, 6, 7, 8, 9, 10 };
			rank_river.ranking_baToCall_array = new double[11] { 0, 1, 2, 3, 4, 5, 6, 7, 8, 9, 10 };

			// Despite the PF suffix, these locals fill the raise-turn tables of every street.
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

			// Each street gets a new array with equal contents, so changing one street's array
			// leaves the others as they are.
			rank_preflop.hist_raiseTurn_array = new double[11] { 0, 0, 0, raiseT_PF_1, raiseT_PF_2, raiseT_PF_3, raiseT_PF_4, raiseT_PF_5, raiseT_PF_6, raiseT_PF_7, raiseT_PF_8 };
			rank_flop.hist_raiseTurn_array = new double[11] { 0, 0, 0, raiseT_PF_1, raiseT_PF_2, raiseT_PF_3, raiseT_PF_4, raiseT_PF_5, raiseT_PF_6, raiseT_PF_7, raiseT_PF_8 };
			rank_turn.hist_raiseTurn_array = new double[11] { 0, 0, 0, raiseT_PF_1, raiseT_PF_2, raiseT_PF_3, raiseT_PF_4, raiseT_PF_5, raiseT_PF_6, raiseT_PF_7, raiseT_PF_8 };
			rank_river.hist_raiseTurn_array = new double[11] { 0, 0, 0, raiseT_PF_1, raiseT_PF_2, raiseT_PF_3, raiseT_PF_4, raiseT_PF_5, raiseT_PF_6, raiseT_PF_7, raiseT_PF_8 };

			// The last three positions use the literals 0.5, 0.6 and 0.7 instead of the raiseHist
			// locals.
			rank_preflop.hist_raiseRound_array = new double[11] { 0, 0, 0, raiseHist_PF_1, raiseHist_PF_2, raiseHist_PF_3, raiseHist_PF_4, raiseHist_PF_5, 0.5f, 0.6f, 0.7f };
			rank_flop.hist_raiseRound_array = new double[11] { 0, 0, 0, raiseHist_PF_1, raiseHist_PF_2, raiseHist_PF_3, raiseHist_PF_4, raiseHist_PF_5, 0.5f, 0.6f, 0.7f };
			rank_turn.hist_raiseRound_array = new double[11] { 0, 0, 0, raiseHist_PF_1, raiseHist_PF_2, raiseHist_PF_3, raiseHist_PF_4, raiseHist_PF_5, 0.5f, 0.6f, 0.7f };
			rank_river.hist_raiseRound_array = new double[11] { 0, 0, 0, raiseHist_PF_1, raiseHist_PF_2, raiseHist_PF_3, raiseHist_PF_4, raiseHist_PF_5, 0.5f, 0.6f, 0.7f };

			// Position 0 holds 0 preflop, 1 on the flop, 2 on the turn and 3 on the river.
			rank_preflop.alreadyEnoughIn_array = new double[11] { 0, 1, 2, 3, 4, 5, 6, 7, 8, 9, 10 };
			rank_flop.alreadyEnoughIn_array = new double[11] { 1, 2, 3, 4, 5, 6, 7, 8, 9, 10, 11 };
			rank_turn.alreadyEnoughIn_array = new double[11] { 2, 3, 4, 5, 6, 8, 10, 12, 14, 16, 18 };
			rank_river.alreadyEnoughIn_array = new double[11] { 3, 4, 5, 6, 7, 9, 11, 13, 15, 17, 20 };

			// Keys must be matched exactly. The raise entries use a double underscore, the plain
			// ones a single underscore.
			decideConf = new System.Collections.Generic.Dictionary<string, DecideBalanceObject> ();
			decideConf ["decision_balance_preflop_obj"] = new DecideBalanceObject (0, 14, 3, 2, 0, 0, 0);
			decideConf ["decision_balance_flop_obj"] = new DecideBalanceObject (0, 6, 3, 3, 0, 0, 0);
			decideConf ["decision_balance_turn_obj"] = new DecideBalanceObject (0, 5, 3, 3, 0, 0, 0);
			decideConf ["decision_balance_river_obj"] = new DecideBalanceObject (0, 5, 3, 4, 0, 0, 0);

			decideConf ["decision_balance__raise_preflop_obj"] = new DecideBalanceObject (7.3f, 4, 6, 6, 10, 4, 4);
			decideConf ["decision_balance__raise_flop_obj"] = new DecideBalanceObject (6.4f, 5, 4, 4, 4, 3f, 3f);
			decideConf ["decision_balance__raise_turn_obj"] = new DecideBalanceObject (6.4f, 5, 4, 4, 4, 3f, 3f);
			// The river raise entry starts at 6.3, while flop and turn start at 6.4.
			decideConf ["decision_balance__raise_river_obj"] = new DecideBalanceObject (6.3f, 6, 4, 4, 5, 4f, 2f);

			negRating_alreadyRaised_preflop = new double[11] { 0, 0, 1, 2, 3, 4, 6, 7, 8, 8, 9 };
			negRating_alreadyRaised_flop = new double[11] { 0, 1, 2, 3, 5, 7, 7, 8, 8, 9, 10 };
			negRating_alreadyRaised_turn = new double[11] { 0, 2, 3, 5, 6, 7, 7, 8, 8, 9, 10 };
			// Only the river table starts above zero, at 2.
			negRating_alreadyRaised_river = new double[11] { 2, 3, 4, 6, 6, 7, 7, 8, 8, 9, 10 };

			// Every argument except the last is higher than in the loose profile's slow-play
			// object.
			slowPlay_obj = new PlayerStateObject (8, 7, 6, 1);

			//steamy
			steamyObj = new SteamyObject ();
			// At level 10 counterLevel is 50, giving steamyLevel 60 - 10 = 50 and tiltLevel 80 - 9
			// = 71.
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
			// This reads steamyLevel, so the assignment order matters. It gives 40 at level 20 and
			// 60 at level 0.
			steamyObj.steamyDiffMax = 100d - steamyObj.steamyLevel;
			steamyObj.stepDevider = 10d - PokerMath.Round (counterLevel * (5) / 100);
			// Round applies to the whole scaled term, so at level 20 the caps stay at 0.8 and 1.2.
			steamyObj.InflMax_call = 0.8f + PokerMath.Round ((double)(counterLevel * (0.50f) / 100));
			steamyObj.InflMax_raise = 1.2f + PokerMath.Round ((double)(counterLevel * (0.90f) / 100));

			//onfire
			onFireObj = new OnFireObject ();
			onFireObj.penalty = 1f;
			onFireObj.negStep = 5.4f;
			onFireObj.posStep = 2.2f;

			//nervous
			nervousObj = new NervousObject ();
			// This uses lev, so it falls as the level rises: -5.8 at level 0 and -5.8 - 10 = -15.8
			// at level 20.
			nervousObj.negStep = -5.8f - PokerMath.Round (lev * (10) / 100);
			nervousObj.certaintyPenalty = 0.3f;
			nervousObj.maxUnsure = 2d - PokerMath.Round (counterLevel * (0.5f) / 100);
			// At level 10, lev is 50, giving 26 - 4 = 22. At level 20 it gives 18.
			nervousObj.maxUnsureRanking = 26d - PokerMath.Round (lev * (8) / 100);
			nervousObj.maxBA = 19d - PokerMath.Round (counterLevel * (3) / 100);
			// At level 10 this gives 70 - 15 = 55, and at level 20 it gives 40.
			nervousObj.maxBaRanking = 70d - PokerMath.Round (lev * (30) / 100);
			// This uses the same formula as steamyLevel, so the two thresholds always match.
			nervousObj.nervousLevel = 60d - PokerMath.Round (counterLevel * (20) / 100);
			nervousObj.nervousTiltLevel = 80d - PokerMath.Round (counterLevel * (18) / 100);

			//memory
			maxMem = 2.8f - (counterLevel * 1) / 100;
			mem_reli = 15;
			mem_reli_noRaise = 1;
			maxMem_noRaise = 3.3f;

			//TooManyCallen
			toManyCalled_preflop_obj = new PlayerToManyCalledObject (2, 5, 0.7f);
			toManyCalled_flop_obj = new PlayerToManyCalledObject (2, 6, 0.7f);
			toManyCalled_turn_obj = new PlayerToManyCalledObject (2, 6, 0.8f);
			toManyCalled_river_obj = new PlayerToManyCalledObject (2, 7, 0.9f);
			minCatToRaiseExtraHouse = 8.5f;

		}
	}

}
