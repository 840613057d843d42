/*
 * Holds the result of one spin: reel move positions, each win's amount and length, the resulting
 * slot indexes, the bet and total win, and the free and auto spin flags. Every property except
 * userWentBankrupt is set only by the constructor. PrintData writes the fields to the Unity
 * console, one labelled log per field.
 */
using System.Collections.Generic;
using UnityEngine;

namespace IxdeTo.PokerWorld.Slots.Responses
{
    public class SpinResponseModel
    {
        public int[] movePositions { get; private set; }
        public List<long> winAmounts { get; private set; }
        public List<int> winLengths { get; private set; }

        public int[] newSlotIndexes { get; private set; }

        public long betAmount { get; private set; }
        public long totalWinAmount { get; private set; }

        public bool freeSpin { get; private set; }
        public bool autoSpin { get; private set; }
        /// <summary>
        /// This is the only property with a public setter and it is not a constructor parameter, so
        /// it starts false and can be set after the model is built.
        /// </summary>
        public bool userWentBankrupt { get; set; }

        public SpinResponseModel(int[] movePositions, int[] newSlotIndexes, 
            List<long> winAmounts, List<int> winLengths, 
            long betAmount, long totalWinAmount,
            bool freeSpin, bool autoSpin)
        {
            // Arrays and lists are reference types and are stored as given, so later changes the
            // caller makes to them show up here.
            this.movePositions = movePositions;
            this.newSlotIndexes = newSlotIndexes;
            this.winAmounts = winAmounts;
            this.winLengths = winLengths;
            this.betAmount = betAmount;
            this.totalWinAmount = totalWinAmount;
            this.freeSpin = freeSpin;
            this.autoSpin = autoSpin;
        }

        // Print to the console all the variables in this class
        public void PrintData()
        {
            List<string> movePosition = new List<string>();

            for (int i = 0; i < movePositions.Length; i++)
            {
                movePosition.Add(movePositions[i].ToString());
            }

            List<string> windStr = new List<string>();
            for (int i = 0; i < winAmounts.Count; i++)
            {
                windStr.Add(winAmounts[i].ToString());
            }

            List<string> lengths = new List<string>();
            for(int i = 0; i < winLengths.Count; i++)
            {
                lengths.Add(winLengths[i].ToString());
            }

            // The bold and italic markers in these messages render as rich text in the Unity
            // console.
            Debug.Log("<--- <b><i>Spin Results</i></b> --->\n");
            Debug.Log("<b>movePositions:</b>\n" + string.Join(", ", movePosition.ToArray()));

            Debug.Log("<b>winAmounts:</b>\n" + string.Join(", ", windStr.ToArray()));
            Debug.Log("<b>winLengths:</b>\n" + string.Join(", ", lengths.ToArray()));

            // Only the first three slot indexes are printed; an array with fewer than three
            // entries throws IndexOutOfRangeException here.
            Debug.Log("<b>newSlotIndexes:</b>\n" + newSlotIndexes[0] + " | " + newSlotIndexes[1] + " | " + newSlotIndexes[2]);
            Debug.Log("<b>betAmount:</b>\n" + betAmount);
            Debug.Log("<b>totalWinAmount:</b>\n" + totalWinAmount);
            Debug.Log("<b>freeSpin:</b>\n" + freeSpin);
        }
    }
}
