using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

/// <summary>
/// Display resolution UI dropdown.
/// </summary>
public class ResolutionSettings : DropdownSettings
{
    private readonly string m_ResolutionSaveKey = "RESOLUTION";
    private readonly string m_FullscreenSaveKey = "FULLSCREEN";

    /// <summary>
    /// Reference to the fullscreen toggle to check if fullscreen is on or off.
    /// </summary>
    [SerializeField]
    private Toggle m_Toggle;

    private List<Resolution> m_Resolutions = new List<Resolution>();
    private bool m_Fullscreen = true;
    private CanvasGroup m_ToggleAlpha;

    /// <summary>
    /// Setting this property applies the change right away, so it resizes the screen and saves the
    /// value as well as storing the flag.
    /// </summary>
    public bool fullscreen
    {
        get => m_Fullscreen;
        set
        {
            m_Fullscreen = value;
            SetFullscreenState(value ? 1 : 0);
        }
    }

    /// <summary>
    /// The saved values are applied in Awake, before Start fills the dropdown, so the dropdown's
    /// first value reflects the restored screen size.
    /// </summary>
    private void Awake()
    {
        // The resolution list must be filled before the saved fullscreen state is applied, because
        // fullscreen mode picks the last entry in the list.
        GetResolutions();

        // Check if there is a save value for the fullscreen value. It goes first, so that the saved
        // resolution below replaces the largest one that fullscreen mode picks.
        if (Singleton<SaveAndLoadProxy>.Instance.HasKey(m_FullscreenSaveKey))
        {
            SetFullscreenState(Singleton<SaveAndLoadProxy>.Instance.LoadInt(m_FullscreenSaveKey));
        }

        // Check if there is a save value for the resolution index.
        if (Singleton<SaveAndLoadProxy>.Instance.HasKey(m_ResolutionSaveKey))
        {
            SetResolution(Singleton<SaveAndLoadProxy>.Instance.LoadInt(m_ResolutionSaveKey));
        }
    }

    private void Start()
    {
        AddResolutionsToDropdown();

        m_Toggle.isOn = m_Fullscreen;
        // Fade the toggle's alpha value, if app is not fullscreen.
        m_ToggleAlpha = m_Toggle.GetComponentInChildren<CanvasGroup>();

        m_Toggle.onValueChanged.AddListener(ToggleFullscreen);
        dropdown.onValueChanged.AddListener(UpdatedValue);
    }

    /// <summary>
    /// Triggered when the user updates the dropdown's value.
    /// </summary>
    /// <param name="index">New dropdown value.</param>
    private void UpdatedValue(int index)
    {
        SetResolution(index);
    }

    /// <summary>
    /// Set the display resolution.
    /// </summary>
    /// <param name="index">Index of resolution in the m_Resolutions' array.</param>
    private void SetResolution(int index)
    {
        // An index that is out of range keeps the current screen size and only applies the
        // fullscreen flag, yet the index is still saved.
        if (m_Resolutions.Count > index)
        {
            Screen.SetResolution(m_Resolutions[index].width, m_Resolutions[index].height, m_Fullscreen);
        }
        else
        {
            Screen.SetResolution(Screen.width, Screen.height, m_Fullscreen);
        }

        Singleton<SaveAndLoadProxy>.Instance.SaveInt(m_ResolutionSaveKey, index);
    }

    /// <summary>
    /// Toggle fullscreen on or off.
    /// </summary>
    /// <param name="state">A boolean state value.</param>
    public void ToggleFullscreen(bool state)
    {
        fullscreen = state;

        if (state)
        {
            m_ToggleAlpha.alpha = 1.0f;
        }
        else
        {
            m_ToggleAlpha.alpha = 0.5f;
        }
    }

    /// <summary>
    /// Get the app's available resolutions.
    /// </summary>
    private void GetResolutions()
    {
        if (Screen.resolutions != null)
        {
            // Distinct drops duplicate entries, so each dropdown row maps to one resolution.
            m_Resolutions = Screen.resolutions.Distinct().ToList();
        }
        else
        {
            Debug.LogError("[ResolutionSettings] Couldn't find the screen' resolutions. " +
                           "Screen.resolutions[] is null or empty.");
        }
    }

    /// <summary>
    /// Add the screen's resolutions in to the UI dropdown.
    /// </summary>
    private void AddResolutionsToDropdown()
    {
        List<string> reses = new List<string>();

        for (int i = 0; i < m_Resolutions.Count; i++)
        {
            reses.Add(m_Resolutions[i].width + " x " + m_Resolutions[i].height);
        }

        AddItemsToDropdown(reses);

        // This assignment happens before the change listener is added in Start, so it does not
        // call SetResolution again.
        dropdown.value = GetScreenToResolutionIndex();
    }

    /// <summary>
    /// Get the current screen resolution index from the list of resolutions.
    /// </summary>
    /// <returns>Screen resolution index in the resolutions list.</returns>
    private int GetScreenToResolutionIndex()
    {
        for (int i = 0; i < m_Resolutions.Count; i++)
        {
            if (m_Resolutions[i].width == Screen.width)
            {
                if (m_Resolutions[i].height == Screen.height)
                {
                    return i;
                }
            }
        }

        Debug.LogError("[ResolutionSettings] Couldn't get the screen' resolutions. " +
                       "Screen resolution does not exist in the resolutions list.");

        // Falls back to the first row when the current screen size is not in the list.
        return 0;
    }

    /// <summary>
    /// Set fullscreen menu item on or off, using the boolean state from the saved value or the UI toggle.
    /// </summary>
    /// <param name="state">A state value from the save value.</param>
    private void SetFullscreenState(int state)
    {
        // Windowed mode.
        if (state == 0)
        {
            Screen.SetResolution(Screen.width, Screen.height, false);
        }
        // Fullscreen mode.
        else
        {
            // Get the largest resolution the user can use.
            Resolution maxResAvailable = m_Resolutions.Last();
            Screen.SetResolution(maxResAvailable.width, maxResAvailable.height, true);
        }

        Singleton<SaveAndLoadProxy>.Instance.SaveInt(m_FullscreenSaveKey, state);

        // Any nonzero saved value counts as fullscreen.
        m_Fullscreen = state != 0;
    }
}
