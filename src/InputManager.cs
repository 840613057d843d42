/*
 * Raises OnKeyDownInput for every key that goes down in a frame, outside release builds only. Init
 * must run first to cache all KeyCode values, which Update then checks one by one each frame.
 */
using System.Collections.Generic;
using UnityEngine;

public class InputManager : Singleton<InputManager>
{
    public delegate void OnInput(KeyCode key);
    public static OnInput OnKeyDownInput;

    List<KeyCode> m_KeyCodes;

    public void Init()
    {
        Debug.Log("<color=red>[InputManager]</color> Initialized!");
        m_KeyCodes = GetAllKeyCodes();
    }

    List<KeyCode> GetAllKeyCodes()
    {
        List<KeyCode> ret = new List<KeyCode>();
        foreach (KeyCode keyCode in System.Enum.GetValues(typeof(KeyCode)))
        {
            ret.Add(keyCode);
        }

        return ret;
    }

    /// <summary>
    /// Returns before touching m_KeyCodes in release builds; otherwise, Update before Init hits a
    /// null list.
    /// </summary>
    void Update()
    {
        if (GameManager.Instance.releaseBuild)
        {
            return;
        }

        for (int i = 0; i < m_KeyCodes.Count; i++)
        {
            if (Input.GetKeyDown(m_KeyCodes[i]) && OnKeyDownInput != null)
            {
                OnKeyDownInput(m_KeyCodes[i]);
            }
        }
    }
}
