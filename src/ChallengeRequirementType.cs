/*
 * Lists challenge requirement kinds as an int enum with fixed values, with a gap so trophy and
 * status symbol kinds sit in separate ranges.
 */
using System; using GameSparks.Api.Requests; using UnityEngine; using System.Collections.Generic; using System.Linq;  
using GameSparks.Core;
using UnityEngine.SceneManagement;

public enum ChallengeRequirementType : int
{
	NONE = 0,
	GOLDEN_TROPHY_AT_SPOT = 1,
	GOLDEN_TROPHY_AMOUNT_PER_CLUSTER = 2,
	TROPHY_AMOUNT_PER_CLUSTER = 3,
	STATUS_SYMBOL = 11,
	STATUS_SYMBOL_AMOUNT_PER_CATEGORY = 12,
}
