using System.Collections.Generic;
using UnityEngine;


/// <summary>
/// Turns an amount into rows of chip sprites. Chips are counted greedily from large to small
/// values, then split into rows.
/// </summary>
public class FichesCalculator
{
    public static List<int> currentAvailable;

    /// <summary>
    /// The order matters. GetAvailableValues takes windows of five from this list, and the indexes
    /// are used as sprite indexes.
    /// </summary>
    static List<int> chipValues = new List<int> ()
    {
        5,              // 1
        20,             // 2
        100,            // 3
        500,            // 4
        2000,           // 5
        10000,          // 6
        50000,          // 7
        200000,         // 8
        1000000,        // 9
        5000000,        // 10
        20000000,       // 11
    };

    // rowHeight = max height of every row, rows are stacked until all fiches are stored
    public static List<List<Sprite>> GetFichesStackData(long amount, int maxRowHeight = 10, int maxRows = 5, bool useAvailableFiches = false)
    {
        /////////////////////////////////////////////////////////////////////////////////////
        // This algorithm resolves a target amount into chips in the stack. It prefers larger chip
        // values, towards the top of the stack. It controls the resolution of this preference via 
        // 'expansion' -- a larger amount of expansion means smaller chips will be preferred. 

        // It also balances between large values and small values -- if almost all of your target
        // value is being expressed by large chips, it will favor smaller chips.

        // An array to store the amount of fiches that we need for this algorithm
        Dictionary<int, int> fichesStackValues = new Dictionary<int, int> ();

        // Rounding first keeps the stack from being filled with tiny chips to make up an exact odd
        // amount.
        amount = RoundToNiceNumber (amount);

        // Used to determine the row and value of the stack per chip
        FicheType[] calculatedFiches = new FicheType[ChipValues.Count];

        // Use the client specified values to generate a stack with, if possible, be careful of potential exceptions
        List<int> tempChipValues = useAvailableFiches && currentAvailable != null && currentAvailable.Count > 0 ? currentAvailable : ChipValues;
        int tableId = 0;

        float baseChipExpansionByPlayer = .55f;
        float expansionIncreasePerCycle = .25f;

        // we walk the stack from the bottom
        long amountCalculatedInStack = 0;
        long amountCalculatedInStackRow = 0;
        int stackIndex = tempChipValues.Count - 1;
        // Only about 55% of the amount may go into the first chip value before the next smaller
        // value is tried. For example, 1000 gives 550.
        long amountLeftInStack = (long)Mathf.Round (amount * baseChipExpansionByPlayer);

        // Start with the largest possible chip
        int largestPossibleChipIndex = stackIndex;

        // tableId is always 0 here, so the offset is always 5.
        int maxRowHeightOffset = tableId == 0 ? 5 : 3;

        // The loop stops once the total reaches or passes the amount. An amount of 0 or less gives
        // no rows. A value below the smallest chip still adds one chip of that size.
        while (amountCalculatedInStack < amount)
        {
            // stacks should start has large a chips as possible, however, value should
            // not "overflow" the top of the stack
            if (stackIndex > 0 && tempChipValues[stackIndex] >= amount)
            {
                stackIndex--;

                // remember where the highest chip is, because we will be calculating
                // differentials against it (e.g. if the top chip is 10,000, then we
                // do not need 5,000s, 1000s, etc. since the top chip is too large)
                largestPossibleChipIndex = stackIndex;
            }
            // first chip should not be outside of expansion range, if it
            // is try a smaller chip
            else if (stackIndex > 0 && tempChipValues[stackIndex] >= amountLeftInStack)
            {
                stackIndex--;
                baseChipExpansionByPlayer += expansionIncreasePerCycle;
            }
            else
            {

                // we only want to combine up to three chips together, if
                // we haven't exhausted them above, but still possess a pile
                // of chips that is getting too tall, split them in half
                if (stackIndex > largestPossibleChipIndex - maxRowHeightOffset && stackIndex > 0 && amountCalculatedInStackRow + tempChipValues[stackIndex] >= amountLeftInStack)
                {
                    baseChipExpansionByPlayer += expansionIncreasePerCycle;

                    if (baseChipExpansionByPlayer > 1)
                    {
                        baseChipExpansionByPlayer = 1;
                    }

                    stackIndex--;
                    if (stackIndex > 0)
                    {
                        // amountLeftInStack is not updated once stackIndex reaches 0. From then on
                        // only the smallest chip is added until the amount is reached.
                        amountLeftInStack = (long)Mathf.Round ((amount - amountCalculatedInStack) * baseChipExpansionByPlayer);
                    }

                    amountCalculatedInStackRow = 0;
                }

                // allocate a new chip for our bucket, if required
                if (calculatedFiches[stackIndex] == null)
                {
                    calculatedFiches[stackIndex] = new FicheType ();
                }

                // put the calculated chip value in the bucket
                int ficheListIndex = GetChipValueIndex (tempChipValues[stackIndex]);
                // The key is an index into the full chipValues list, not into the list of
                // available chips, so it matches the sprite index.
                if (!fichesStackValues.ContainsKey (ficheListIndex))
                {
                    fichesStackValues.Add (ficheListIndex, 1);
                }
                else
                {
                    fichesStackValues[ficheListIndex]++;
                }

                amountCalculatedInStackRow += tempChipValues[stackIndex];
                amountCalculatedInStack += tempChipValues[stackIndex];
            }
        }

        // Rows come out in reverse order of dictionary insertion, so the last chip value counted
        // ends up at the top.
        return CreateRows (fichesStackValues, maxRowHeight, maxRows);
    }

