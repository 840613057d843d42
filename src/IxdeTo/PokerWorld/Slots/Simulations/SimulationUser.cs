/*
 * Simulates one player spinning against a Calculator. RunSimulation calls SimulateSpin repeatedly;
 * each spin takes the bet unless a free spin is pending, then adds the calculator's win to chips
 * and to the running totals. Once the spin count is reached or chips drop below the bet, the user
 * reports itself to the owning Simulation through SimulationDone. The totals feed GetRTP.
 */
using IxdeTo.PokerWorld.Slots.Calculations;
using IxdeTo.PokerWorld.Slots.Responses;
using UnityEngine;

namespace IxdeTo.PokerWorld.Slots.Simulations
{
    public class SimulationUser
    {
        Simulation m_Simulation = null;
        Calculator m_Calculator = null;

        public SimulationUser(Simulation simulation, long chips, long betValue, int spinsToPerform, int freeSpins)
        {
            m_Simulation = simulation;

            this.chips = chips;
            this.startingChips = chips;
            this.betValue = betValue;
            this.spinsToPerform = spinsToPerform;
            this.freeSpins = freeSpins;

            wheelIndexes = new int[3];
            spinsPerformed = 0;
            totalWon = 0;
            totalBetted = 0;
            m_Calculator = new Calculator();
        }

        public void RunSimulation()
        {
            // Runs spinsToPerform + 1 passes. For example, 3 gives four calls: three spins and a
            // final call that always finds the guard true and reports SimulationDone.
            for (int i = 0; i <= spinsToPerform; i++)
            {
                SimulateSpin();
            }
        }

        private void SimulateSpin()
        {
            // The chip check also applies to a pending free spin, so a user with fewer chips than
            // the bet stops even if free spins remain.
            if (spinsPerformed >= spinsToPerform || betValue > chips)
            {
                m_Simulation.SimulationDone(this);
                return;
            }

            spinsPerformed++;

            bool isFreeSpin;
            if (freeSpins > 0) //Prepare for Free Spin
            {
                isFreeSpin = true;
                freeSpins--;
            }
            else
            {
                isFreeSpin = false;
            }

            // Free spins cost nothing and are not added to totalBetted, but they still count as
            // performed and still pay out.
            if (!isFreeSpin)
            {
                chips -= betValue;
                totalBetted += betValue;
            }

            // The bet value is passed even on a free spin, so the calculator can size the win from
            // it.
            SpinResponseModel response = m_Calculator.DoSpinForUser(isFreeSpin, betValue);
            wheelIndexes = response.newSlotIndexes;
            chips += response.totalWinAmount;
            totalWon += response.totalWinAmount;
        }

        public long chips { get; private set; }
        public long startingChips { get; private set; }
        public long betValue { get; private set; }
        public int spinsToPerform { get; private set; }
        public int[] wheelIndexes { get; private set; }
        public int spinsPerformed { get; private set; }
        public long totalWon { get; private set; }
        public int freeSpins { get; private set; }
        public long totalBetted { get; private set; }

        /// <summary>
        /// Gives the return as a percentage of chips bet. For example, 1000 bet and 950 won gives
        /// 95.0. With nothing bet, the double division yields Infinity, or NaN when nothing was won
        /// either.
        /// </summary>
        public double GetRTP()
        {
            double a = totalBetted;
            return (100.0 / a) * totalWon;
        }

        public void PrintUserInformation()
        {
            Debug.Log("Chips: " + chips);
            Debug.Log("Starting Chips: " + startingChips);
            Debug.Log("Bet Value: " + betValue);
            Debug.Log("Spin to Perform: " + spinsToPerform);
            Debug.Log("Spins Performed: " + spinsPerformed);
            Debug.Log("Total Won: " + totalWon);
            Debug.Log("Free Spins: " + freeSpins);
            Debug.Log("Total Betted: " + totalBetted);
        }
    }
}
