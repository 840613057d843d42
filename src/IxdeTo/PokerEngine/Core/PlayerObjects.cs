/*
 * Builds an AI player profile named "PlayerLoosePassive" and defines the plain data classes that
 * hold its settings, plus a few small holders for hand, outs and seat data. The constructor fills
 * inherited PlayerConfig fields with per-street tables, bluff limits, emotion settings, memory
 * limits and call rules. It turns the level argument into a weight that is 100 at level 0 and 0 at
 * level 20. Many emotion and memory values move away from their base constants in proportion to
 * that weight. Several limits are drawn at random, so two instances at the same level can differ.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace IxdeTo.PokerEngine.Core
{
  /// <summary>
  /// Has no members of its own. Everything it sets is inherited from PlayerConfig, so all of its
  /// behaviour comes from the values the constructor writes.
  /// </summary>
  public class PlayerLoosePassive : PlayerConfig
  {
    public PlayerLoosePassive(int __level)
    {
      name = "PlayerLoosePassive";

      relevantBetDivider = 0.8f;
      raiseModifier = 1.1f;
      bluffRaiseModifier = 0.65f;
      // Both slow-play bounds are redrawn for each instance. The minimum is drawn from a range
      // starting at 1 and the maximum from a range starting at 4, then both are cast to int.
      slowPlayRandomMin = (int)PokerMath.RandomInt(1, 4); // generating a start "slow-play" level
      slowPlayRandomMax = (int)PokerMath.RandomInt(4, 6); // generating a max "slow-play" level

      // This is integer arithmetic on __level, so the result is whole. Level 0 gives 100, level 10
      // gives 50 and level 20 gives 0. Levels above 20 make the weight negative, which then flows
      // into every weight-based value below.
      double weight = PokerMath.Round((20 - __level) * 100 / 20);
      double tempLevel = __level < 20 ? __level : 20;
      // tempLevel caps the level at 20, so callLimit rises linearly from 4.1 at level 0 to 4.9 at
      // level 20. For example, level 10 gives 4.1 + 50 * 0.8 / 100 = 4.5. Negative levels are not
      // clamped.
      this.callLimit = 4.1f + (tempLevel * 100 / 20) * 0.8f / 100;
      // Multiplying by 10 around PokerMath.Round applies the rounding at one-decimal resolution.
      this.callLimit = PokerMath.Round(this.callLimit * 10) / 10;
      this.callLimitInfluence = 25;
      bluffCallLimit = 2.9f;

      // Has 11 ascending entries from 20 to 50, the same length as the per-street raise and
      // ranking tables below.
      this.rankingToPossibility_array = new int[] { 20, 23, 28, 32, 36, 40, 42, 44, 46, 48, 50 };

      // Each street gets a pair of numbers. The first value grows from preflop to river and the
      // second shrinks.
      feelAndPoss_preflop_array = new int[] { 1, 9 };
      feelAndPoss_flop_array = new int[] { 5, 5 };
      feelAndPoss_turn_array = new int[] { 7, 3 };
      feelAndPoss_river_array = new int[] { 9, 0 };

      // Each raise-amount table has 11 entries. Within a street, the max table is never below the
      // min table at the same position.
      this.raiseAmountMin_preflop_array = new double[] { 0.0f, 0.0f, 0.0f, 0.0f, 0.0f, 0.0f, 0.0f, 0.0f, 1.0f, 1.5f, 0.5f };
      this.raiseAmountMin_flop_array = new double[] { 0.0f, 0.0f, 0.0f, 0.0f, 0.0f, 0.0f, 1.0f, 1.5f, 2.0f, 1.5f, 2.0f };
      this.raiseAmountMin_turn_array = new double[] { 0.0f, 0.0f, 0.0f, 0.0f, 0.0f, 1.0f, 1.5f, 1.5f, 2.0f, 2.0f, 1.5f };
      this.raiseAmountMin_river_array = new double[] { 0.0f, 0.0f, 0.0f, 0.0f, 1.0f, 1.0f, 0.5f, 1.0f, 1.0f, 2.0f, 2.5f };

      this.raiseAmountMax_preflop_array = new double[] { 0.0f, 0.0f, 0.0f, 0.0f, 0.0f, 0.0f, 1.0f, 2.0f, 3.0f, 3.5f, 4.0f };
      this.raiseAmountMax_flop_array = new double[] { 0.0f, 0.0f, 0.0f, 0.0f, 0.0f, 0.0f, 2.0f, 2.5f, 3.5f, 3.5f, 5.0f };
      this.raiseAmountMax_turn_array = new double[] { 0.0f, 0.0f, 0.0f, 0.0f, 1.0f, 2.0f, 2.5f, 3.0f, 3.5f, 4.0f, 6.0f };
      this.raiseAmountMax_river_array = new double[] { 0.0f, 0.0f, 0.0f, 0.0f, 2.0f, 2.5f, 3.0f, 4.0f, 5.0f, 6.0f, 9.0f };

      bluffConfig = new BluffConfig();
      bluffConfig.raiseMin = new Dictionary<string, double[]>();
      bluffConfig.raiseMax = new Dictionary<string, double[]>();
      // The bluff raise tables have 10 entries each, one fewer than the 11-entry raise-amount
      // tables above.
      bluffConfig.raiseMin["preflop"] = new double[] { 0.0f, 0.0f, 0.5f, 1.0f, 2.0f, 2.0f, 1.5f, 1.5f, 2.0f, 2.5f }; // this entry exists, even if there should never be a bb of 0
      bluffConfig.raiseMax["preflop"] = new double[] { 1.0f, 1.5f, 2.0f, 2.0f, 3.0f, 4.0f, 5.0f, 6.0f, 7.0f, 7.0f };

      bluffConfig.raiseMin["flop"] = new double[] { 0.0f, 0.0f, 0.5f, 1.0f, 2.0f, 1.0f, 1.0f, 0.5f, 1.0f, 1.0f }; // this entry exists, even if there should never be a bb of 0
      bluffConfig.raiseMax["flop"] = new double[] { 1.0f, 2.0f, 3.0f, 4.0f, 3.0f, 4.0f, 5.0f, 6.0f, 7.0f, 6.0f };

      bluffConfig.raiseMin["turn"] = new double[] { 0.0f, 0.0f, 0.5f, 1.0f, 2.0f, 2.0f, 2.5f, 2.0f, 2.5f, 2.5f }; // this entry exists, even if there should never be a bb of 0
      bluffConfig.raiseMax["turn"] = new double[] { 1.0f, 1.5f, 2.0f, 2.0f, 3.0f, 4.0f, 5.0f, 5.0f, 6.0f, 6.0f };

      bluffConfig.raiseMin["river"] = new double[] { 0.0f, 0.0f, 0.5f, 1.0f, 2.0f, 2.0f, 2.5f, 2.0f, 3.0f, 3.0f }; // this entry exists, even if there should never be a bb of 0
      bluffConfig.raiseMax["river"] = new double[] { 1.0f, 1.5f, 2.0f, 2.0f, 3.0f, 4.0f, 4.0f, 5.0f, 6.0f, 7.0f };

      bluffConfig.stealMaxConfig = 2f;
      // A random fraction of stealMaxConfig, rounded, plus 1. With a config of 2 the limit lies
      // from 1 to 3.
      bluffConfig.stealMax = (double)PokerMath.Round(PokerMath.RandomDouble(0, 1) * bluffConfig.stealMaxConfig) + 1;
      bluffConfig.riskyStealMaxConfig = 1f;
      // Unlike the steal, fake and small-scare limits, this one gets no +1. With a config of 1,
      // the ceiling yields 1 unless the random draw is exactly 0.
      bluffConfig.riskyStealMax = (double)PokerMath.CeilToDouble(PokerMath.RandomDouble(0, 1) * bluffConfig.riskyStealMaxConfig);
      bluffConfig.fakeMaxConfig = 3; // 3 fakes
      // Same scheme as stealMax: with a config of 3, the limit lies from 1 to 4. smallScareMax
      // below follows the same rule.
      bluffConfig.fakeMax = (double)PokerMath.Round(PokerMath.RandomDouble(0, 1) * bluffConfig.fakeMaxConfig) + 1;
      bluffConfig.smallScareMaxConfig = 3; // 3 small scares
      bluffConfig.smallScareMax = (double)PokerMath.Round(PokerMath.RandomDouble(0, 1) * bluffConfig.smallScareMaxConfig) + 1;

      this.ranking_state_obj = new Dictionary<string, int>() {
        { "preflop", 3 },
        { "flop", 4 },
        { "turn", 6 },
        { "river", 7 }
      };

      // Each street gets its own rank object. The hist_raiseTurn and hist_raiseRound tables are
      // identical on all four streets; only the feel, baToCall and alreadyEnoughIn tables differ.
      rank_preflop = new PlayerRankObject();
      rank_flop = new PlayerRankObject();
      rank_turn = new PlayerRankObject();
      rank_river = new PlayerRankObject();
      rank_preflop.ranking_feel_array = new double[] { 0f, 2f, 5f, 10f, 15f, 20f, 25f, 34f, 50f, 75f, 85f };
      rank_flop.ranking_feel_array = new double[] { 0f, 6f, 28f, 35f, 40f, 45f, 55f, 65f, 70f, 80f, 95f };
      rank_turn.ranking_feel_array = new double[] { 0f, 10f, 15f, 30f, 42f, 50f, 64f, 73f, 82f, 90f, 95f };
      rank_river.ranking_feel_array = new double[] { 0f, 10f, 15f, 30f, 42f, 55f, 60f, 64f, 73f, 82f, 90f };
      rank_preflop.ranking_baToCall_array = new double[] { 0f, 0f, 0f, 1f, 2f, 3f, 4f, 5f, 6f, 7f, 8f };
      rank_flop.ranking_baToCall_array = new double[] { 0f, 0f, 1f, 2f, 3f, 4f, 5f, 6f, 7f, 8f, 9f };
      rank_turn.ranking_baToCall_array = new double[] { 0f, 1f, 2f, 3f, 4f, 5f, 6f, 7f, 8f, 9f, 10f };
      rank_river.ranking_baToCall_array = new double[] { 0f, 1f, 2f, 3f, 4f, 5f, 6f, 7f, 8f, 9f, 10f };
      rank_preflop.hist_raiseTurn_array = new double[] { 0.0f, 0.0f, 0.0f, 0.1f, 0.2f, 0.25f, 0.3f, 0.4f, 0.5f, 0.6f, 0.7f };
      rank_flop.hist_raiseTurn_array = new double[] { 0.0f, 0.0f, 0.0f, 0.1f, 0.2f, 0.25f, 0.3f, 0.4f, 0.5f, 0.6f, 0.7f };
      rank_turn.hist_raiseTurn_array = new double[] { 0.0f, 0.0f, 0.0f, 0.1f, 0.2f, 0.25f, 0.3f, 0.4f, 0.5f, 0.6f, 0.7f };
      rank_river.hist_raiseTurn_array = new double[] { 0.0f, 0.0f, 0.0f, 0.1f, 0.2f, 0.25f, 0.3f, 0.4f, 0.5f, 0.6f, 0.7f };
      rank_preflop.hist_raiseRound_array = new double[] { 0.0f, 0.0f, 0.0f, 0.1f, 0.25f, 0.5f, 0.6f, 0.7f, 0.5f, 0.6f, 0.7f };
      rank_flop.hist_raiseRound_array = new double[] { 0.0f, 0.0f, 0.0f, 0.1f, 0.25f, 0.5f, 0.6f, 0.7f, 0.5f, 0.6f, 0.7f };
      rank_turn.hist_raiseRound_array = new double[] { 0.0f, 0.0f, 0.0f, 0.1f, 0.25f, 0.5f, 0.6f, 0.7f, 0.5f, 0.6f, 0.7f };
      rank_river.hist_raiseRound_array = new double[] { 0.0f, 0.0f, 0.0f, 0.1f, 0.25f, 0.5f, 0.6f, 0.7f, 0.5f, 0.6f, 0.7f };
      rank_preflop.alreadyEnoughIn_array = new double[] { 0f, 1f, 2f, 3f, 4f, 5f, 6f, 7f, 8f, 9f, 10f };
      rank_flop.alreadyEnoughIn_array = new double[] { 1f, 2f, 3f, 4f, 5f, 6f, 7f, 8f, 9f, 10f, 11f };
      rank_turn.alreadyEnoughIn_array = new double[] { 2f, 3f, 4f, 5f, 6f, 8f, 10f, 12f, 14f, 16f, 18f };
      rank_river.alreadyEnoughIn_array = new double[] { 3f, 4f, 5f, 6f, 7f, 9f, 11f, 13f, 15f, 17f, 20f };

      // Constructor arguments follow DecideBalanceObject's parameter order. For the preflop entry
      // this gives decideToRaiseAim 0, ranking_baToCall 14, ranking_position 3,
      // ranking_stillPlaying 2 and the other three at 0. The raise entries use a double underscore
      // in their keys, so lookups must match these strings exactly.
      decideConf = new Dictionary<string, DecideBalanceObject>() {
        { "decision_balance_preflop_obj", new DecideBalanceObject(0f, 14, 3, 2, 0, 0, 0) },
        { "decision_balance_flop_obj", new DecideBalanceObject(0f, 6, 3, 3, 0, 0, 0) },
        { "decision_balance_turn_obj", new DecideBalanceObject(0f, 5, 3, 3, 0, 0, 0) },
        { "decision_balance_river_obj", new DecideBalanceObject(0f, 5, 3, 4, 0, 0, 0) },
        { "decision_balance__raise_preflop_obj", new DecideBalanceObject(7.3f, 4, 6, 6, 10, 4, 4) },
        { "decision_balance__raise_flop_obj", new DecideBalanceObject(6.4f, 5, 4, 4, 4, 3, 3) },
        { "decision_balance__raise_turn_obj", new DecideBalanceObject(6.4f, 5, 4, 4, 4, 3, 3) },
        { "decision_balance__raise_river_obj", new DecideBalanceObject(6.1f, 6, 4, 4, 5, 4, 2) }
      };

      // Each street's table has 11 entries and never decreases from start to end.
      negRating_alreadyRaised_preflop = new double[] { 0f, 0f, 1f, 2f, 3f, 4f, 6f, 7f, 8f, 8f, 9f };
      negRating_alreadyRaised_flop = new double[] { 0f, 1f, 2f, 3f, 5f, 7f, 7f, 8f, 8f, 9f, 10f };
      negRating_alreadyRaised_turn = new double[] { 0f, 2f, 3f, 5f, 6f, 7f, 7f, 8f, 8f, 9f, 10f };
      negRating_alreadyRaised_river = new double[] { 2f, 3f, 4f, 6f, 6f, 7f, 7f, 8f, 8f, 9f, 10f };

      // slow play state
      slowPlay_obj = new PlayerStateObject(6, 4, 3, 1);

      // instantiate emo objects
      steamyObj = new SteamyObject();
      nervousObj = new NervousObject();

      // From here on, larger weights (lower levels) pull each emotion value further from its base
      // constant. At weight 0 (level 20 or above) each value is exactly its constant.
      double weightedLevel = (double)PokerMath.Round(weight);

      // Worked values at level 0 (weight 100): steamyLevel 40, tiltLevel 62, step 10, maxBa 4,
      // reduction 4, reductionGoodCall 2, stepBadBeat 20, stepClosed 6, maxBaBadBeat 14 and
      // stepDevider 5.
      steamyObj.steamyLevel = 60f - PokerMath.Round(weightedLevel * 20 / 100);
      steamyObj.tiltLevel = 80f - PokerMath.Round(weightedLevel * 18 / 100);
      steamyObj.step = 6f + PokerMath.Round(weightedLevel * 4 / 100);
      steamyObj.maxBa = 15 - PokerMath.Round(weightedLevel * 11 / 100);
      steamyObj.reduction = 8 - PokerMath.Round(weightedLevel * 4 / 100);
      steamyObj.reductionGoodCall = 5 - PokerMath.Round(weightedLevel * 3 / 100);
      steamyObj.reductionRatioWhenSteamed = 7f;
      steamyObj.stepBadBeat = 5 + PokerMath.Round(weightedLevel * 15 / 100);
      steamyObj.stepClosed = 2 + PokerMath.Round(weightedLevel * 4 / 100);
      steamyObj.maxBaBadBeat = 20 - PokerMath.Round(weightedLevel * 6 / 100);
      // Must come after steamyLevel is set, because it reads it. Level 0 gives 100 - 40 = 60, and
      // level 20 gives 40.
      steamyObj.steamyDiffMax = 100 - steamyObj.steamyLevel;
      steamyObj.stepDevider = 10 - PokerMath.Round(weightedLevel * 5 / 100);
      // influence config
      steamyObj.InflMax_call = 0.8f + PokerMath.Round(weightedLevel * 0.5f / 100);
      steamyObj.InflMax_raise = 1.2f + (PokerMath.Round(weightedLevel * 0.9f / 100));

      onFireObj = new OnFireObject();
      onFireObj.penalty = 1f;
      onFireObj.negStep = 5.4f;
      onFireObj.posStep = 2.2f;

      // Unlike the on-fire steps, this step is stored as a negative number.
      nervousObj.negStep = -5.8f;
      nervousObj.certaintyPenalty = 0.3f; // base penalty for these situations - nervous player
      nervousObj.maxUnsure = 2f - PokerMath.Round(weightedLevel * 0.5f / 100);
      nervousObj.maxUnsureRanking = 26f;
      // Goes from 19 at weight 0 down to 16 at weight 100.
      nervousObj.maxBA = 19 - PokerMath.Round(weightedLevel * 3 / 100);
      nervousObj.maxBaRanking = 70f;
      // Uses the same formulas as steamyLevel and tiltLevel, so the nervous thresholds always
      // equal the steamy ones for a given level.
      nervousObj.nervousLevel = 60f - PokerMath.Round(weightedLevel * 20 / 100);
      nervousObj.nervousTiltLevel = 80f - PokerMath.Round(weightedLevel * 18 / 100);

      // memory stuff
      this.maxMem = 2.8f - (weight * 1 / 100);
      this.mem_reli = 15f;
      this.mem_reli_noRaise = 5f;
      this.maxMem_noRaise = 3.3f;

      // ===================== //
      // Regel für viele Calls //
      // ===================== //
      toManyCalled_preflop_obj = new PlayerToManyCalledObject(2f, 7, 0.5f);
      // Arguments map to called, ba and infl. Only infl differs by street after the flop, rising
      // from 0.5 to 0.7 at the river.
      toManyCalled_flop_obj = new PlayerToManyCalledObject(2f, 6, 0.5f);
      toManyCalled_turn_obj = new PlayerToManyCalledObject(2f, 6, 0.6f);
      toManyCalled_river_obj = new PlayerToManyCalledObject(2f, 6, 0.7f);

      minCatToRaiseExtraHouse = 8f;
    }// public PlayerLoosePassive (int __level)
  }


  /// <summary>
  /// Holds the "steamy" emotion thresholds, steps and influence caps. The PlayerLoosePassive
  /// constructor derives most of them from its level weight.
  /// </summary>
  [Serializable]
  public class SteamyObject
  {
    public double steamyLevel;
    public double tiltLevel;
    public double step;
    public double maxBa;
    public double reduction;
    public double reductionGoodCall;
    public double reductionRatioWhenSteamed;
    public double stepBadBeat;
    public double stepClosed;
    public double maxBaBadBeat;
    public double steamyDiffMax;
    public double stepDevider;

    public double InflMax_call;
    public double InflMax_raise;
  }

  /// <summary>
  /// Holds the "nervous" emotion settings. Its two level thresholds are computed with the same
  /// formulas as SteamyObject's steamyLevel and tiltLevel.
  /// </summary>
  [Serializable]
  public class NervousObject
  {
    public double negStep;
    public double certaintyPenalty;

    public double maxUnsure;
    public double maxUnsureRanking;
    public double maxBA;
    public double maxBaRanking;
    public double nervousLevel;
    public double nervousTiltLevel;
  }

  /// <summary>
  /// Holds one street's ranking tables. The PlayerLoosePassive constructor creates one instance per
  /// street.
  /// </summary>
  public class PlayerRankObject
  {
    // ranking -->
    public double[] ranking_feel_array;
    public double[] ranking_baToCall_array;
    // history-ranking -->
    public double[] hist_raiseTurn_array;
    public double[] hist_raiseRound_array;
    // neue pos ranking -->
    public double[] alreadyEnoughIn_array;
  }

  /// <summary>
  /// Three numbers for one street's many-calls rule, stored as given without checks.
  /// </summary>
  public class PlayerToManyCalledObject
  {
    public double called;
    public double ba;
    public double infl;

    public PlayerToManyCalledObject(double called, double ba, double infl)
    {
      this.called = called;
      this.ba = ba;
      this.infl = infl;
    }

    /// <summary>
    /// Formats the three values as "called:x, ba:y, infl:z".
    /// </summary>
    public override string ToString()
    {
      return $"called:{called}, ba:{ba}, infl:{infl}";
    }
  }

  /// <summary>
  /// A dictionary that starts with exactly seven named weights, each defaulting to 0. Because it is
  /// still a normal dictionary, callers can add or overwrite keys.
  /// </summary>
  public class DecideBalanceObject : Dictionary<string, double>
  {
    public DecideBalanceObject(double decideToRaiseAim = 0, double ranking_baToCall = 0, double ranking_position = 0, double ranking_stillPlaying = 0, double ranking_state = 0, double ranking_history_raise = 0, double ranking_alreadyEnoughIn = 0)
    {
      this["decideToRaiseAim"] = decideToRaiseAim;
      this["ranking_baToCall"] = ranking_baToCall;
      this["ranking_position"] = ranking_position;
      this["ranking_stillPlaying"] = ranking_stillPlaying;
      this["ranking_state"] = ranking_state;
      this["ranking_history_raise"] = ranking_history_raise;
      this["ranking_alreadyEnoughIn"] = ranking_alreadyEnoughIn;
    }
  }

  /// <summary>
  /// Maps each street name to bluff raise tables. Every "…Max" limit sits beside the "…MaxConfig"
  /// value it was drawn from.
  /// </summary>
  [Serializable]
  public class BluffConfig
  {
    public Dictionary<string, double[]> raiseMin;
    public Dictionary<string, double[]> raiseMax;
    public double stealMaxConfig;
    public double stealMax;
    public double riskyStealMaxConfig;
    public double riskyStealMax;
    public double fakeMaxConfig;
    public double fakeMax;
    public double smallScareMaxConfig;
    public double smallScareMax;
  }

  /// <summary>
  /// Four whole-number values, one per street.
  /// </summary>
  public class PlayerStateObject
  {
    public int preflop;
    public int flop;
    public int turn;
    public int river;

    public PlayerStateObject(int preflop, int flop, int turn, int river)
    {
      this.preflop = preflop;
      this.flop = flop;
      this.turn = turn;
      this.river = river;
    }
  }

  /// <summary>
  /// Stores the on-fire penalty and the negative and positive step sizes, with no logic of its own.
  /// </summary>
  [Serializable]
  public class OnFireObject
  {
    public double penalty;
    public double negStep;
    public double posStep;
  }

  internal class InfoObj
  {
    public bool same;
    public int needed;
    public List<int> neededOuts_array;
    public int neededValue;

    /// <summary>
    /// Keeps a reference to the caller's list, not a copy, so later changes to that list show up
    /// here. neededValue is 0 when omitted.
    /// </summary>
    public InfoObj(List<int> neededOuts_array, int needed, bool same, int neededValue = 0)
    {
      this.neededOuts_array = neededOuts_array;
      this.needed = needed;
      this.same = same;
      this.neededValue = neededValue;
    }
  }

  /// <summary>
  /// foundHand starts as an empty list, while foundHandCards stays null until something assigns it.
  /// </summary>
  public class HandVO
  {
    public List<int> foundHand = new List<int>();
    public FoundHandCardsVO foundHandCards;
  }

  public class PlayerDataVO
  {
    public int seat;      // current seat from the player
    public int chipAmount;    // current chip amount of player
    public int level;
    public string charName;
    public string moodName; // latest action of player
  }
}
