/*
 * Measures how long each scene takes to load, from SceneLoader's load request to Unity's
 * sceneLoaded callback. The object persists across scenes so timing spans the switch. The latest
 * time and a per-scene average are drawn on screen with OnGUI. Holding the configured key and
 * pressing the other clears all figures.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;

public class SceneLoadDebug : MonoBehaviour
{
    [Header ("Settings")]
    [SerializeField] Vector2 m_DebugPosition = new Vector2 (10, 250);
    [SerializeField, Range (0, 3)] float m_OutlineOffset = 1;

    [Space (20), Header ("Key Combination")]
    [SerializeField] KeyCode m_Hold = KeyCode.LeftShift;
    [SerializeField] KeyCode m_Press = KeyCode.T;

    [Space (20), Header ("Scenes To Ignore")]
    [SerializeField] List<string> m_Scenes = new List<string> ();

    /// <summary>
    /// Time.time is scaled game time, so a changed time scale distorts the figures.
    /// </summary>
    float m_LoadStartTime;
    float m_LoadTime;

    Dictionary<string, List<float>> m_LoadTimes = new Dictionary<string, List<float>> ();
    Dictionary<string, float> m_AverageLoadTimes = new Dictionary<string, float> ();

    void Awake()
    {
        DontDestroyOnLoad (gameObject);

        SceneLoader.OnLoadScene += LoadingStart;
        SceneManager.sceneLoaded += LoadingEnd;
    }

    void OnDestroy()
    {
        SceneLoader.OnLoadScene -= LoadingStart;
        SceneManager.sceneLoaded -= LoadingEnd;
    }

    void Update()
    {
        CheckForKeyCombination ();
    }

    void CheckForKeyCombination()
    {
        if (Input.GetKeyDown (m_Press) && Input.GetKey (m_Hold))
        {
            ResetLoadTimes ();
        }
    }

    void LoadingStart()
    {
        m_LoadStartTime = Time.time;
    }

    void LoadingEnd(Scene scene, LoadSceneMode mode)
    {
        // If no load request preceded this callback, the time is measured from the last start, or
        // from zero at startup.
        m_LoadTime = Time.time - m_LoadStartTime;
        // The latest time is shown even for ignored scenes, since the ignore check happens inside
        // AddLoadTime.
        AddLoadTime (scene.name, m_LoadTime);
    }

    void AddLoadTime(string sceneName, float time)
    {
        if (IgnoreScene (sceneName))
            return;

        if (!m_LoadTimes.ContainsKey (sceneName))
        {
            m_LoadTimes.Add (sceneName, new List<float> ());
        }

        m_LoadTimes[sceneName].Add (time);
        UpdateAverageLoadTime (sceneName);
    }

    void UpdateAverageLoadTime(string sceneName)
    {
        if (!m_AverageLoadTimes.ContainsKey (sceneName))
        {
            m_AverageLoadTimes.Add (sceneName, 0);
        }

        float tempTotal = 0;

        for (int i = 0; i < m_LoadTimes[sceneName].Count; i++)
        {
            tempTotal += m_LoadTimes[sceneName][i];
        }

        // The average is rebuilt from the whole list on each load: loads of 2.0 and 3.0 seconds
        // give 2.5.
        m_AverageLoadTimes[sceneName] = tempTotal / m_LoadTimes[sceneName].Count;
    }

    void ResetLoadTimes()
    {
        m_LoadTime = 0;
        // Fresh dictionaries discard every scene's history, so averages restart from the next
        // load.
        m_AverageLoadTimes = new Dictionary<string, float> ();
        m_LoadTimes = new Dictionary<string, List<float>> ();
    }

    bool IgnoreScene(string sceneName)
    {
        for (int i = 0; i < m_Scenes.Count; i++)
        {
            if (m_Scenes[i].ToUpper () == sceneName.ToUpper ())
            {
                return true;
            }
        }

        return false;
    }

    void OnGUI()
    {
        float offset = m_DebugPosition.y;

        //Current Load
        DrawLabelWithOutline (new Rect (m_DebugPosition.x, m_DebugPosition.y, 500, 20), "Load time: " + m_LoadTime + " second(s)", m_OutlineOffset);

        //Average Load Time
        offset += 20;

        // The first scene line lands 40 pixels below the top label, leaving one empty row: with
        // the default y of 250, it is drawn at 290, the next at 310.
        foreach (string sceneName in m_AverageLoadTimes.Keys)
        {
            offset += 20;
            DrawLabelWithOutline (new Rect (m_DebugPosition.x, offset, 500, 20), sceneName + ": " + m_AverageLoadTimes[sceneName] + " second(s)", m_OutlineOffset);
        }
    }

    GUIStyle GetStyle(Color color)
    {
        return new GUIStyle ()
        {
            normal =
            {
                textColor = color
            },
            fontStyle = FontStyle.Bold,
            fontSize = 20
        };
    }

    /// <summary>
    /// Drawing the text in black shifted left, right, up and down by the offset, then in white on
    /// top, gives a readable outline on any background.
    /// </summary>
    void DrawLabelWithOutline(Rect rect, string text, float outlineOffset)
    {
        Rect rx1 = new Rect (rect.x - outlineOffset, rect.y, rect.width, rect.height);
        Rect rx2 = new Rect (rect.x + outlineOffset, rect.y, rect.width, rect.height);

        Rect ry1 = new Rect (rect.x, rect.y - outlineOffset, rect.width, rect.height);
        Rect ry2 = new Rect (rect.x, rect.y + outlineOffset, rect.width, rect.height);

        GUI.Label (rx1, text, GetStyle (Color.black));
        GUI.Label (rx2, text, GetStyle (Color.black));

        GUI.Label (ry1, text, GetStyle (Color.black));
        GUI.Label (ry2, text, GetStyle (Color.black));

        GUI.Label (rect, text, GetStyle (Color.white));
    }
}
