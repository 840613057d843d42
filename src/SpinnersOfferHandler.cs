/*
 * Shows the offer panel that matches a spin token name. All three panels are hidden first, so at
 * most one is visible at a time.
 */
using UnityEngine;

public class SpinnersOfferHandler : MonoBehaviour
{
    [SerializeField]
    private GameObject m_SuperSpin;
    [SerializeField]
    private GameObject m_MegaSpin;
    [SerializeField]
    private GameObject m_UltraSpin;

    public void ShowSpin(string spinName)
    {
        HideSpins();

        // An unrecognised name leaves every panel hidden.
        switch(spinName)
        {
            case "superSpinToken":
                m_SuperSpin.SetActive(true);
                break;
            case "megaSpinToken":
                m_MegaSpin.SetActive(true);
                break;
            case "ultraSpinToken":
                m_UltraSpin.SetActive(true);
                break;
        }
    }
    private void HideSpins()
    {
        m_SuperSpin.SetActive(false);
        m_MegaSpin.SetActive(false);
        m_UltraSpin.SetActive(false);

    }
}
