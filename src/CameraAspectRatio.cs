/*
 * Fits the camera viewport to _targetaspect, caching the Camera in Awake; screens narrower than
 * the target are letterboxed and wider ones pillarboxed.
 */
using Steamworks;
using UnityEngine;

public class CameraAspectRatio : MonoBehaviour
{
	private void Update()
	{
	}

	private void Awake()
	{
		this._camera = base.GetComponent<Camera>();
	}

	private void Start()
	{
	}

	private void OnGameOverlayActivated(GameOverlayActivated_t pCallback)
	{
	}

	private void SetResolutionAspect()
	{
		if (this._camera == null)
		{
			return;
		}
		// E.g. 1440x1080 gives 1.333 / 1.778 = 0.75, so height 0.75 and y 0.125; 2560x1080 gives
		// about 1.333, so width 0.75 and x 0.125.
		float scaleHeight = (float)Screen.width / (float)Screen.height / this._targetaspect;
		if (scaleHeight < 1f)
		{
			Rect letterboxRect = this._camera.rect;
			letterboxRect.width = 1f;
			letterboxRect.height = scaleHeight;
			letterboxRect.x = 0f;
			letterboxRect.y = (1f - scaleHeight) / 2f;
			this._camera.rect = letterboxRect;
			return;
		}
		float scaleWidth = 1f / scaleHeight;
		Rect pillarboxRect = this._camera.rect;
		pillarboxRect.width = scaleWidth;
		pillarboxRect.height = 1f;
		pillarboxRect.x = (1f - scaleWidth) / 2f;
		pillarboxRect.y = 0f;
		this._camera.rect = pillarboxRect;
	}

	private float _targetaspect = 1.7777778f;

	private Camera _camera;
}
