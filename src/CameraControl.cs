/*
 * Turns one-finger touch drags into a decaying rotation velocity that spins cameraContainer, and
 * tweens the container and main camera for scrolls to a spot, close-ups and reverts. Update reads
 * input only when no scroll is running and neither the UI nor an input lock blocks it. Velocities
 * are added to rotationYAxis and rotationXAxis, pitch is clamped, and then both velocities ease
 * toward zero. ScrollTo rotates the container toward a world position, and DoneScrolling copies
 * the resulting angles back into the axis fields so dragging continues from there. CloseUp narrows
 * the field of view and tilts the container, and RevertToDefault undoes both and clears
 * lastCloseUp.
 */
using UnityEngine;
using DG.Tweening;

/// <summary>
/// Handles camera input as well as any movement the camera needs to perform
/// </summary>
public class CameraControl : MonoBehaviour
{
	#region Vars

	/// <summary>
	/// Singleton set by the first Awake; a later instance removes only its own component.
	/// </summary>
	public static CameraControl Instance;

	/// <summary>
	/// Scale applied to the frame-corrected touch delta; with 7.5 and the 0.002 factor in Update, a
	/// 100 pixel drag gives 1.5 before the range checks.
	/// </summary>
	public float xSpeed = 7.5f;
	public float ySpeed = 7.5f;

	/// <summary>
	/// Pitch bounds in degrees, applied to rotationXAxis through ClampAngle after each velocity
	/// step.
	/// </summary>
	public float yMinLimit = -20f;
	public float yMaxLimit = 60f;

	/// <summary>
	/// Threshold on the scaled per-frame input. Inputs above it add 20 percent of themselves to
	/// velocity, while smaller ones lerp velocity toward the input.
	/// </summary>
	public float xRange;
	public float yRange;

	/// <summary>
	/// Rate at which the velocities decay toward zero, multiplied by Time.deltaTime each frame.
	/// </summary>
	public float smoothTime = 2f;

	/// <summary>
	/// Multiplies velocity when it is applied to rotation, and also sets the lerp rate toward small
	/// inputs.
	/// </summary>
	public float speedFactor = 1f;

	public bool alternate;

	[Header("Rotation/Velocity")]
	public float rotationYAxis;
	public float rotationXAxis;

	public float velocityX;
	public float velocityY;

	public const float DEFAULT_FIELD_OF_VIEW = 27.5f;

	public Transform world;

	private Vector3 rotation;

    public Transform cameraContainer;
	Vector3 oldMousePosition = Vector3.zero;
	Quaternion fromRotation = Quaternion.identity;
	Quaternion toRotation = Quaternion.identity;
    /// <summary>
    /// Target of the current close-up. While it is set, Update re-aims the main camera at it every
    /// frame, and RevertToDefault clears it.
    /// </summary>
    Transform lastCloseUp;

    /// <summary>
    /// Main camera local pose captured in Awake, which RevertToDefault restores, so the camera must
    /// be in its default pose at Awake.
    /// </summary>
    Vector3 startPosition;
    Quaternion startRotation;
    /// <summary>
    /// Container euler angles taken by CloseUp with 10 degrees removed from pitch; RevertToDefault
    /// adds the 10 back before rotating to it.
    /// </summary>
    Vector3 targetRotation;

	internal bool ActiveCloseUp;

	private static bool _isScrolling = false;

	/// <summary> Readonly value that will be true any time that the camera is scrolling </summary>
	public static bool IsScrolling
	{
		get
		{
			return _isScrolling;
		}
		private set
		{
			// MapScrollingStarted fires only on a false to true change, so repeated ScrollTo calls
			// during one scroll raise it once; nothing is raised when scrolling ends.
			if (_isScrolling != value)
			{
				if (value == true)
				{
					MapEvents.MapScrollingStarted();
				}
			}
			_isScrolling = value;
		}
	}

	/// <summary> Readonly value that will be true if the camera is interacting with a popup or any of the games menus </summary>
	private bool IsLocked
	{
		get
		{
			// A pointer over UI or the global input lock either one blocks drag handling.
			if (GameManager.Instance.IsPointerOverUIObject())
			{
				return true;
			}
			if (GameManager.Instance.UserInputLocked)
			{
				return true;
			}
			return false;
		}
	}

	#endregion

	#region Unity Functions
	void Awake()
	{
		if (Instance == null)
		{
			Instance = this;
		}
		else
		{
			Destroy(this);
		}

		MapEvents.OnClickedTrophy += OnClickedTrophy;

        startPosition = Camera.main.transform.localPosition;
        startRotation = Camera.main.transform.localRotation;
	}

    void OnDestroy()
    {
        // Stops tweens whose target is the container before the reference is dropped.
        DOTween.Kill(cameraContainer);

		MapEvents.OnClickedTrophy -= OnClickedTrophy;
        cameraContainer = null;
    }

