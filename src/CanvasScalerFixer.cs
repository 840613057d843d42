/*
 * Looks up the CanvasScaler on the same object at Start, stores it, then calls SetCanvasScaler.
 */
using UnityEngine;
using UnityEngine.UI;

public class CanvasScalerFixer : MonoBehaviour
{
    private CanvasScaler m_CanvasScaler;

    private void Start()
    {
        m_CanvasScaler = GetComponent<CanvasScaler>();
        SetCanvasScaler();
    }

    private void SetCanvasScaler()
    {
    }
}
