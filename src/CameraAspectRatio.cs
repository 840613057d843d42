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

	/// <summary>
	/// Letterboxes or pillarboxes to 16:9; a 4:3 screen gives 0.75, so height becomes 0.75 and y
	/// 0.125.
	/// </summary>
	private void SetResolutionAspect()
	{
		if (this._camera == null)
		{
			return;
		}
		float num = (float)Screen.width / (float)Screen.height / this._targetaspect;
		if (num < 1f)
		{
			Rect rect = this._camera.rect;
			rect.width = 1f;
			rect.height = num;
			rect.x = 0f;
			rect.y = (1f - num) / 2f;
			this._camera.rect = rect;
			return;
		}
		// Wider screens shrink the width instead: 21:9 gives about 0.76 width, centered.
		float num2 = 1f / num;
		Rect rect2 = this._camera.rect;
		rect2.width = num2;
		rect2.height = 1f;
		rect2.x = (1f - num2) / 2f;
		rect2.y = 0f;
		this._camera.rect = rect2;
	}

	private float _targetaspect = 1.7777778f;

	private Camera _camera;
}