	/// <summary>
	/// Moves the camera based on user input.
	/// </summary>
	void Update()
	{
		// Input is ignored while a ScrollTo runs or input is locked, and in that case the
		// velocities are zeroed so the camera stops rather than coasting.
		if (cameraContainer && !IsScrolling && !IsLocked)
		{
			if (Input.touches.Length > 0)
			{
				Touch t = Input.touches[0];
				// Only the first touch, and only in its Moved phase, feeds velocity.
				if (t.phase == TouchPhase.Moved)
				{
					float x = FixTouchDelta(t).x;
					float y = FixTouchDelta(t).y;

					var xCalc = xSpeed * x * 0.002f;
					var yCalc = ySpeed * y * 0.002f;

					// Fast drags accumulate, each frame above xRange adding 20 percent of the
					// input, while slow drags converge smoothly toward the input.
					if (Mathf.Abs(xCalc) > xRange)
					{
						velocityX += xCalc * 0.2f;
					}
					else
					{
						velocityX = Mathf.Lerp(velocityX, xCalc, Time.deltaTime * speedFactor);
					}

					if (Mathf.Abs(yCalc) > yRange)
					{
						velocityY += yCalc * 0.2f;
					}
					else
					{
						velocityY = Mathf.Lerp(velocityY, yCalc, Time.deltaTime * speedFactor);
					}
				}
			}

			// Also runs after the finger lifts, so leftover velocity keeps the camera coasting.
			if (Mathf.Abs(velocityX) > 0 || Mathf.Abs(velocityY) > 0)
			{
				// hide popup cuz it looks weird
				if(MapCanvas._openedPopup != null)
				{
					MapCanvas._openedPopup.Hide();
				}

				// A manual drag cancels any LookAtFor tween so the drag alone drives the container
				// rotation.
				if (DOTween.IsTweening("LookAtFor"))
				{
					DOTween.Kill("LookAtFor");
				}

				rotationYAxis += velocityX * speedFactor;
				rotationXAxis -= velocityY * speedFactor;

				// Only pitch is clamped; yaw accumulates without bound.
				rotationXAxis = ClampAngle(rotationXAxis, yMinLimit, yMaxLimit);

				fromRotation = Quaternion.Euler(transform.rotation.eulerAngles.x, transform.rotation.eulerAngles.y, 0);
				// Rotation is absolute, built from the accumulated angles, so a tweened rotation
				// is overwritten unless DoneScrolling has synced the axes first.
				cameraContainer.rotation = Quaternion.Euler(rotationXAxis, rotationYAxis, 0);

				// Exponential decay: with smoothTime 2 at 60 fps, each frame keeps about 96.7
				// percent of the velocity.
				velocityX = Mathf.Lerp(velocityX, 0f, Time.deltaTime * smoothTime);
				velocityY = Mathf.Lerp(velocityY, 0f, Time.deltaTime * smoothTime);

				// Snapping to zero below 0.001 stops this block from running once motion is
				// negligible.
				if (Mathf.Abs(velocityX) < 0.001f && Mathf.Abs(velocityY) < 0.001f)
				{
					velocityX = 0;
					velocityY = 0;
				}
			}
		}
		else
		{
			velocityX = 0;
			velocityY = 0;
		}

		// Keeps the camera aimed at the close-up target every frame, even while input is locked.
		if(lastCloseUp != null)
		{
			CameraLookAtTarget(lastCloseUp);
		}
	}

	/// <summary>
	/// Applies the same range rule as touch input but adds 40 percent of large inputs, with no
	/// 0.002 scaling.
	/// </summary>
	void LerpToPos(float x, float y)
	{
        if (Mathf.Abs(x) > xRange)
		{
			velocityX += x * 0.4f;
		}
		else
		{
			velocityX = Mathf.Lerp(velocityX, x, Time.deltaTime * speedFactor);
		}

		if (Mathf.Abs(y) > yRange)
		{
			velocityY += y * 0.4f;
		}
		else
		{
			velocityY = Mathf.Lerp(velocityY, y, Time.deltaTime * speedFactor);
		}
	}

	/// <summary>
	/// Sets the bit for the named layer in the main camera culling mask, only when the active scene
	/// is named WorldSceneNewV3; HideLayer clears the same bit.
	/// </summary>
	public void RenderLayer(string layerName)
	{
		var currentSceneName = SceneLoader.Instance.GetActiveScene().name;

		if(currentSceneName == "WorldSceneNewV3")
		{
			Camera.main.cullingMask |= 1 << LayerMask.NameToLayer(layerName);
		}
	}

