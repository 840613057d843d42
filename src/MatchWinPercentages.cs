/*
 * Returns the percentage of the prize that a finishing place earns. The cluster id picks one of
 * six tables (cluster 0 counts as 1; clusters 3, 5 and 6 share the same table). Each row pairs an
 * upper bound on player count with a first-place percentage. The first row whose bound reaches the
 * player count scales the 50/35/15 template so that first place gets that row's value.
 */
using UnityEngine;

public class MatchWinPercentages
{
	/// <summary>
	/// Split of the prize among places 1 to 3, with first place as the reference.
	/// </summary>
	private static readonly float[] _placementPercentagesTemplate = new float[3] { 50f, 35f, 15f };

    static float[,] winPercentages16Plr = new float[,]
    {
        {   2    ,100},
        {   4    ,70 },
        {   5    ,60 },
        {   6    ,50 },
        {   7    ,40 },
        {   8    ,30 },
        {   16   ,13 },
        {   24   ,8  },
        {   32   ,6  },
        {   40   ,6  },
        {   48   ,8  },
        {   56   ,8  },
        {   64   ,8  },
        {   72   ,8  },
        {   80   ,8  },
        {   88   ,8  },
        {   96   ,10 },
        {   104  ,10 },
        {   112  ,10 },
        {   120  ,10 }
    };

    static float[,] winPercentages12Plr = new float[,]
    {
        {   2    ,100},
        {   4    ,50 },
        {   5    ,40 },
        {   6    ,40 },
        {   7    ,40 },
        {   8    ,20 },
        {   16   ,11 },
        {   24   ,8  },
        {   32   ,6  },
        {   40   ,6  },
        {   48   ,8  },
        {   56   ,8  },
        {   64   ,8  },
        {   72   ,8  },
        {   80   ,8  },
        {   88   ,8  },
        {   96   ,10 },
        {   104  ,10 },
        {   112  ,10 },
        {   120  ,10 }
    };

    static float[,] winPercentages5Plr = new float[,]
    {
        {   2    ,100},
        {   4    ,40 },
        {   5    ,40 },
        {   6    ,40 },
        {   7    ,40 },
        {   8    ,20 },
        {   16   ,11 },
        {   24   ,8  },
        {   32   ,6  },
        {   40   ,6  },
        {   48   ,8  },
        {   56   ,8  },
        {   64   ,8  },
        {   72   ,8  },
        {   80   ,8  },
        {   88   ,8  },
        {   96   ,10 },
        {   104  ,10 },
        {   112  ,10 },
        {   120  ,10 }
    };

    static float[,] winPercentages10Plr = new float[,]
    {
        {   2    ,100},
        {   4    ,40 },
        {   5    ,40 },
        {   6    ,40 },
        {   7    ,40 },
        {   8    ,20 },
        {   16   ,11 },
        {   24   ,8  },
        {   32   ,6  },
        {   40   ,6  },
        {   48   ,8  },
        {   56   ,8  },
        {   64   ,8  },
        {   72   ,8  },
        {   80   ,8  },
        {   88   ,8  },
        {   96   ,10 },
        {   104  ,10 },
        {   112  ,10 },
        {   120  ,10 }
    };

    private static readonly float[][,] _winPercentages = new float[][,] {
        winPercentages16Plr,
        winPercentages12Plr,
        winPercentages5Plr,
        winPercentages10Plr,
        winPercentages5Plr,
        winPercentages5Plr
    };
    
    public static float GetPercentage(int clusterId, int playerAmount, int placement)
    {
        // Places beyond third earn nothing. Placement must be at least 1, or the template index
        // goes out of range.
        if (placement > 3)
            return 0;
        if (clusterId == 0)
            clusterId = 1;
        // Valid cluster ids are 0 to 6; anything else indexes outside the six tables and throws.
        float[,] winPercentages = _winPercentages[clusterId-1];

        for (int i = 0; i < winPercentages.GetLength(0); i++)
        {
            if (winPercentages[i, 0] >= playerAmount)
            {
                // Example: cluster 2, 6 players hits row {6, 40}; the divider is 40 / 50 = 0.8, so
                // second place gets 35 × 0.8 = 28 and third 12.
                float placementDivider = winPercentages[i, 1] / _placementPercentagesTemplate[0];
                return _placementPercentagesTemplate[placement-1] * placementDivider; 
            }

        }
        // More than 120 players matches no row and returns a flat 50 for any of places 1 to 3.
        return 50;
    }

    public static float GetPercentage(ClusterID clusterId, int playerAmount, int placement)
    {
        return GetPercentage((int) clusterId, playerAmount, placement);
    }
}
