/*
 * Runs the blackjack betting panel: chip buttons add fiche values to a running total, the max
 * button fills the bet with the largest denominations, and the remove button takes chips back. The
 * bet is held in two parallel sets of per-button buckets, sprites in chips and fiche indices in
 * chipValues. Every change goes through UpdateChipStack and SetButtonsActive, so the shown stack
 * and the button states follow totalBet. Init must run before any click handler, because it
 * creates the buckets and picks the denominations; ClickedBet then hands totalBet and chipValues
 * to the event handler once and hides the panel.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System.Collections.Generic;


public class BlackjackBetInterface : MonoBehaviour {
	[SerializeField] private Image maxButtonImage;
	[SerializeField] private Text maxAmountText;
	[SerializeField] private Color maxButtonColor;
	[SerializeField] private Color maxButtonColorYellow;
	[SerializeField] private GameObject maxTextWhite;
	[SerializeField] private GameObject maxTextBlack;
	/// <summary>
	/// chipButtons, chipBetButtonText and chipBetButtonImage are read with the same index as
	/// chipValueIndex, so the lists are expected to line up per button.
	/// </summary>
	[SerializeField] List<CanvasGroup> chipButtons;
	[SerializeField] private CanvasGroup exceedText;

	[SerializeField] private GameObject headerText;
	[SerializeField] private GameObject spotLight;
	[SerializeField] private GameObject removeChipButton;
	[SerializeField] private GameObject chipButtonHolder;
	[SerializeField] private GameObject dealButton;
	[SerializeField] private GameObject maxButton;
	public List<Text> chipBetButtonText;
	public List<Image> chipBetButtonImage;
	public BlackjackChipBet totalBetStack;
	public Color disabledColor;

	/// <summary>
	/// Fiche indices, one per chip button, passed to FicheManager to get each button's value and
	/// sprite.
	/// </summary>
	private List<int> chipValueIndex;
	private long totalBet;
	/// <summary>
	/// One list per button, in button order, holding a sprite for each chip of that denomination in
	/// the current bet; chipValues mirrors it with fiche indices, and RemoveChip pops both
	/// together.
	/// </summary>
	private List<List<Sprite>> chips;
	private List<List<int>> chipValues;
	/// <summary>
	/// Once set by ClickedBet, ClickedMax, ClickedChip and RemoveChip do nothing until Init clears
	/// it.
	/// </summary>
	private bool placedBet;

	private string exceedString;
	private string betEmptyString;
	
	
	public void Init() {

		// Falls back to the first four fiche indices when the table gives no betting amounts.
		if (BlackJackManager.Instance.CurrentBlackjackInfo != null && BlackJackManager.Instance.CurrentBlackjackInfo.bettingAmounts.Count != 0) {
			chipValueIndex = BlackJackManager.Instance.CurrentBlackjackInfo.bettingAmounts;
		}
		else {
			chipValueIndex = new List<int>(){0,1,2,3};
		}
		
		totalBetStack.IsTotal = true;
		placedBet = false;
		
		// A previous bet is kept for a rebet only when it is positive and still affordable;
		// otherwise the buckets and button faces are rebuilt and a fresh bet is started.
		if (totalBet <= 0L || totalBet > PlayerManager.Instance.UserChips)
		{
			totalBet = 0L;
			chips = new List<List<Sprite>> {
				new List<Sprite>(), 
				new List<Sprite>(), 
				new List<Sprite>(), 
				new List<Sprite>()
			};
			chipValues = new List<List<int>> {
				new List<int>(), 
				new List<int>(), 
				new List<int>(), 
				new List<int>()
			};
			for (int i = 0; i < chipBetButtonText.Count; i++)
			{
				chipBetButtonImage[i].sprite = FicheManager.Instance.GetFicheSprite(chipValueIndex[i]);
				// Values of 100000 or more are shortened on the label, while smaller ones are
				// shown in full.
				if (FicheManager.Instance.GetFicheValue(chipValueIndex[i]) >= 100000)
				{
					chipBetButtonText[i].text = "+" + UITools.ShortFormatNumber(FicheManager.Instance.GetFicheValue(chipValueIndex[i]));
				}
				else
				{
					chipBetButtonText[i].text = "+" + FicheManager.Instance.GetFicheValue(chipValueIndex[i]);
				}
			}
			maxAmountText.text = UITools.ShortFormatNumber(BlackJackManager.Instance.GetMaxBetAmount());
			// UpdateTexts must run before the next lines, since it fills exceedString, which is
			// copied into the warning text here.
			UpdateTexts();
			exceedText.alpha = 0f;
			exceedText.gameObject.GetComponent<Text>().text = exceedString;
		
			// Opens the bet with one chip, the second denomination if the player can afford it and
			// the first otherwise; ClickedChip still checks limits, so an unaffordable first chip
			// only shows the not-enough-chips menu.
			if (FicheManager.Instance.GetFicheValue(chipValueIndex[1]) <= PlayerManager.Instance.UserChips)
			{
				ClickedChip(1);
			}
			else
			{
				ClickedChip(0);
			}	
		}

		SetButtonsActive();
		UpdateChipStack();
		
		gameObject.SetActive(true);
		
		StartCoroutine(AnimateBetInterface());
	}

	private void UpdateTexts()
	{
		betEmptyString = LanguageManager.GetText("BET_CANT_BE_ZERO");
		exceedString = LanguageManager.GetText("BET_CANT_EXCEED", new []{UITools.StringFormatCurrency(BlackJackManager.Instance.GetMaxBetAmount())});
	}

	/// <summary>
	/// Restores only chipValues and leaves chips alone; GetBetSprites later rebuilds the sprites
	/// from these indices when chips is null or empty.
	/// </summary>
	public void Init(List<ListWrapper> wrappedList)
	{
		if (BlackJackManager.Instance.CurrentBlackjackInfo != null && BlackJackManager.Instance.CurrentBlackjackInfo.bettingAmounts.Count != 0) {
			chipValueIndex = BlackJackManager.Instance.CurrentBlackjackInfo.bettingAmounts;
		}
		else {
			chipValueIndex = new List<int>(){0,1,2,3};
		}
		
		totalBetStack.IsTotal = true;
		maxAmountText.text = UITools.ShortFormatNumber(BlackJackManager.Instance.GetMaxBetAmount());
		chipValues = new List<List<int>>();
		for (int i = 0; i < wrappedList.Count; i++)
		{
			chipValues.Add(wrappedList[i].list);
		}
	}

	/// <summary>
	/// Shades each chip button by what adding one more of it would do: over the table maximum gives
	/// half alpha, over the player's chips gives the disabled text color, otherwise white text at
	/// full alpha.
	/// </summary>
	public void SetButtonsActive() {
		for (int i = 0; i < chipBetButtonText.Count; i++) {
			if (totalBet + FicheManager.Instance.GetFicheValue(chipValueIndex[i]) > BlackJackManager.Instance.GetMaxBetAmount()) {
				chipButtons[i].alpha = 0.5f;
			}
			else if (totalBet + FicheManager.Instance.GetFicheValue(chipValueIndex[i]) > PlayerManager.Instance.UserChips) {
				chipBetButtonText[i].color = disabledColor;
				chipButtons[i].alpha = 1f;
			}
			else {
				chipBetButtonText[i].color = Color.white;
				chipButtons[i].alpha = 1f;
			}
		}
		// The max button switches to its highlighted colors once the bet reaches the maximum;
		// below it, the amount turns to the disabled color when the player cannot afford the
		// maximum.
		if (totalBet >= BlackJackManager.Instance.GetMaxBetAmount()) {
			maxButtonImage.color = maxButtonColor;
			maxAmountText.color = Color.white;
			maxTextWhite.SetActive(true);
			maxTextBlack.SetActive(false);
		}
		else {
			maxButtonImage.color = maxButtonColorYellow;
			maxAmountText.color = maxButtonColorYellow;		
			maxTextWhite.SetActive(false);
			maxTextBlack.SetActive(true);
		
			if (BlackJackManager.Instance.GetMaxBetAmount() > PlayerManager.Instance.UserChips) {
				maxAmountText.color = disabledColor;
			}
		}
		
	}

	public void ClickedMax() {
		if (placedBet) {
			return;
		}
		if (BlackJackManager.Instance.GetMaxBetAmount() > PlayerManager.Instance.UserChips)
		{
			MenuManager.Instance.Show<DecisionMenu>(DecisionMenuType.NOT_ENOUGH_CHIPS_BLACKJACK);
			return;
		}
		else {
			totalBet = BlackJackManager.Instance.GetMaxBetAmount();
			chips = new List<List<Sprite>> {
				new List<Sprite>(), 
				new List<Sprite>(), 
				new List<Sprite>(), 
				new List<Sprite>()
			};
			chipValues = new List<List<int>> {
				new List<int>(), 
				new List<int>(), 
				new List<int>(), 
				new List<int>()
			};
			long remainingValue = totalBet;
			// Greedy split of the maximum, starting at the last button and stepping down when a
			// chip no longer fits. With button values 10, 50, 100, 500 and a maximum of 1200, this
			// gives two 500s and two 100s. The loop ends when the remainder is zero or no
			// denomination fits.
			int ownedChipValueIndex = chipValueIndex.Count - 1;
			while (remainingValue > 0) {
				int chipValue = FicheManager.Instance.GetFicheValue(chipValueIndex[ownedChipValueIndex]);
				if (remainingValue - chipValue < 0) {
					ownedChipValueIndex--;
					if (ownedChipValueIndex < 0) {
						break;
					}
					continue;
				}
				remainingValue -= chipValue;
				chips[ownedChipValueIndex].Add(FicheManager.Instance.GetFicheSprite(chipValueIndex[ownedChipValueIndex]));
				
				chipValues[ownedChipValueIndex].Add(chipValueIndex[ownedChipValueIndex]);
			}
			
			UpdateChipStack();
			
		}
		
		SetButtonsActive();
	}

	public void ClickedChip(int index) {
		if (!placedBet) {
			// The table maximum is checked before the player's balance, so an over-limit click
			// shows the fading warning rather than the not-enough-chips menu.
			if (totalBet + FicheManager.Instance.GetFicheValue(chipValueIndex[index]) > BlackJackManager.Instance.GetMaxBetAmount()) {
				// text 'Can't exceed limit'
				ShowExceedBetText(exceedString);
			}
			else if (totalBet + FicheManager.Instance.GetFicheValue(chipValueIndex[index]) > PlayerManager.Instance.UserChips) {
				MenuManager.Instance.Show<DecisionMenu>(DecisionMenuType.NOT_ENOUGH_CHIPS_BLACKJACK);
			}
			else {
				SoundManager.Instance.PlaySound("AddChips");
				totalBet += FicheManager.Instance.GetFicheValue(chipValueIndex[index]);
				// index is a button position, so it picks the bucket that gets the new sprite and
				// fiche index.
				chips[index].Add(FicheManager.Instance.GetFicheSprite(chipValueIndex[index]));
				
				chipValues[index].Add(chipValueIndex[index]);
				
				UpdateChipStack();
				SetButtonsActive();
			}
		}
	}

	public void RemoveChip() {
		if (!placedBet) {
			long fichesValue = 0;
			// Takes back the last chip of the highest-index non-empty bucket, reading its value
			// from the sprite; if every bucket is empty, fichesValue stays 0 and the total is
			// unchanged.
			for (int i = chips.Count - 1; i >= 0; i--) {
				if (chips[i].Count != 0) {
					fichesValue = FicheManager.Instance.GetFicheValue(chips[i][chips[i].Count - 1]);
					chips[i].RemoveAt(chips[i].Count - 1);
					chipValues[i].RemoveAt(chipValues[i].Count - 1);
					break;
				}
			}
			totalBet -= fichesValue;
			UpdateChipStack();
			SetButtonsActive();
		}
	}

	public void ClickedBet() {
		// On success the bet is sent with the per-button fiche indices and the panel hides; any
		// other call, including one after the bet was placed, shows the empty-bet message.
		if (!placedBet && totalBet != 0) {
			placedBet = true;
			BlackjackEventHandler.BlackjackPlayerBet(0, totalBet, chipValues);
			gameObject.SetActive(false);
		}
		else {
			// text "bet cant be 0"
			ShowExceedBetText(betEmptyString);
		}
	}

	private void UpdateChipStack() {
		// A shallow copy of the outer list lets empty buckets be dropped for display while chips
		// keeps one bucket per button.
		List<List<Sprite>> copy = new List<List<Sprite>>(chips);
		for (int i = copy.Count - 1; i >= 0; i--) {
			if (copy[i].Count == 0) {
				copy.RemoveAt(i);
			}
		}
		totalBetStack.UpdateAmount(copy, totalBet);
	}

	private void ShowExceedBetText(string text) {
		exceedText.gameObject.GetComponent<Text>().text = text;
		// Killing the group's tweens first lets a repeated warning restart: it fades in over 0.1s,
		// then fades out over 0.4s starting 0.9s after the call.
		DOTween.Kill(exceedText);
		exceedText.DOFade(1f, 0.1f);
		exceedText.DOFade(0f, 0.4f).SetDelay(0.9f);
	}
	
	public List<List<Sprite>> GetBetSprites()
	{
		// chips can be empty after the list-based Init, so sprites are rebuilt from the stored
		// fiche indices first.
		if (chips == null || chips.Count == 0)
		{
			chips = new List<List<Sprite>> {
				new List<Sprite>(), 
				new List<Sprite>(), 
				new List<Sprite>(), 
				new List<Sprite>()
			};
			for (int i = 0; i < chipValues.Count; i++)
			{
				for (int j = 0; j < chipValues[i].Count; j++)
				{
					chips[i].Add(FicheManager.Instance.GetFicheSprite(chipValues[i][j]));
				}
			}
		}
		
		// Builds new inner lists for the non-empty buckets only, so callers can change them
		// without touching chips.
		List<List<Sprite>> betSprites = new List<List<Sprite>>();
		int len = chips.Count;
		for (int i = 0; i < len; i++)
		{
			if (chips[i].Count > 0)
			{
				betSprites.Add(new List<Sprite>());

				int len2 = chips[i].Count;
				for (int k = 0; k < len2; k++)
				{
					betSprites[betSprites.Count - 1].Add(chips[i][k]);
				}
			}
		}

		return betSprites;
	}

	public List<List<Sprite>> GetDoubleBetSprites()
	{
		List<List<Sprite>> doubleBetSprites = GetBetSprites();
		int len = doubleBetSprites.Count;
		for (int i = 0; i < len; i++)
		{
			// Each list is appended to itself, so [a, b] becomes [a, b, a, b]; chips is unaffected
			// because GetBetSprites returned copies.
			doubleBetSprites[i].AddRange(doubleBetSprites[i]);
		}
		return doubleBetSprites;
	}

	void Awake()
	{
		// Keeps the translated messages current when the language changes; OnDestroy removes the
		// handler.
		LanguageManager.OnLanguageChanged += UpdateTexts;
	}

	void OnDestroy()
	{
		StopCoroutine(AnimateBetInterface());
        KillTweens();
        LanguageManager.OnLanguageChanged -= UpdateTexts;
	}

    IEnumerator AnimateBetInterface()
    {
        // Everything starts at zero scale and pops in with OutBack about 0.1s apart: header, then
        // spotlight and total stack, the remove button, each chip button in turn, and the deal
        // button last.
        headerText.transform.localScale = Vector3.zero;
        spotLight.transform.localScale = Vector3.zero;
        totalBetStack.transform.localScale = Vector3.zero;
        removeChipButton.transform.localScale = Vector3.zero;

        for (int i = 0; i < chipButtonHolder.transform.childCount; i++)
        {
            chipButtonHolder.transform.GetChild(i).transform.localScale = Vector3.zero;
        }

        dealButton.transform.localScale = Vector3.zero;

        yield return new WaitForSeconds(0.1f);
        headerText.transform.DOScale(1f, 0.3f).SetEase(Ease.OutBack);
        yield return new WaitForSeconds(0.1f);
        // The negative y scale shows the spotlight flipped vertically.
        spotLight.transform.DOScale(new Vector3(1.3f, 1f * -1f, 0f), 0.3f).SetEase(Ease.OutBack);
        totalBetStack.transform.DOScale(1f, 0.3f).SetEase(Ease.OutBack);

        yield return new WaitForSeconds(0.1f);
        removeChipButton.transform.DOScale(1f, 0.3f).SetEase(Ease.OutBack);

        yield return new WaitForSeconds(0.1f);
        for (int i = 0; i < chipButtonHolder.transform.childCount; i++)
        {
            chipButtonHolder.transform.GetChild(i).transform.DOScale(1f, 0.3f).SetEase(Ease.OutBack);
            yield return new WaitForSeconds(0.1f);
        }

        dealButton.transform.DOScale(1f, 0.3f).SetEase(Ease.OutBack);
    }

    /// <summary>
    /// Stops the scale tweens on the objects the pop-in animates, so none keep running after the
    /// panel is destroyed.
    /// </summary>
    private void KillTweens()
    {
        headerText.transform.DOKill(false);
        spotLight.transform.DOKill(false);
        totalBetStack.transform.DOKill(false);
        removeChipButton.transform.DOKill(false);

        for (int i = 0; i < chipButtonHolder.transform.childCount; i++)
        {
            chipButtonHolder.transform.GetChild(i).transform.DOKill(false);
        }

        dealButton.transform.DOKill(false);
    }
}
