using System;
using System.Collections.Generic;
/*
* Main event handler class for blackjack
* this class contains all the events and their related actions
* new event handlers for databinding can subscribe to events here
* event handlers for logic can subscribe to events here
* original changes can be moved to any event/actions subscribe or unsubscribe
* functions to invoke events are below and can be called anywhere with new parameters
*/
public class BlackjackEventHandler
{
	// events are created below
	// events are initialized to null
	public static Action<BlackjackGameData, bool> BlackjackStartEvent = null;
	/// <summary>
	/// These are public static delegate fields, not C# events, so any code can replace every
	/// subscriber with "=" or invoke them directly. Subscribers must unsubscribe, since a static
	/// field keeps them alive.
	/// </summary>
	public static Action<BlackjackGameData> BlackjackAddPlayersEvent = null;
	public static Action<BlackjackGameData> BlackjackNewRoundEvent = null;
	public static Action<BlackjackHandInfo, BlackjackPlayerInfo, BlackjackGameData> BlackjackWaitingForBetEvent = null;
	public static Action<BlackjackHandInfo, BlackjackPlayerInfo> BlackjackPlayerBetActionEvent = null;
	public static Action<BlackjackGameData> BlackjackDealCardsEvent = null;
	public static Action<List<BlackjackAction>, BlackjackHandInfo, BlackjackPlayerInfo, BlackjackGameData> BlackjackWaitingForHandActionEvent = null;
	public static Action<BlackjackHandInfo, BlackjackPlayerInfo, BlackjackGameData> BlackjackHandActionEvent = null;
	public static Action<BlackjackGameData> BlackjackEndRoundEvent = null;
	public static Action<BlackjackGameData> BlackjackEndGameEvent = null;
	public static Action<BlackjackGameData, BlackjackCardData> SaveGameEvent = null;
	public static Action BankruptEvent = null;
	public static Action ContinueEvent = null;
	public static Action HoldEvent = null;
	
	// controller events
	public static Action<int, long, List<List<int>>> BlackjackPlayerBetEvent = null;
	/// <summary>
	/// Controller events carry player input toward the game logic, the opposite direction from the
	/// events above.
	/// </summary>
	public static Action<int, BlackjackAction> BlackjackPlayerActionEvent = null;

	
	// functions to invoke events below
	// you can add new values to invoke events
	/// start room event
	/// <param name="_gameInfo">new game data to feed to the new room</param>
	public static void StartRoom(BlackjackGameData _gameInfo, bool _startedFromSaveData)
	{
		// Invoking a null delegate throws NullReferenceException, so each raise is a no-op while
		// nobody is subscribed. The field is read twice, so an unsubscribe on another thread
		// between the check and the call could still throw.
		if(BlackjackStartEvent != null)
		{
			// Subscribers run in the order they subscribed. An exception in one skips the rest and
			// reaches the caller of StartRoom.
			BlackjackStartEvent(_gameInfo, _startedFromSaveData);
		}
	}
	
	/// add players event
	/// <param name="_gameInfo">game data to show in the ui already there</param>
	public static void AddPlayers(BlackjackGameData _gameInfo)
	{
		if(BlackjackAddPlayersEvent != null)
		{
			BlackjackAddPlayersEvent(_gameInfo);
		}
	}
	
	/// new round event
	/// <param name="_gameInfo">new game data with updated values</param>
	public static void NewRound(BlackjackGameData _gameInfo)
	{
		if(BlackjackNewRoundEvent != null)
		{
			BlackjackNewRoundEvent(_gameInfo);
		}
	}
	
	/// waiting for bet event
	/// <param name="_handInfo">the hand we are betting</param>
	/// <param name="_playerInfo">the player making the bet</param>
	/// <param name="_gameInfo">new game data with all values</param>
	public static void WaitingForBet(BlackjackHandInfo _handInfo, BlackjackPlayerInfo _playerInfo, BlackjackGameData _gameInfo)
	{
		if(BlackjackWaitingForBetEvent != null)
		{
			BlackjackWaitingForBetEvent(_handInfo, _playerInfo, _gameInfo);
		}	
	}
	
