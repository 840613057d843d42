/*
 * A singleton that reports the device screen's safe area. The SafeArea property reads
 * Screen.safeArea on every access, so it always gives the current value. Awake copies the same
 * rectangle into a private field. When the debug flag is set, Awake also logs the raw safe area,
 * the screen size and the resulting values.
 */
using UnityEngine;

public class SafeAreaManager : Singleton<SafeAreaManager>
{
    private Rect m_SafeArea;
    private bool m_Debug = false;

    public Rect SafeArea
    {
        get
        {
            return Screen.safeArea;
        }
    }

    void Awake ()
    {
        if (m_Debug)
        {
            Debug.Log("<color=blue>[SafeAreaManager]</color> Screen.safeArea x: " + Screen.safeArea.x + ", y: " + Screen.safeArea.y + ", w: " + Screen.safeArea.width + ", h: " + Screen.safeArea.height);
            Debug.Log("<color=blue>[SafeAreaManager]</color> Screen.width: " + Screen.width + ", Screen.height: " + Screen.height);
        }
        m_SafeArea = new Rect(Screen.safeArea.x, Screen.safeArea.y, Screen.safeArea.width, Screen.safeArea.height);
        if (m_Debug)
        {
            Debug.Log("<color=blue>[SafeAreaManager]</color> <b>safeArea</b> x: " + SafeArea.x + ", y: " + SafeArea.y + ", w: " + SafeArea.width + ", h: " + SafeArea.height);
        }
    }
}
