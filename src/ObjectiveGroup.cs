using UnityEngine;

/// <summary>
/// Used to categorize the objectives, so that DeltaDNA segments are more clear than using the type which get more cases as the game evolves.
/// </summary>
public enum ObjectiveGroup
{
	/// <summary>
	/// Group names are what segments see, so renaming one changes segment data.
	/// </summary>
	WIN_TROPHIES,
	POKERACTION,
	STATUS_SYMBOL,
	WIN_HAND,
	DEFEAT_HAND,
	POKER_STATE,
	WORLDTOP_PLAYERS,
	WIN_CHIPS
}
