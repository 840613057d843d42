/*
 * Event data carrying a totalAmount, passed to ParticleReachedChips handlers.
 */
using System;

public class ParticleEventArgs : EventArgs
{
    internal long totalAmount;
}
