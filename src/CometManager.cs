using System.Collections.Generic;
using UnityEngine;

public class CometManager : MonoBehaviour 
{
	public static CometManager Instance;

	public List<Comet> comets;

	public Comet cometPrefab;

	public Transform cometContainer;

	void Awake ()
	{
		if (Instance == null)
		{
			Instance = this;
		}
		else
		{
			Destroy(gameObject);
		}

		MapEvents.OnCometReachedTarget += OnCometReachedTarget;
	}

	void OnDestroy()
	{
		MapEvents.OnCometReachedTarget -= OnCometReachedTarget;
	}

	public Comet GetComet()
	{
		Comet comet = null;
		for (int i = 0; i < comets.Count; i++)
		{
			if (comets[i].gameObject.activeInHierarchy == false)
			{
				comet = comets[i];
				// The chosen comet is removed from the pool while it flies. OnCometReachedTarget
				// adds it back.
				comets.Remove(comet);

				break;
			}
		}
		// When no inactive comet exists, a new one is created inactive. It is added to the list
		// here and again when it reaches its target.
		if (comet == null)
		{
			GameObject cometGO = GameObject.Instantiate(cometPrefab.gameObject);
			comet = cometGO.GetComponent<Comet>();
			cometGO.SetActive(false);

			comets.Add(comet);
		}

		return comet;
	}

	public Transform GetHelper()
	{
		GameObject go = GameObject.Instantiate<GameObject>(new GameObject(), cometContainer);
		go.name = "CometHelper";

		return go.transform;
	}

	public float FlyCometOverLine(LinkedLine line, float duration, Spot startSpot, Spot endSpot)
	{
		Vector3[] linePoints = new Vector3[line._points.Length];
		System.Array.Copy(line._points, linePoints, line._points.Length);

		// this will happen if the comet uses startSpot - endSpot orientation to calc which points of the line it should move along
		// but we want the reverse, i.e. endspot - start spot so we reverse the array here
		if(line.from != startSpot && duration != -1f)
		{
			System.Array.Reverse(linePoints);
		}
		
		// A duration of -1 selects the speed-based Fly overload and returns its value. The timed
		// path returns -1.
		if(duration == -1f)
		{
			return GetComet().Fly(linePoints, endSpot);
		}
		else
		{
			GetComet().Fly(linePoints, duration, endSpot);
			return -1f;
		}
	}

	void OnCometReachedTarget(Comet comet, Spot spot)
	{
		comets.Add(comet);
	}
}
