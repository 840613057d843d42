/*
 * Scene entry point for the slots game: it holds the engine, the parsed config, the line colors
 * and the symbol dictionary, and exposes itself through a static Instance. On Awake it builds a
 * Config from the text asset and subscribes to key-down input. OnDestroy removes that
 * subscription. Keypad keys run debug actions: changing engine state, running one calculated spin
 * or a simulation, printing each config section, and showing a big win. StartSlots and StopSlots
 * forward to the engine, and SlotsManager drives them when a session starts or ends.
 */
using IxdeTo.PokerWorld.Slots.Configs;
using IxdeTo.PokerWorld.Slots.Calculations;
using IxdeTo.PokerWorld.Slots.Simulations;
using IxdeTo.PokerWorld.Slots.Symbols;
using System.Collections.Generic;
using UnityEngine;

namespace IxdeTo.PokerWorld.Slots
{
    public class Controller : MonoBehaviour
    {
        [SerializeField] private Engine m_Engine;
        [SerializeField] private TextAsset m_ConfigFile;
        [SerializeField] private Color[] m_LineColors;
        [SerializeField] private SymbolDictionary m_SymbolDictionary;

        #region GETTERS

        public Color[] LineColors
        {
            get { return m_LineColors; }
        }

        public SymbolDictionary symbolDictionary
        {
            get { return m_SymbolDictionary; }
        }

        private Config m_Config;

        public Config Config
        {
            get { return m_Config; }
        }

        #endregion

        #region UNITY FUNCTIONS

        /// <summary>
        /// Only the first Controller to wake is stored here. Later instances still build their own
        /// config and listen for keys, but static callers only ever reach the first one.
        /// </summary>
        public static Controller Instance;

        private void Awake()
        {
            if (Instance == null)
            {
                Instance = this;
            }

            // Config is built here, so the Config getter returns null to any code that reads it
            // before this Awake has run.
            m_Config = new Config(m_ConfigFile);

            AddKeyListeners(true);
        }

        private void OnDestroy()
        {
            // The handler is attached to InputManager's event, not to this object, so it has to be
            // removed here or it would still be invoked after this component is destroyed.
            AddKeyListeners(false);
        }

        #endregion

        #region INITIALIZATION

        private void AddKeyListeners(bool add)
        {
            if (add)
            {
                InputManager.OnKeyDownInput += OnInput;
            }
            else
            {
                InputManager.OnKeyDownInput -= OnInput;
            }
        }

        #endregion

        #region KEY DOWN

        /// <summary>
        /// Each key is tested by its own if rather than else-if, so the checks are independent; a
        /// key that matches none of them does nothing.
        /// </summary>
        private void OnInput(KeyCode key)
        {
            if (key == KeyCode.Keypad1)
            {
                m_Engine.ChangeState(State.STARTING);
            }

            if (key == KeyCode.Keypad2)
            {
                m_Engine.ChangeState(State.STOPPING);
            }

            if (key == KeyCode.KeypadMinus)
            {
                Calculator calculator = new Calculator();
                // Runs a single spin through a fresh Calculator with fixed arguments and logs
                // every field of the returned SpinResponseModel.
                calculator.DoSpinForUser(false, 5000, false).PrintData();
            }
            if (key == KeyCode.KeypadPlus)
            {
                // The Simulation object is not kept, so any work it does has to happen inside its
                // constructor.
                new Simulation(1000000, 1, 50000,5000, 0);
            }
            if (key == KeyCode.Keypad3)
            {
                List<PaylineConfig> paylineConfigs = m_Config.GetPaylineConfigs();
                print("<---------- Payline Config ---------->\n< Click on debug to see all values >");
                for (int i = 0; i < paylineConfigs.Count; i++)
                {
                    print(paylineConfigs[i].GetPaylineDebugString());
                    print("<-------------------->");
                }
            }
            if (key == KeyCode.Keypad4)
            {
                print("<--- Reel Config --->");
                List<ReelConfig> reelConfigs = m_Config.GetReelConfigs();
                for (int i = 0; i < reelConfigs.Count; i++)
                {
                    print(reelConfigs[i].GetReelDebugString());
                }
                print("<-------------------->");
            }
            if (key == KeyCode.Keypad5)
            {
                print("<--------- PayTable Config --------->\n< Click on debug to see all values >");
                print(m_Config.GetPayTableConfig().GetPayTableDebugString());
                print("<-------------------------------------->");
            }
            if (key == KeyCode.Keypad6)
            {
                print("<--- Bet Config --->");
                List<BetConfig> betConfigs = m_Config.GetBetConfigs();
                for (int i = 0; i < betConfigs.Count; i++)
                {
                    print("(" + i + ") " + betConfigs[i].GetBetDebugString());
                }
                print("<-------------------->");
            }
            if (key == KeyCode.Keypad7)
            {
                // Integer division truncates at each step: 5000 seconds prints 83 minutes and 1
                // hour.
                int seconds = m_Config.GetTimeBetweenFreeSpins();
                int minutes = seconds / 60;
                int hours = minutes / 60;
                print("<--- Time Between Free Spins --->");
                print("Time in Seconds: " + seconds);
                print("Time in Minutes: " + minutes);
                print("Time in Hours: " + hours);
                print("<------------------------------------>");
            }
            if (key == KeyCode.Space)
            {
                // Fires the big-win display with a fixed state and amount, without any spin taking
                // place.
                Events.OnShowBigWin?.Invoke(WinState.SUPER, 10000);
            }
        }

        #endregion

        /// <summary>
        /// SlotsManager calls this with the saved GameData once the Slots scene has loaded.
        /// </summary>
        public void StartSlots(GameData gameData)
        {
            m_Engine.StartSlots(gameData);
        }

        public void StopSlots()
        {
            m_Engine.StopSlots();
        }
    }
}