    /// <summary>
    /// Same algorithm as above, but chips come from availableChips. That list must be sorted from
    /// small to large and contain values from chipValues.
    /// </summary>
    public static List<List<Sprite>> GetFichesStackData(long amount, List<int> availableChips, int maxRowHeight = 10, int maxRows = 5)
    {
        /////////////////////////////////////////////////////////////////////////////////////
        // This algorithm resolves a target amount into chips in the stack. It prefers larger chip
        // values, towards the top of the stack. It controls the resolution of this preference via 
        // 'expansion' -- a larger amount of expansion means smaller chips will be preferred. 

        // It also balances between large values and small values -- if almost all of your target
        // value is being expressed by large chips, it will favor smaller chips.

        // An array to store the amount of fiches that we need for this algorithm
        Dictionary<int, int> fichesStackValues = new Dictionary<int, int> ();

        amount = RoundToNiceNumber (amount);

        // Used to determine the row and value of the stack per chip
        FicheType[] calculatedFiches = new FicheType[ChipValues.Count];

        int tableId = 0;

        float baseChipExpansionByPlayer = .55f;
        float expansionIncreasePerCycle = .25f;

        // we walk the stack from the bottom
        long amountCalculatedInStack = 0;
        long amountCalculatedInStackRow = 0;
        // An empty availableChips list makes this -1, and indexing with it throws. At least one
        // chip value is needed.
        int stackIndex = availableChips.Count - 1;
        long amountLeftInStack = (long)Mathf.Round (amount * baseChipExpansionByPlayer);

        // Start with the largest possible chip
        int largestPossibleChipIndex = stackIndex;

        int maxRowHeightOffset = tableId == 0 ? 5 : 3;

        while (amountCalculatedInStack < amount)
        {
            // stacks should start has large a chips as possible, however, value should
            // not "overflow" the top of the stack
            if (stackIndex > 0 && availableChips[stackIndex] >= amount)
            {
                stackIndex--;

                // remember where the highest chip is, because we will be calculating
                // differentials against it (e.g. if the top chip is 10,000, then we
                // do not need 5,000s, 1000s, etc. since the top chip is too large)
                largestPossibleChipIndex = stackIndex;
            }
            // first chip should not be outside of expansion range, if it
            // is try a smaller chip
            else if (stackIndex > 0 && availableChips[stackIndex] >= amountLeftInStack)
            {
                stackIndex--;
                baseChipExpansionByPlayer += expansionIncreasePerCycle;
            }
            else
            {

                // we only want to combine up to three chips together, if
                // we haven't exhausted them above, but still possess a pile
                // of chips that is getting too tall, split them in half
                if (stackIndex > largestPossibleChipIndex - maxRowHeightOffset && stackIndex > 0 && amountCalculatedInStackRow + availableChips[stackIndex] >= amountLeftInStack)
                {
                    baseChipExpansionByPlayer += expansionIncreasePerCycle;

                    if (baseChipExpansionByPlayer > 1)
                    {
                        baseChipExpansionByPlayer = 1;
                    }

                    stackIndex--;
                    if (stackIndex > 0)
                    {
                        amountLeftInStack = (long)Mathf.Round ((amount - amountCalculatedInStack) * baseChipExpansionByPlayer);
                    }

                    amountCalculatedInStackRow = 0;
                }

                // allocate a new chip for our bucket, if required
                if (calculatedFiches[stackIndex] == null)
                {
                    calculatedFiches[stackIndex] = new FicheType ();
                }

                // put the calculated chip value in the bucket
                int ficheListIndex = GetChipValueIndex (availableChips[stackIndex]);
                if (!fichesStackValues.ContainsKey (ficheListIndex))
                {
                    fichesStackValues.Add (ficheListIndex, 1);
                }
                else
                {
                    fichesStackValues[ficheListIndex]++;
                }

                amountCalculatedInStackRow += availableChips[stackIndex];
                amountCalculatedInStack += availableChips[stackIndex];
            }
        }

        return CreateRows (fichesStackValues, maxRowHeight, maxRows);
    }

