using UnityEngine;

/// <summary>
/// The type of the status symbol.
/// </summary>
[System.Serializable]
public enum StatusSymbolType
{
	/// <summary>
	/// Serializable; reordering changes stored categories.
	/// </summary>
	JEWELRY,
	VEHICLES,
	HOUSES,
	YACHTS,
	PLANES
}
