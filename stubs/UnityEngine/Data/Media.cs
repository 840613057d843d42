// Stand-in for the Unity engine: AudioSource (plays nothing; keeps play state against clip length and Time.time) and Animator (keeps its parameters).
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public class AudioSource : Behaviour
    {
        float m_Volume = 1f, m_Pitch = 1f, m_Start, m_OneShotEnd = float.NegativeInfinity;
        bool m_Playing;

        public AudioClip clip { get; set; }
        public float volume { get { return m_Volume; } set { m_Volume = Mathf.Clamp01(value); } }
        public float pitch { get { return m_Pitch; } set { m_Pitch = Mathf.Clamp(value, -3f, 3f); } }
        public bool loop { get; set; }
        public bool mute { get; set; }
        public bool isPlaying
        {
            get { return Time.time < m_OneShotEnd || m_Playing && clip != null && (loop || (Time.time - m_Start) * Math.Abs(m_Pitch) < clip.length); }
        }

        public void Play() { PlayDelayed(0f); }
        public void PlayDelayed(float delay)
        {
            if (!isActiveAndEnabled) { Debug.LogWarning("Can not play a disabled audio source"); return; }
            m_Playing = true; m_Start = Time.time + delay;
        }
        public void PlayOneShot(AudioClip clip, float volumeScale = 1f)
        {
            if (clip == null) { Debug.LogWarning("PlayOneShot was called with a null AudioClip."); return; }
            if (!isActiveAndEnabled) { Debug.LogWarning("Can not play a disabled audio source"); return; }
            m_OneShotEnd = Math.Max(m_OneShotEnd, Time.time + clip.length / Math.Max(Math.Abs(m_Pitch), 1e-3f));
        }
        public void Stop() { m_Playing = false; m_OneShotEnd = float.NegativeInfinity; }
    }

    public class Animator : Behaviour
    {
        readonly Dictionary<string, bool> m_Bools = new Dictionary<string, bool>();
        /// <summary>
        /// Stores any name without checking it; Unity logs a warning when the animator has no
        /// parameter of that name.
        /// </summary>
        public void SetBool(string name, bool value) { m_Bools[name] = value; }
    }
}
