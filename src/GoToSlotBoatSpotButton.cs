/*
 * Mini-menu button that opens the boat spot named by spotId, marks itself ALERT when slot free
 * spins are available and, when enabled, shows a level lock or the unlocked state.
 */
using UnityEngine;
using UnityEngine.UI;

public class GoToSlotBoatSpotButton : MiniMenuSubButtonBase
{
    public string spotId;
    
    [SerializeField] private GameObject m_LevelLockGameObject;
    [SerializeField] private Text m_LevelLockText;
    [SerializeField] private Image m_ButtonIcon;
    [SerializeField] private Image m_AlertImage;

    public override void OnClick()
    {
        // Opens the spot only if WorldManager finds it, but always raises the base click event.
        BoatSpot boatSpot = WorldManager.Instance.GetBoatSpot(spotId);

        if (boatSpot != null)
            boatSpot.ClickedSpot();

        base.OnClick();
    }

    /// <summary>
    /// Overrides the base hook fed by SlotsManager.OnFreeSpinAvailable. Free spins set ALERT and
    /// otherwise the state becomes NONE; OnEnable treats NONE as not-alert and turns it into
    /// UNLOCKED.
    /// </summary>
    public override void OnFreeSpinAvailable(bool available)
    {
        if (available)
            MiniMenuSubButtonStateChanged(MiniMenuSubButtonState.ALERT);
        else
            MiniMenuSubButtonStateChanged(MiniMenuSubButtonState.NONE);
    }

    /// <summary>
    /// Spots with a UserLevelLock of 0 or less leave the state untouched. Example: with a lock of 5
    /// and user level 3, the icon is dimmed to half alpha and the state is LOCKED, which replaces a
    /// pending ALERT.
    /// </summary>
    private void OnEnable()
    {
        if (WorldManager.Instance != null)
        {
            BoatSpot boatSpot = WorldManager.Instance.GetBoatSpot(spotId);
            if (boatSpot.UserLevelLock > 0)
            {
                if (boatSpot.UserLevelLock > LevelManager.Instance.GetUserLevel())
                {
                    m_LevelLockText.text = boatSpot.UserLevelLock.ToString();

                    m_LevelLockGameObject.SetActive(true);

                    m_ButtonIcon.color = new Color32(255, 255, 255, 128);

                    MiniMenuSubButtonStateChanged(MiniMenuSubButtonState.LOCKED);
                }
                else
                {
                    m_LevelLockGameObject.SetActive(false);

                    m_ButtonIcon.color = new Color32(255, 255, 255, 255);

                    // A pending free-spin ALERT survives unlocking and its alert image is shown.
                    if (MiniMenuSubButtonState != MiniMenuSubButtonState.ALERT)
                    {
                        MiniMenuSubButtonStateChanged(MiniMenuSubButtonState.UNLOCKED);
                        m_AlertImage.gameObject.SetActive(false);
                    }
                    else
                        m_AlertImage.gameObject.SetActive(true);
                }
            }
        }
    }
}
