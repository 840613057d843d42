/*
 * Holds two string identifiers, one for a spot and one for a tournament, on a scene object.
 */
using UnityEngine;

public class BaseSpot : MonoBehaviour
{
    public string spotId;

    public string tournamentId;
}
