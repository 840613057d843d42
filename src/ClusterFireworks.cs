/*
 * Spawns colored particle fireworks around this object for one cluster: an opening burst followed
 * by an ongoing stream. StartFireworks runs two coroutines. FireworkBurst spawns twenty fireworks,
 * one per frame, while burstActive is set. FireworksLoop waits for that flag to clear, then spawns
 * batches of eighteen at random intervals. Each firework is placed within range, tinted from the
 * current cluster's spot color, and lit where a raycast toward the world origin hits.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.Events;

public class ClusterFireworks : MonoBehaviour
{
	public float range;
	/// <summary>
	/// Also holds the color of the last spawned firework, which OnDrawGizmos uses for the range
	/// sphere.
	/// </summary>
	public Color gizmoColor;

	[Header("Prefabs")]
	public GameObject _fireworkLightPrefab;
	public GameObject _fireworkPrefab;
    public ClusterID clusterID;

    private bool isActive = false;
    private bool burstActive = false;

	/// <summary>
	/// Waits between stream spawns; each wait is picked at random by index.
	/// </summary>
	public List<float> intervals = new List<float>()
	{
		0.1f,
		0.3f,
		0.5f
	};

	void Start()
	{
	}

	void Update()
	{
	}

    internal void StartFireworks()
    {
        StartCoroutine(FireworkBurst());
        StartCoroutine(FireworksLoop());
    }

    IEnumerator FireworkBurst()
    {
        burstActive = true;

        // Random.Range with ints excludes the upper bound, so this picks FireworkBurst1 or
        // FireworkBurst2.
        SoundManager.Instance.PlaySound("FireworkBurst" + Random.Range(1, 3), 0, 0.5f, 1, false);
        for (int i = 0; i < 20; ++i)
        {
            StartCoroutine(SpawnFireworkAtRandomPos());
            yield return new WaitForEndOfFrame();
        }

        burstActive = false;
    }

	IEnumerator FireworksLoop()
	{
        isActive = true;

        while(burstActive)
        {
            yield return new WaitForEndOfFrame();
        }

		while (isActive)
		{
			for (int i = 0; i < 18; ++i) {

                yield return new WaitForSeconds(GetRandomWait());
				StartCoroutine(SpawnFireworkAtRandomPos());

			}
		}
	}

	float GetRandomWait()
	{
		return intervals[Random.Range(0, intervals.Count)];
	}

    IEnumerator SpawnFireworkAtRandomPos(Color? color = null)
	{
        
        var obj = GetFirework();
		obj.transform.SetParent(transform, false);
		obj.transform.localPosition = Vector3.zero;
		var pos = Random.insideUnitSphere * range;
		// Local z is clamped so every firework sits between 1.25 and 5 units along that axis.
		pos.z = Mathf.Clamp(pos.z, 1.25f, 5);
		obj.transform.localPosition += pos;

        // Give a bit more colorful stuff
        var colorRand = Random.Range(-0.1f, 0.1f);


        if (color == null)
        {
            gizmoColor = ClusterManager.Instance.GetSpotColorOfClusterId(ClusterDetector.Instance.currentCluster);
            var tempColor = gizmoColor;
            // One random offset between -0.1 and 0.1 shifts red, green and blue together; for
            // example, red 0.5 with offset 0.05 becomes 0.45.
            gizmoColor = new Color(tempColor.r - colorRand, tempColor.g - colorRand, tempColor.b - colorRand, tempColor.a);
        } else
        {

            gizmoColor = color.Value;
        }

        var pSys = obj.GetComponent<ParticleSystem>();
		pSys.startColor = gizmoColor;

        var size = Random.Range(0f, 100f);

        // About 95% of fireworks get scale 0.4 and the rest 0.7.
        if (size < 95)
        {
            size = 0.4f;
        } else
        {
            size = 0.7f;
        }


		pSys.transform.localScale = new Vector3(size, size, size);
        var children = pSys.GetComponentsInChildren<ParticleSystem>();

        foreach (var p in children)
        {
            p.startColor = gizmoColor;
        }


        PlayFireworkSound();

		pSys.Play();

		Debug.DrawRay(obj.transform.position, Vector3.zero - obj.transform.position, Color.cyan, 10);

		RaycastHit hit;

		if (Physics.Raycast(obj.transform.position, Vector3.zero - obj.transform.position, out hit))
		{

			Quaternion targetRotation = Quaternion.LookRotation(Vector3.zero - obj.transform.position);

			pos = new Vector3(hit.point.x, hit.point.y, hit.point.z) * 1.01f;

			var fireworkLight = Instantiate(_fireworkLightPrefab, pos, targetRotation);
            fireworkLight.transform.SetParent(transform, true);
            fireworkLight.transform.localScale = new Vector3(0.75f, 0.75f, 0.75f);

            var anotherSys = fireworkLight.GetComponent<ParticleSystem>();
            // Alpha is divided by the hit distance minus 0.25, and size is scaled by 3 over the
            // distance, so a hit 3 units away keeps its size and has its alpha divided by 2.75.
            anotherSys.startColor = new Color(gizmoColor.r, gizmoColor.g, gizmoColor.b, gizmoColor.a / (hit.distance - 0.25f));
            anotherSys.startSize *= 1 / (hit.distance / 3.0f);
            anotherSys.Play();
            
        }
		else
		{
			Debug.LogError("Nothing to collide with, make sure the world has a collider.");
		}

		// Wait one frame
		yield return null;
	}

    void PlayFireworkSound()
    {
        var random = Random.Range(1, 5);

        float volume = 0;
        // Volume stays 0 unless the viewed cluster is this one and the burst is over.
        if (ClusterDetector.Instance.currentCluster == clusterID && burstActive == false)
        {
            volume = 0.8f;
        }

        SoundManager.Instance.PlaySoundAtSpot(WorldManager.Instance.GetMainSpotOfCluster(clusterID), "Fireworks" + random, 0, volume, Random.Range(0.9f, 1.1f));
    }

	GameObject GetFirework()
	{
		return Instantiate(_fireworkPrefab, transform.position, gameObject.transform.rotation);
	}

	void OnDrawGizmos()
	{
		Gizmos.color = gizmoColor;
		Gizmos.DrawWireSphere(transform.position, range);
	}
}