	public void HideLayer(string layerName)
	{
		var currentSceneName = SceneLoader.Instance.GetActiveScene().name;

		if(currentSceneName == "WorldSceneNewV3")
		{
			Camera.main.cullingMask &= ~(1 << LayerMask.NameToLayer(layerName));
		}
	}

	/// <summary>
	/// Fixes the touch delta to work for variable framerates
	/// </summary>
	public static Vector2 FixTouchDelta(Touch aT)
	{
		#region weirdTime
		// Rescales the touch delta by frame time over touch time so movement matches the frame
		// rate; for example, 0.033 over 0.0167 doubles it. A zero touch deltaTime gives NaN or
		// infinity, so the factor falls back to 1.
		float f = Time.deltaTime / aT.deltaTime;
		if (float.IsNaN(f) || float.IsInfinity(f))
			f = 1.0f;
		#endregion
		return aT.deltaPosition * f;
	}

	#endregion

	/// <summary>
	/// Restores the camera pose, container pitch and field of view, and unlocks input when the
	/// close-up or spot return finishes.
	/// </summary>
	public void RevertToDefault(float duration)
	{
        // With a zero duration everything snaps back at once. The DORotate with zero duration
        // still applies targetRotation, with the close-up tilt undone.
        if(duration == 0f)
        {
            Camera.main.transform.localPosition = startPosition;
            Camera.main.transform.localRotation = startRotation;

            if (lastCloseUp != null)
            {
                lastCloseUp = null;
                UnlockUserInput();
                targetRotation.x += 10f;
            }

            Camera.main.fieldOfView = DEFAULT_FIELD_OF_VIEW;
            cameraContainer.DORotate(targetRotation, duration, RotateMode.Fast);

			LineManager.Instance.FadeAllLines(1f, 0f);
		}
        else
		{
			LineManager.Instance.FadeAllLines(1f, duration / 2f);

			if(lastCloseUp != null)
			{
				// The camera returns to its start pose while aiming at the close-up target on each
				// update, and lastCloseUp is cleared only on completion, so Update keeps aiming at
				// it until then.
				Camera.main.transform.DOLocalMove(startPosition, duration).SetEase(Ease.Linear).OnUpdate(delegate
				{
					CameraLookAtTarget(lastCloseUp);
				}).OnComplete(delegate
				{
					lastCloseUp = null;
					UnlockUserInput();
				});
			}
			else if(lastSpot != null)
			{
				// Without a close-up, the camera slides to the container origin rather than
				// startPosition while aiming at the last scrolled-to spot.
				Camera.main.transform.DOLocalMove(Vector3.zero, duration).SetEase(Ease.Linear).OnUpdate(delegate
				{
					CameraLookAtTarget(lastSpot);
				}).OnComplete(UnlockUserInput);
			}

			world.DOLocalRotate(new Vector3(0f, 0f, 0f), duration, RotateMode.Fast);
            // Undoes the 10 degree downward tilt that CloseUp subtracts, once per close-up. This
            // keeps the container pitch the same across a close-up and revert pair.
            if (lastCloseUp != null)
            {
                targetRotation.x += 10f;
            }

			cameraContainer.DORotate(targetRotation, duration, RotateMode.Fast);
			Zoom(DEFAULT_FIELD_OF_VIEW, duration);
		}
	}
	
	/// <summary>
	/// The tween's endpoint is the container's own position, and its update callback keeps aiming
	/// the container. Its id lets drags and ScrollTo kill it, and on completion DoneScrolling syncs
	/// the axis fields.
	/// </summary>
	public void LookAtFor(float duration, Transform target)
	{
		cameraContainer.DOLocalMove(cameraContainer.position, duration).SetId("LookAtFor").OnUpdate
		(
			delegate 
			{ 
				CameraContainerLookAtTarget(target);
			}
		).OnComplete ( delegate 
		{ 
            DoneScrolling();
		});
	}
	
	Transform lastSpot;

	void CameraContainerLookAtTarget(Transform target)
	{
		if(target != null)
		{
			// Looks at the target's position mirrored through the origin, the same orientation
			// ScrollTo computes.
			cameraContainer.LookAt(-target.position);
		}
	}

    void CameraLookAtTarget(Transform target)
    {
        if (target != null)
        {
            // Uses the target's up vector as the up direction, so camera roll follows the target's
            // orientation.
            Camera.main.transform.LookAt(target.position, target.up);
        }
    }

    void UnlockUserInput()
    {
        WorldManager.UserInputLocked = false;
    }

	/// <summary>
	/// A zero-duration ScrollTo snaps at once and also records the spot in lastSpot.
	/// </summary>
	public void SetCameraToSpot(Transform spotTransform)
	{
		Camera.main.fieldOfView = DEFAULT_FIELD_OF_VIEW;

		ScrollTo(spotTransform, 0, Ease.Linear);
	}

