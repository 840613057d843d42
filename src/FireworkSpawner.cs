/*
 * Spawns firework particle systems at random points inside a rectangle, continuously while active
 * or as timed bursts. Each is colored from an explicit color, the focused cluster, the Poker
 * match's spot, or white. Update and BurstSpawn share the intervals list and prevInterval, drawing
 * each wait from the list so one entry is not drawn twice running.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;

public class FireworkSpawner : MonoBehaviour
{
    public static FireworkSpawner Instance;

    public Vector2 maxBounds;
    public Vector2 minBounds;
    public GameObject fireWorkPrefab;

    public List<float> intervals;
    private float timer;
    private float prevInterval;

    public bool active;
    /// <summary>
    /// Color.clear stands for no explicit color, making SpawnFirework derive one.
    /// </summary>
    private Color color;

    void Awake()
    {
        if (Instance == null)
            Instance = this;
        else
            Destroy(this.gameObject);
    }

    void Update()
    {
        if (active)
        {
            timer -= Time.deltaTime;
            if (timer <= 0)
            {
                SpawnFirework();
                // The drawn interval leaves the list and the previous one returns. With [0.5, 1,
                // 1.5], drawing 1 gives [0.5, 1.5]; drawing 0.5 next gives [1.5, 1]. A
                // prevInterval of 0 means none yet.
                float rand = intervals[Random.Range(0, intervals.Count)];
                intervals.Remove(rand);
                if (prevInterval != 0)
                    intervals.Add(prevInterval);
                prevInterval = rand;
                timer = rand;
            }
        }
    }

    internal void SpawnBurstWithColor(int burstAmount, Color color)
    {
        this.color = color;
        StartCoroutine(BurstSpawn(burstAmount));
    }

    internal void SpawnBurst(int burstAmount)
    {
        color = Color.clear;
        StartCoroutine(BurstSpawn(burstAmount));
    }

    IEnumerator BurstSpawn(int burstAmount)
    {
        // A burst waits 0.1 s before its first spawn, then spaces spawns by intervals from the
        // shared list.
        yield return new WaitForSeconds(0.1f);
        for (int i = 0; i < burstAmount; i++)
        {
            SpawnFirework();
            float rand = intervals[Random.Range(0, intervals.Count)];
            intervals.Remove(rand);
            if (prevInterval != 0)
                intervals.Add(prevInterval);
            prevInterval = rand;
            yield return new WaitForSeconds(rand);
        }
    }

    void SpawnFirework()
    {
        float randX = Random.Range(minBounds.x, maxBounds.x);
        float randY = Random.Range(minBounds.y, maxBounds.y);
        Vector3 pos = new Vector3(randX, randY, 3.5f);

        var go = Instantiate(fireWorkPrefab.gameObject, Vector3.zero, Quaternion.identity, transform);
        // The spawner's world position plus the random point is applied as a local position under
        // the spawner.
        go.transform.localPosition = transform.position + pos;

        ParticleSystem ps = go.GetComponent<ParticleSystem>();
        if(color == Color.clear)
        {
            // The cluster color wins when both managers exist; otherwise the Poker scene uses the
            // match's current spot cluster.
            if(ClusterManager.Instance != null && ClusterDetector.Instance != null)
                ps.startColor = ClusterManager.Instance.GetSpotColorOfClusterId(ClusterDetector.Instance.currentCluster);
            else if(SceneManager.GetActiveScene().name == "Poker")
                ps.startColor = ClusterManager.Instance.GetSpotColorOfClusterId(Singleton<MatchManager>.Instance.CurrentSpot.clusterId);
            else
                ps.startColor = Color.white;
        } else
        {
            ps.startColor = color;
        }
        
        ps.Play();

        if(SceneManager.GetActiveScene().name == "Slots")
        {
            // Integer Random.Range excludes its max, so this picks Fireworks1 to Fireworks3.
            var audioName = "Fireworks" + UnityEngine.Random.Range(1, 4);
            var source = SoundManager.Instance.GetSound(audioName);
            // Volume is 0.8 for this play and set to 0.5 afterward.
            source.volume = 0.8f;
            SoundManager.Instance.PlaySound(audioName);
            source.volume = 0.5f;
        } 
        

        // Destroyed 0.1 s after its particle lifetime.
        Destroy(go.gameObject, ps.startLifetime + 0.1f);
    }
}
