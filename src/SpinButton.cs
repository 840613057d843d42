/*
 * Drives the spin button, which shows a spin label while the free spinner is active and a rolling
 * countdown during cooldown. A click opens the spinner or the spin progress menu. State comes from
 * SpinnerManager.spinButtonState. On each TimeManager tick, the seconds left are recomputed from
 * progressData.cooldownEndTime, the six countdown labels are rewritten and the drop-in tween
 * replays on the mask m_Content points at. Events are subscribed in OnEnable and released in
 * OnDisable. An alert shows while the inventory holds a spin token.
 */
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;
using IxdeTo;
using IxdeTo.PokerWorld.Items;

public class SpinButton : MonoBehaviour
{
	#region Fields

	[SerializeField] private RectTransform 	 	m_Content;
	[SerializeField] private CanvasGroup 	 	m_CanvasGroup;
	[SerializeField] private RectTransform 	 	spinTextMask;
	[SerializeField] private RectTransform 	 	spinTimerMask;
	[SerializeField] private Text            	firstText;
	[SerializeField] private Text            	secondText;
	[SerializeField] private Text            	thirdText;
	[SerializeField] private Text            	fourthText;
	[SerializeField] private Text            	fifthText;
	[SerializeField] private Text            	sixthText;
	[SerializeField] private GameObject      	leftFlipper;
	[SerializeField] private GameObject      	rightFlipper;
	[SerializeField] private ParticleSystem  	spinTextParticles;
	[SerializeField] private GameObject      	alertObject;

	private SpinnerProgressData data;

	/// <summary>
	/// Cleared while an animated trophy is shown and set again when the trophy is clicked. While it
	/// is false, OnEnable leaves the masks as they are instead of matching them to the spinner
	/// state.
	/// </summary>
	private bool m_CanCheckForCurrentState = true;

	private int timeLeft = 0;

	/// <summary>
	/// Six consecutive second values, timeLeft-4 through timeLeft+1, one for each stacked countdown
	/// label. They are filled on the first cooldown update and overwritten in place after that.
	/// </summary>
	List<int> timeValues = new List<int>();

	#endregion

	#region Unity Methods

	private void Awake()
	{
		data = SpinnerManager.Instance.progressData;
	}

	private void OnEnable()
	{
		BringItBack();

		MapEvents.OnShownAnimatedTrophy += OnShownTrophy;
		MapEvents.OnClickedTrophy += OnClickedTrophy;
		SpinnerManager.OnSpinnerStateChanged += OnSpinnerStateChanged;
		GameEvents.OnItemAdded += OnItemAdded;
		GameEvents.OnItemRemoved += OnItemRemoved;

		// Rest heights are 32.5 for the text mask and 25 for the timer mask, and the drift checks
		// in OnTimeValueUpdated are measured against them.
		spinTextMask.localPosition = new Vector3(0, 32.5f, 0);
		spinTimerMask.localPosition = new Vector3(0, 25f, 0);

		if (m_CanCheckForCurrentState)
		{
			CheckCurrentState();
		}

		if (SpinnerManager.Instance.spinButtonState == SpinState.Cooldown)
		{
			// Rounds the remaining time, e.g. an end of 1000 and a RealTime of 987.6 give 12.
			timeLeft = Mathf.RoundToInt((float)(data.cooldownEndTime - TimeManager.Instance.RealTime));
			UpdateTimerText();
		}

		CheckForSpinTokens();
		TweenContent();

		TimeManager.OnTimeValueUpdated += OnTimeValueUpdated;
	}

    private void OnItemAdded(InventoryItem item)
    {
		CheckForSpinTokens();
    }

    private void OnItemRemoved(InventoryItem item)
    {
		CheckForSpinTokens();
    }

    private void OnTimeValueUpdated()
    {
	    if (SpinnerManager.Instance.spinButtonState == SpinState.Cooldown)
	    {
		    timeLeft = Mathf.RoundToInt((float)(data.cooldownEndTime - TimeManager.Instance.RealTime));

		    UpdateTimerText();

		    // Returns the timer mask to its rest height of 25 once it has drifted below -50.
		    if (spinTimerMask.localPosition.y < -50)
		    {
			    spinTimerMask.localPosition = new Vector3(0, 25f, 0);
		    }
	    }

	    // The text mask rests at 32.5 and each active tween lowers it by 65. Below -97.5 it has
	    // dropped twice, so it returns to rest.
	    if (spinTextMask.localPosition.y < -97.5)
	    {
		    spinTextMask.localPosition = new Vector3(0, 32.5f, 0);
	    }

	    TweenContent();
    }

