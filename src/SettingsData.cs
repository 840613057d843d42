/*
 * Player settings. Music and sound effects default to on, and poker speed defaults to 1.
 */
using UnityEngine;

public class SettingsData
{
    public int qualityLevel;
    public bool musicOn = true;
    public bool sfxOn = true;
    public int pokerSpeed = 1;
}
