/*
 * Pools MoveParticlesComp objects for menu particle effects. Awake claims the static Instance,
 * builds _preloadedParticlesAmount inactive copies of _particle under this transform, and
 * subscribes to MoveParticlesComp's static events. SpawnParticles activates the first inactive
 * pooled copy, or the single _NoOpacityParticle when opacity is false, places it and starts it
 * moving. When a pooled copy reports arrival it is deactivated so it can be reused, and arrival
 * events that carry an ID are passed on through the menu-level static delegates.
 */
using System.Collections.Generic;
using UnityEngine;

public class MenuParticleManager : MonoBehaviour
{
    #region Fields

    public static MenuParticleManager Instance;

    [SerializeField] private int _preloadedParticlesAmount;

    [SerializeField] private MoveParticlesComp _particle;

    [SerializeField] private MoveParticlesComp _NoOpacityParticle;

    /// <summary>
    /// The pool; an entry counts as free while its GameObject is inactive, which is the only test
    /// SpawnParticles uses.
    /// </summary>
    private List<MoveParticlesComp> _spawnedParticles = new List<MoveParticlesComp>();

    public static MenuFirstParticleReachedDestination OnMenuFirstParticleReachedDestination;

    public delegate void MenuFirstParticleReachedDestination(string ID);

    public static MenuPariclesReachedDestination OnMenuParticlesReachedDestination;

    public delegate void MenuPariclesReachedDestination(string ID);
    #endregion

    #region BuildIn Methods

    void Awake()
    {
        if (Instance == null)
        {
            Instance = this;
        }
        else
        {
            Destroy(this);
        }

        PreloadParticles();
        MoveParticlesComp.OnFirstParticleHitDestination += OnFirstParticleHitDestination;
        MoveParticlesComp.OnParticleReachedDestination += OnParticleReachedDestination;
    }

    void OnDestroy()
    {
        MoveParticlesComp.OnFirstParticleHitDestination -= OnFirstParticleHitDestination;
        MoveParticlesComp.OnParticleReachedDestination -= OnParticleReachedDestination;
    }

    /// <summary>
    /// Only forwards when an ID was given, so particles spawned without an ID raise no menu-level
    /// event.
    /// </summary>
    void OnFirstParticleHitDestination(MoveParticlesComp comp, string ID = null)
    {
        if (ID != null && OnMenuFirstParticleReachedDestination != null)
        {
            OnMenuFirstParticleReachedDestination(ID);
        }
    }

    void OnParticleReachedDestination(MoveParticlesComp comp, string ID = null)
    {
        if (ID != null && OnMenuParticlesReachedDestination != null)
        {
            OnMenuParticlesReachedDestination(ID);
        }

        // Matching against the pool means only pooled copies are reset here; _NoOpacityParticle is
        // not in the list and is left as it is.
        for (int i = 0; i < _spawnedParticles.Count; i++)
        {
            if (_spawnedParticles[i] == comp)
            {
                ResetParticles(_spawnedParticles[i]);
            }
        }
    }

    void PreloadParticles()
    {
        for (int i = 0; i < _preloadedParticlesAmount; i++)
        {
            var particle = Instantiate<MoveParticlesComp>(_particle, transform, false);
            particle.gameObject.SetActive(false);
            _spawnedParticles.Add(particle);
        }
    }

    void ResetParticles(MoveParticlesComp comp)
    {
        comp.gameObject.SetActive(false);
        // Vector2.zero becomes a Vector3 with z 0; this sets the world position, unlike
        // SpawnParticles, which sets localPosition.
        comp.gameObject.transform.position = Vector2.zero;
    }

    /// <summary>
    /// With opacity on, only one pooled copy is used per call, and if all are active nothing is
    /// spawned: with a pool of 3 and three still flying, a fourth call does nothing.
    /// </summary>
    public void SpawnParticles(Vector2 position, ParticleTarget target, long amount, float delay = 0.5f, string ID = null, bool opacity = true)
    {
        if (opacity)
        {
            for (int i = 0; i < _spawnedParticles.Count; i++)
            {
                if (!_spawnedParticles[i].gameObject.activeSelf)
                {
                    _spawnedParticles[i].gameObject.SetActive(true);
                    // Copies are children of this manager, so position is read relative to the
                    // manager's transform.
                    _spawnedParticles[i].gameObject.transform.localPosition = position;
                    _spawnedParticles[i].MoveParticles(target, amount, delay, ID);
                    break;
                }
            }
        }
        else
        {
            // The same single object is used on every call, even if it is still active from an
            // earlier one.
            _NoOpacityParticle.gameObject.SetActive(true);
            _NoOpacityParticle.gameObject.transform.localPosition = position;
            _NoOpacityParticle.MoveParticles(target, amount, delay, ID);
        }
    }

    #endregion
}