    /// <summary>
    /// Variant for raises with a smaller 30% step, at most 50 chips per row and 3 rows.
    /// </summary>
    static List<List<Sprite>> GetRaiseFichesStackData(long amount)
    {
        // An array to store the amount of fiches that we need for this algorithm
        Dictionary<int, int> fichesStackValues = new Dictionary<int, int> ();

        amount = RoundToNiceNumber (amount);

        // Used to determine the row and value of the stack per chip
        FicheType[] calculatedFiches = new FicheType[ChipValues.Count];

        // This depends on currentAvailable having been set. If it is null, the next line throws.
        List<int> tempChipValues = currentAvailable;

        float baseChipExpansionByPlayer = .3f;
        float expansionIncreasePerCycle = .3f;

        // we walk the stack from the bottom
        long amountCalculatedInStack = 0;
        long amountCalculatedInStackRow = 0;
        int stackIndex = tempChipValues.Count - 1;
        long amountLeftInStack = (long)Mathf.Round (amount * baseChipExpansionByPlayer);

        // Start with the largest possible chip
        int largestPossibleChipIndex = stackIndex;

        int maxRowHeightOffset = 3;

        while (amountCalculatedInStack < amount)
        {

            // stacks should start has large a chips as possible, however, value should
            // not "overflow" the top of the stack
            if (stackIndex > 0 && tempChipValues[stackIndex] >= amount)
            {
                stackIndex--;

                // remember where the highest chip is, because we will be calculating
                // differentials against it (e.g. if the top chip is 10,000, then we
                // do not need 5,000s, 1000s, etc. since the top chip is too large)
                largestPossibleChipIndex = stackIndex;
            }
            // first chip should not be outside of expansion range, if it
            // is try a smaller chip
            else if (stackIndex > 0 && tempChipValues[stackIndex] >= amountLeftInStack)
            {
                stackIndex--;
                baseChipExpansionByPlayer += expansionIncreasePerCycle;
            }
            else
            {

                // we only want to combine up to three chips together, if
                // we haven't exhausted them above, but still possess a pile
                // of chips that is getting too tall, split them in half
                if (stackIndex > largestPossibleChipIndex - maxRowHeightOffset && stackIndex > 0 && amountCalculatedInStackRow + tempChipValues[stackIndex] >= amountLeftInStack)
                {
                    baseChipExpansionByPlayer += expansionIncreasePerCycle;

                    if (baseChipExpansionByPlayer > 1)
                    {
                        baseChipExpansionByPlayer = 1;
                    }

                    stackIndex--;
                    if (stackIndex > 0)
                    {
                        amountLeftInStack = (long)Mathf.Round ((amount - amountCalculatedInStack) * baseChipExpansionByPlayer);
                    }

                    amountCalculatedInStackRow = 0;
                }

                // allocate a new chip for our bucket, if required
                if (calculatedFiches[stackIndex] == null)
                {
                    calculatedFiches[stackIndex] = new FicheType ();
                }

                // put the calculated chip value in the bucket
                int ficheListIndex = GetChipValueIndex (tempChipValues[stackIndex]);
                if (!fichesStackValues.ContainsKey (ficheListIndex))
                {
                    fichesStackValues.Add (ficheListIndex, 1);
                }
                else
                {
                    fichesStackValues[ficheListIndex]++;
                }

                amountCalculatedInStackRow += tempChipValues[stackIndex];
                amountCalculatedInStack += tempChipValues[stackIndex];
            }
        }

        return CreateRows (fichesStackValues, 50, 3);
    }

    public static List<List<Sprite>> GetCallStackData(long amount)
    {
        // Call stacks are at most 10 chips high and 2 rows, using the table's chips when they are
        // known.
        return GetFichesStackData (amount, 10, 2, true);
    }

    public static List<List<Sprite>> GetRaiseStackData(long amount)
    {
        return GetRaiseFichesStackData (amount);
    }

