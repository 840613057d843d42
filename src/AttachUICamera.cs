/*
 * After each scene load, gives the Canvas a camera if it has none, taking the Camera on the object
 * tagged "UICam". OnDestroy unsubscribes from scene loads.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.SceneManagement;

[RequireComponent(typeof(Canvas))]
public class AttachUICamera : MonoBehaviour
{
	private void Awake()
	{
		this.m_Canvas = base.GetComponent<Canvas>();
		SceneManager.sceneLoaded += this.OnSceneLoaded;
	}

	private void OnDestroy()
	{
		SceneManager.sceneLoaded -= this.OnSceneLoaded;
	}

	private void OnSceneLoaded(Scene arg0, LoadSceneMode arg1)
	{
		if (this.m_Canvas.worldCamera != null)
		{
			return;
		}
		this.m_Canvas.worldCamera = GameObject.FindGameObjectWithTag("UICam").GetComponent<Camera>();
	}

	private Canvas m_Canvas;
}
