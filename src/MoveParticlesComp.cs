/*
 * Flies the particles of a ParticleSystem along jittered Bezier paths into a HUD button, then
 * reports arrival. MoveParticles with a delay restarts the system and waits. The overload without
 * a delay picks the HUD path for the target and starts MoveParticlesRoutine. That routine freezes
 * the live particles, builds one path per particle with SetPath, and starts one MoveSingleParticle
 * coroutine per particle. The first particle to reach its final point raises
 * OnFirstParticleHitDestination and the per-target static event. OnParticleReachedDestination
 * fires once duration has passed after the last particle starts. The ID given to MoveParticles is
 * stored in a shared field, so a second call before a run finishes replaces it.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

[RequireComponent (typeof(ParticleSystem))]
public class MoveParticlesComp : MonoBehaviour
{
    /// <summary>
    /// Starting each event with an empty delegate means it can be raised without a null check; the
    /// delegate fields below do need one.
    /// </summary>
    public static event EventHandler<ParticleEventArgs> ParticleReachedChips = delegate (object a, ParticleEventArgs b)
    {
    };

    public static event EventHandler<ParticleEventArgs> ParticleReachedTickets = delegate (object a, ParticleEventArgs b)
    {
    };

    public static event EventHandler<ParticleEventArgs> ParticleReachedReputation = delegate (object a, ParticleEventArgs b)
    {
    };

    public static event EventHandler<ParticleEventArgs> ParticleReachedTarget = delegate (object a, ParticleEventArgs b)
    {
    };

    public delegate void FirstParticleHitDestination(MoveParticlesComp comp, string ID = null);

    public delegate void ParticleReachedDestination(MoveParticlesComp comp, string ID = null);

    public static FirstParticleHitDestination OnFirstParticleHitDestination;
    public static ParticleReachedDestination OnParticleReachedDestination;
    public Transform other;
    public Transform[] path;

    /// <summary>
    /// Entry i is the control-point array for particle i; nodes[i] is the interpolated point
    /// sequence built from it.
    /// </summary>
    private List<Vector3[]> completePaths;
    private List<IEnumerable<Vector3>> nodes;
    private List<ParticleSystem.Particle> particles;

    internal ParticleSystem particleSystem;
    private ParticleTarget target;
    private long totalAmount;
    private long particleAmount;
    private bool firstParticleReachedTarget;
    private string m_MoveParicleCompID;
    private int currentIndex;

    private void Awake()
    {
        nodes = new List<IEnumerable<Vector3>>();
        particles = new List<ParticleSystem.Particle>();
        completePaths = new List<Vector3[]>();
        particleSystem = GetComponent<ParticleSystem>();
        if (particleSystem == null)
        {
            return;
        }

        // Unity only accepts a new randomSeed while the system is stopped, hence the Stop, seed,
        // Play order.
        particleSystem.Stop();
        particleSystem.randomSeed = (uint)UnityEngine.Random.Range(0, 9999999);
        particleSystem.Play();
    }

    /// <summary>
    /// Builds path.Length + 1 control points. Slot 0 is the particle's current position. Each
    /// waypoint except the last gets up to 0.5 random offset in x and y, so particles take slightly
    /// different routes. The last point is exact, so every particle ends on the button. For
    /// example, a 3-transform path gives: start, jittered path[0], jittered path[1], exact path[2].
    /// </summary>
    private void SetPath(int index, Vector3 startPosition)
    {
        completePaths.Insert(index, new Vector3[path.Length + 1]);

        completePaths[index][0] = startPosition;

        for (int j = 0; j < path.Length; j++)
        {
            if (j != path.Length - 1)
            {
                completePaths[index][j + 1] = path[j].position + new Vector3(UnityEngine.Random.Range(-0.5f, 0.5f),
                                                                             UnityEngine.Random.Range(-0.5f, 0.5f));
            }
            else
            {
                completePaths[index][j + 1] = path[j].position;
            }
        }

        if (index < nodes.Count - 1 && nodes[index] != null)
        {
            nodes[index] = Interpolate.NewBezier(Interpolate.Ease(Interpolate.EaseType.EaseInOutSine),
                completePaths[index],
                1.0f);
        }
        else
        {
            nodes.Insert(index,
                         Interpolate.NewBezier(Interpolate.Ease(Interpolate.EaseType.EaseInOutSine),
                                               completePaths[index],
                                               1.0f));
        }
    }

    public void MoveParticles(ParticleTarget target, long totalAmount, float delay, string ID = null)
    {
        // Reactivates the object, which OnDisable switches off; if a parent is inactive it still
        // is not active in the hierarchy, and the call stops there.
        gameObject.SetActive(true);
        if (!gameObject.activeInHierarchy)
        {
            return;
        }

        particleSystem.enableEmission = true;

        particleSystem.Stop();

        m_MoveParicleCompID = ID;

        particleSystem.Play();

        StartCoroutine(DelayedMove(target, totalAmount, delay));
    }

    private IEnumerator DelayedMove(ParticleTarget target, long totalAmount, float delay)
    {
        yield return new WaitForSeconds(delay);

        MoveParticles(target, totalAmount);
    }

    /// <summary>
    /// Only Chips, Tickets and Reputation have HUD paths; any other target logs an error and
    /// returns. Paths from an earlier run are cleared so SetParticles can rebuild them from index 0
    /// upward.
    /// </summary>
    public void MoveParticles(ParticleTarget target, long totalAmount)
    {
        SoundManager.Instance.PlaySound("RewardParticles");
        firstParticleReachedTarget = false;
        switch (target)
        {
            case ParticleTarget.Chips:
                path = HUD.Instance.ParticlePathToChipsButton;
                break;
            case ParticleTarget.Tickets:
                path = HUD.Instance.ParticlePathToTicketsButton;
                break;
            case ParticleTarget.Reputation:
                path = HUD.Instance.ParticlePathToProfileButton;
                break;
            default:
                Debug.LogError("Error: MoveParticles, no path available => target = " + target);
                return;
        }

        nodes.Clear();
        completePaths.Clear();
        this.target = target;
        this.totalAmount = totalAmount;

        StartCoroutine(MoveParticlesRoutine(1.0f));
    }

    /// <summary>
    /// Gives every live particle a path, then zeroes its velocity so the coroutines alone move it.
    /// Emission is switched off so no new particles join after the paths are built.
    /// </summary>
    private void SetParticles()
    {
        var particleArray = new ParticleSystem.Particle[particleSystem.particleCount];

        int emittedParticles = particleSystem.GetParticles(particleArray);
        for (int i = 0; i < emittedParticles; i++)
        {
            SetPath(i, particleArray[i].position);
            particleArray[i].velocity = Vector3.zero;
        }

        particleSystem.SetParticles(particleArray, particleArray.Length);
        particleSystem.enableEmission = false;
    }

    /// <summary>
    /// Turns emission back on after SetParticles has switched it off.
    /// </summary>
    public void EnableEmmission()
    {
        particleSystem.enableEmission = true;
    }

    private IEnumerator MoveParticlesRoutine(float duration)
    {
        SetParticles();
        // Particles are read again here; index i must match the path built at nodes[i] in
        // SetParticles.
        ParticleSystem.Particle[] particleArray = new ParticleSystem.Particle[particleSystem.particleCount];
        int emitted = particleSystem.GetParticles(particleArray);
        for (int i = 0; i < emitted; i++)
        {
            StartCoroutine(MoveSingleParticle(particleArray, i, duration));
            // Starts one particle per frame, so their arrivals are staggered instead of all at
            // once.
            yield return null;
        }

        yield return new WaitForSeconds(duration);
        if (OnParticleReachedDestination != null)
        {
            OnParticleReachedDestination(this, m_MoveParicleCompID);
        }

        m_MoveParicleCompID = null;
    }

    /// <summary>
    /// p is a copy of the particle struct. Each step writes it back into the shared array and
    /// pushes the whole array to the system, so every coroutine re-applies all slots. Each point is
    /// held for duration / point count seconds; with a 1-second duration and 20 points, that is
    /// 0.05 s per point.
    /// </summary>
    private IEnumerator MoveSingleParticle(ParticleSystem.Particle[] particleArray, int i, float duration)
    {
        var points = nodes[i].ToList();
        var p = particleArray[i];
        p.startLifetime *= 1.25f;
        float startLifeTime = p.remainingLifetime;
        float step = duration / points.Count;
        for (int j = 0; j < points.Count; j++)
        {
            p.position = points[j];
            // Lifetime runs down in step with progress along the path. With 5 points and
            // startLifeTime 2, the values are 2, 1.5, 1, 0.5 and then 0 at the final point.
            p.remainingLifetime = (points.Count - j - 1) / (float)(points.Count - 1) * startLifeTime;
            particleArray[i] = p;
            if (j == points.Count - 1)
            {
                // Only the first particle of a run to arrive raises the events; the flag is reset
                // on each MoveParticles call.
                if (!firstParticleReachedTarget)
                {
                    firstParticleReachedTarget = true;
                    if (OnFirstParticleHitDestination != null)
                    {
                        OnFirstParticleHitDestination(this, m_MoveParicleCompID);
                    }

                    var args = new ParticleEventArgs { totalAmount = totalAmount };
                    switch (target)
                    {
                        case ParticleTarget.None:
                            ParticleReachedTarget(this, args);
                            break;
                        case ParticleTarget.Chips:
                            ParticleReachedChips(this, args);
                            break;
                        case ParticleTarget.Tickets:
                            ParticleReachedTickets(this, args);
                            break;
                        case ParticleTarget.Reputation:
                            ParticleReachedReputation(this, args);
                            break;
                    }
                }
            }

            particleSystem.SetParticles(particleArray, particleArray.Length);
            float timePassed = 0f;
            while (timePassed < step)
            {
                timePassed += Time.deltaTime;
                yield return null;
            }
        }
    }

    /// <summary>
    /// Deactivating also stops this object's running coroutines, which ends any move in progress.
    /// </summary>
    private void OnDisable()
    {
        if (particleSystem == null)
        {
            return;
        }

        particleSystem.Stop();
        this.gameObject.SetActive(false);
    }
}
