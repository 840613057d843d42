/*
 * Shows a spot's gold, silver or bronze trophy, either statically or as an animated reveal
 * followed by looping fireworks drawn from two object pools. ShowAnimatingTrophy picks the trophy
 * and sounds; then Animate or AnimateVegas reveals trophy, backlight and sparkles in timed steps
 * before starting FireworkSequence. Each firework is a pooled particle at a random local offset,
 * and a ray toward the world origin places a matching light effect where it hits. Clicking this
 * spot's trophy through MapEvents.OnClickedTrophy stops the sequence and switches to the static
 * trophy.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class TrophyAnimation : MonoBehaviour
{
    /// <summary>
    /// Set only by SetTrophy and keeps its previous value for positions other than 1 to 3.
    /// </summary>
    internal Animator trophy;
    public Animator goldTrophy;
    public Animator silverTrophy;
    public Animator bronzeTrophy;
    public Animator vegasSpot;

    public ParticleSystem sparkles;
    public ParticleSystem backLight;

    public Transform lookAt;

    [Header("Firework Settings")]
    [SerializeField] private GameObject _fireworkPrefab;
    [SerializeField] private GameObject _fireworkLightPrefab;
    [Header("The values to randomize the firework spawn with (Min, Max)")]
    [SerializeField] private Vector2 _fireworkXpos;
    [SerializeField] private Vector2 _fireworkYpos;
    [SerializeField] private Vector2 _fireworkZpos;
    [Header("The random delay between the initial firework shots")]
    [SerializeField] private float _fireworkMinDelay;
    [SerializeField] private float _fireworkMaxDelay;
    [Header("The random delay between the idle firework shots")]
    [SerializeField] private float _fireworkMinIdleDelay;
    [SerializeField] private float _fireworkMaxIdleDelay;
    /// <summary>
    /// Last color applied to a firework; SpawnFireworkAtRandomPos overwrites it on each spawn.
    /// </summary>
    public Color? fireworkColor;

    /// <summary>
    /// Kept so StopFireworkSequence can stop this particular coroutine.
    /// </summary>
    private Coroutine _fireworkSequence;

    private ClusterID _cluster;
    private List<GameObject> _fireworkParticles = new List<GameObject>();
    private List<GameObject> _fireworkLightParticles = new List<GameObject>();
    private string trophySoundName;

    //spot associated to this tropy
    private Spot spot;

    private void Awake()
    {
        MapEvents.OnClickedTrophy += StopFireworkSequence;
        // Two inactive fireworks and two lights are ready before first use; GetFirework grows the
        // pools when needed.
        PreloadParticles(2);
    }

    private void OnDestroy()
    {
        MapEvents.OnClickedTrophy -= StopFireworkSequence;
    }

    private void SetTrophy(int finishedPosition)
    {
        // 2 selects silverTrophy and "TrophySilver"; a value outside 1 to 3 changes neither.
        switch (finishedPosition)
        {
            case 1:
                trophy = goldTrophy;
                trophySoundName = "TrophyGold";
                break;
            case 2:
                trophy = silverTrophy;
                trophySoundName = "TrophySilver";
                break;
            case 3:
                trophy = bronzeTrophy;
                trophySoundName = "TrophyBronze";
                break;
        }
        
        // All trophies are hidden, so callers must re-enable trophy; goldTrophy is required while
        // silver and bronze may be null.
        goldTrophy.gameObject.SetActive(false);
        if(silverTrophy != null)
            silverTrophy.gameObject.SetActive(false);
        if(bronzeTrophy != null)
            bronzeTrophy.gameObject.SetActive(false);
    }

    /// <summary>
    /// This method is to show a trophy that is standing static for the Map scene.
    /// </summary>
    /// <param name="spot">finished spot</param>
    /// <param name="finishedPosition">finished position</param>
    public void ShowStaticTrophy(Spot spot, int finishedPosition)
    {
        this.spot = spot;
        SetTrophy(finishedPosition);
        trophy.gameObject.SetActive(true);
        trophy.SetBool("StaticTrophy", true);
        if(sparkles != null)
            sparkles.gameObject.SetActive(false);
        if(backLight != null)
            backLight.gameObject.SetActive(false);
        // Halts every coroutine on this component, including a running firework sequence.
        StopAllCoroutines();
    }

    /// <summary>
    /// This method is to show a trophy animating. 
    /// </summary>
    /// <param name="spot">finished spot</param>
    /// <param name="finishedPosition">finished position</param>
    public void ShowAnimatingTrophy(Spot spot, int finishedPosition)
    {
        this.spot = spot;

        ClusterID cluster = spot.clusterId;
        SetTrophy(finishedPosition);
        SoundManager.Instance.PlayMusic(trophySoundName);

        // The LASVEGAS spot gets no size-based sounds and later takes the AnimateVegas path.
        if(spot.spotId != "LASVEGAS")
        {
            switch (spot.size)
            {
                case SpotSize.Small:
                    SoundManager.Instance.PlaySound("TrophyFall", 1f, 0.6f, 2f);
                    break;
                case SpotSize.Medium:
                    SoundManager.Instance.PlaySound("TrophyStart", 1.5f);
                    SoundManager.Instance.PlaySound("TrophyFall", 2f, 0.6f, 1.7f);
                    break;
                case SpotSize.Large:
                    SoundManager.Instance.PlaySound("TrophyStart", 1.5f);
                    SoundManager.Instance.PlaySound("TrophyFall", 2f, 0.6f, 1.4f);
                    break;
            }    
        }
        
        
        // Hidden now and revealed step by step by the coroutine, so sparkles and backLight must be
        // set here, unlike in ShowStaticTrophy.
        trophy.gameObject.SetActive(false);
        sparkles.gameObject.SetActive(false);
        backLight.gameObject.SetActive(false);
        _cluster = cluster;

        if(spot.spotId != "LASVEGAS")
            StartCoroutine(Animate());
        else
            StartCoroutine(AnimateVegas());
    }

    IEnumerator Animate()
    {
        // fadeTo 0 sends every line to FadeOut with duration 0.
        LineManager.Instance.FadeAllLines(0, 0);
        yield return new WaitForSeconds(0.6f);
        trophy.gameObject.SetActive(true);
        trophy.SetBool("StartTrophyAnim", true);
        // The backlight appears 0.2 s after the trophy, sparkles 1 s later at 1.8 s, and
        // FireworkSequence adds its own 0.6 s, so the first firework comes at about 2.4 s.
        yield return new WaitForSeconds(.5f - 0.3f);
        backLight.gameObject.SetActive(true);
        yield return new WaitForSeconds(1);
        sparkles.gameObject.SetActive(true);
        _fireworkSequence = StartCoroutine(FireworkSequence(6, ClusterManager.Instance.GetSpotColorOfClusterId(spot.clusterId), true));
    }

    IEnumerator AnimateVegas()
    {
        LineManager.Instance.FadeAllLines(0, 0);
        yield return new WaitForSeconds(0.6f);
        trophy.gameObject.SetActive(true);
        trophy.SetBool("StartTrophyAnim", true);
        // Unlike Animate, the backlight comes on together with the trophy.
        backLight.gameObject.SetActive(true);
        yield return new WaitForSeconds(1f);
        sparkles.gameObject.SetActive(true);
        _fireworkSequence = StartCoroutine(FireworkSequence(6, ClusterManager.Instance.GetSpotColorOfClusterId(spot.clusterId), true));
    }

    public void ShowFireWorks(Spot spot, ClusterID cluster, int amount, Color? color, bool loop, float overrideBurstDelayMin = 0f, float overrideBurstDelayMax = 0f,
        float overrideIdleDelayMin = 0f, float overrideIdleDelayMax = 0f)
    {
        this.spot = spot;
        fireworkColor = color;
        _cluster = cluster;
        // On an inactive object no sequence starts, but the spot, color and cluster are still
        // stored.
        if (gameObject.activeInHierarchy)
            _fireworkSequence = StartCoroutine(FireworkSequence(amount, color, true, overrideBurstDelayMin, overrideBurstDelayMax, overrideIdleDelayMin, overrideIdleDelayMax));
    }

    IEnumerator FireworkSequence(int initialBurstAmount, Color? color, bool loopAfterBurst, float overrideBurstDelayMin = 0, float overrideBurstDelayMax = 0f, float overrideIdleDelayMin = 0f, float overrideIdleDelayMax = 0)
    {
        yield return new WaitForSeconds(0.6f);

        for (int i = 0; i < initialBurstAmount; i++)
        {
            // Each firework runs as its own coroutine, so spawning does not hold up the delay
            // timing.
            StartCoroutine(SpawnFireworkAtRandomPos(color));

            // A range counts as overridden when either bound is non-zero; both 0 fall back to the
            // serialized delays.
            if (overrideBurstDelayMin == 0 && overrideBurstDelayMax == 0)
                yield return new WaitForSeconds(Random.Range(_fireworkMinDelay, _fireworkMaxDelay));
            else
                yield return new WaitForSeconds(Random.Range(overrideBurstDelayMin, overrideBurstDelayMax));
        }

        // With loopAfterBurst true this runs until the coroutine is stopped by
        // StopFireworkSequence or StopAllCoroutines.
        while (loopAfterBurst)
        {
            if (overrideIdleDelayMin == 0 && overrideIdleDelayMax == 0)
                yield return new WaitForSeconds(Random.Range(_fireworkMinIdleDelay, _fireworkMaxIdleDelay));
            else
                yield return new WaitForSeconds(Random.Range(overrideIdleDelayMin, overrideIdleDelayMax));
            StartCoroutine(SpawnFireworkAtRandomPos(color));
            yield return null;
        }

        yield return null;
    }

    IEnumerator SpawnFireworkAtRandomPos(Color? color)
    {
        // Comes back active, with a despawn timer that deactivates it after 2.5 s.
        GameObject firework = GetFirework(FireworkType.Firework, 2.5f);

        firework.transform.SetParent(transform, false);
        // Reset to the parent's origin first, since a reused object keeps its last position.
        firework.transform.localPosition = Vector3.zero;

        float randX = Random.Range(_fireworkXpos.x, _fireworkXpos.y);
        float randY = Random.Range(_fireworkYpos.x, _fireworkYpos.y);
        float randZ = Random.Range(_fireworkZpos.x, _fireworkZpos.y);

        Vector3 newPositon = new Vector3(randX, randY, randZ);

        firework.transform.localPosition += newPositon;

        float diff = Random.Range(-0.1f, 0.1f);
        
        // Without a color, the focused cluster's color shifts r, g and b equally by up to 0.1:
        // (0.8, 0.4, 0.2) with diff 0.05 becomes (0.75, 0.35, 0.15), keeping alpha.
        if (color == null)
        {
            fireworkColor = ClusterManager.Instance.GetSpotColorOfClusterId(ClusterDetector.Instance.currentCluster);
            var c = fireworkColor.Value;
            fireworkColor = new Color(c.r - diff, c.g - diff, c.b - diff, c.a);
        }
        else
        {
            fireworkColor = color.Value;
        }

        var particle = firework.GetComponent<ParticleSystem>();
        particle.startColor = fireworkColor.Value;

        float sizeBurstOrIdle = Random.Range(0f, 100f);
        // About 95% of fireworks get scale 0.4 and the rest 0.7.
        if (sizeBurstOrIdle < 95)
        {
            sizeBurstOrIdle = 0.4f; //Default size as idle
        }
        else
        {
            sizeBurstOrIdle = 0.7f; //size as burst
        }

        particle.transform.localScale = new Vector3(sizeBurstOrIdle, sizeBurstOrIdle, sizeBurstOrIdle);

        // GetComponentsInChildren includes the root system too, so all share the color.
        foreach (var child in particle.GetComponentsInChildren<ParticleSystem>()) {
            child.startColor = fireworkColor.Value;
        }

        PlayFireworkSound();
        particle.Play();

        //Checks and raycasts towards the firework so it doesn't play behind the world. Removes the necessary height of the fireworks if so; using hit.point from raycast
        Debug.DrawRay(firework.transform.position, Vector3.zero - firework.transform.position, Color.cyan, 10);
        // The ray runs from the firework toward the world origin; with no collider hit only an
        // error is logged and no light appears.
        if (Physics.Raycast(firework.transform.position, Vector3.zero - firework.transform.position, out RaycastHit _hit))
        {
            Quaternion _quat = Quaternion.LookRotation(Vector3.zero - firework.transform.position);
            // Scaling the hit position by 1.01 moves it slightly outward from the origin along the
            // same line: a hit at (0, 0, 2) becomes (0, 0, 2.02).
            newPositon = new Vector3(_hit.point.x, _hit.point.y, _hit.point.z) * 1.01f; //Added multiplier to stop z-clipping

            GameObject fireworkLight = GetFirework(FireworkType.Light, 2.5f);
            fireworkLight.transform.position = newPositon;
            fireworkLight.transform.rotation = _quat;

            // worldPositionStays true keeps the position and rotation just set.
            fireworkLight.transform.SetParent(transform, true);
            fireworkLight.transform.localScale = new Vector3(0.75f, 0.75f, 0.75f);

            var lightParticles = fireworkLight.GetComponent<ParticleSystem>();
            var color2 = fireworkColor.Value;
            // Alpha is divided by distance minus 0.25 and size scaled by 3 / distance, so at 2.25
            // units alpha halves and at 6 units size halves.
            lightParticles.startColor = new Color(color2.r, color2.g, color2.b, color2.a / (_hit.distance - 0.25f));
            lightParticles.startSize = lightParticles.startSize * (1 / (_hit.distance / 3));
            lightParticles.Play();
        }
        else
        { Debug.LogError("Nothing to collide with, make sure the world has a collider."); }

        yield return null;
    }

    private void PlayFireworkSound()
    {
        // The integer range excludes 5, giving Fireworks1 to Fireworks4; the last argument varies
        // between 0.9 and 1.1 per shot.
        int sound = Random.Range(1, 5);
        SoundManager.Instance.PlaySound($"Fireworks{sound}", 0f, -1, Random.Range(0.9f, 1.1f));
    }

    private void PreloadParticles(int amount)
    {
        for (int i = 0; i < amount; i++)
        {
            _fireworkParticles.Add(Instantiate(_fireworkPrefab, transform, false));
            _fireworkLightParticles.Add(Instantiate(_fireworkLightPrefab, transform, false));

            // Indexing by i relies on both lists being empty when called, as they are from Awake.
            _fireworkParticles[i].SetActive(false);
            _fireworkLightParticles[i].SetActive(false);
        }
    }

    private GameObject CreateNewFirework(FireworkType type, float timeToDisable)
    {
        switch(type)
        {
            case FireworkType.Firework:
                GameObject firework = Instantiate(_fireworkPrefab, transform, false);
                _fireworkParticles.Add(firework);
                // Activated here, since the pool scan treats only inactive objects as free.
                // GetFirework returns it as it is.
                firework.SetActive(true);
                StartCoroutine(ObjectDespawnWithDelay(firework, timeToDisable));
                return firework;

            case FireworkType.Light:
                GameObject light = Instantiate(_fireworkLightPrefab, transform, false);
                _fireworkLightParticles.Add(light);
                light.SetActive(true);
                StartCoroutine(ObjectDespawnWithDelay(light, timeToDisable));
                return light;
        }
        return null;
    }

    private GameObject GetFirework(FireworkType type, float timeToDisable)
    {
        switch (type)
        {
            case FireworkType.Firework:
                for (int i = 0; i < _fireworkParticles.Count; i++)
                {
                    // Inactive means free; the first free object is reused, with its despawn timer
                    // started before activation.
                    if (!_fireworkParticles[i].activeSelf)
                    {
                        StartCoroutine(ObjectDespawnWithDelay(_fireworkParticles[i], timeToDisable));
                        _fireworkParticles[i].SetActive(true);
                        return _fireworkParticles[i];
                    }
                }
                // When every pooled object is active a new one is added; the pools never shrink.
                return CreateNewFirework(FireworkType.Firework, timeToDisable);

            case FireworkType.Light:
                for (int i = 0; i < _fireworkLightParticles.Count; i++)
                {
                    if (!_fireworkLightParticles[i].activeSelf)
                    {
                        StartCoroutine(ObjectDespawnWithDelay(_fireworkLightParticles[i], timeToDisable));
                        _fireworkLightParticles[i].SetActive(true);
                        return _fireworkLightParticles[i];
                    }
                }
                return CreateNewFirework(FireworkType.Light, timeToDisable);

            default:
                return null;
        }
    }

    private IEnumerator ObjectDespawnWithDelay(GameObject obj, float timeToDespawn)
    {
        yield return new WaitForSeconds(timeToDespawn);
        // Unity's overloaded null check also catches an object that was destroyed meanwhile.
        if (obj != null)
        {
            obj.SetActive(false);

            // Returns the object under this transform, undoing the world-space parenting of
            // lights.
            obj.transform.SetParent(transform);
        }
    }

    public void StopFireworkSequence(Spot spot)
    {
        // The event fires for every trophy, so each instance ignores clicks on other spots'
        // trophies.
        if (spot.trophy != this)
            return;
        
        if (_fireworkSequence != null) StopCoroutine(_fireworkSequence);
        
        // The spot's stored finished position selects the same trophy for the static pose.
        ShowStaticTrophy(spot, spot.data.finishedAtPosition);
    }
}