    private void OnClickedTrophy(Spot spot)
	{
		spinTextMask.localPosition = new Vector3(0, 32.5f, 0);
		spinTimerMask.localPosition = new Vector3(0, 25f, 0);
		m_CanCheckForCurrentState = true;
		CheckCurrentState();
	}

	void OnShownTrophy(Spot spot)
	{
		m_CanCheckForCurrentState = false;
	}

	void OnSpinnerStateChanged(SpinState state)
	{
		spinTextMask.localPosition = new Vector3(0, 32.5f, 0);
		spinTimerMask.localPosition = new Vector3(0, 25f, 0);
		CheckCurrentState();
	}

	private void CheckForSpinTokens()
    {
		// The alert shows when at least one SPINTOKEN item is held. Without an inventory instance,
		// the alert keeps its last state.
		if (Inventory.Instance != null)
        {
			if (Inventory.Instance.GetAllItemsOfCategory(Category.SPINTOKEN).Count > 0)
				alertObject.SetActive(true);
			else
				alertObject.SetActive(false);
		}
    }

    private void OnDisable()
	{
		spinTextMask.localPosition = new Vector3(0, 32.5f, 0);
		spinTimerMask.localPosition = new Vector3(0, 25f, 0);

		// Stops running tweens so nothing keeps moving the button while it is disabled. The canvas
		// group fade is completed to its end value rather than left partway.
		this.gameObject.transform.DOKill(false);
		m_Content.DOKill(false);
		leftFlipper.transform.DOKill(false);
		rightFlipper.transform.DOKill(false);
		m_CanvasGroup.DOKill(true);

		SpinnerManager.OnSpinnerStateChanged -= OnSpinnerStateChanged;
		MapEvents.OnShownAnimatedTrophy -= OnShownTrophy;
		MapEvents.OnClickedTrophy -= OnClickedTrophy;
		GameEvents.OnItemAdded -= OnItemAdded;
		GameEvents.OnItemRemoved -= OnItemRemoved;

		TimeManager.OnTimeValueUpdated -= OnTimeValueUpdated;
	}

	#endregion

	#region Private

	/// <summary>
	/// Shows one of the two masks and points m_Content at it, so later tweens move the visible one.
	/// Any other state changes nothing.
	/// </summary>
	private void CheckCurrentState()
	{
		switch (SpinnerManager.Instance.spinButtonState)
		{
			case SpinState.Active:
				spinTimerMask.localPosition = new Vector3(0, 25f, 0);
				spinTextMask.gameObject.SetActive(true);
				spinTextParticles.gameObject.SetActive(true);
				spinTimerMask.gameObject.SetActive(false);
				m_Content = spinTextMask;
				break;

			case SpinState.Cooldown:
				spinTextMask.localPosition = new Vector3(0, 32.5f, 0);
				spinTimerMask.gameObject.SetActive(true);
				spinTextMask.gameObject.SetActive(false);
				spinTextParticles.gameObject.SetActive(false);
				m_Content = spinTimerMask;
				break;
		}
	}

	void BringItBack()
	{
		m_CanvasGroup.DOFade(1, 0.4f);
		// Fades in and, after 0.5 s, scales back to full size with an overshoot. It also runs as
		// the completion callback of the shrink when a cooldown reaches zero.
		gameObject.transform.DOScale(new Vector3(1f, 1f, 1f), 0.5f).SetEase(Ease.OutBack).SetDelay(0.5f);
	}

