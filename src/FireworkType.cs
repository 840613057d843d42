/*
 * Two effect kinds, Firework and Light, numbered zero and one.
 */
using System; using System.Collections; using System.Collections.Generic; using UnityEngine;  
using UnityEngine.SceneManagement;


public enum FireworkType
{
    Firework,
    Light
}
