/*
 * Presents a spinner screen: Show takes a SpinnerData as its first argument, hands it to the
 * Spinner, tints the glass and spotlight images and picks one spin button variant by spinner type,
 * then starts the timed entrance coroutine Animate. OnEnable resets every animated part to its
 * hidden starting pose and turns on the blocker, which stays on until the spotlight fade at the
 * end of Animate completes. Hide stops that coroutine and kills the running tweens. SetSpinColor
 * writes to Image references cached in OnEnable, so Show must follow an enable.
 */
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;
using GameSparks.Api.Messages;
using GameSparks.Api.Responses;

public class SpinMenu : BaseMenu {
	private bool m_Initialized = false;

	[SerializeField] private Spinner m_Spinner;
	[SerializeField] private CanvasGroup[] m_Flippers;
	[SerializeField] private CanvasGroup m_GlassFill;
	/// <summary>
	/// Fetched from m_GlassFill in OnEnable rather than serialized; the same holds for
	/// m_SpotlightBackColor.
	/// </summary>
	private Image m_GlassFillColor;
	[SerializeField] private CanvasGroup m_Glass;
	private Image m_SpotlightBackColor;
	[Space]
	[SerializeField] private CanvasGroup m_SpotlightBack;
	[SerializeField] private Image m_SpotlightWinColor;
	[SerializeField] private RectTransform[] m_ChipsOnSide;

	[SerializeField] private CanvasGroup m_SpinButton;

	[Space]
	[SerializeField] private GameObject m_ButtonRed;
	[SerializeField] private GameObject m_ButtonYellow;
	[SerializeField] private GameObject m_ButtonPurple;
	[SerializeField] private Text m_ButtonText;

	[Space]
	[SerializeField] private GameObject m_Blocker;

	private void OnEnable () {
		HideAllComponents ();
		if (!m_Initialized) {
			m_Initialized = true;
		}
		m_GlassFillColor = m_GlassFill.GetComponent<Image> ();
		m_SpotlightBackColor = m_SpotlightBack.GetComponent<Image> ();

		m_Blocker.SetActive (true);
	}

	private void OnDisable () {

	}

	private void RemoveBlocker () {
		m_Blocker.SetActive (false);
	}

	/// <summary>
	/// With an empty args array nothing happens, not even base.Show; args[0] must be a SpinnerData
	/// or the cast throws.
	/// </summary>
	public override void Show (params object[] args) {
		if (args.Length > 0) {
			SpinnerData data = (SpinnerData)args[0];

			base.Show (args);
			m_Spinner.Init (data);
			SetSpinColor (data.spinnerType);
			SetButtonColor (data.spinnerType);

			StartCoroutine (Animate ());
		}
	}

	/// <summary>
	/// Alphas are given as percentages; a type with no case here leaves the previous colors in
	/// place.
	/// </summary>
	private void SetSpinColor (SpinnerType type) {
		switch (type) {
			case SpinnerType.SmallSpinner:
				m_GlassFillColor.color = new Color32 (036, 142, 198, CalculatedAlpha (40));
				m_SpotlightBackColor.color = new Color32 (086, 193, 255, CalculatedAlpha (36));
				m_SpotlightWinColor.color = new Color32 (086, 237, 255, CalculatedAlpha (36));
				break;

			case SpinnerType.JackpotSpinner:
				m_GlassFillColor.color = new Color32 (036, 142, 198, CalculatedAlpha (40));
				m_SpotlightBackColor.color = new Color32 (186, 097, 255, CalculatedAlpha (40));
				m_SpotlightWinColor.color = new Color32 (241, 086, 255, CalculatedAlpha (36));
				break;

			case SpinnerType.PaidSpinner1:
				m_GlassFillColor.color = new Color32 (036, 142, 198, CalculatedAlpha (40));
				m_SpotlightBackColor.color = new Color32 (186, 097, 255, CalculatedAlpha (40));
				m_SpotlightWinColor.color = new Color32 (000, 175, 255, CalculatedAlpha (50));
				break;

			case SpinnerType.PaidSpinner10:
				m_GlassFillColor.color = new Color32 (217, 033, 083, CalculatedAlpha (40));
				m_SpotlightBackColor.color = new Color32 (255, 058, 112, CalculatedAlpha (40));
				m_SpotlightWinColor.color = new Color32 (255, 162, 000, CalculatedAlpha (50));
				break;

			case SpinnerType.PaidSpinner30:
				m_GlassFillColor.color = new Color32 (051, 010, 030, CalculatedAlpha (40));
				m_SpotlightBackColor.color = new Color32 (138, 000, 168, CalculatedAlpha (60));
				m_SpotlightWinColor.color = new Color32 (208, 000, 191, CalculatedAlpha (50));
				break;
		}
	}

