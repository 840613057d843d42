/*
 * Keeps one HUD that survives scene loads and exposes the waypoint chains that reward particles
 * follow to the chips, tickets and profile buttons. MoveParticlesComp reads these arrays through
 * HUD.Instance.
 */
using UnityEngine;
using UnityEngine.UI;

public class HUD : MonoBehaviour
{
    [SerializeField] private Transform[] m_ParticlePathToChipsButton;
    [SerializeField] private Transform[] m_ParticlePathToTicketsButton;
    [SerializeField] private Transform[] m_ParticlePathToProfileButton;

    public Transform[] ParticlePathToChipsButton
    {
        get
        {
            return m_ParticlePathToChipsButton;
        }
    }

    public Transform[] ParticlePathToTicketsButton
    {
        get
        {
            return m_ParticlePathToTicketsButton;
        }
    }

    public Transform[] ParticlePathToProfileButton
    {
        get
        {
            return m_ParticlePathToProfileButton;
        }
    }

    public static HUD Instance
    {
        get;
        private set;
    }

    private void Awake()
    {
        CreateInstance();
    }

    /// <summary>
    /// A second HUD that wakes while one already exists destroys its own GameObject, so Instance
    /// keeps pointing at the first.
    /// </summary>
    private void CreateInstance()
    {
        if ( Instance )
        {
            Destroy( gameObject );
            return;
        }
        Instance = this;
        DontDestroyOnLoad( gameObject );
    }

    private void Start()
    {
        GameEvents.SetUserInfoManual( PlayerManager.Instance.UserInfo );
    }
}
