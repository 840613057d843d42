/*
 * Progress step states: still to come, the current step, and done.
 */
using UnityEngine;
public enum SpinState
{
    Active,
    Cooldown,
    Completed

}
