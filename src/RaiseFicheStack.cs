/*
 * Keeps a list of FicheRow rows set in the inspector, next to fixed readonly values: 3 rows, a
 * vertical offset of 10, and a horizontal range from -2 to 2.
 */
using System.Collections.Generic;
using UnityEngine;


public class RaiseFicheStack : MonoBehaviour
{
    [SerializeField] private List<FicheRow> m_Rows = new List<FicheRow>();
    private readonly int m_MaxRows = 3;
    private readonly float m_VerticalOffset = 10f;
    private readonly float m_HorizontalOffsetMin = -2f;
    private readonly float m_HorizontalOffsetMax = 2f;
}
