/*
 * Crossfades music on one AudioSource. Fade queues the next clip, volume and loop flag, and Update
 * lowers the volume until it reaches a threshold. FadeToNextClip then swaps the clip in at zero
 * volume, and Update raises it to the queued volume. Playback is started through
 * SoundManager.Instance.PlayMusic, and fading advances only while the AudioSource is enabled.
 */
using UnityEngine;

[RequireComponent(typeof(AudioSource))]
public class FadingAudioSource : MonoBehaviour
{
    public enum FadeState {None, FadingOut, FadingIn}

    public float FadeOutThreshold = 0.05f;
    public float FadeSpeed = 0.05f;

    private AudioSource audioSource;
    private FadeState fadeState;

    private AudioClip nextClip;
    private bool nextClipLoop;
    private float nextClipVolume;

    public AudioClip Clip
    {
        get { return audioSource.clip; }
    }

    public bool IsPlaying
    {
        get { return audioSource.isPlaying; }
    }

    public bool Loop
    {
        get { return audioSource.loop; }
    }

    public float Volume
    {
        get { return audioSource.volume; }
    }

    /// <summary>
    /// A null clip is ignored. If something is playing, it fades out first; otherwise the new clip
    /// starts at once from silence.
    /// </summary>
    public void Fade(AudioClip clip, float volume, bool loop)
    {
        if (clip == null)
        {
            return;
        }

        nextClip = clip;
        nextClipVolume = volume;
        nextClipLoop = loop;

        if (audioSource.enabled)
        {
            if (IsPlaying)
            {
                fadeState = FadeState.FadingOut;
            }
            else
            {
                FadeToNextClip();
            }
        }
        else
        {
            FadeToNextClip();
        }
    }

    public void Play()
    {
        // Fades up toward nextClipVolume, which holds whatever the last Fade call queued.
        fadeState = FadeState.FadingIn;
        SoundManager.Instance.PlayMusic(audioSource);
    }

    public void Stop()
    {
        audioSource.Stop();
        fadeState = FadeState.None;
    }

    private void Awake()
    {
        audioSource = GetComponent<AudioSource>();
    }

    private void FadeToNextClip()
    {
        audioSource.clip = nextClip;
        audioSource.loop = nextClipLoop;
        fadeState = FadeState.FadingIn;
        // Starting at zero lets the FadingIn branch of Update ramp the volume up.
        audioSource.volume = 0f;
        if (audioSource.enabled)
        {
            SoundManager.Instance.PlayMusic(audioSource);
        }
    }

    private void OnDisable()
    {
        // Disabling the source first makes Update return early until OnEnable re-enables it.
        audioSource.enabled = false;
        Stop();
    }

    private void OnEnable()
    {
        audioSource.enabled = true;
    }

    private void Update()
    {
        if (!audioSource.enabled)
        {
            return;
        }

        if (fadeState == FadeState.FadingOut)
        {
            if (audioSource.volume > FadeOutThreshold)
            {
                // Linear fade in volume units per second: with FadeSpeed 0.05, going from 1.0 down
                // to the 0.05 threshold takes 19 seconds.
                audioSource.volume -= FadeSpeed * Time.deltaTime;
            }
            else
            {
                FadeToNextClip();                        
            }
        } 
        else if (fadeState == FadeState.FadingIn)
        {
            if (audioSource.volume < nextClipVolume)
            {
                audioSource.volume += FadeSpeed * Time.deltaTime;
            }
            else
            {
                fadeState = FadeState.None;
            }
        } 
    }
}