	private void TweenContent()
	{
		// actually reset position if out of bounds
		if (SpinnerManager.Instance.spinButtonState == SpinState.Active)
		{
			// Completing running tweens first snaps the content and flippers to their end values,
			// so the offsets below start from settled positions.
			m_Content.DOKill(true);
			leftFlipper.transform.DOKill(true);
			rightFlipper.transform.DOKill(true);

			// From rest at 32.5, two drops of 65 reach -97.5. Adding 130 brings the content back
			// to 32.5 before the next drop.
			if (m_Content.localPosition.y <= -97.5)
				m_Content.localPosition += new Vector3(0, 130);

			// tween down on screen
			m_Content.DOLocalMoveY(m_Content.localPosition.y - 65, 0.9f, false).SetEase(Ease.OutBack).SetDelay(0.1f);
			leftFlipper.transform.DOLocalRotate(new Vector3(0, 0, -40), 0.48f)
				.SetEase(Ease.OutSine).SetDelay(.12f).OnComplete(
					() => { leftFlipper.transform.DOLocalRotate(Vector3.zero, 0.25f).SetEase(Ease.OutBack); });
			rightFlipper.transform.DOLocalRotate(new Vector3(0, 0, 40), 0.48f)
				.SetEase(Ease.OutSine).SetDelay(.12f).OnComplete(
					() => { rightFlipper.transform.DOLocalRotate(Vector3.zero, 0.25f).SetEase(Ease.OutBack); });
			return;
		}

		m_Content.DOKill(true);
		leftFlipper.transform.DOKill(true);
		rightFlipper.transform.DOKill(true);

		// During cooldown the content is raised 50 and then slides down 50 after 0.8 s, so it ends
		// where it started.
		m_Content.localPosition += new Vector3(0, 50);

		// tween down on screen	
		m_Content.DOLocalMoveY(m_Content.localPosition.y - 50, 0.2f, false).SetEase(Ease.Linear).SetDelay(0.8f);
		// The flippers tilt 40 degrees in opposite directions and spring back to zero, timed to
		// the content's slide.
		leftFlipper.transform.DOLocalRotate(new Vector3(0, 0, -40), 0.08f)
			.SetEase(Ease.OutSine).SetDelay(.84f).OnComplete(
				() => { leftFlipper.transform.DOLocalRotate(Vector3.zero, 0.16f).SetEase(Ease.OutBack); });
		rightFlipper.transform.DOLocalRotate(new Vector3(0, 0, 40), 0.08f)
			.SetEase(Ease.OutSine).SetDelay(.84f).OnComplete(
				() => { rightFlipper.transform.DOLocalRotate(Vector3.zero, 0.16f).SetEase(Ease.OutBack); });
	}

	#endregion

	#region Public

	public void UpdateTimerText()
	{

        // Runs only while not Active and before RealTime passes cooldownEndTime. Otherwise the
        // labels keep their previous text.
        if (!(SpinnerManager.Instance.spinButtonState == SpinState.Active) && (TimeManager.Instance.RealTime <= data.cooldownEndTime))
        {
	        // E.g. timeLeft 30 gives 26, 27, 28, 29, 30 and 31 for the six labels.
	        if (timeValues.Count == 0)
	        {
		        timeValues.Add(timeLeft - 4);
		        timeValues.Add(timeLeft - 3);
		        timeValues.Add(timeLeft - 2);
		        timeValues.Add(timeLeft - 1);
		        timeValues.Add(timeLeft);
		        timeValues.Add(timeLeft + 1);

		        firstText.text = UITools.FormatTimeSeconds(timeValues[0]);
		        secondText.text = UITools.FormatTimeSeconds(timeValues[1]);
		        thirdText.text = UITools.FormatTimeSeconds(timeValues[2]);
		        fourthText.text = UITools.FormatTimeSeconds(timeValues[3]);
		        fifthText.text = UITools.FormatTimeSeconds(timeValues[4]);
		        sixthText.text = UITools.FormatTimeSeconds(timeValues[5]);
	        }
	        else if (timeLeft == 0)
	        {
		        m_CanvasGroup.DOFade(0, 0.3f);
		        gameObject.transform.DOScale(Vector3.zero, 0.4f).OnComplete(BringItBack);

		        timeValues[0] = timeLeft;
		        timeValues[1] = timeLeft;
		        timeValues[2] = timeLeft;
		        timeValues[3] = timeLeft;
		        timeValues[4] = timeLeft;
		        timeValues[5] = timeLeft;
	        }
	        else
	        {
		        timeValues[0] = timeLeft - 4;
		        timeValues[1] = timeLeft - 3;
		        timeValues[2] = timeLeft - 2;
		        timeValues[3] = timeLeft - 1;
		        timeValues[4] = timeLeft;
		        timeValues[5] = timeLeft + 1;
	        }

	        firstText.text = UITools.FormatTimeSeconds(timeValues[0]);
	        secondText.text = UITools.FormatTimeSeconds(timeValues[1]);
	        thirdText.text = UITools.FormatTimeSeconds(timeValues[2]);
	        fourthText.text = UITools.FormatTimeSeconds(timeValues[3]);
	        fifthText.text = UITools.FormatTimeSeconds(timeValues[4]);
	        sixthText.text = UITools.FormatTimeSeconds(timeValues[5]);

	        
        }
    }

	public void OnClick()
	{
		// A state other than Active or Cooldown makes the click do nothing.
		switch (SpinnerManager.Instance.spinButtonState)
		{
			case SpinState.Active:
				SpinnerManager.Instance.ShowFreeSpinner();
				break;

			case SpinState.Cooldown:
				MenuManager.Instance.Show<SpinProgressMenu>();
				break;
		}
	}

	#endregion
}
