/*
 * Runs a batch of simulated players with the same chips, bet, spin count and free spins, then logs
 * summary statistics. All the users are created before any of them runs. The summary runs once,
 * after every user has reported back through SimulationDone.
 */
using System.Collections.Generic;
using UnityEngine;

namespace IxdeTo.PokerWorld.Slots.Simulations
{
    public class Simulation
    {
        public List<SimulationUser> simulationUsers = new List<SimulationUser>();
        public List<SimulationUser> simulationUsersDone = new List<SimulationUser>();

        public Simulation(int amountOfUsers, int amountOfSpinsPerUser, long startingChips, long betValue, int freeSpins)
        {
            for (int i = 0; i < amountOfUsers; i++)
            {
                var simUser = new SimulationUser(this, startingChips, betValue, amountOfSpinsPerUser, freeSpins);

                simulationUsers.Add(simUser);
            }

            // Every user is added before the first run starts. Because of that, the done count
            // cannot match the user count until the last user reports.
            for (int i = 0; i < simulationUsers.Count; i++)
            {
                simulationUsers[i].RunSimulation();
            }
        }

        public void SimulationDone(SimulationUser user)
        {
            // A user that reports more than once is counted more than once, and this can set off
            // the summary early.
            simulationUsersDone.Add(user);

            if (this.IsSimulationDone())
            {
                SumSimulationResults();
            }
        }

        /// <summary>
        /// Adds up chips, bets and wins over the finished users. It also tracks the highest and
        /// lowest final chips and splits users by RTP: above 100 counts as plus, 100 or below as
        /// min.
        /// </summary>
        void SumSimulationResults()
        {
            long totalStartingChips = 0;
            long totalChips = 0;
            long totalBetted = 0;
            long totalWon = 0;

            // Highest starts at 0, so if every user ends at or below 0 it stays 0.
            long highestChips = 0;
            long lowestChips = long.MaxValue;

            double rtp = 0;

            long usersInPlus = 0;
            long usersInMin = 0;

            for (int i = 0; i < simulationUsersDone.Count; i++)
            {
                SimulationUser simUser = simulationUsersDone[i];

                totalStartingChips += simUser.startingChips;
                totalChips += simUser.chips;
                totalBetted += simUser.totalBetted;
                totalWon += simUser.totalWon;

                // Do evaluation for highest chips result
                if (simUser.chips > highestChips)
                {
                    highestChips = simUser.chips;
                }

                // Do evaluation for lowest chips result
                if (simUser.chips <= lowestChips)
                {
                    lowestChips = simUser.chips;
                }

                var currentRTP = simUser.GetRTP();
                if (currentRTP > 100)
                {
                    usersInPlus++;
                }
                if (currentRTP <= 100)
                {
                    usersInMin++;
                }

                // Adds each user's RTP, so the logged RTP is a sum over the users, not an average.
                rtp += currentRTP;
            }

            Debug.Log("<--- <b><i>Simulation Results</i></b> --->\n");

            Debug.Log("<b>Total users:</b>\n" + simulationUsers.Count);
            // Reads the first finished user's starting chips and bet. These are the same for every
            // user, because all were built from the same arguments.
            Debug.Log("<b>User Starting Chips Amount:</b>\n" + UITools.StringFormatCurrency(simulationUsersDone[0].startingChips));
            Debug.Log("<b>User Bet Amount:</b>\n" + UITools.StringFormatCurrency(simulationUsersDone[0].betValue));

            Debug.Log("<b>RTP:</b>\n" + (rtp));

            Debug.Log("<b>Lowest Chips:</b>\n" + UITools.StringFormatCurrency(lowestChips));
            Debug.Log("<b>Highest Chips:</b>\n" + UITools.StringFormatCurrency(highestChips));

            // The percentage equals 100 divided by the user count, times the number in plus. For
            // example, 50 of 200 users gives 25%.
            Debug.Log("<b>Total Users in Plus:</b>\n" + usersInPlus + " | Percentage: " + (((double)100f / (double)simulationUsersDone.Count) * (double)usersInPlus) + "%");
            Debug.Log("<b>Total Users in Min:</b>\n" + usersInMin + " | Percentage: " + (((double)100f / (double)simulationUsersDone.Count) * (double)usersInMin) + "%");

            Debug.Log("<b>Chips in:</b>\n" + UITools.StringFormatCurrency(totalBetted));
            Debug.Log("<b>Chips out:</b>\n" + UITools.StringFormatCurrency(totalWon));
            // Shows chips won as a percentage of chips bet. With nothing bet, the double division
            // gives NaN or infinity and does not throw.
            Debug.Log("<b>Percentage in/out chips:</b>\n" + (((double)totalWon / (double)totalBetted) * 100) + "%");
        }

        bool IsSimulationDone()
        {
            if (simulationUsersDone.Count != simulationUsers.Count)
            {
                return false;
            }

            return true;
        }
    }
}
