/*
 * One step of the spin progress row. It stores a state, and SetState shows either its unfinished
 * or its finished object. Active and Cooldown look the same here; only Completed switches to the
 * finished object.
 */
using UnityEngine;
using UnityEngine.UI;

public class SpinProgressEntry : MonoBehaviour
{
    SpinState m_State;
    /// <summary>
    /// Setting State only stores the value; the visuals change only when SetState is called.
    /// </summary>
    public SpinState State
    {
        get
        {
            return m_State;
        }
        set
        {
            m_State = value;
        }
    }
    [SerializeField]
    private UnityEngine.UI.Image m_Color;
    [SerializeField]
    private UnityEngine.UI.Image m_Checkmark;
    [SerializeField]
    [Space]
    private Color m_ActiveColor;
    [SerializeField]
    private Color m_CooldownColor;
    [SerializeField]
    private Color m_CompletedColor;

    private void Start()
    {

    }

    private void Update()
    {

    }
    [SerializeField]
    [Space]
    private GameObject m_NotFinished;
    [SerializeField]
    private GameObject m_Finished;
    public void SetState(SpinState state, bool animate)
    {
        // A value outside the three cases leaves both objects as they were.
        switch (state)
        {
            case SpinState.Active:
                m_NotFinished.SetActive(true);
                m_Finished.SetActive(false);
                break;

            case SpinState.Cooldown:
                m_NotFinished.SetActive(true);
                m_Finished.SetActive(false);
                break;

            case SpinState.Completed:
                m_NotFinished.SetActive(false);
                m_Finished.SetActive(true);

                break;


        }

    }
}