	private void SetButtonColor (SpinnerType type) {
		switch (type) {
			case SpinnerType.SmallSpinner:
			case SpinnerType.JackpotSpinner:
				m_ButtonRed.SetActive (true);
				m_ButtonYellow.SetActive (false);
				m_ButtonPurple.SetActive (false);
				m_ButtonText.color = Color.white;
				break;

			case SpinnerType.PaidSpinner1:
			case SpinnerType.PaidSpinner10:
				m_ButtonRed.SetActive (false);
				m_ButtonYellow.SetActive (true);
				m_ButtonPurple.SetActive (false);
				m_ButtonText.color = Color.black;
				break;

			case SpinnerType.PaidSpinner30:
				m_ButtonRed.SetActive (false);
				m_ButtonYellow.SetActive (false);
				m_ButtonPurple.SetActive (true);
				m_ButtonText.color = Color.white;
				break;
		}
	}

	/// <summary>
	/// Maps a 0–100 percentage to a 0–255 byte, rounding to nearest, e.g. 40 gives 255 × 0.4 = 102
	/// and 36 gives 91.8, rounded to 92.
	/// </summary>
	private byte CalculatedAlpha (float percentage) {
		return (byte) Mathf.RoundToInt (255 * (percentage / 100));
	}

	public override void Hide () {
		base.Hide ();

		StopAllCoroutines ();
		KillTweens ();
	}

	private void HideAllComponents () {
		// Start positions sit off to the sides and below; Animate slides the chips in to (-1075,
		// -550) and (1050, -550). Both arrays need at least two entries here and in Animate.
		m_ChipsOnSide[0].anchoredPosition = new Vector2 (-1700, -1100);
		m_ChipsOnSide[1].anchoredPosition = new Vector2 (1700, -1100);
		m_Glass.alpha = 0;
		// A zero-duration DOScale sets the start scale; the glass then shrinks from 1.3 to 1 as it
		// fades in.
		m_Glass.transform.DOScale (1.3f, 0);
		m_GlassFill.alpha = 0;
		m_GlassFill.transform.DOScale (1, 0);
		for (int i = 0; i < m_Flippers.Length; i++) {
			m_Flippers[i].transform.localScale = Vector3.zero;
		}

		m_SpinButton.transform.localScale = Vector3.zero;

		m_SpotlightBack.alpha = 0;
	}

	/// <summary>
	/// Fade tweens target the CanvasGroup and scale tweens its transform, so m_Glass needs both
	/// kills. DOKill does not complete tweens, so a Hide before the spotlight fade ends skips
	/// RemoveBlocker.
	/// </summary>
	private void KillTweens () {
		for (int i = 0; i < m_ChipsOnSide.Length; i++) {
			m_ChipsOnSide[i].DOKill ();
		}

		m_Glass.DOKill ();
		m_Glass.transform.DOKill ();
		m_GlassFill.DOKill ();

		for (int i = 0; i < m_Flippers.Length; i++) {
			m_Flippers[i].transform.DOKill ();
		}

		m_SpinButton.transform.DOKill ();

		m_SpotlightBack.DOKill ();
	}

	/// <summary>
	/// Timeline: chips slide at 0.1 s over 1 s; at about 0.43 s the glass fades and scales in over
	/// 0.33 s while the flippers pop in after a further 0.2 s; at about 0.76 s the fill, spotlight
	/// and spin button appear, and the blocker goes when the spotlight fade ends near 1.09 s.
	/// </summary>
	private IEnumerator Animate () {
		yield return new WaitForSeconds (0.1f);
		m_ChipsOnSide[0].DOAnchorPos (new Vector2 (-1075, -550), 1).SetEase (Ease.OutExpo);
		m_ChipsOnSide[1].DOAnchorPos (new Vector2 (1050, -550), 1).SetEase (Ease.OutExpo);

		yield return new WaitForSeconds (0.33f);
		m_Glass.DOFade (1, 0.33f);
		m_Glass.transform.DOScale (1, 0.33f).SetEase (Ease.OutExpo);

		m_Flippers[0].transform.DOScale (new Vector3 (1, 1, 1), 0.5f).SetEase (Ease.OutBack).SetDelay (0.2f);
		// Scaling to x = -1 mirrors the second flipper.
		m_Flippers[1].transform.DOScale (new Vector3 (-1, 1, 1), 0.5f).SetEase (Ease.OutBack).SetDelay (0.2f);

		yield return new WaitForSeconds (0.33f);
		m_GlassFill.DOFade (1, 0.33f);
		m_SpotlightBack.DOFade (1, 0.33f).OnComplete (RemoveBlocker);

		m_SpinButton.transform.DOScale (1, 0.5f).SetEase (Ease.OutBack);
	}

	/// <summary>
	/// Shrinks the spin button to nothing with an ease that overshoots inward first.
	/// </summary>
	public void HideButtonOnClick () {
		m_SpinButton.transform.DOScale (0, 0.5f).SetEase (Ease.InBack);
	}
}
