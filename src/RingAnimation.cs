/*
 * Shows or hides the ring effect by activating or deactivating this whole object.
 */
using UnityEngine;

public class RingAnimation : MonoBehaviour
{
    public ParticleSystem ring;

    public void ShowAnimation()
    {
        base.gameObject.SetActive(true);
    }

    public void HideAnimation()
    {
        base.gameObject.SetActive(false);
    }
}
