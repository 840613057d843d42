/*
 * Plays a celebration on one avatar: a double spin and fade, then a check-mark pop and fireworks
 * whose light flashes land on whatever collider lies toward the world origin. ShowAnimation starts
 * the Animation coroutine, which after about 2.1 seconds starts FireworkSequence; that coroutine
 * fires a burst of fireworks and then keeps firing at random idle intervals until it is stopped. A
 * trophy click for this avatar stops both coroutines and sets the visuals straight to their end
 * state through ShowStatic. The coroutine handles in _animation and _fireworkSequence are the
 * shared state that makes this stopping possible.
 */
using System.Collections;
using UnityEngine;
using DG.Tweening;
using System;

public class AvatarAnimation : MonoBehaviour
{
    public LookAtCamera lookAtCameraComp;
    public Transform lookAt;

    public SpriteRenderer avatar;

    public Transform avatarContainer;
    public Transform spriteContainer;
    public Transform fireworkContainer;
    public Sprite altSprite;
    public Transform checkMark;

    [Header("Firework Settings")]
    [SerializeField] GameObject _fireworkPrefab;
    [SerializeField] GameObject _fireworkLightPrefab;
    [SerializeField, Header("The values to randomize the firework spawn with (Min, Max)")] Vector2 _fireworkXpos;
    [SerializeField] Vector2 _fireworkYpos;
    [SerializeField] Vector2 _fireworkZpos;

    [SerializeField, Header("The random delay between the initial firework shots")] float _fireworkMinDelay;
    [SerializeField] float _fireworkMaxDelay;

    [SerializeField, Header("The random delay between the idle firework shots")] float _fireworkMinIdleDelay;
    [SerializeField] float _fireworkMaxIdleDelay;

    private Coroutine _fireworkSequence;
    /// <summary>
    /// Set by ShowAnimation; a second call overwrites the handle, so only the latest run can be
    /// stopped from OnClickedTrophyOverlay.
    /// </summary>
    private Coroutine _animation;

    void Awake()
    {
        // The event is static, so the handler is removed again in OnDestroy to keep it from
        // reaching a destroyed component.
        MapEvents.OnClickedTrophy += OnClickedTrophyOverlay;
    }

    void OnDestroy()
    {
        MapEvents.OnClickedTrophy -= OnClickedTrophyOverlay;
    }

    private void OnClickedTrophyOverlay(Spot spot)
    {
        // Every AvatarAnimation receives the event; only the one the clicked spot references
        // reacts.
        if (spot.avatarAnimation == this)
        {
            if (spot.spotType == SpotType.NotoriousSpot) { StartCoroutine(ShowHomeButtonDelayed()); }

            StopFireworkSequence();
            if (_animation != null)
            {
                StopCoroutine(_animation);
            }

            // Applying the end values directly covers the case where the coroutine was stopped
            // before its tweens ran.
            ShowStatic();
        }
    }

    internal void ShowAnimation()
    {
        _animation = StartCoroutine(Animation());
        
    }

    void Update()
    {

    }

    public void ScaleAvatar()
    {
        avatarContainer.DOScale(Vector3.one, 0.5f).SetEase(Ease.OutBack);
    }

    public void ShowStatic()
    {
        // Alpha 0.25 matches the fade target in Animation, so the static look and the animated end
        // look agree.
        avatar.color = new Color(1, 1, 1, 0.25f);
        checkMark.localScale = Vector3.one;
        spriteContainer.localScale = Vector3.one;
        lookAtCameraComp.enabled = true;
    }

    private void StopTweens()
    {
        DOTween.Kill(avatarContainer);
        DOTween.Kill(avatar);
        DOTween.Kill(checkMark);
        DOTween.Kill(spriteContainer);
    }

    IEnumerator Animation()
    {
        float duration = 1.0f;

        // A zero-duration tween brings the container to full scale at once, before the half-second
        // wait.
        avatarContainer.DOScale(Vector3.one, 0.0f);

        yield return new WaitForSeconds(0.5f);

        SoundManager.Instance.PlaySound("BeatNotorious", 0.0f, -1, 1.0f, false);

        // LookAtCamera rewrites the rotation in every LateUpdate, so it is off while the spin
        // runs.
        lookAtCameraComp.enabled = false;
        // (0, 360, 0) * 2 adds 720 degrees about local Y, i.e. two full turns over one second.
        avatarContainer.DOLocalRotate(new Vector3(0, 360, 0) * 2, duration, RotateMode.LocalAxisAdd).SetEase(Ease.OutSine);
        avatar.DOColor(new Color(1, 1, 1, 0.25f), duration);

        // The two waits add up to 1.6 s, so the 1 s spin has ended; counted from the start that is
        // 0.5 + 1.6 = 2.1 s.
        yield return new WaitForSeconds(duration / 2);

        yield return new WaitForSeconds(1.1f);


        // Six fireworks in the burst, then the endless idle loop.
        _fireworkSequence = StartCoroutine(FireworkSequence(6, true));

        checkMark.DOScale(Vector3.one, 0.1f).SetEase(Ease.OutBack);

        spriteContainer.DOPunchScale(new Vector3(0.25f, 0.25f, 0.25f), 0.5f, 0, 1f).SetEase(Ease.OutBack);
        lookAtCameraComp.enabled = true;
    }

