/*
 * Each method plays a single named sound through SoundManager.PlayMusic, and takes no arguments.
 */
using UnityEngine;

public class PokerIntroAnimationSounds : MonoBehaviour
{
    #region Public Methodes

    public void PlayImpactSound()
    {
        SoundManager.Instance.PlayMusic("SpotImpact");
    }

    public void PlayEarningSound()
    {
        SoundManager.Instance.PlayMusic("SponsorshipReward");
    }

    public void PlaySwoopSound()
    {
        SoundManager.Instance.PlayMusic("OpenMenu");

    }
    public void PlayFlySound()
    {
        SoundManager.Instance.PlayMusic("Bust");

    }

    #endregion

}
