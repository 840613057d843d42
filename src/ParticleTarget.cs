/*
 * Target of a particle effect: None or one of three currencies.
 */
using UnityEngine;
using UnityEngine.UI;


public enum ParticleTarget
{
    None, Chips, Tickets, Reputation
}
