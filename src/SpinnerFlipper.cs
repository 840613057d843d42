/*
 * Drives one flipper graphic: setting Angle rotates its RectTransform about Z, negated for a
 * right-hand flipper so a pair mirrors each other, and setting SpinType shows only the red, yellow
 * or purple image. Awake caches the RectTransform and CanvasGroup, so Angle must not be set before
 * Awake. Fades and particle playback are exposed for callers.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class SpinnerFlipper : MonoBehaviour {
	private RectTransform m_RectTransform;
	[SerializeField] private FlipperDirection m_FlipperDirection;
	[SerializeField] private Image m_FlipperYellow;
	[SerializeField] private Image m_FlipperRed;
	[SerializeField] private Image m_FlipperPurple;
	private CanvasGroup m_Alpha;

	[SerializeField] private ParticleSystem m_Particles;

	private float m_Angle;

	/// <summary>
	/// Each set rotates at once, e.g. 15 gives Z = 15 for Left and Z = -15 for Right.
	/// </summary>
	public float Angle {
		get { return m_Angle; }
		set {
			m_Angle = value;
			UpdateFlipperAngle ();
		}
	}

	private SpinnerType m_SpinType;


	public SpinnerType SpinType {
		get { return m_SpinType; }
		set {
			m_SpinType = value;
			UpdateSpinType ();
		}
	}

	private void Awake () {
		m_RectTransform = gameObject.GetComponent<RectTransform> ();
		m_Alpha = gameObject.GetComponent<CanvasGroup> ();
		// Applies the serialized type so the right color shows before any caller sets SpinType.
		UpdateSpinType ();
	}

	private void OnEnable () {
		// Restores full opacity in case the object was disabled while faded out; OnDisable kills
		// any fade still running.
		m_Alpha.alpha = 1;
	}

	private void OnDisable () {
		m_Alpha.DOKill ();
	}

	/// <summary>
	/// Small and jackpot spinners share red, paid 1 and 10 share yellow; an unlisted type leaves
	/// the images as they were.
	/// </summary>
	private void UpdateSpinType () {
		switch (m_SpinType) {
			case SpinnerType.SmallSpinner:
			case SpinnerType.JackpotSpinner:
				m_FlipperRed.gameObject.SetActive (true);
				m_FlipperYellow.gameObject.SetActive (false);
				m_FlipperPurple.gameObject.SetActive (false);
				break;

			case SpinnerType.PaidSpinner1:
			case SpinnerType.PaidSpinner10:
				m_FlipperRed.gameObject.SetActive (false);
				m_FlipperYellow.gameObject.SetActive (true);
				m_FlipperPurple.gameObject.SetActive (false);
				break;

			case SpinnerType.PaidSpinner30:
				m_FlipperRed.gameObject.SetActive (false);
				m_FlipperYellow.gameObject.SetActive (false);
				m_FlipperPurple.gameObject.SetActive (true);
				break;
		}
	}

	public void FadeOut (float time) {
		m_Alpha.DOFade (0, time);
	}

	public void FadeIn (float time) {
		m_Alpha.DOFade (1, time);
	}

	public void SetFlipperParticleState (bool state) {
		if (state) {
			m_Particles.Play ();
		} else {
			m_Particles.Stop ();
		}
	}

	/// <summary>
	/// A direction other than Left or Right leaves the rotation unchanged.
	/// </summary>
	private void UpdateFlipperAngle () {
		switch (m_FlipperDirection) {
			case FlipperDirection.Left:
				m_RectTransform.localRotation = Quaternion.Euler (new Vector3 (0, 0, m_Angle));
				break;
			case FlipperDirection.Right:
				m_RectTransform.localRotation = Quaternion.Euler (new Vector3 (0, 0, -m_Angle));
				break;
		}
	}
}
