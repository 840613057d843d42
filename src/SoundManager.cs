/*
 * Plays, fades and stops sounds held as named child objects of one persistent singleton, and
 * applies the music and sound-effect mute settings. Name-based calls look up the child with
 * transform.Find and hand its AudioSource to an overload that sets pitch, volume and delay before
 * playing. Every source played is recorded in musicDict or audioDict, so when SettingsMenu raises
 * a change event the matching dictionary's sources are muted again from the settings GameManager
 * loads. Fades go to a FadingAudioSource on the child, and the After variants wait in a coroutine
 * on this object first.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class SoundManager : MonoBehaviour
{
    /// <summary>
    /// Keys are the sources started through PlayMusic and PlaySound; the value is their volume when
    /// first added, and only the keys are read here.
    /// </summary>
    private Dictionary<AudioSource, float> musicDict;
    private Dictionary<AudioSource, float> audioDict;
    private Dictionary<AudioSource, float> fadeDict;

    private SettingsData _data;

    private static SoundManager m_Singleton;

    private bool muteAudio;
    private bool muteMusic;


    // Use this for initialization
    private void Start()
    {
    }

    // Update is called once per frame
    private void Update()
    {
    }

    public static SoundManager Instance
    {
        get
        {
            return m_Singleton;
        }
    }

    protected void Awake()
    {
        // The first instance survives scene loads; a later duplicate destroys its own GameObject.
        if (m_Singleton == null)
        {
            m_Singleton = this;

            DontDestroyOnLoad(gameObject);
        }
        else
        {
            Destroy(gameObject);
        }

        // A duplicate subscribes here too, and its OnDestroy removes the subscription again.
        SettingsMenu.MusicSettingChanged += OnMusicSettingChanged;
        SettingsMenu.SFXSettingChanged += OnSFXSettingChanged;
    }

    void OnDestroy() {
        SettingsMenu.MusicSettingChanged -= OnMusicSettingChanged;
        SettingsMenu.SFXSettingChanged -= OnSFXSettingChanged;
    }

    public void Clear()
    {
        // Only the music record is replaced, so music played earlier no longer follows the music
        // setting, while audioDict is kept.
        musicDict = new Dictionary<AudioSource, float>();
    }

    public bool MuteAudio
    {
        // Settings are loaded on each read, so the result always follows the current sfxOn value.
        get { return !GameManager.Instance.LoadSettings().sfxOn; }
    }

    public bool MuteMusic
    {
        get { return !GameManager.Instance.LoadSettings().musicOn; }
    }

    public void PlayMusic(string transformName)
    {
        // transform.Find searches direct children by name; if none matches, GetComponent throws
        // before PlayMusic's null check runs.
        PlayMusic(transform.Find(transformName).GetComponent<AudioSource>());
    }

    /// <summary>
    /// Plays the specified music audio object.
    /// </summary>
    /// <param name="audioObject">Audio object.</param>
    public void PlayMusic (AudioSource audioObject) {
        if (audioObject == null) {
            Debug.Log ("<color=magenta>### WARNING! GIVEN MUSIC OBJECT IS NULL !!!! #### </color>");
            return;
        }

        if (musicDict == null) {
            musicDict = new Dictionary<AudioSource, float>();
        }

        if (!musicDict.ContainsKey (audioObject)) {
            musicDict.Add (audioObject, audioObject.GetComponent<AudioSource>().volume);
        }

        audioObject.Play ();
        // Mute is set after Play, so a muted track keeps playing silently and becomes audible as
        // soon as the setting turns it back on.
        audioObject.mute = MuteMusic;
    }

    public void FadeIn(string audioSourceName, float targetVolume = 1.0f, bool loopNext = true)
    {
        AudioSource _audioSource = transform.Find(audioSourceName).GetComponent<AudioSource>();
        // The FadingAudioSource on the same child does the fade; FadeOut uses a target volume of
        // 0.
        _audioSource.GetComponent<FadingAudioSource>().Fade(_audioSource.clip, targetVolume, loopNext);
    }

    public void FadeOut(AudioSource audioSource)
    {
        audioSource.GetComponent<FadingAudioSource>().Fade(audioSource.clip, 0.0f, true);
    }

    public void FadeOut(string audioSourceName)
    {
        AudioSource _audioSource = transform.Find(audioSourceName).GetComponent<AudioSource>();
        FadeOut(_audioSource);    
    }

    public void FadeInAfter(string audioSourceName, float delay)
    {
        StartCoroutine(FadeInAfterRoutine(audioSourceName, delay));
    }

    private IEnumerator FadeInAfterRoutine(string audioSourceName, float delay)
    {
        yield return new WaitForSeconds(delay);
        FadeIn(audioSourceName);
    }

    public void FadeOutAfter(string audioSourceName, float delay)
    {
        StartCoroutine(FadeOutAfterRoutine(audioSourceName, delay));
    }

    private IEnumerator FadeOutAfterRoutine(string audioSourceName, float delay)
    {
        yield return new WaitForSeconds(delay);
        FadeOut(audioSourceName);
    }

    public void StopFading(string audioSourceName)
    {   
        transform.Find(audioSourceName).GetComponent<AudioSource>().GetComponent<FadingAudioSource>().Stop();    
    }

    /// <summary>
    /// A volume of -1 or any pitch of 0 or below leaves that property unchanged.
    /// </summary>
    public void PlaySound(string audioSourceName, float delay = 0.0f, float volume = -1, float pitch = 1.0f, bool playOneShot = false)
    {
        Transform audioSourceTransform = transform.Find(audioSourceName);
        if (audioSourceTransform == null)
        {
            Debug.LogError(audioSourceName + " could not be found!");
            return;
        }

        AudioSource audioSource = audioSourceTransform.GetComponent<AudioSource>();

        PlaySound(audioSource, delay, volume, pitch, playOneShot);
    }

    public AudioSource GetSound(string audioSourceName)
    {
        AudioSource audioSource = transform.Find(audioSourceName).GetComponent<AudioSource>();

        return audioSource;
    }

    public void PlaySound(AudioSource audioSource, float delay = 0.0f, float volume = -1, float pitch = 1.0f, bool playOneShot = false)
    {
        if(audioSource == null)
        {
            return;
        }

        if (pitch > 0)
        {
            audioSource.pitch = pitch;
        }

        if (volume > 0)
        {
            audioSource.volume = volume;
        }

        // A positive delay takes precedence, so playOneShot is ignored when a delay is given;
        // PlayOneShot layers the clip over any sound already playing.
        if (delay > 0)
        {
            audioSource.PlayDelayed(delay);
        }
        else if (playOneShot)
        {
            audioSource.PlayOneShot(audioSource.clip);
        }
        else
        {
            audioSource.Play();
        }

        if (audioDict == null)
        {
            audioDict = new Dictionary<AudioSource, float>();
        }

        if (!audioDict.ContainsKey(audioSource))
        {
            // The recorded volume is the one after any override above.
            audioDict.Add(audioSource, audioSource.volume);
        }
        
        audioSource.mute = MuteAudio;
    }

    public void StopAudio (string transformName) {
        // Unity's equality treats a destroyed component as null, so calls that reach a destroyed
        // manager return here.
        if (this == null) {
            return;
        }

        StopAudio (transform.Find (transformName));
    }

    /// <summary>
    /// Stops the specified audio object.
    /// </summary>
    /// <param name="audioObject">Audio object.</param>
    public void StopAudio (Transform audioObject) {
        if (audioObject == null) {
            Debug.Log ("<color=magenta>### WARNING! GIVEN AUDIO OBJECT IS NULL !!!! #### </color>");
            return;
        }

        audioObject.GetComponent<AudioSource>().Stop ();
    }

    public void StopAudioAfter (string transformName, float delay) {
        StartCoroutine (StopAudioAfterRoutine (transformName, delay));
    }

    /// <summary>
    /// Stops the audio after given delay.
    /// </summary>
    /// <param name="audioObject">Audio object.</param>
    /// <param name="delay">Delay.</param>
    public void StopAudioAfter (Transform audioObject, float delay) {
        StartCoroutine (StopAudioAfterRoutine (audioObject, delay));
    }

    private IEnumerator StopAudioAfterRoutine (string transformName, float delay) {
        yield return new WaitForSeconds (delay);
        StopAudio (transformName);
    }

    private IEnumerator StopAudioAfterRoutine (Transform audioObject, float delay) {
        yield return new WaitForSeconds (delay);
        StopAudio (audioObject);
    }

    private void OnMusicSettingChanged(object sender, System.EventArgs e)
    {
        CheckMuteAllMusic();
    }

    private void OnSFXSettingChanged(object sender, System.EventArgs e)
    {
        CheckMuteAllAudio();
    }

    public void PlaySoundAtSpot(Spot spot, string transformName, float delay = 0.0f, float volume = -1, float pitch = 1.0f)
    {
        AudioSource spotAudioSource = spot.gameObject.GetComponent<AudioSource>();

        if (spotAudioSource == null)
        {
            return;
        }

        // Plays the named child's clip through the spot's own AudioSource; that source is not
        // added to audioDict, so later setting changes don't mute it again.
        spotAudioSource.clip = transform.Find(transformName).GetComponent<AudioSource>().clip;

        if (pitch > 0)
        {
            spotAudioSource.pitch = pitch;    
        }

        // Here a volume of 0 is applied and mutes the spot, whereas PlaySound ignores 0.
        if (volume >= 0)
        {
            spotAudioSource.volume = volume;
        }

        if (delay > 0)
        {
            spotAudioSource.PlayDelayed(delay);
        }
        else
        {
            spotAudioSource.Play();
        }

        spotAudioSource.mute = MuteAudio;
    }

    private void CheckMuteAllMusic () {
        if (musicDict == null) {
            return;
        }

        foreach (KeyValuePair<AudioSource, float> entry in musicDict) {
            // Reads MuteMusic once per source, loading the settings each time.
            entry.Key.mute = MuteMusic;
        }
    }

    private void CheckMuteAllAudio () {

        if (audioDict == null) {
            return;
        }

        // Sources of a scene that has since unloaded are destroyed and skipped.
        foreach (KeyValuePair<AudioSource, float> entry in audioDict) {
            if (entry.Key == null) {
                continue;
            }
            // GetComponent on the key returns the same AudioSource it already is.
            entry.Key.GetComponent<AudioSource> ().mute = MuteAudio;
        }
    }
}
