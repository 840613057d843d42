/*
 * Holds layout numbers for card value labels and builds m_PresetPositions, one label position per
 * player hand. The positions sit on a fixed y and are spread evenly around x = 0, 340 units apart.
 * The getters hand the x offsets and the dealer position to other code.
 */
using DG.Tweening;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class BlackjackCardValue : MonoBehaviour
{
    public Text cardText;
    public Image cardValueImage;
    public List<Vector3> m_PresetPositions;

    int m_StandardY = -134;
    float m_IncreaseX = 30;
    float m_IncreaseXHandDone = -30;
    Vector3 m_DealerPosition = new Vector3(0, 80, 0);

    public float IncreaseX()
    {
        return m_IncreaseX;
    }

    public float IncreaseXHandDone()
    {
        return m_IncreaseXHandDone;
    }

    public Vector3 DealerPosition()
    {
        return m_DealerPosition;
    }

    /// <summary>
    /// Refills m_PresetPositions for 1 to 4 hands; any other count leaves the list as it was.
    /// Example: 3 hands gives x = -340, 0 and 340, and 4 hands gives -510, -170, 170 and 510, all
    /// at y = -134.
    /// </summary>
    public void GetCardValuePosition(int hands)
    {
        switch (hands)
        {
            case 1:
            m_PresetPositions.Clear();
            m_PresetPositions.Add(new Vector3(0, m_StandardY, 0));
            break;

            case 2:
            m_PresetPositions.Clear();
            m_PresetPositions.Add(new Vector3(-170, m_StandardY, 0));
            m_PresetPositions.Add(new Vector3(170, m_StandardY, 0));
            break;

            case 3:
            m_PresetPositions.Clear();
            m_PresetPositions.Add(new Vector3(-340, m_StandardY, 0));
            m_PresetPositions.Add(new Vector3(0, m_StandardY, 0));
            m_PresetPositions.Add(new Vector3(340, m_StandardY, 0));
            break;

            case 4:
            m_PresetPositions.Clear();
            m_PresetPositions.Add(new Vector3(-510, m_StandardY, 0));
            m_PresetPositions.Add(new Vector3(-170, m_StandardY, 0));
            m_PresetPositions.Add(new Vector3(170, m_StandardY, 0));
            m_PresetPositions.Add(new Vector3(510, m_StandardY, 0));
            break;
        }
    }
}
