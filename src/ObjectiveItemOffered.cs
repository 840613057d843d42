/*
 * Shows one offered objective card: its text, reward label and duration, plus a selection
 * highlight. SetObjectiveData fills the labels and resets the highlight; SetAsSelected and
 * Deselect tween the background and scale, and ResetOffer snaps them back. The selected card is
 * raised to the last sibling so it draws above its neighbours.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class ObjectiveItemOffered : MonoBehaviour
{
	[SerializeField] private Text _objectiveText;
	[SerializeField] private Text _chipsText;
	[SerializeField] private Text _ticketText;
	[SerializeField] private Text _timeText;

	[Space(30)]
	[SerializeField] private CanvasGroup m_BackgroundSelected;

	private bool m_IsSelected;

	private ObjectiveData _data;

	public void SetObjectiveData(ObjectiveData data)
	{
		_data = data;
		_objectiveText.text = ObjectivesManager.Instance.GetObjectiveText(data);

		// Tickets use the singular label for exactly 1 and the plural for 2 or more; any other
		// type or amount, such as 0 tickets, leaves both labels as they were.
		if (data.rewardType == ShopProductCurrencyType.CHIPS)
		{
			_chipsText.gameObject.SetActive(true);
			_ticketText.gameObject.SetActive(false);
			_chipsText.text = LanguageManager.GetText("WIN") + " " + UITools.ShortFormatNumber(data.rewardAmount, true, 1000000000, 3);
			_ticketText.text = "";
		}
		else if(data.rewardType == ShopProductCurrencyType.TICKET && data.rewardAmount == 1)
		{
			_chipsText.gameObject.SetActive(false);
			_ticketText.gameObject.SetActive(true);
			_ticketText.text = LanguageManager.GetText("WIN") + " " + data.rewardAmount.ToString() + " " + LanguageManager.GetText("TICKET").ToLower();
			_chipsText.text = "";
		}
		else if(data.rewardType == ShopProductCurrencyType.TICKET && data.rewardAmount >= 2)
		{
			_chipsText.gameObject.SetActive(false);
			_ticketText.gameObject.SetActive(true);
			_ticketText.text = LanguageManager.GetText("WIN") + " " + data.rewardAmount.ToString() + " " + LanguageManager.GetText("TICKETS").ToLower();
			_chipsText.text = "";
		}
		
		_timeText.text = UITools.FormatTimeSeconds(data.duration);
		ResetOffer();
	}

	public ObjectiveData GetObjectiveData
	{
		get
		{
			return _data;
		}
	}

	public void SetAsSelected()
	{
		// Repeated calls while selected return here, so the tweens and sound play only on the
		// change to selected.
		if (!m_IsSelected)
			m_IsSelected = true;
		else
			return;

		m_BackgroundSelected.DOFade(1f, 0.2f).SetId("ObjectiveItemSelected");

		gameObject.transform.DOScale(1.05f, 0.2f).SetEase(Ease.InOutExpo).SetId("ObjectiveItemSelected");

		SoundManager.Instance.PlaySound("SelectObjective", 0f, -1f, 1f, true);

		// Invoked after 0.1 s, moving the card to the top of the draw order once the selection
		// tween is under way.
		Invoke(nameof(SetAsLastSibling), 0.1f);
	}

	public void Deselect()
	{
		// Deselect always tweens, even for a card that was not selected.
		m_BackgroundSelected.DOFade(0f, 0.33f).SetId("ObjectiveItemDeselected");
		gameObject.transform.DOScale(1f, 0.33f).SetEase(Ease.InOutExpo).SetId("ObjectiveItemDeselected");
		m_IsSelected = false;
	}

	public void ResetOffer()
	{
		// Sets the unselected look at once, without a tween.
		m_BackgroundSelected.alpha = 0;
		gameObject.transform.localScale = Vector2.one;
		m_IsSelected = false;
	}

	private void SetAsLastSibling()
	{
		transform.SetAsLastSibling();
	}
}
