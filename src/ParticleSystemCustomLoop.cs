/*
 * Replays its ParticleSystem from a fresh start on a fixed cycle. Awake restarts and plays it, and
 * a coroutine restarts it 0.1 s before each duration ends, then reschedules itself. For example, a
 * 2 s system restarts every 1.9 s.
 */
using System.Collections;
using UnityEngine;

[RequireComponent(typeof(ParticleSystem))]
public class ParticleSystemCustomLoop : MonoBehaviour
{
    private ParticleSystem toLoop;

    private void Awake()
    {
        if (toLoop == null)
        {
            toLoop = GetComponent<ParticleSystem>();
            toLoop.Simulate(0, withChildren: true, restart: true);
            toLoop.Play();
            StartCoroutine(LoopFunction(toLoop.main.duration));
        }
    }

    private IEnumerator LoopFunction(float duration)
    {
        yield return new WaitForSeconds(duration - 0.1f);
        toLoop.Simulate(0, withChildren: true, restart: true);
        toLoop.Play();
        StartCoroutine(LoopFunction(toLoop.main.duration));
    }
}
