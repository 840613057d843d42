/*
 * Holds a particles component reference settable only within this assembly.
 */
using UnityEngine;

public class TicketImage : MonoBehaviour
{
    internal MoveParticlesComp particles;
}
