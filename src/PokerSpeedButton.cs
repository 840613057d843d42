/*
 * Cycles the poker playback speed through 1x, 2x and 3x on each press and shows it as "Nx". It
 * also follows speed changes that arrive through the settings event.
 */
using UnityEngine;
using UnityEngine.UI;

public class PokerSpeedButton : MonoBehaviour
{
    private int currentSpeed = 1;
    private int maxSpeed = 3;

    public Text buttonText;

    private void Start()
    {
        // The controller's speed is cast to int, so any fraction is dropped.
        currentSpeed = (int) PokerController.Instance.GetSpeed();
        buttonText.text = currentSpeed + "x";
        GameEvents.OnSettingsUpdated += OnSettingsUpdated;
    }

    private void OnDestroy()
    {
        GameEvents.OnSettingsUpdated -= OnSettingsUpdated;
    }

    public void UpdateSpeed()
    {
        // Wraps past maxSpeed, so the cycle is 1, 2, 3, 1.
        currentSpeed++;

        if(currentSpeed > maxSpeed)
        {
            currentSpeed = 1;
        }

        buttonText.text = currentSpeed + "x";

        PokerController.Instance.SetSpeed(currentSpeed, true);
    }

    private void OnSettingsUpdated(SettingsData data)
    {
        // The settings value is taken as is, without clamping to 1..maxSpeed.
        currentSpeed = data.pokerSpeed;
        buttonText.text = data.pokerSpeed + "x";
        PokerController.Instance.SetSpeed(data.pokerSpeed, false);
    }
}
