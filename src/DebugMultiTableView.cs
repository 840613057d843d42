/*
 * Lists each player's name and chip stack for the user's table and for another table in two text
 * fields. It refreshes on every end-of-round event and on the first new-round event after Start;
 * ToggleActive shows or hides the whole panel.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using GameSparks.Core;

public class DebugMultiTableView : MonoBehaviour
{
    public Text userTable;
    public Text otherTable;

    void Start()
    {
        PokerEventHandler.PokerRoomNewRoundEvent += NewRoundHandler;
        PokerEventHandler.PokerRoomEndRoundEvent += EndRoundHandler;
    }

    void Update()
    {

    }

    public void ToggleActive()
    {
        if (gameObject.activeInHierarchy)
        {
            gameObject.SetActive (false);
        }
        else
        {
            gameObject.SetActive (true);
        }
    }

    /// <summary>
    /// Fills the tables once from the first new round, then detaches itself, so later new rounds
    /// are ignored and only end-of-round events keep refreshing.
    /// </summary>
    void NewRoundHandler(PokerGameData gameData)
    {
        EndRoundHandler (gameData);
        // unregister
        PokerEventHandler.PokerRoomNewRoundEvent -= NewRoundHandler;
    }

    void EndRoundHandler(PokerGameData gameData)
    {

        // If either field is missing, neither is updated.
        if (!userTable || !otherTable)
        { 
            return;
        }

        var log = "";

        var size = gameData.Players.Count;
        for (int i = 0; i < size; ++i)
        {
            log += gameData.Players[i].Name + ", chips:" + gameData.Players[i].Stack + "\n";
        }

        userTable.text = log;

        log = "";

        size = gameData.OtherTablePlayers.Count;
        for (int i = 0; i < (size); ++i)
        {
            log += gameData.OtherTablePlayers[i].Name + ", chips:" + gameData.OtherTablePlayers[i].Stack + "\n";
        }

        otherTable.text = log;
    }
}