	public void ScrollTo(Transform spotTransform, float duration = 0f, Ease easeType = Ease.Linear)
	{
		// Remembered so that a revert without a close-up can aim back at this spot.
		lastSpot = spotTransform;
		ScrollTo(spotTransform.position, duration, easeType);
	}

	public void ScrollTo(Vector3 position, float duration, Ease easeType)
	{
		IsScrolling = true;

		Quaternion rot;
		rot = new Quaternion( );
		Vector3 p = position;
		rot.SetLookRotation(p);    
		Vector3 eee = new Vector3();
		// These angles equal a look rotation toward minus position. For example, a position at
		// (0,0,1) has yaw 0 and pitch 0, so yaw becomes -180 and the container faces (0,0,-1).
		eee.y = -(180 - (rot.eulerAngles.y));
		eee.x = 360 - (rot.eulerAngles.x); 

		// The animated path cancels earlier ScrollTo and LookAtFor tweens by id, while the instant
		// path sets the rotation and syncs immediately.
		if(duration > 0)
		{
			DOTween.Kill("ScrollTo");
			DOTween.Kill("LookAtFor");
			prevRotationXAxis = rotationXAxis;
			cameraContainer.DORotate(eee, duration, RotateMode.Fast).SetEase(easeType).OnComplete(delegate 
			{ 
                DoneScrolling();
			}).SetId("ScrollTo");
		}
		else
		{
			cameraContainer.rotation = Quaternion.Euler(eee);
			DoneScrolling();
		}
	}

	float prevRotationXAxis;

	public void Zoom(float targetFOV, float duration)
	{
		Camera.main.DOFieldOfView(targetFOV, duration).SetEase(Ease.InOutQuad);
	}

    void DoneScrolling()
    {
        // Converts the 0 to 360 pitch to a signed angle so ClampAngle sees it in range; for
        // example, 350 gives rotationX -10, so rotationXAxis becomes 350 - 360 = -10.
        float rotationX = cameraContainer.rotation.eulerAngles.x;
        if (rotationX > 180)
        {
            rotationX -= 360;
        }

        if (rotationX > 0)
        {
            rotationXAxis = cameraContainer.rotation.eulerAngles.x;
        }
        else
        {
            rotationXAxis = cameraContainer.rotation.eulerAngles.x - 360;
        }

		rotationYAxis = cameraContainer.rotation.eulerAngles.y;

		velocityX = 0;
		velocityY = 0;
		// Clearing IsScrolling last re-enables drag handling in Update with zeroed velocity.
		IsScrolling = false;
    }

	/// <summary>
	/// Wraps the angle once by 360 if it lies outside plus or minus 360, then clamps it; for
	/// example, 370 becomes 10, which stays 10 within -20 to 60.
	/// </summary>
	public static float ClampAngle(float angle, float min, float max)
	{
		if (angle < -360F)
		{
			angle += 360F;
		}

		if (angle > 360F)
		{
			angle -= 360F;
		}

		return Mathf.Clamp(angle, min, max);
	}

	// target regions are delegated to the cluster, this is for spots and searches
	public void CloseUp(Transform target, Spot spot)
	{
		WorldManager.UserInputLocked = true;
		lastCloseUp = target;

		// Later checks override earlier ones: a NotoriousSpot gets 14 whatever its size, the spot
		// id check overrides both with 15, and a size outside the three cases leaves 0.
		float zoomAmount = 0;

		float duration = 1.5f;

		switch(spot.size)
		{
			case SpotSize.Small:
				zoomAmount = 13;
				break;
			case SpotSize.Medium:
				zoomAmount = 10;
				break;
			case SpotSize.Large:
				zoomAmount = 12;
				break;
		}

		// notorious size difference
		if(spot.spotType == SpotType.NotoriousSpot)
		{
			zoomAmount = 14;
		}

		// cluster size difference
		if(spot.spotId == "LASVEGAS")
		{
			zoomAmount = 15;
		}

		// Field of view and container tilt both start after 0.1 s and run for 1.5 s, and the
		// camera is re-aimed at the target on each update.
		Camera.main.DOFieldOfView(zoomAmount, duration).SetDelay(0.1f).OnUpdate(delegate 
		{
			CameraLookAtTarget(lastCloseUp);
		});

        // Overwritten from the current local rotation, which is the value RevertToDefault later
        // rotates back to once the 10 degrees are added back.
        targetRotation = cameraContainer.localRotation.eulerAngles;
		targetRotation.x -= 10f;

		cameraContainer.DOLocalRotate(targetRotation, duration, RotateMode.Fast).SetDelay(0.1f);
	}

	void OnClickedTrophy(Spot spot)
	{
		// Any trophy click reverts over one second.
		RevertToDefault(1f);
	}
}
