/*
 * Keeps one scene-wide instance that plays a back and a front confetti particle layer with a
 * caller-chosen material, and stops both on request.
 */
using UnityEngine;

public class ConfettiManager : MonoBehaviour
{
    public static ConfettiManager Instance;
    public ParticleSystem confettiBack;
    public ParticleSystem confettiFront;
    public Material confettiMaterial;

    private void Awake()
    {
        if (Instance == null)
        {
            Instance = this;
        }
        else
        {
            // Later copies destroy their whole GameObject, so Instance stays the first one.
            Destroy(this.gameObject);
        }
    }

    public void ShowConfetti(Material material)
    {
        confettiBack.GetComponent<ParticleSystemRenderer>().material = material;
        confettiFront.GetComponent<ParticleSystemRenderer>().material = material;
        confettiBack.Play();
        confettiFront.Play();
    }


    public void StopConfetti()
    {
        confettiBack.Stop();
        confettiFront.Stop();
    }

}
