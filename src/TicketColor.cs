/*
 * Ticket colors, numbered zero to three in declaration order.
 */
using System;
using UnityEngine;
using Random = UnityEngine.Random;
using UnityEngine.SceneManagement;
using DG.Tweening;
using UnityEngine.Events;


public enum TicketColor
{
    Blue, Grey, Yellow, Purple 
}
