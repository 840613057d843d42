/*
 * One row of chip images plus a particle effect that moves chips along HUD's path to the chips
 * button. SetRowValue fills the chips from the front with the given sprites and clears the rest.
 * The whole row is shown or hidden through the CanvasGroup alpha, which containsFiches reads back.
 * Start creates the particles from MenuManager's prefab as a child, so MenuManager and HUD
 * instances must exist by then. The particles stay inactive until ShowParticles or MoveParticles.
 */
using System;
using UnityEngine;
using System.Collections.Generic;

[RequireComponent(typeof(MoveParticlesComp))]
public class FicheRow : MonoBehaviour
{
    [SerializeField] private List<Fiche> m_Fiches = new List<Fiche>();

    [SerializeField] private MoveParticlesComp m_MoveParticleComp;
    private CanvasGroup m_RowCanvasGroup;

    /// <summary>
    /// True for any non-zero alpha, i.e. after SetRowEnabled(true).
    /// </summary>
    public bool containsFiches => Convert.ToBoolean(m_RowCanvasGroup.alpha);


    void Start()
    {
        var chipParticlesPrefab = Instantiate(MenuManager.Instance.chipParticles.gameObject, transform);
        chipParticlesPrefab.transform.localPosition = Vector3.zero;
        chipParticlesPrefab.transform.localScale = Vector3.one;

        m_MoveParticleComp = chipParticlesPrefab.GetComponent<MoveParticlesComp>();
        m_MoveParticleComp.path = HUD.Instance.ParticlePathToChipsButton;
        m_MoveParticleComp.gameObject.SetActive(false);

        m_RowCanvasGroup = GetComponent<CanvasGroup>();
    }

    public List<Fiche> fiches
    {
        get
        {
            return m_Fiches;
        }

        set
        {
            m_Fiches = value;
        }
    }

    public void SetRowValue(List<Sprite> values)
    {
        for (int i = 0; i < m_Fiches.Count; i++)
        {
            if(i < values.Count)
            {
                m_Fiches[i].SetFicheSprite(values[i]);
            }
            else
            {
                m_Fiches[i].ClearFiche();
            }
        }
        // The row is shown even when values is empty and every chip was cleared.
        SetRowEnabled(true);
    }

    public void SetRowEnabled(bool enabled)
    {
        if (m_RowCanvasGroup == null)
        {
            m_RowCanvasGroup = GetComponent<CanvasGroup>();
        }
        m_RowCanvasGroup.alpha = enabled ? 1 : 0;
    }

    public void ResetFiches()
    {
        SetRowEnabled(false);
    }

    public void SetFicheOffsetInRow(float offsetBetweenFiches)
    {
        for (int i = 0; i < m_Fiches.Count; i++)
        {
            // Stacks the chips upward, e.g. an offset of 10 puts them at y 0, 10, 20.
            m_Fiches[i].SetHeightOffset(i * offsetBetweenFiches);
        }
    }

    public void ShowParticles()
    {
        m_MoveParticleComp.gameObject.SetActive(true);
        m_MoveParticleComp.EnableEmmission();
    }

    public void HideParticles()
    {
        // Returns early before Start has created the particles or when they are already hidden.
        if (m_MoveParticleComp == null || !m_MoveParticleComp.gameObject.activeSelf)
            return;

        m_MoveParticleComp.gameObject.SetActive(false);
    }

    public void MoveParticles(ParticleTarget target, long amount)
    {
        m_MoveParticleComp.gameObject.SetActive(true);
        m_MoveParticleComp.MoveParticles(target, amount);
    }
}
