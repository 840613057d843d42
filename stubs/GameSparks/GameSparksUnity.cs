// Stand-in for the GameSparks SDK's GameSparksUnity component, which the game adds to keep the SDK running; here the stand-in needs no host object.
using UnityEngine;

public class GameSparksUnity : MonoBehaviour
{
}
