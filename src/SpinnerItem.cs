/*
 * Displays one prize slot: Init writes m_Data's amount as text by prize type and shows the chips
 * or ticket graphic, SetColor tints the texts and chooses one ticket outline color per spinner
 * type, and SetAsWinner animates the slot into a gold highlight. Awake runs Init with the
 * serialized data, so assigning data later needs a fresh Init call before the display changes.
 */
using TMPro;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class SpinnerItem : MonoBehaviour {
	[SerializeField] private Text[] m_Text;
	[SerializeField] private Text m_Value;
	[SerializeField] private Outline[] m_Outline;
	[SerializeField] private Shadow[] m_Shadow;

	[Space]
	[SerializeField] private Outline m_TicketBlue;
	[SerializeField] private Outline m_TicketGrey;
	[SerializeField] private Outline m_TicketYellow;
	[SerializeField] private Outline m_TicketPurple;

	[SerializeField] private GameObject m_TicketOutline;
	[SerializeField] private GameObject m_Chips;
	[SerializeField] private GameObject m_BaseTicket;

	[SerializeField] private SpinnerItemData m_Data;

	public SpinnerItemData data {
		get { return m_Data; }
		set { m_Data = value; }
	}

	private void Awake () {
		Init();
	}

	public void Init () {

		// Tickets of amount 5 read "x5", reputation 5 reads "5 Reputation" with both graphics
		// hidden; an unlisted prize type leaves the old text.
		switch (m_Data.type) {
			case SpinnerPrizeType.Chips:
				m_Value.text = UITools.ShortFormatNumber(m_Data.amount, false, 1_000_000_000, 3);
				m_BaseTicket.SetActive (false);
				m_Chips.SetActive (true);
				break;

			case SpinnerPrizeType.Tickets:
				m_Value.text = "x" + m_Data.amount;
				m_BaseTicket.SetActive (true);
				m_Chips.SetActive (false);
				break;

			case SpinnerPrizeType.Reputation:
				m_Value.text = m_Data.amount + " Reputation";
				m_BaseTicket.SetActive (false);
				m_Chips.SetActive (false);
				break;
		}

		// Despite the method name, true enables all four ticket Outline components.
		SetTicketOutlinesInactiveState (true);

		// Re-enables the shadows that SetAsWinner turns off.
		for (int i = 0; i < m_Shadow.Length; i++) {
			m_Shadow [i].enabled = true;
		}
	}

	/// <summary>
	/// Activates exactly one of the four ticket objects, then disables the Outline component on all
	/// four.
	/// </summary>
	private void SetTicketColorType (TicketColor color) {
		switch (color) {
			case TicketColor.Blue:
				m_TicketBlue.gameObject.SetActive (true);
				m_TicketGrey.gameObject.SetActive (false);
				m_TicketYellow.gameObject.SetActive (false);
				m_TicketPurple.gameObject.SetActive (false);
				break;

			case TicketColor.Grey:
				m_TicketBlue.gameObject.SetActive (false);
				m_TicketGrey.gameObject.SetActive (true);
				m_TicketYellow.gameObject.SetActive (false);
				m_TicketPurple.gameObject.SetActive (false);
				break;

			case TicketColor.Yellow:
				m_TicketBlue.gameObject.SetActive (false);
				m_TicketGrey.gameObject.SetActive (false);
				m_TicketYellow.gameObject.SetActive (true);
				m_TicketPurple.gameObject.SetActive (false);
				break;

			case TicketColor.Purple:
				m_TicketBlue.gameObject.SetActive (false);
				m_TicketGrey.gameObject.SetActive (false);
				m_TicketYellow.gameObject.SetActive (false);
				m_TicketPurple.gameObject.SetActive (true);
				break;
		}

		SetTicketOutlinesInactiveState (false);
	}

	private void SetTicketOutlinesInactiveState (bool state) {
		m_TicketBlue.enabled = state;
		m_TicketGrey.enabled = state;
		m_TicketYellow.enabled = state;
		m_TicketPurple.enabled = state;
	}

	/// <summary>
	/// Besides the per-type tint, resets outlines to black and hides the winner outline, undoing
	/// those parts of SetAsWinner but not its disabled shadows.
	/// </summary>
	public void SetColor (SpinnerType type) {
		switch (type) {
			case SpinnerType.SmallSpinner:
				for (int i = 0; i < m_Text.Length; i++) {
					m_Text [i].color = new Color32 (041, 143, 202, 255);
				}
				SetTicketColorType (TicketColor.Blue);
				break;

			case SpinnerType.JackpotSpinner:
				for (int i = 0; i < m_Text.Length; i++) {
					m_Text [i].color = new Color32 (255, 190, 000, 255);
				}
				SetTicketColorType (TicketColor.Yellow);
				break;

			case SpinnerType.PaidSpinner1:
				for (int i = 0; i < m_Text.Length; i++) {
					m_Text [i].color = new Color32 (198, 198, 198, 255);
				}
				SetTicketColorType (TicketColor.Grey);
				break;

			case SpinnerType.PaidSpinner10:
				for (int i = 0; i < m_Text.Length; i++) {
					m_Text [i].color = new Color32 (255, 162, 000, 255);
				}
				SetTicketColorType (TicketColor.Yellow);
				break;

			case SpinnerType.PaidSpinner30:
				for (int i = 0; i < m_Text.Length; i++) {
					m_Text [i].color = new Color32 (253, 092, 255, 255);
				}
				SetTicketColorType (TicketColor.Purple);
				break;
		}

		for (int i = 0; i < m_Outline.Length; i++) {
			m_Outline [i].effectColor = Color.black;
		}

		m_TicketOutline.SetActive (false);
	}

	/// <summary>
	/// Tweens text to gold and outlines to white over 0.5 s, drops shadows and shows the yellow
	/// ticket plus the winner outline object.
	/// </summary>
	public void SetAsWinner () {
		for (int i = 0; i < m_Text.Length; i++) {
			m_Text [i].DOColor (new Color32 (255, 190, 000, 255), 0.5f);
		}

		for (int i = 0; i < m_Outline.Length; i++) {
			m_Outline [i].DOColor (new Color32 (255, 255, 255, 255), 0.5f);
		}

		for (int i = 0; i < m_Shadow.Length; i++) {
			m_Shadow [i].enabled = false;
		}

		for (int i = 0; i < m_Shadow.Length; i++) {
			SetTicketColorType (TicketColor.Yellow);
		}

		m_TicketOutline.SetActive (true);
	}
}
