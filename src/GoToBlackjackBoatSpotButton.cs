/*
 * Mini-menu button that opens the boat spot named by spotId and, each time it is enabled, shows
 * either a level lock or the unlocked state based on the user's level.
 */
using UnityEngine;
using UnityEngine.UI;

public class GoToBlackjackBoatSpotButton : MiniMenuSubButtonBase
{
    public string spotId;
    
    [SerializeField] private GameObject m_LevelLockGameObject;
    [SerializeField] private Text m_LevelLockText;
    [SerializeField] private Image m_ButtonIcon;
    [SerializeField] private Image m_AlertImage;

    /// <summary>
    /// Opens the spot only if WorldManager finds it, but always raises the base click event.
    /// </summary>
    public override void OnClick()
    {
        BoatSpot boatSpot = WorldManager.Instance.GetBoatSpot(spotId);

        if (boatSpot != null)
            boatSpot.ClickedSpot();

        base.OnClick();
    }

    /// <summary>
    /// Spots with a UserLevelLock of 0 or less skip this logic, so the button keeps its earlier
    /// state and images. Example: with a lock of 5 and user level 3, the button shows "5", draws
    /// the icon at half alpha and reports LOCKED.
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

                    // An ALERT state set earlier is kept and its alert image shown; any other
                    // state becomes UNLOCKED.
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
