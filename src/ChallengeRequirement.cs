/*
 * Serializable record pairing a requirement type with a name and an amount that defaults to -1.
 */
using System;

[Serializable]
public class ChallengeRequirement
{
	public ChallengeRequirementType type;
	public string name;
	public int amount = -1;
}