    // Row = chips stacked on top of eachother
    static List<List<Sprite>> CreateRows(Dictionary<int, int> fichesStackData, int maxRowHeight, int maxRows)
    {
        List<List<Sprite>> heightRows = new List<List<Sprite>> ();

        // Iterate through each fiche key and value in our dictionary
        foreach (KeyValuePair<int, int> amount in fichesStackData)
        {
            //  Get the amount of fiches of a certian fiche value
            int amountOfFiches = amount.Value;

            while (amountOfFiches > 0)
            {
                // If there's more fiches than possible on a single row ()
                if (amountOfFiches > maxRowHeight)
                {
                    // Rows are inserted at the front, so for one chip value the partial row ends
                    // up above the full rows. For example, 23 chips with a height of 10 give 3, 10
                    // and 10.
                    heightRows.Insert (0, CreateSingleRow (maxRowHeight, amount.Key));
                    amountOfFiches -= maxRowHeight;
                }
                else
                {
                    heightRows.Insert (0, CreateSingleRow (amountOfFiches, amount.Key));
                    amountOfFiches = 0;
                }
            }
        }

        if (heightRows.Count > maxRows)
        {
            // Keeps the first maxRows rows and drops the rest, so the amount shown is lower than
            // the real amount.
            heightRows = heightRows.GetRange (0, maxRows);
        }

        return heightRows;
    }

    static long RoundToNiceNumber(long amount)
    {
        // Rounds to about 2–3 significant digits. For example, 123456 becomes 123000 and 12345678
        // becomes 12300000. float keeps about 7 digits, which is enough after the division.
        if (amount > 100000000)
        {
            // The result of RoundToInt is an int, and it overflows for amounts above
            // about 2.1e15.
            return (long)Mathf.RoundToInt (amount / 1000000.0f) * 1000000;
        }
        if (amount > 10000000)
        {
            return Mathf.RoundToInt (amount / 100000.0f) * 100000;
        }
        if (amount > 1000000)
        {
            return Mathf.RoundToInt (amount / 10000.0f) * 10000;
        }
        if (amount > 100000)
        {
            return Mathf.RoundToInt (amount / 1000.0f) * 1000;
        }
        if (amount > 10000)
        {
            return Mathf.RoundToInt (amount / 100.0f) * 100;
        }
        return amount;
    }

    /// <summary>
    /// Picks five consecutive chip values that fit the buy-in size. The limits are inclusive.
    /// </summary>
    public static List<int> GetAvailableValues(long totalBuyin)
    {
        if (totalBuyin <= 10000) // 5 20 100 500 2000
        {
            return chipValues.GetRange (0, 5);
        }
        else if (totalBuyin <= 50000) // 20 100 500 2000 10000
        {
            return chipValues.GetRange (1, 5);
        }
        else if (totalBuyin <= 500000) // 100 500 2000 10000 50000
        {
            return chipValues.GetRange (2, 5);
        }
        else if (totalBuyin <= 2000000) // 500 2000 10000 50000 200000
        {
            return chipValues.GetRange (3, 5);
        }
        else if (totalBuyin <= 10000000) // 2000 10000 50000 200000 1000000
        {
            return chipValues.GetRange (4, 5);
        }
        else if (totalBuyin <= 50000000) // 10000 50000 200000 1000000 5000000
        {
            return chipValues.GetRange (5, 5);
        }
        return chipValues.GetRange (6, 5); // 50000 200000 1000000 5000000 20000000
    }

    static List<Sprite> CreateSingleRow(int amount, int chipsValueIndex)
    {
        List<Sprite> fichesRow = new List<Sprite> ();

        for (int i = 0; i < amount; i++)
        {
            fichesRow.Add (GetSprite (chipsValueIndex));
        }

        return fichesRow;
    }

    public class FicheType
    {
        public int amount;
        public int chipValueIndex;
        public int rowIndex;

        public FicheType()
        {
        }

        public FicheType(int chipValueIndex)
        {
            this.chipValueIndex = chipValueIndex;
        }
    }

    static List<int> ChipValues { get { return chipValues; } }

    static int GetChipValue(int chipValueIndex)
    {
        return FicheManager.Instance.GetFicheValue (chipValueIndex);
    }

    static Sprite GetSprite(int chipValueIndex)
    {
        return FicheManager.Instance.GetFicheSprite (chipValueIndex);
    }

    static int GetChipValueIndex(int chipValue)
    {
        // A value that is not in chipValues maps to index 0, the smallest chip sprite.
        int index = 0;
        for (int i = 0; i < ChipValues.Count; i++)
        {
            if (chipValue == ChipValues[i])
            {
                index = i;
                break;
            }
        }
        return index;
    }
}
