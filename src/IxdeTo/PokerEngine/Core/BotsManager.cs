/*
 * Drives the computer opponents at a poker table. Each opponent is a Bot component on its own
 * child GameObject, and a dictionary keyed by player id finds it. Poker room events create bots at
 * start, add and remove them between rounds, and clear them at game end. When a bot must act, its
 * decision is computed at once but sent through PokerEventHandler after a random thinking delay. A
 * skip request stops that delay and sends the pending decision at once.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace IxdeTo.PokerEngine.Core
{
    public class BotsManager : MonoBehaviour
    {
        /// <summary>
        /// Divides every bot thinking delay, so a value of 2 halves the waits.
        /// </summary>
        public static float timeScale = 1;

        private Dictionary<int, Bot> _bots = new Dictionary<int, Bot>();
        private PokerGameData _pokerGameInfo;
        private PokerMemory _pokerMemory;
        /// <summary>
        /// The pending delayed decision and its data are kept so OnSkipRound can stop the wait and
        /// send the same decision.
        /// </summary>
        private Coroutine _currBotDecisionCoroutine;
        private PlayerDecideVO _currBotDecisionData;
        private int count;

        #region UNITY CALLS
        void Awake()
        {
            PokerEventHandler.PokerRoomStartEvent += PokerRoomStartEvent;
            PokerEventHandler.PokerRoomAddPlayersEvent += AddPlayers;
            PokerEventHandler.PokerRoomDealPlayerCards += PokerRoomDealPlayerCards;
            PokerEventHandler.PokerRoomWaitingForDecisionEvent += PokerRoomWaitingForDecisionEvent;
            PokerEventHandler.PokerRoomNewRoundEvent += PokerRoomNewRoundEvent;
            PokerEventHandler.PokerRoomEndGameEvent += OnPokerGameEnded;
            PokerEventHandler.SkipRoundEvent += OnSkipRound;
        }

        void OnDestroy()
        {
            PokerEventHandler.PokerRoomStartEvent -= PokerRoomStartEvent;
            PokerEventHandler.PokerRoomAddPlayersEvent -= AddPlayers;
            PokerEventHandler.PokerRoomDealPlayerCards -= PokerRoomDealPlayerCards;
            PokerEventHandler.PokerRoomWaitingForDecisionEvent -= PokerRoomWaitingForDecisionEvent;
            PokerEventHandler.PokerRoomNewRoundEvent -= PokerRoomNewRoundEvent;
            PokerEventHandler.PokerRoomEndGameEvent -= OnPokerGameEnded;
            PokerEventHandler.SkipRoundEvent -= OnSkipRound;
        }

        void OnPokerGameEnded(List<PokerPlayerInfo> _winners, bool leftTable)
        {
            RemoveAllBots();
        }
        #endregion

        #region PUBLIC
        #endregion

        #region PRIVATE
        private void PokerRoomStartEvent(PokerGameData obj, PokerMemory pokerMemory, bool startedFromSaveData)
        {
            _pokerGameInfo = obj;
            _pokerMemory = pokerMemory;
            // delete existing l bots 
            RemoveAllBots();
            _bots.Clear();

            if (startedFromSaveData)
            {
                AddPlayers(obj.Players);
            }
        }

        void RemoveAllBots()
        {
            // delete existing l bots 
            _bots.Clear();
            // Walks the children backwards because GameObjects are destroyed during the walk.
            for (int index = transform.childCount - 1; index >= 0; index--)
            {
                Destroy(transform.GetChild(index).gameObject);
            }
        }

        /// <summary>
        /// Creates a bot for every listed player except the local user. Dictionary.Add throws if an
        /// id is already present, so the map is cleared first.
        /// </summary>
        private void AddPlayers(List<PokerPlayerInfo> pokerPlayerList)
        {
            // delete existing l bots 
            _bots.Clear();

            //discard user PokerInfo from pokerPlayerList
            int userPlayerId = PlayerManager.Instance.UserInfo.PlayerId;

            // create bots accordingly
            int numberOfPlayers = pokerPlayerList.Count;
            for (var i = 0; i < numberOfPlayers; i++)
            {
                PokerPlayerInfo pokerPlayerInfo = pokerPlayerList[i];
                if (pokerPlayerInfo.PlayerId != userPlayerId)
                {
                    Bot bot = CreateBot(pokerPlayerInfo, _pokerGameInfo, _pokerMemory);
                    _bots.Add(pokerPlayerInfo.PlayerId, bot);
                }
            }
        }

        private Bot CreateBot(PokerPlayerInfo pokerPlayerInfo, PokerGameData pokerGameInfo, PokerMemory pokerMemory)
        {
            // Bots are parented under this object so RemoveAllBots and the round cleanup can find
            // them through the children.
            GameObject gameObject = new GameObject
            {
                transform = { parent = transform },
                name = pokerPlayerInfo.Name
            };

            var opponentBrain = gameObject.AddComponent<Bot>();
            opponentBrain.Init(pokerPlayerInfo, pokerGameInfo, pokerMemory);

            return gameObject.GetComponent<Bot>();
        }
        private void PokerRoomNewRoundEvent(PokerGameData obj)
        {
            // remove bots without chips
            for (int index = transform.childCount - 1; index >= 0; index--)
            {
                Bot bot = transform.GetChild(index).GetComponent<Bot>();
                if (bot.pokerPlayerInfo.Stack <= 0)
                {
                    _bots.Remove(bot.pokerPlayerInfo.PlayerId);
                    Destroy(bot.gameObject);
                }
            }

            // create added Bots
            for (int i = 0; i < obj.AddedPlayers.Count; i++)
            {
                Bot bot = CreateBot(obj.AddedPlayers[i], _pokerGameInfo, _pokerMemory);
                _bots.Add(obj.AddedPlayers[i].PlayerId, bot);
            }

            var overallStack = 0L;
            for (int i = 0; i < _pokerGameInfo.Players.Count; i++)
            {
                overallStack += _pokerGameInfo.Players[i].Stack;
            }

            // The mean stack uses integer division over all players, the user included.
            var meanStack = overallStack / _pokerGameInfo.Players.Count;
            // start new Rounds
            foreach (var botKeyValue in _bots)
            {
                var bot = botKeyValue.Value;
                // Sets each bot's bet scale from the blind plus a tenth of the mean stack, divided
                // by the bot's own divider. For example, a big blind of 100 and a mean stack of
                // 5000 give 600, and a divider of 2 gives 300.
                var boldRate =
                    (long)((_pokerGameInfo.bigBlindAmount + meanStack / 10f) / bot.conf.relevantBetDivider);
                bot.StartNewRound(boldRate);
            }
        }

        private void PokerRoomWaitingForDecisionEvent(PokerPlayerInfo _playerInfo, float _decisionTime, PokerGameData _gameData, bool _skip)
        {
            //if the current player => is bot => let him decide (only one bot to save cpu)
            if (!_bots.ContainsKey(_playerInfo.PlayerId))
            {
                return;
            }

            PlayerDecideVO decisionResults = _bots[_playerInfo.PlayerId].decide(_gameData);

            // The wait is drawn from a fifth of 80% of the allowed time up to 80% of it. For
            // example, 10 s becomes 8 s, giving a wait between 1.6 s and 8 s, or between 0.8 s and
            // 4 s at timeScale 2.
            _decisionTime -= (_decisionTime * 0.2f);

            float botThinkingTime = Random.Range(_decisionTime / 5f, _decisionTime) / timeScale;

            if (_skip)
            {
                botThinkingTime = 0;
            }

            _currBotDecisionData = decisionResults;
            _currBotDecisionCoroutine = StartCoroutine(DelayedDecision(botThinkingTime, _playerInfo.PlayerId, decisionResults.action, decisionResults.addChips));
        }

        IEnumerator DelayedDecision(float delay, int _playerId, PokerAction _decisionId, long _chips = 0)
        {
            yield return new WaitForSeconds(delay);

            // The pending fields are cleared before the decision is sent, so a later skip finds
            // nothing to send again.
            _currBotDecisionCoroutine = null;
            _currBotDecisionData = null;

            PokerEventHandler.PokerDecision(_playerId, _decisionId, _chips);
        }

        private void PokerRoomDealPlayerCards(PokerPlayerInfo _playerInfo, List<CardInfo> _cards, int playerCount)
        {
            //not needed because we use getCards from Player
        }

        void OnSkipRound()
        {
            // Sends the stored decision at once instead of after the delay, so the bot's turn is
            // not lost when its wait is stopped.
            if (_currBotDecisionCoroutine != null && _currBotDecisionData != null)
            {
                StopCoroutine(_currBotDecisionCoroutine);
                PokerEventHandler.PokerDecision(_currBotDecisionData.playerId, _currBotDecisionData.action, _currBotDecisionData.addChips);
            }

            _currBotDecisionCoroutine = null;
            _currBotDecisionData = null;
        }

        #endregion
    }
}