	/// player bet event
	/// <param name="_handInfo">the hand we are betting with new values</param>
	/// <param name="_playerInfo">the player making the bet</param>
	public static void PlayerBetAction(BlackjackHandInfo _handInfo, BlackjackPlayerInfo _playerInfo)
	{
		if(BlackjackPlayerBetActionEvent != null)
		{
			BlackjackPlayerBetActionEvent(_handInfo, _playerInfo);
		}
	}
	
	/// deal cards event
	/// <param name="_gameInfo">all the players and dealer with new values</param>
	public static void DealCards(BlackjackGameData _gameInfo)
	{
		if(BlackjackDealCardsEvent != null)
		{
			BlackjackDealCardsEvent(_gameInfo);
		}
	}

	/// waiting for hand action event
	/// <param name="_actions">a list of possible actions the player can take</param>
	/// <param name="_handInfo">the current hand we are on</param>
	/// <param name="_playerInfo">the player we are taking actions on</param>
	/// <param name="_gameInfo">all the game data with all the new values</param>
	public static void WaitingForHandAction(List<BlackjackAction> _actions, BlackjackHandInfo _handInfo, BlackjackPlayerInfo _playerInfo, BlackjackGameData _gameInfo)
	{
		if(BlackjackWaitingForHandActionEvent != null)
		{
			// The same list instance goes to every subscriber, so a change made by one listener is
			// seen by the ones after it.
			BlackjackWaitingForHandActionEvent(_actions, _handInfo, _playerInfo, _gameInfo);
		}
	}
	
	/// player hand action event
	/// <param name="_handInfo">the current hand we are on and the new values</param>
	/// <param name="_playerInfo">the player we are taking actions on</param>
	public static void PlayerHandAction(BlackjackHandInfo _handInfo, BlackjackPlayerInfo _playerInfo, BlackjackGameData _gameInfo)
	{
		if(BlackjackHandActionEvent != null)
		{
			BlackjackHandActionEvent(_handInfo, _playerInfo, _gameInfo);
		}
	}
	
	/// end round event
	/// <param name="_gameInfo">new game data with updated values</param>
	public static void EndRound(BlackjackGameData _gameInfo)
	{
		if(BlackjackEndRoundEvent != null)
		{
			BlackjackEndRoundEvent(_gameInfo);
		}
	}
	
	/// end game event
	/// <param name="_gameInfo">new game data with updated values</param>
	public static void EndGame(BlackjackGameData _gameInfo)
	{
		if(BlackjackEndGameEvent != null)
		{
			BlackjackEndGameEvent(_gameInfo);
		}
	}
	
	/// <summary>
	/// Hands the game and card data to whichever listener does the saving. With no subscriber,
	/// nothing is saved.
	/// </summary>
	public static void SaveGame(BlackjackGameData _gameInfo, BlackjackCardData _cardData)
	{
		if(SaveGameEvent != null)
		{
			SaveGameEvent(_gameInfo, _cardData);
		}
	}
	
	/// bankrupt event
	public static void Bankrupt()
	{
		if(BankruptEvent != null)
		{
			BankruptEvent();
		}
	}
	
	/// continue event
	public static void Continue()
	{
		if(ContinueEvent != null)
		{
			ContinueEvent();
		}
	}
	
	/// hold event
	public static void Hold()
	{
		if(HoldEvent != null)
		{
			HoldEvent();
		}
	}
	
	// controller events
	/// player bet request from the controller
	/// <param name="_playerIndex">the player making the bet</param>
	/// <param name="_betAmount">the amount being bet</param>
	/// <param name="_chipValues">the chips making up the bet</param>
	public static void BlackjackPlayerBet(int _playerIndex, long _betAmount, List<List<int>> _chipValues)
	{
		if(BlackjackPlayerBetEvent != null)
		{
			// The nested chip list is passed by reference, not copied.
			BlackjackPlayerBetEvent(_playerIndex, _betAmount, _chipValues);
		}
	}
	
	/// player action request from the controller
	/// <param name="_playerIndex">the player taking the action</param>
	/// <param name="_action">the chosen action</param>
	public static void BlackjackPlayerAction(int _playerIndex, BlackjackAction _action)
	{
		if(BlackjackPlayerActionEvent != null)
		{
			BlackjackPlayerActionEvent(_playerIndex, _action);
		}
	}
}