    /// <summary>
    /// After 0.6 s, spawns initialBurstAmount fireworks separated by random delays, then keeps
    /// spawning at idle intervals while loopAfterBurst is true; with a 0.2–0.4 s delay range, six
    /// shots span roughly 1.2 to 2.4 s.
    /// </summary>
    IEnumerator FireworkSequence(int initialBurstAmount, bool loopAfterBurst)
    {
        yield return new WaitForSeconds(0.6f);
        for (int i = 0; i < initialBurstAmount; i++)
        {
            StartCoroutine(SpawnFireworkAtRandomPos());
            yield return new WaitForSeconds(UnityEngine.Random.Range(_fireworkMinDelay, _fireworkMaxDelay));
        }

        // loopAfterBurst never changes inside the loop, so it ends only through StopCoroutine or
        // the object being disabled or destroyed.
        while (loopAfterBurst)
        {
            yield return new WaitForSeconds(UnityEngine.Random.Range(_fireworkMinIdleDelay, _fireworkMaxIdleDelay));
            StartCoroutine(SpawnFireworkAtRandomPos());
            yield return null;
        }
        yield return null;
    }

    IEnumerator ShowHomeButtonDelayed()
    {
        yield return new WaitForSeconds(1.0f);
    }

    /// <summary>
    /// All work runs before the single yield, so each call finishes within the frame it starts.
    /// </summary>
    IEnumerator SpawnFireworkAtRandomPos()
    {
        GameObject _firework = GetFirework();
        // Parenting with worldPositionStays false and zeroing the position makes the random offset
        // relative to fireworkContainer.
        _firework.transform.SetParent(fireworkContainer, false);
        _firework.transform.localPosition = Vector3.zero;

        // Each Vector2 holds (min, max) in x and y, and float Random.Range can return either
        // bound.
        float x = UnityEngine.Random.Range(_fireworkXpos.x, _fireworkXpos.y);
        float y = UnityEngine.Random.Range(_fireworkYpos.x, _fireworkYpos.y);
        float z = UnityEngine.Random.Range(_fireworkZpos.x, _fireworkZpos.y);

        Vector3 destination = new Vector3(x, y, z);

        _firework.transform.localPosition += destination;

        // Subtracting one random value from r, g and b shifts brightness by up to ±0.1 and leaves
        // alpha alone; e.g. a red of 0.8 with 0.05 becomes 0.75.
        float randomColor = UnityEngine.Random.Range(-0.1f, 0.1f);
        Color color = ClusterManager.Instance.GetSpotColorOfClusterId(ClusterID.NONE);
        color = new Color(color.r - randomColor, color.g - randomColor, color.b - randomColor, color.a);

        ParticleSystem particle = _firework.GetComponent<ParticleSystem>();
        particle.startColor = color;

        // GetComponentsInChildren includes the root system, so the root's color is set a second
        // time here.
        foreach (ParticleSystem part in particle.GetComponentsInChildren<ParticleSystem>())
        {
            part.startColor = color;
        }

        particle.Play();
        PlayFireworkSound();
        Debug.DrawRay(_firework.transform.position, Vector3.zero - _firework.transform.position, Color.cyan, 10.0f);
        // Casts from the firework toward the world origin with no distance limit.
        if (Physics.Raycast(_firework.transform.position, Vector3.zero - _firework.transform.position, out RaycastHit hit))
        {
            var lookRot = Quaternion.LookRotation(Vector3.zero - _firework.transform.position);
            // The light sits 0.4 units toward negative z from the hit point.
            destination = new Vector3(hit.point.x, hit.point.y, hit.point.z - 0.4f);

            GameObject fireworkLight = Instantiate(_fireworkLightPrefab, destination, lookRot);
            fireworkLight.transform.SetParent(transform, true);

            ParticleSystem lightParticle = fireworkLight.GetComponent<ParticleSystem>();
            // Alpha is divided by distance − 0.25, and size is scaled by 3 / distance; at distance
            // 2.25 the alpha halves, and at distance 6 the size halves.
            lightParticle.startColor = new Color(color.r, color.g, color.b, color.a / (hit.distance - 0.25f));
            lightParticle.startSize *= 1.0f / (hit.distance / 3.0f);
            lightParticle.Play();
        }
        else
        {
            Debug.LogError("Nothing to collide with, make sure the world has a collider.");
        }

        yield return null;
    }

    private void PlayFireworkSound()
    {
        // The int Random.Range excludes its upper bound, so this picks 1 to 4, giving names
        // Fireworks1 to Fireworks4.
        int randomSoundIndex = UnityEngine.Random.Range(1, 5);

        SoundManager.Instance.PlaySound(
            "Fireworks" + randomSoundIndex,
            0.0f,
            -1.0f,
            UnityEngine.Random.Range(0.9f, 1.1f),
            false
        );
    }

    private GameObject GetFirework()
    {
        return (GameObject)Instantiate(_fireworkPrefab, fireworkContainer.position, fireworkContainer.transform.rotation);
    }

    public void StopFireworkSequence()
    {
        // Null when the animation never reached the firework step.
        if (_fireworkSequence != null)
        {
            StopCoroutine(_fireworkSequence);

        }
    }
}
