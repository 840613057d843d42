// Stand-in for the Unity engine: ParticleSystem as data with a plain simulation (emission rate, lifetimes, gravity) advanced lazily on Time.time; nothing is drawn.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public class ParticleSystem : Component
    {
        readonly List<Particle> m_Particles = new List<Particle>();
        bool m_Playing, m_Paused, m_Emitting;
        float m_Last, m_RateAcc;

        public float duration { get; set; } = 5f;
        public bool loop { get; set; } = true;
        public int maxParticles { get; set; } = 1000;
        public float time { get; set; }
        public float startLifetime { get; set; } = 5f;
        public float startSpeed { get; set; } = 5f;
        public float startSize { get; set; } = 1f;
        public Color startColor { get; set; } = Color.white;
        public float gravityModifier { get; set; }
        public float emissionRate { get; set; } = 10f;
        public bool enableEmission { get; set; } = true;
        public uint randomSeed { get; set; }
        public MainModule main { get { return new MainModule(this); } }
        public bool isPlaying { get { Advance(); return m_Playing; } }
        public int particleCount { get { Advance(); return m_Particles.Count; } }

        void ForAll(bool withChildren, Action<ParticleSystem> action)
        {
            if (!withChildren || gameObject == null) { action(this); return; }
            foreach (ParticleSystem ps in GetComponentsInChildren<ParticleSystem>()) action(ps);
        }
        public void Play(bool withChildren = true) { ForAll(withChildren, ps => ps.Begin()); }
        void Begin()
        {
            Advance();
            if (m_Emitting && !m_Paused) return;
            if (!m_Paused) { time = 0f; m_RateAcc = 0f; }
            m_Playing = m_Emitting = true; m_Paused = false; m_Last = Time.time;
        }
        public void Stop(bool withChildren = true)
        {
            ForAll(withChildren, ps => { ps.Advance(); ps.m_Emitting = ps.m_Paused = false; ps.m_Playing = ps.m_Particles.Count > 0; });
        }
        public void Pause(bool withChildren = true) { ForAll(withChildren, ps => { ps.Advance(); if (ps.m_Playing) { ps.m_Playing = false; ps.m_Paused = true; } }); }
        public void Clear(bool withChildren = true) { ForAll(withChildren, ps => ps.m_Particles.Clear()); }
        public void Emit(int count) { Advance(); Spawn(count); }
        public void Simulate(float t, bool withChildren = true, bool restart = true, bool fixedTimeStep = true)
        {
            ForAll(withChildren, ps =>
            {
                if (restart) { ps.m_Particles.Clear(); ps.m_Playing = ps.m_Paused = ps.m_Emitting = false; ps.Begin(); }
                ps.Step(t);
                ps.m_Playing = false; ps.m_Paused = true; ps.m_Last = Time.time;
            });
        }

        public int GetParticles(Particle[] particles) { Advance(); int n = Math.Min(particles.Length, m_Particles.Count); m_Particles.CopyTo(0, particles, 0, n); return n; }
        public void SetParticles(Particle[] particles, int size)
        {
            Advance();
            m_Particles.Clear();
            for (int i = 0; i < Math.Min(size, particles.Length); i++) m_Particles.Add(particles[i]);
        }

        void Advance()
        {
            float now = Time.time, dt = now - m_Last;
            m_Last = now;
            if (gameObject != null && !gameObject.activeInHierarchy) return;
            for (; dt > 0f && !m_Paused && (m_Playing || m_Particles.Count > 0); dt -= Host.FrameStep) Step(Math.Min(dt, Host.FrameStep));
        }
        void Step(float dt)
        {
            Vector3 gravity = new Vector3(0f, -9.81f * gravityModifier, 0f);
            for (int i = m_Particles.Count - 1; i >= 0; i--)
            {
                Particle p = m_Particles[i];
                p.remainingLifetime -= dt;
                if (p.remainingLifetime <= 0f) { m_Particles.RemoveAt(i); continue; }
                p.velocity += gravity * dt; p.position += p.velocity * dt;
                m_Particles[i] = p;
            }
            if (m_Emitting)
            {
                float t = time + dt;
                if (t >= duration && !loop) { dt -= t - duration; t = duration; m_Emitting = false; }
                if (enableEmission) { m_RateAcc += emissionRate * dt; int n = (int)m_RateAcc; m_RateAcc -= n; Spawn(n); }
                time = loop && duration > 0f ? t % duration : t;
            }
            if (!m_Emitting && m_Particles.Count == 0) m_Playing = false;
        }
        void Spawn(int count)
        {
            // Every particle spawns at the transform's position with the same forward velocity,
            // and none of them store size or colour. Unity instead applies the shape module and
            // randomisation, seeded from randomSeed; this stub ignores randomSeed, startSize and
            // startColor.
            Vector3 origin = transform != null ? transform.position : Vector3.zero;
            Vector3 velocity = (transform != null ? transform.rotation * Vector3.forward : Vector3.forward) * startSpeed;
            for (int i = 0; i < count && m_Particles.Count < maxParticles; i++)
                m_Particles.Add(new Particle { position = origin, velocity = velocity, startLifetime = startLifetime, remainingLifetime = startLifetime });
        }

        public struct Particle
        {
            public Vector3 position { get; set; }
            public Vector3 velocity { get; set; }
            public Vector3 rotation3D { get; set; }
            public float remainingLifetime { get; set; }
            public float startLifetime { get; set; }
        }

        public struct MainModule
        {
            readonly ParticleSystem m_PS;
            internal MainModule(ParticleSystem ps) { m_PS = ps; }
            public float duration { get { return m_PS.duration; } set { m_PS.duration = value; } }
            public MinMaxCurve gravityModifier { get { return m_PS.gravityModifier; } set { m_PS.gravityModifier = value.constant; } }
        }

        public struct MinMaxCurve
        {
            public MinMaxCurve(float constant) : this() { this.constant = constant; }
            public float constant { get; set; }
            public static implicit operator MinMaxCurve(float constant) { return new MinMaxCurve(constant); }
        }
    }
}
