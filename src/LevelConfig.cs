/*
 * Holds the 30 ascending reputation thresholds; entry i is the minimum reputation for level i+1,
 * so level 1 starts at 0 and level 30 at 855000.
 */
using System.Collections.Generic;

public class LevelConfig
{
    public static List<int> levelData = new List<int>
    {
        0,
        200,
        500,
        1000,
        1600,
        2400,
        3400,
        4600,
        6000,
        7400,
        9000,
        11000,
        14000,
        18000,
        25000,
        35000,
        46000,
        58000,
        76000,
        96000,
        120000,
        147000,
        180000,
        230000,
        300000,
        380000,
        470000,
        570000,
        700000,
        855000
    };
}
