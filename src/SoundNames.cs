/// <summary>
/// Compile-time string constants that name music and sound cues, so that callers use a named
/// constant in place of a literal key.
/// </summary>
public class SoundNames
{
    /// <summary>
    /// Const values are copied into every calling assembly at compile time, so changing one
    /// requires rebuilding each assembly that uses it.
    /// </summary>
    public const string START_SCREEN = "StartScreen";
    public const string WORLD_MUSIC = "WorldMusic";
    public const string INTRO_MUSIC = "IntroMusic";

    public const string POKER_END_LOST = "PokerEndLost";
    public const string POKER_END_WON = "PokerEndWon";
    public const string TROPHY_BRONZE = "TrophyBronze";
    public const string TROPHY_SILVER = "TrophySilver";
    public const string TROPHY_GOLD = "TrophyGold";
    
    public const string TROPHY_MAIN_SPOT = "TrophyMainSpot";
    public const string BEAT_NOTORIOUS = "BeatNotorious";
    public const string TROPHY_START = "TrophyStart";
    public const string TROPHY_FIN = "TrophyFin";
    public const string TROPHY_FALL = "TrophyFall";

    /// <summary>
    /// The stored string, not the constant's name, is the key, and some differ: BUSTED_PLAYER is
    /// "Bust", ADD_CHIP is "AddChips" and SPONSOR_SIGN is "SponsorshipSign".
    /// </summary>
    public const string BET1 = "Bet1";
    public const string BET2 = "Bet2";
    public const string BET3 = "Bet3";
    public const string CHECK = "Check";
    public const string ALLIN = "Allin";
    public const string BUSTED_PLAYER = "Bust";
    public const string FOLD = "Fold";
    public const string DEAL_CARD1 = "DealCard1";
    public const string DEAL_CARD2 = "DealCard2";
    public const string DEAL_USER_CARDS = "DealUserCards";
    public const string SPONSOR_SIGN = "SponsorshipSign";
    public const string SPONSOR_REWARD = "SponsorshipReward";
    public const string SPONSOR_NOTIFICATION = "SponsorshipNotification";
    public const string NOTORIOUS_CLIMBING = "NotoriousClimbing";
    public const string RECEIVED_MESSAGE = "ReceivedMessage";

    public const string OPEN_MENU = "OpenMenu";
    public const string OPEN_SPOT_POPUP = "OpenSpotPopup";
    public const string BUTTON_CLICK = "ButtonClick";

    public const string REWARD_PARTICLES = "RewardParticles";
    public const string COUNT_CHIP = "CountChip";
    public const string ADD_CHIP = "AddChips";
    public const string ADD_TICKET = "AddTickets";
    public const string ADD_REPUTATION = "AddReputation";
    /// <summary>
    /// The numbered cues come in fixed ranges: BET 1 to 3, DEAL_CARD 1 to 2, FIREWORKS 1 to 4, FLY
    /// 1 to 2 and REGION 1 to 6.
    /// </summary>
    public const string FIREWORKS1 = "Fireworks1";
    public const string FIREWORKS2 = "Fireworks2";
    public const string FIREWORKS3 = "Fireworks3";
    public const string FIREWORKS4 = "Fireworks4";
    public const string BOUNCING_SPOT = "BouncingSpot";
    public const string COMET_SPARKLE = "CometSparkle";
    public const string FLY1 = "Fly1";
    public const string FLY2 = "Fly2";
    public const string REGION1 = "Region1";
    public const string REGION2 = "Region2";
    public const string REGION3 = "Region3";
    public const string REGION4 = "Region4";
    public const string REGION5 = "Region5";
    public const string REGION6 = "Region6";
    public const string IMPACT = "Impact";
    
    public const string PLAYER_WINS_HAND = "PlayerWinsHand";
    public const string PLAYER_WINS_BIG_HAND = "PlayerWinsBigHand";
    public const string PLAYER_LOSES_HAND = "PlayerLosesHand";

    public const string RAISEBAR_CHIPS = "RaiseBarChips";
    
    public const string BUY = "Buy";
    public const string START_POKER_TROPHY = "StartPokerTrophy";

    public const string SPIN_CLICK = "SpinClick";
    public const string CHEERING = "Cheering";

    //Slots
    public const string SLOTS_LINE_1 = "Line1";
    /// <summary>
    /// The slot constants drop their prefix in the value, so SLOTS_LINE_2 is just "Line2"; only the
    /// line cues 1, 2 and 6 are defined.
    /// </summary>
    public const string SLOTS_LINE_2 = "Line2";
    public const string SLOTS_LINE_6 = "Line6";
    public const string SLOTS_REEL_STOPPED = "ReelStopped";
    public const string SLOTS_SPINNING = "SlotsSpinning";
    /// <summary>
    /// Each big-win tier (super, mega, ultra) has a music key and a separate SFX key.
    /// </summary>
    public const string SLOTS_BIG_WIN_SUPER_MUSIC = "BigWinSuperMusic";
    public const string SLOTS_BIG_WIN_SUPER_SFX = "BigWinSuperSFX";
    public const string SLOTS_BIG_WIN_MEGA_MUSIC = "BigWinMegaMusic";
    public const string SLOTS_BIG_WIN_MEGA_SFX = "BigWinMegaSFX";
    public const string SLOTS_BIG_WIN_ULTRA_MUSIC = "BigWinUltraMusic";
    public const string SLOTS_BIG_WIN_ULTRA_SFX = "BigWinUltraSFX";

    public const string CHEST_APPEAR = "ChestAppear";
    public const string CHEST_OPEN = "ChestOpen";
    /// <summary>
    /// Chest popouts are numbered 1 to 4, with a separate special key that is not part of that
    /// numbered range.
    /// </summary>
    public const string CHEST_POPOUT_1 = "ChestPopout1";
    public const string CHEST_POPOUT_2 = "ChestPopout2";
    public const string CHEST_POPOUT_3 = "ChestPopout3";
    public const string CHEST_POPOUT_4 = "ChestPopout4";
    public const string CHEST_POPOUT_SPECIAL = "ChestPopoutSpecial";
    public const string CHEST_SPARKLES = "ChestSparkles";
}
