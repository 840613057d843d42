/*
 * Flies a burst of chip particles toward a target. Emit spawns them, and after a wait a coroutine
 * snapshots the particles, pauses the system and sets move. From then on, Update eases each
 * particle toward the target's x and y every frame. Once seconds have elapsed, the system is
 * cleared and stopped and DoneMovingChips is raised. Emit does nothing while move is true.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class ParticleMove : MonoBehaviour
{
    /// <summary>
    /// Both static events start with an empty delegate, so raising them needs no null check.
    /// </summary>
    public static event EventHandler ChipReachedTarget = delegate { };
    public static event EventHandler DoneMovingChips = delegate { };

    private ParticleSystem ps;

    public float StartPointX,
    StartPointY,
    EndPointY,
    CurveX,
    CurveY,
    BezierTime,
    speed;

    public Transform target;
    public float ControlPointX = 20, ControlPointY = 50, EndPointX = 50;
    public ParticleSystem particleSystemToUse;

    public bool move = false;

    public float seconds;
    public float movementSpeed;
    public AnimationCurve easeSpeed;
    public float rotateSpeed;
    ParticleSystem.Particle[] particleList;

    private float t;

    // Use this for initialization
    void Start()
    {

    }

    private void SetParticleList()
    {
        // The array is sized to the particle count at the moment of the snapshot.
        particleList = new ParticleSystem.Particle[particleSystemToUse.particleCount];
        particleSystemToUse.GetParticles(particleList);
    }

    public void Emit(int numberOfChips, float waitForMove)
    {
        // A request for zero chips still emits one.
        if (numberOfChips == 0)
        {
            numberOfChips = 1;
        }
        if (!move)
        {
            particleSystemToUse.Play();
            particleSystemToUse.Emit(numberOfChips);
            t = 0;
            StartCoroutine(StartMove(waitForMove));
        }
    }

    System.Collections.IEnumerator StartMove(float waitForMove)
    {
        yield return new WaitForSeconds(waitForMove);
        SetParticleList();
        move = true;
        particleSystemToUse.Pause();
    }

    void Update()
    {
        if (move)
        {
            t += Time.deltaTime;

            var point = target.position;
            for (int i = 0; i < particleList.Length; i++)
            {
                // Each frame moves a particle by a fraction deltaTime * movementSpeed of its
                // remaining gap, keeping its own z. For example, 0.02 s at speed 5 closes 10% per
                // frame, so motion slows near the target.
                particleList[i].position = Vector3.Lerp(particleList[i].position, new Vector3(point.x, point.y, particleList[i].position.z), Time.deltaTime * movementSpeed);

                // Lerping toward r + (0, rotateSpeed, 0) adds rotateSpeed * deltaTime *
                // movementSpeed to the y rotation each frame.
                particleList[i].rotation3D = Vector3.Lerp(particleList[i].rotation3D, particleList[i].rotation3D + new Vector3(0, rotateSpeed, 0), Time.deltaTime * movementSpeed);
                // Fires for each particle within 1 unit, on every frame it stays there, so one
                // chip can raise the event many times.
                if (Vector3.Distance(particleList[i].position, new Vector3(point.x, point.y, particleList[i].position.z)) <= 1)
                {
                    ChipReachedTarget(this, null);
                }
            }
            particleSystemToUse.SetParticles(particleList, particleSystemToUse.particleCount);
            // Flight length is fixed by seconds, whether or not every particle has arrived.
            if (t > seconds)
            {
                move = false;
                particleSystemToUse.Clear();
                particleSystemToUse.Stop();
                DoneMovingChips(this, null);
                t = 0;
            }
        }
    }
}
