/*
 * Pairs a GameObject with an inUse flag, so pooled objects can be marked taken or free.
 */
using UnityEngine;

public class SpawnableObject
{
    public GameObject gameObject;
    public bool inUse;
}
