/*
 * Base for mini-menu sub-buttons. It hides its GameObject in Awake, forwards slot free-spin
 * notifications to an overridable hook, records its own state and broadcasts state changes and
 * clicks through static events shared by every instance.
 */
using System;
using UnityEngine;

public class MiniMenuSubButtonBase : MonoBehaviour
{
    public static Action OnMiniMenuSubButtonClicked;
    public static Action<MiniMenuSubButtonState> OnMiniMenuSubButtonStateChanged;

    private MiniMenuSubButtonState m_MiniMenuSubButtonState;
    public MiniMenuSubButtonState MiniMenuSubButtonState => m_MiniMenuSubButtonState;

    /// <summary>
    /// Stores the state before raising the event, so a listener reading MiniMenuSubButtonState
    /// during the event sees the new value.
    /// </summary>
    public void MiniMenuSubButtonStateChanged(MiniMenuSubButtonState subButtonState)
    {
        m_MiniMenuSubButtonState = subButtonState;
        OnMiniMenuSubButtonStateChanged?.Invoke(subButtonState);
    }

    /// <summary>
    /// Subscribes before hiding itself, so the free-spin hook is connected even while the button
    /// starts inactive.
    /// </summary>
    private void Awake()
    {
        //Adding delegates
        SlotsManager.OnFreeSpinAvailable += OnFreeSpinAvailable;

        //Hide the button initially
        gameObject.SetActive(false);
    }

    private void OnDestroy()
    {
        //Removing delegates
        SlotsManager.OnFreeSpinAvailable -= OnFreeSpinAvailable;
    }

    public virtual void OnFreeSpinAvailable(bool available)
    {
        //Can be overwritten
    }

    public virtual void OnClick()
    {
        OnMiniMenuSubButtonClicked?.Invoke();
    }
}
