/*
 * Acts as a static event hub for a poker table. Each public static Action field is a delegate that
 * listeners subscribe to, and each matching static method raises it with its arguments if any
 * listener is attached. Because of the null check, raising with no subscribers does nothing, and a
 * multicast delegate runs its subscribers in the order they were added. The last four fields form
 * a separate group for continuing, holding, deciding and skipping.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class PokerEventHandler
{
    /// <summary>
    /// Everything is static, so an instance carries no state.
    /// </summary>
    public PokerEventHandler() { }
    /// <summary>
    /// The bool tells listeners whether the room is being restored from saved data; StartRoom
    /// passes it through.
    /// </summary>
    public static Action<PokerGameData, PokerMemory, bool> PokerRoomStartEvent;
    public static Action<List<PokerPlayerInfo>> PokerRoomAddPlayersEvent;
    public static Action<List<PokerPlayerInfo>> PokerRoomAddPlayersToTableEvent;
    
    public static Action<PokerGameData> PokerRoomNewRoundEvent;
    public static Action<PokerPlayerInfo, PokerPlayerInfo, PokerPlayerInfo> PokerRoomPostBlindsEvent;
    /// <summary>
    /// The int is the player count, passed through DealPlayerCards unchanged.
    /// </summary>
    public static Action<PokerPlayerInfo, List<CardInfo>, int> PokerRoomDealPlayerCards;
    public static Action<PokerGameData, List<CardInfo>, PokerPlayerInfo> PokerRoomDealTableCards;
    /// <summary>
    /// Carries the decision time as a float and a skip flag from WaitingForDecision.
    /// </summary>
    public static Action<PokerPlayerInfo, float, PokerGameData, bool> PokerRoomWaitingForDecisionEvent;
    /// <summary>
    /// The long is the current total chips in the pot at the moment of the action.
    /// </summary>
    public static Action<PokerPlayerInfo, long, bool> PokerRoomPlayerBettingActionEvent;
    public static Action<List<PokerPotInfo>> PokerRoomDivideChipsEvent;
    public static Action<PokerGameData> PokerRoomEndRoundEvent;
    public static Action<List<PokerPlayerInfo>, bool> PokerRoomEndGameEvent;
    public static Action<PokerPlayerInfo> PokerRoomPlayerBustedEvent;
    public static Action<PokerGameData, PokerMemory> SaveGameEvent;

    /// <summary>
    /// Has no raising method here, so callers invoke it directly.
    /// </summary>
    public static Action PokerSpeedUpdated;

    
    public static Action ContinueEvent;
    public static Action HoldEvent;
    public static Action<int, PokerAction, long> PokerDecisionEvent;
    public static Action SkipRoundEvent;

    public static void StartRoom(PokerGameData _gameInfo, PokerMemory _pokerMemory, bool _startedFromSaveData)
    {
        // If a subscriber throws, later subscribers do not run and the exception reaches whoever
        // called the raising method.
        if (PokerRoomStartEvent != null)
        {
            PokerRoomStartEvent(_gameInfo, _pokerMemory, _startedFromSaveData);
        }
    }

    public static void AddPlayers(List<PokerPlayerInfo> _players)
    {
        if (PokerRoomAddPlayersEvent != null)
        {
            PokerRoomAddPlayersEvent(_players);
        }
    }
    public static void AddPlayersToTable(List<PokerPlayerInfo> _newPlayers)
    {
        if (PokerRoomAddPlayersToTableEvent != null)
        {
            PokerRoomAddPlayersToTableEvent(_newPlayers);
        }
    }

    public static void NewRound(PokerGameData _gameInfo)
    {
        if (PokerRoomNewRoundEvent != null)
        {
            PokerRoomNewRoundEvent(_gameInfo);
        }
    }

    public static void PostBlinds(PokerPlayerInfo _playerInfoDB, PokerPlayerInfo _playerInfoSB, PokerPlayerInfo _playerInfoBB)
    {
        if (PokerRoomPostBlindsEvent != null)
        {
            PokerRoomPostBlindsEvent(_playerInfoDB, _playerInfoSB, _playerInfoBB);
        }
    }

    public static void DealPlayerCards(PokerPlayerInfo _playerInfo, List<CardInfo> _cards, int playerCount)
    {
        if (PokerRoomDealPlayerCards != null)
        {
            PokerRoomDealPlayerCards(_playerInfo, _cards, playerCount);
        }
    }

    public static void DealTableCards(PokerGameData _gameData,List<CardInfo> _cards, PokerPlayerInfo _user)
    {
        if (PokerRoomDealTableCards != null)
        {
            PokerRoomDealTableCards(_gameData, _cards, _user);
        }
    }

    public static void WaitingForDecision(PokerPlayerInfo _playerInfo, float _decisionTime, PokerGameData _gameData, bool _skip)
    {
        if (PokerRoomWaitingForDecisionEvent != null)
        {
            PokerRoomWaitingForDecisionEvent(_playerInfo, _decisionTime, _gameData, _skip);
        }
    }

    public static void PlayerBettingAction(PokerPlayerInfo _playerinfo, long _currentTotalChipsInPot, bool _skip)
    {
        if (PokerRoomPlayerBettingActionEvent != null)
        {
            PokerRoomPlayerBettingActionEvent(_playerinfo, _currentTotalChipsInPot, _skip);
        }
    }

    /// <summary>
    /// The parameter is named _winners but typed as a list of pots, the same type PokerGameData
    /// builds in AddToPot.
    /// </summary>
    public static void DivideChips(List<PokerPotInfo> _winners)
    {
        if (PokerRoomDivideChipsEvent != null)
        {
            PokerRoomDivideChipsEvent(_winners);
        }
    }

    public static void EndRound(PokerGameData _gameData)
    {
        if (PokerRoomEndRoundEvent != null)
        {
            PokerRoomEndRoundEvent(_gameData);
        }
    }

    public static void EndGame(List<PokerPlayerInfo> _rankings, bool _leftTable)
    {
        if (PokerRoomEndGameEvent != null)
        {
            PokerRoomEndGameEvent(_rankings, _leftTable);
        }
    }

    public static void PlayerBusted(PokerPlayerInfo _playerInfo)
    {
        if(PokerRoomPlayerBustedEvent != null)
        {
            PokerRoomPlayerBustedEvent(_playerInfo);
        }
    }

    /// <summary>
    /// Hands both the game data and the memory object to each save listener.
    /// </summary>
    public static void SaveGame(PokerGameData _pokerGameData,PokerMemory _pokerMemory)
    {        
        if (SaveGameEvent != null)
        {
            SaveGameEvent(_pokerGameData, _pokerMemory);
        }
    }

    public static void Continue()
    {
        if (ContinueEvent != null)
        {
            ContinueEvent();
        }
    }

    public static void Hold()
    {
        if (HoldEvent != null)
        {
            HoldEvent();
        }
    }

    /// <summary>
    /// _chips defaults to 0, so actions with no amount can omit it.
    /// </summary>
    public static void PokerDecision(int _playerId, PokerAction _action, long _chips = 0)
    {
        if (PokerDecisionEvent != null)
        {
            PokerDecisionEvent(_playerId, _action, _chips);
        }
    }

    public static void SkipRound()
    {
        if (SkipRoundEvent != null)
        {
            SkipRoundEvent();
        }
    }
}
