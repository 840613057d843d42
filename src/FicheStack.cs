/*
 * Shows a chip stack as up to five rows of chip sprites, using a serialized set of presets where
 * each preset is a parent object plus its rows. Awake sets the chip spacing on every row and then
 * empties them all. SetStackValue picks the preset whose row count matches the data and fills it
 * row by row. The particle methods and GetRowsInUse act only on rows that report holding chips.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class FicheStack : MonoBehaviour
{
    /// <summary>
    /// Preset index n is used for a stack of n + 1 rows, so the list needs at least as many presets
    /// as the largest row count passed in.
    /// </summary>
    [SerializeField] List<FicheStackRowPreset> m_FicheStackPresets = new List<FicheStackRowPreset> ();
    readonly int m_MaxRows = 5;
    readonly float m_OffsetBetweenFiches = 15f;

    void Awake()
    {
        Init ();
    }

    void Init()
    {
        SetOffsets ();
        // Spacing is set before the reset so that rows are laid out with the offset before any
        // chips are placed.
        ClearStack ();
    }

    public void SetStackValue(List<List<Sprite>> values)
    {
        ClearStack ();

        // More rows than the presets support leaves the stack cleared rather than partly drawn.
        if (values.Count > m_MaxRows)
        {
            return;
        }

        if (values.Count == 0)
        {
            ClearStack ();
            return;
        }

        // Example: three sprite lists select preset 2, activate its parent and fill its rows 0 to
        // 2; that preset must have at least three rows.
        int presetIndex = values.Count - 1;
        m_FicheStackPresets[presetIndex].rowParent.SetActive (true);

        for (int i = 0; i < values.Count; i++)
        {
            m_FicheStackPresets[presetIndex].rows[i].SetRowValue (values[i]);
            m_FicheStackPresets[presetIndex].rows[i].HideParticles ();
        }

    }

    void SetOffsets()
    {
        for (int i = 0; i < m_FicheStackPresets.Count; i++)
        {
            for (int j = 0; j < m_FicheStackPresets[i].rows.Count; j++)
            {
                m_FicheStackPresets[i].rows[j].SetFicheOffsetInRow (m_OffsetBetweenFiches);
            }
        }
    }

    void DisableEnabledPresets()
    {
        for (int i = 0; i < m_FicheStackPresets.Count; i++)
        {
            if (m_FicheStackPresets[i].rowParent.gameObject != null)
            {
                if (m_FicheStackPresets[i].rowParent.activeSelf)
                    m_FicheStackPresets[i].rowParent.SetActive (false);
            }
        }
    }

    public void ClearStack()
    {
        for (int i = 0; i < m_FicheStackPresets.Count; i++)
        {
            for (int j = 0; j < m_FicheStackPresets[i].rows.Count; j++)
            {
                m_FicheStackPresets[i].rows[j].ResetFiches ();
                m_FicheStackPresets[i].rows[j].HideParticles ();
            }
        }
    }

    public void ShowParticles()
    {
        for (int i = 0; i < m_FicheStackPresets.Count; i++)
        {
            for (int j = 0; j < m_FicheStackPresets[i].rows.Count; j++)
            {
                if (m_FicheStackPresets[i].rows[j].containsFiches)
                {
                    m_FicheStackPresets[i].rows[j].ShowParticles ();
                }
            }
        }
    }

    public void MoveParticles(ParticleTarget target, long totalAmount)
    {
        for (int i = 0; i < m_FicheStackPresets.Count; i++)
        {
            // The amount is split over all rows of the preset, not just those holding chips: 1000
            // over a preset with 4 rows sends 250 to each row that has chips, truncated to a whole
            // number.
            int rowsInUse = m_FicheStackPresets[i].rows.Count;

            for (int j = 0; j < m_FicheStackPresets[i].rows.Count; j++)
            {
                if (m_FicheStackPresets[i].rows[j].containsFiches)
                {
                    m_FicheStackPresets[i].rows[j].MoveParticles (target, (long)((float)totalAmount / rowsInUse));
                }
            }
        }
    }

    public void HideParticles()
    {
        for (int i = 0; i < m_FicheStackPresets.Count; i++)
        {
            for (int j = 0; j < m_FicheStackPresets[i].rows.Count; j++)
            {
                // Unlike ClearStack, this skips rows whose own object is inactive.
                if (m_FicheStackPresets[i].rows[j].gameObject.activeSelf)
                {
                    m_FicheStackPresets[i].rows[j].HideParticles ();
                }
            }
        }
    }

    /// <summary>
    /// Counts chip-holding rows across every preset, not only the one last activated.
    /// </summary>
    public int GetRowsInUse()
    {
        int rowsInUse = 0;
        for (int i = 0; i < m_FicheStackPresets.Count; i++)
        {
            for (int j = 0; j < m_FicheStackPresets[i].rows.Count; j++)
            {
                if (m_FicheStackPresets[i].rows[j].containsFiches)
                {
                    rowsInUse++;
                }
            }
        }

        return rowsInUse;
    }
}
