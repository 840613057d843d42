/*
 * Draws a stack of chip sprites that grows with a bet slider. Init gives every chip a random
 * sideways jitter and turns minBet/maxBet into a lowest percentage. It also gets per-row sprite
 * lists for maxBet from FichesCalculator and works out a minimum sprite count for each row.
 * UpdateFicheStack trims a copy of those lists for a slider fraction and hands each list to a
 * FicheRow, hiding rows beyond the data. Init must run before UpdateFicheStack, because _values
 * and the minimum indexes are only set there.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using DG.Tweening;

public class BetSliderFicheStack : MonoBehaviour
{
    private const int STACK_STEPS = 1;
    [SerializeField] private List<FicheRow> m_Rows = new List<FicheRow>();
    private readonly int m_MaxRows = 3;
    private readonly float m_VerticalOffset = 10;
    private readonly float m_HorizontalOffsetMin = -2;
    private readonly float m_HorizontalOffsetMax = 2;

    private List<List<Sprite>> _values;
    private long m_Value;
    private int _totalAmountOfChips;
    /// <summary>
    /// One entry per row, so _values may hold at most three rows.
    /// </summary>
    private List<int> _minRowIndexList = new List<int> {0, 0, 0};
    private int _lowestPercentage;
    private Dictionary<int, List<List<Sprite>>> _ficheStacksPerPercentage;

    private int m_UsedRows;
    public int usedRows => m_UsedRows;

    public void Init(long minBet, long maxBet)
    {
        SetFichesOffsets();

        // Whole percent rounded up, e.g. minBet 50 and maxBet 200 give 25.
        _lowestPercentage = Mathf.CeilToInt(100f * minBet / maxBet);
        _values = FichesCalculator.GetRaiseStackData(maxBet);
        CalculateMinimumRowIndexes();
        UpdateFicheStack(0);
    }

    private void CalculateMinimumRowIndexes()
    {
        for (int i = 0; i < _values.Count; i++)
        {
            int lastIndex = _values[i].Count - 1;
            // Scales the lowest percentage onto this row's indexes, e.g. 25% of lastIndex 8 gives
            // ceil(2.0) = 2 sprites kept at slider 0.
            int minIndex = Mathf.CeilToInt(_lowestPercentage/ 100f * lastIndex);
            _minRowIndexList[i] = minIndex;
        }
    }

    private List<List<Sprite>> GetFicheStackFromSlidebarPercentage(float betPercentage)
    {
        // Trims a copy so that _values stays intact for later slider moves.
        List<List<Sprite>> ficheStack = CopyFicheStack(_values);

        for (int i = 0; i < ficheStack.Count; i++)
        {
            int minIndex = _minRowIndexList[i];
            int lastIndex = ficheStack[i].Count - 1;
            // betPercentage is a 0..1 fraction. With minIndex 2, lastIndex 8 and 0.5 this gives
            // round(2 + 0.5 * 6) = 5, so sprites 0..4 remain. At 1 it keeps 8 of the 9 sprites.
            int sliceStartIndex = Mathf.RoundToInt(minIndex + betPercentage * (lastIndex - minIndex));
            int amountToRemove = ficheStack[i].Count - sliceStartIndex;
            ficheStack[i].RemoveRange(sliceStartIndex, amountToRemove);
        }
        return ficheStack;
    }

    private List<List<Sprite>> CopyFicheStack(List<List<Sprite>> ficheStack)
    {
        List<List<Sprite>> copyList = new List<List<Sprite>>();
        for (int i = 0; i < ficheStack.Count; i++)
        {
            copyList.Add(new List<Sprite>(ficheStack[i]));
        }

        return copyList;
    }

    public void UpdateFicheStack(float betPercentage)
    {
        List<List<Sprite>> ficheStack = GetFicheStackFromSlidebarPercentage(betPercentage);

        // Counts the rows left with at least one sprite. It is exposed through usedRows.
        int usedRows = 0;
        for (int i = 0; i < ficheStack.Count; i++)
        {
            if (ficheStack[i].Count > 0)
                usedRows++;
        }

        m_UsedRows = usedRows;

        SetStackValue(ficheStack);
    }

    void SetFichesOffsets()
    {
        for (int i = 0; i < m_Rows.Count; i++)
        {
            m_Rows[i].SetFicheOffsetInRow(m_VerticalOffset);
            for (int k = 0; k < m_Rows[i].fiches.Count; k++)
            {
                // The jitter is drawn once per chip in Init, between -2 and 2, so the stack looks
                // uneven but holds still while the slider moves.
                m_Rows[i].fiches[k].SetHorizontalOffset(UnityEngine.Random.Range(m_HorizontalOffsetMin, m_HorizontalOffsetMax));
            }
        }
    }

    public void SetStackValue(List<List<Sprite>> values)
    {
        int rowLenght = values.Count;

        // Too many rows logs a warning and leaves every row as it was.
        if (rowLenght > m_MaxRows)
        {
            Debug.LogWarning("Could not set Fiche Stack value. Max " + m_MaxRows + " rows allowed.");
            return;
        }

        // m_Rows needs at least m_MaxRows entries. Rows with data are filled and shown, and the
        // rest are hidden by alpha.
        for (int i = 0; i < m_MaxRows; i++)
        {
            if(i < rowLenght)
            {
                m_Rows[i].SetRowValue(values[i]);
            }
            else
            {
                m_Rows[i].ResetFiches();
            }
        }
    }

    public void Reset()
    {
    }
}
