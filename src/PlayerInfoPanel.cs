/*
 * Drives one seat's player panel at a poker table: avatar, name, chip count, action label, hole
 * cards, and the animated on-fire, big-stack and low-chips effects. Init or InitWithDelay fills
 * the panel from a PokerPlayerInfo. That info is kept in _info and read later by the turn display,
 * clicks and the state checks. A chip change sets the stack at once, and when animated, Update
 * counts the shown number toward the target each frame. The state effects react only to changes:
 * CheckOnFire and CheckShortAndBigStack compare the new info with the prev fields, so each effect
 * starts or stops only when its value changes.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using System.Collections.Generic;
using System.Collections;

public class PlayerInfoPanel : MonoBehaviour
{
	public Text playerName;
	public Text playerChips;

	public LanguageText playerState;
	public LanguageText handResult;
	public Image playerStateBG;

	public Image activeIndicator;
	public Image avatar;
	public Image ring;
	public Image notoriousBadge;

	public WinIndicator winIndicator;
	public CardImage[] cards;

	public RectTransform chipStackHolder;
	[SerializeField] private FicheStack m_FicheStack;

	public GameObject avatarHolder;
	public GameObject avatarShadow;

	/// <summary>
	/// Seat and id are copied from the info in Init. stack holds the last amount passed to
	/// UpdateChips, and UpdateChips compares against it before doing anything.
	/// </summary>
	[HideInInspector] public int seatIndex;
	[HideInInspector] public int playerId;
	[HideInInspector] public long stack;
	GameObject _dealerButton;

	/// <summary>
	/// Last action shown on the label. A NONE that follows FOLD or ALLIN leaves this value
	/// unchanged.
	/// </summary>
	PokerAction _previousAction;

	[Header("Animation")]
	public CanvasGroup avatarContainer;
	public CanvasGroup chipStackContainer;
	public Image shadow;
	/// <summary>
	/// State text pops in over a quarter of this time (0.375 s), waits stateTextDelay, then fades
	/// and rises over the full 1.5 s.
	/// </summary>
	float stateTextAnimationTime = 1.5f;
	float stateTextDelay = 0.4f;

	[Header("Chipstack animation")]
	long currentAmount;
	long targetAmount;
	float timer;
	float duration;
	bool updateChips = false;

	protected bool _folded;

	PokerPlayerInfo _info;
	private Coroutine delayedUpdateState;

	public AudioSource soundBusted;
	public AudioSource soundFold;

	[Header("Poker states")]
	public Image lowOnChipsEffect;
	public ImageAnimation onFireEffect;
	public ImageAnimation bigStackBullyEffect;

	public Text onFireStateText;
	public Text lowOnChipsStateText;
	public Text bigStackBullyStateText;
	public Image bigStackBullyShine;

	[Header("DEBUG")]
	public bool debugLowOnChips = false;
	public bool debugBigStackBully = false;

	public bool debugOnFire1 = false;
	public bool debugOnFire2 = false;

	/// <summary>
	/// OnFire values from 70 up to just below 90 show the partial flame. Values of 90 and above
	/// show the full effect with its text and event.
	/// </summary>
	private const int ONFIRE_PARTIAL = 70;
	private const int ONFIRE_FULL = 90;
	/// <summary>
	/// Last OnFire value seen. CheckOnFire acts only when the new value is above or below it.
	/// </summary>
	private float prevOnFire = 0;
	private bool onFireTriggered = false;

	private Coroutine lowOnChipsRoutine = null;
	/// <summary>
	/// Record whether each stack effect is already on, so CheckShortAndBigStack starts an effect
	/// only when its flag changes from false to true.
	/// </summary>
	private bool prevBigStackBully = false;
	private bool prevLowOnChips = false;

	private void Awake()
	{
		// The panel stays hidden until Init turns the avatar and shadow back on.
		activeIndicator.gameObject.SetActive(false);
		avatarHolder.SetActive(false);
		avatarShadow.SetActive(false);
		notoriousBadge.gameObject.SetActive(false);

		// Static event. OnDestroy removes this handler so the event does not keep calling into a
		// destroyed panel.
		InputManager.OnKeyDownInput += OnKeyDownInput;
	}

	void OnKeyDownInput(KeyCode key)
	{
	}

	public void DebugStates()
	{
		// Any set flag replaces _info with a fresh PokerPlayerInfo, so values from the running
		// game are dropped while debugging.
		if(debugLowOnChips == true || debugBigStackBully == true || debugOnFire1 == true || debugOnFire2 == true)
		{
			_info = new PokerPlayerInfo();
		}

		if(debugLowOnChips == true)
		{
			_info.LowOnChips = true;
			CheckShortAndBigStack();
		}

		if(debugBigStackBully == true)
		{
			_info.BigStackBully = true;
			CheckShortAndBigStack();
		}

		if(debugOnFire1 == true)
		{
			_info.OnFire = ONFIRE_PARTIAL;
			CheckOnFire();
		}

		// With both fire flags on, the first check sees 70 and starts the partial flame. The
		// second sees 90 and starts the full effect, because prevOnFire was updated to 70 in
		// between.
		if(debugOnFire2 == true)
		{
			_info.OnFire = ONFIRE_FULL;
			CheckOnFire();
		}
	}

	public void ResetDebugStates()
	{
		// Zeroing the values and re-running both checks sends them down their falling paths, which
		// turns off any effect that was on. Nothing happens when no info was ever set.
		if(_info != null)
		{
			_info.LowOnChips = false;
			_info.BigStackBully = false;
			_info.OnFire = 0;

			CheckOnFire();
			CheckShortAndBigStack();
		}
	}

	/// <summary>
	/// Null info means the player left the seat, and only the state label is hidden. Otherwise the
	/// seat is filled from info, the folded look is restored without animation, and
	/// CheckPokerStates starts. The cards are hidden in both cases.
	/// </summary>
	public virtual void Init(PokerPlayerInfo info = null)
	{
		avatarHolder.SetActive(true);
		avatarShadow.SetActive(true);
		activeIndicator.gameObject.SetActive(false);
		_folded = false;

		if (info == null)
		{
			//LEAVES TABLE
			playerState.gameObject.SetActive(false);
			playerState.transform.parent.gameObject.SetActive(false);
		}
		else
		{
			_info = info;
			seatIndex = info.SeatIndex;
			playerId = info.PlayerId;
			playerName.gameObject.SetActive(false);
			playerName.text = info.Name;
			// If the amount equals the stored stack, UpdateChips returns without touching the
			// text, so the assignment below is what guarantees the chip text is set.
			UpdateChips(info.Stack, true);
			// The label is set by a coroutine, so it changes after that coroutine yields, not
			// within Init.
			UpdateState(info.LastAction);

			playerChips.text = UITools.ShortFormatNumber(info.Stack);

			SetAvatar(info);

			if (info.Folded)
			{
				_folded = true;
				// Same end state as Fold(false): cards scaled to zero and avatar at 0.3 alpha.
				cards[0].transform.localScale = Vector3.zero;
				cards[1].transform.localScale = Vector3.zero;
				avatar.GetComponent<CanvasGroup>().alpha = 0.3f;
			}

			StartCoroutine(CheckPokerStates());
		}

		RemoveCards();
	}

	public void ChangeAvatar(Sprite avatarSprite)
	{
		avatar.sprite = avatarSprite;
	}

	public void InitWithDelay(float delay, PokerPlayerInfo info = null)
	{
		StartCoroutine(InitWithDelayRoutine(delay, info));
	}

	/// <summary>
	/// Init runs at once. Then the avatar is pushed up 100 units, the chip stack and shadow are
	/// pushed left 100 units, and the texts are made transparent. After the delay, Show moves
	/// everything back by the same amounts. delay serves as both the wait and the tween length, so
	/// 0.5 gives a 0.5 s pause followed by a 0.5 s slide-in.
	/// </summary>
	public IEnumerator InitWithDelayRoutine(float delay, PokerPlayerInfo info = null)
	{
		float duration = delay;
		Init(info);

		RectTransform aRectTransform = avatarContainer.GetComponent<RectTransform>();
		RectTransform bRectTransform = chipStackContainer.GetComponent<RectTransform>();

		// Reads the Text on the same object as the LanguageText label so that its colour can be
		// faded.
		Text stateText = playerState.GetComponent<Text>();

		aRectTransform.anchoredPosition = new Vector2(aRectTransform.anchoredPosition.x, aRectTransform.anchoredPosition.y + 100);
		avatarContainer.alpha = 0;

		bRectTransform.anchoredPosition = new Vector2(bRectTransform.anchoredPosition.x - 100.0f, bRectTransform.anchoredPosition.y);
		chipStackContainer.alpha = 0;

		shadow.rectTransform.anchoredPosition = new Vector2(shadow.rectTransform.anchoredPosition.x - 100, shadow.rectTransform.anchoredPosition.y);
		shadow.color = new Color(shadow.color.r, shadow.color.g, shadow.color.b, 0);

		playerChips.color = new Color(playerChips.color.r, playerChips.color.g, playerChips.color.b, 0);

		playerName.color = new Color(playerName.color.r, playerName.color.g, playerName.color.b, 0);

		// The badge is faded only when SetAvatar turned it on.
		if(notoriousBadge && notoriousBadge.isActiveAndEnabled)
		{
			notoriousBadge.color = new Color(notoriousBadge.color.r, notoriousBadge.color.g, notoriousBadge.color.b, 0);
		}

		playerStateBG.color = new Color(playerStateBG.color.r, playerStateBG.color.g, playerStateBG.color.b, 0);
		stateText.color = new Color(stateText.color.r, stateText.color.g, stateText.color.b, 0);

		yield return new WaitForSeconds(duration);

		Show(duration);

		playerStateBG.DOFade(0.49f, duration);
		stateText.DOFade(1, duration);
	}

	public void ResetForNewRound()
	{
		if (activeIndicator != null)
		{
			// Undoes the stronger particle gravity set by ShowWon, returning it to the value used
			// for a normal turn.
			var particle = activeIndicator.GetComponentInChildren<ParticleSystem>();

			if (particle != null)
			{
				var particleMain = particle.main;
				particleMain.gravityModifier = -0.04f;
			}
		}

		RemoveCards();
		ResetState();
		HideHandResult();
		ShowPlayerTurn(false);
		var avatarCanvasGroup = avatar.GetComponent<CanvasGroup>();
		// Kills a fold fade that may still be running, so it cannot override the fade back to full
		// opacity.
		avatarCanvasGroup.DOKill();
		avatarCanvasGroup.DOFade(1, 0.33f);
		_folded = false;
		handResult.ClearText();
	}

	void SetAvatar(PokerPlayerInfo info)
	{
		avatar.GetComponent<CanvasGroup>().alpha = 1;

		avatar.sprite = PlayerManager.Instance.GetPlayerFriendAvatar(avatar.sprite, info.Name, info.PlayerId);

		// Ids of 1000 or more are looked up in the notorious list at id minus 1000, so id 1003
		// uses 3. Places 0 to 9 get a laurel sprite, and any other place hides the badge. Id 0
		// uses the user's own position instead.
		if(info.PlayerId >= 1000)
		{
			int trophyPlacement = NotoriousList.Instance.GetCurrentNotoriousPlayerPlacement(info.PlayerId - 1000);

			if(trophyPlacement <= 9)
			{
				notoriousBadge.sprite = NotoriousList.Instance.GetSmallLaurelForIndex(trophyPlacement);
				notoriousBadge.gameObject.SetActive(true);
			}
			else
			{
				notoriousBadge.gameObject.SetActive(false);
			}
		}
		else
		{
			if(info.PlayerId == 0)
			{
				if(NotoriousList.Instance.UserNotoriousPosition <= 9)
				{
					notoriousBadge.sprite = NotoriousList.Instance.GetSmallLaurelForIndex(NotoriousList.Instance.UserNotoriousPosition);
					notoriousBadge.gameObject.SetActive(true);
				}
				else
				{
					notoriousBadge.gameObject.SetActive(false);
				}
			}
			else
			{
				notoriousBadge.gameObject.SetActive(false);
			}
		}
	}

	public void ResetState()
	{
		_previousAction = PokerAction.NONE;
		playerState.ClearText();
		playerState.transform.parent.gameObject.SetActive(false);
		activeIndicator.gameObject.SetActive(false);
	}

	/// <summary>
	/// Stopping the pending coroutine means only the latest call takes effect. For example, a
	/// delayed CALL followed by an immediate NONE never shows CALL.
	/// </summary>
	public virtual void UpdateState(PokerAction action, float delay = 0f)
	{
		if(delayedUpdateState != null)
		{
			StopCoroutine(delayedUpdateState);
		}
		
		delayedUpdateState = StartCoroutine(DelayedUpdateState(action, delay));
	}

	IEnumerator DelayedUpdateState(PokerAction action, float delay)
	{
		// Even with a delay of 0 the coroutine suspends here once, so the label changes after the
		// caller has returned.
		yield return new WaitForSeconds(delay);

		playerState.ClearText();
		playerState.transform.parent.gameObject.SetActive(false);

		// For NONE the label ends hidden in every case. The early exit only keeps _previousAction
		// at FOLD or ALLIN instead of overwriting it with NONE.
		if (action == PokerAction.NONE)
		{
			if (_previousAction == PokerAction.FOLD || _previousAction == PokerAction.ALLIN)
				yield break;
		}

		playerState.transform.parent.gameObject.SetActive(true);

		playerState.transform.parent.transform.localScale = Vector3.zero;
		// Pops the label in from zero with an overshoot, settling at 0.8 scale.
		playerState.transform.parent.transform.DOScale(0.8f, 0.33f).SetEase(Ease.OutBack);

		if (action == PokerAction.SMALLBLIND)
		{
			playerState.ShowText("SB",true);
		}
		else if (action == PokerAction.BIGBLIND)
		{
			playerState.ShowText("BB", true);

		}
		else if (action == PokerAction.NONE)
		{
			playerState.transform.parent.gameObject.SetActive(false);
			playerState.ClearText();
			
		}
		else
		{
			// Any other action shows its enum name, passed to ShowText with the same flag as the
			// blinds.
			playerState.ShowText(action.ToString(), true);
		}

		_previousAction = action;
	}

	/// <summary>
	/// Returns early when the amount equals the stored stack, so repeating an amount neither
	/// redraws the text nor rebuilds the chip pile. stack changes immediately; only the shown text
	/// is animated.
	/// </summary>
	public void UpdateChips(long amount, bool animate = false)
	{
		if (stack == amount)
			return;

		stack = amount;

		if (!animate)
		{
			playerChips.text = UITools.ShortFormatNumber(amount, true);
		}
		else
		{
			duration = 0.5f;
			targetAmount = amount;
			// TryParse sets currentAmount to 0 when the text is not a plain integer, in which case
			// the count starts from zero.
			long.TryParse(playerChips.text, out currentAmount);
			updateChips = true;
		}

		// Zero clears the chip pile. Any other amount rebuilds the pile from FichesCalculator
		// data.
		if (amount == 0)
		{
			if (m_FicheStack != null)
				m_FicheStack.ClearStack();
			else
				Debug.Log("no FicheStack :(");
		}
		else
		{
			var fichesStack = FichesCalculator.GetFichesStackData(amount);
			if (m_FicheStack != null)
				m_FicheStack.SetStackValue(fichesStack);
			else
				Debug.Log("no FicheStack :(");
		}
		
	}

	private void Update()
	{
		if (updateChips)
		{
			CountUp();
		}
	}

	/// <summary>
	/// Each frame moves the shown amount by a growing fraction of what remains. Counting 0 to 1000
	/// over 0.5 s with 0.1 s frames, the fractions 0.2, 0.4, 0.6, 0.8 and 1 give 200, 520, 808, 961
	/// and 1000. The cast truncates toward zero, and once lerp reaches 1 the step lands exactly on
	/// the target, which ends the count.
	/// </summary>
	void CountUp()
	{
		timer += Time.deltaTime;
		float lerp = timer / duration;

		if (lerp > 1)
			lerp = 1;

		currentAmount = currentAmount + (long)((targetAmount - currentAmount) * (double)lerp);
		playerChips.text = UITools.ShortFormatNumber(currentAmount, true);

		if (currentAmount == targetAmount)
		{
			updateChips = false;
			currentAmount = targetAmount;
			timer = 0;
		}
	}

	public Vector2 GetChipsPos()
	{
		return chipStackHolder.GetComponent<RectTransform>().anchoredPosition;
	}

	/// <summary>
	/// Needs _info. Clicks on human players are ignored. Every friend whose display name equals the
	/// shown name opens the friend profile, and the name text is toggled afterwards either way.
	/// </summary>
	public void OnClick()
	{
		if (_info.IsHuman)
			return;

		List<PlayerItem> playerFriends = Singleton<FriendManager>.Instance.GetPlayerFriendsList;

		if(playerFriends.Count > 0)
		{
			for(int i = 0; i < playerFriends.Count; i++)
			{
				if(playerName.text == playerFriends[i].displayName)
				{
					GameEvents.ButtonClicked("friendProfileMenuOpenedInPoker");

					// When the friend has a Facebook picture, that picture is used if the friend's
					// avatar setting is the Facebook one or no user avatar exists. Otherwise the
					// user avatar is used.
					if(playerFriends[i].facebookAvatar != null)
					{
						if(playerFriends[i].scriptData.playerData.Avatar == PlayerManager.FACEBOOK_AVATAR_NAME || playerFriends[i].userAvatar == null)
						{
							MenuManager.Instance.GetBottomMenu<SocialMenu>().Show(SocialMenuTab.FriendProfile, playerFriends[i], playerFriends[i].facebookAvatar);
						}
						else
						{
							MenuManager.Instance.GetBottomMenu<SocialMenu>().Show(SocialMenuTab.FriendProfile, playerFriends[i], playerFriends[i].userAvatar);
						}
						
					}
					else
					{
						// Without a Facebook picture, a stored base64 image string is decoded into
						// a texture, which LoadImage resizes to the image's own size. The result
						// also becomes this panel's avatar sprite. This path needs social
						// authentication and a non-empty string.
						string avatarString = Singleton<FriendManager>.Instance.GetPlayerFriendsList[i].avatarString;

						if(!string.IsNullOrEmpty(avatarString))
						{
							if(Singleton<SocialManager>.Instance.HasAuthentication())
							{
								if(playerFriends[i].scriptData.playerData.Avatar == PlayerManager.FACEBOOK_AVATAR_NAME || playerFriends[i].userAvatar == null)
								{
									byte[] imageBytes = System.Convert.FromBase64String(avatarString);
									Texture2D texture = new Texture2D(200, 200);
									texture.LoadImage(imageBytes);
									texture.Apply();
									avatar.sprite = Sprite.Create(texture, new Rect(0.0f, 0.0f, texture.width, texture.height),
										new Vector2(0.0f, 0.0f));
									MenuManager.Instance.GetBottomMenu<SocialMenu>().Show(SocialMenuTab.FriendProfile, playerFriends[i], avatar.sprite);
								}
								else
								{
									MenuManager.Instance.GetBottomMenu<SocialMenu>().Show(SocialMenuTab.FriendProfile, playerFriends[i], playerFriends[i].userAvatar);
								}
								
							}
						}
					}
				}
			}
		}

		if (playerName.gameObject.activeSelf)
		{
			HideName();
		}
		else
		{
			ShowName();
		}
	}

	void ShowName()
	{
		if (playerName.gameObject.activeSelf)
			return;

		// Restores alpha, since HideName fades the name to zero.
		playerName.DOFade(1, 0);
		playerName.gameObject.SetActive(true);
		playerName.transform.localScale = Vector3.zero;
		playerName.transform.DOScale(1, 0.33f).SetEase(Ease.OutBack);
	}

	void HideName()
	{
		playerName.transform.localScale = Vector3.one;
		playerName.transform.DOScale(0, 0.2f).SetEase(Ease.InExpo);
		// The object is deactivated only when the fade completes. A ShowName call during the 0.2 s
		// fade therefore returns early, because activeSelf is still true.
		playerName.DOFade(0, 0.2f).OnComplete(() =>
		{
			playerName.gameObject.SetActive(false);
		});
	}

	/// <summary>
	/// Needs _info. An active turn enlarges the ring to 1.15 and, for non-human players, shows the
	/// name and clears the action label. An inactive turn restores scale 1 and hides non-human
	/// names.
	/// </summary>
	public void ShowPlayerTurn(bool active)
	{
		if (active)
		{
			activeIndicator.gameObject.SetActive(true);
			ring.transform.parent.DOScale(1.15f, 0.33f).SetEase(Ease.OutBack);

			if (!_info.IsHuman)
			{
				ShowName();
				UpdateState(PokerAction.NONE);
			}
			
			active = true;
		}
		else
		{
			activeIndicator.gameObject.SetActive(false);
			ring.transform.parent.DOScale(1f, 0.33f).SetEase(Ease.InBack);

			if (!_info.IsHuman)
			{
				HideName();
			}

			active = false;
		}
	}

	public virtual void AddCard(CardInfo cardInfo, int index, bool animate = true)
	{
		cards[index].Init(cardInfo, animate);
	}

	/// <summary>
	/// Turns both cards face up, enlarges their holder from the 0.35 scale used by HideHandResult
	/// to 0.8, and moves the holder and the second card. HideHandResult restores these positions.
	/// </summary>
	public virtual void ShowCardsFront()
	{
		cards[0].ShowCardImage();
		cards[1].ShowCardImage();

		cards[0].transform.parent.localScale = new Vector2(0.8f, 0.8f);
		cards[0].transform.parent.GetComponent<RectTransform>().anchoredPosition = new Vector2(-60, 110);
		cards[1].GetComponent<RectTransform>().anchoredPosition = new Vector2(152, 0);
	}

	public virtual void RemoveCards()
	{
		cards[0].Hide();
		cards[1].Hide();
	}

	/// <summary>
	/// Kills running avatar fades so that a ResetForNewRound fade-in cannot undo the dimming.
	/// Without animation the panel snaps to the folded look that Init also uses.
	/// </summary>
	public virtual void Fold(bool animate)
	{
		_folded = true;
		var avatarCanvasGroup = avatar.GetComponent<CanvasGroup>();
		avatarCanvasGroup.DOKill();

		if (!animate)
		{
			cards[0].transform.localScale = Vector3.zero;
			cards[1].transform.localScale = Vector3.zero;
			avatarCanvasGroup.alpha = 0.3f;
			return;
		}

		cards[0].transform.DOScale(0, 0.3f).SetEase(Ease.InBack);
		// The second card starts shrinking 0.15 s after the first.
		cards[1].transform.DOScale(0, 0.3f).SetEase(Ease.InBack).SetDelay(0.15f);
		SoundManager.Instance.PlaySound(soundFold, 0, 0.5f);
		avatarCanvasGroup.DOFade(0.3f, 0.3f);
	}
	
	public virtual void UpdateHandType(HandValue handValue, float showDelay = 0f)
	{
		
	}

	public virtual void ShowWon()
	{
		activeIndicator.gameObject.SetActive(true);
		var particle = activeIndicator.GetComponentInChildren<ParticleSystem>();
		var particleMain = particle.main;
		// A gravity of -0.08 is stronger than the -0.04 that ResetForNewRound restores.
		particleMain.gravityModifier = -0.08f;
		ring.transform.parent.DOScale(1.15f, 0.33f).SetEase(Ease.OutBack);
	}

	/// <summary>
	/// The cards are turned face up even when showHighlight is false. A card is highlighted when a
	/// card with the same suit and value appears among the side cards or the result cards.
	/// </summary>
	public virtual void ShowHandResult(PokerHandInfo info, bool showHighlight = false)
	{
		List<CardInfo> allCardsInResult = new List<CardInfo>(info.SideCards);
		allCardsInResult.AddRange(info.CardsForResult);

		ShowCardsFront();
		for (int i = 0; i < cards.Length; i++)
        {
			CardImage card = cards[i];
			bool highlight = false;

			for (int j = 0; j < allCardsInResult.Count; j++)
			{
				CardInfo handCard = allCardsInResult[j];

				if(card.CardInfo.Suit == handCard.Suit && card.CardInfo.Value == handCard.Value)
				{
					highlight = true;
					break;
				}
			}

			if(highlight && showHighlight)
            {
				card.ShowHighlight();
            }
        }
	}

	public virtual void HideHandResult()
	{
		cards[0].transform.parent.localScale = new Vector2(0.35f, 0.35f);
		cards[0].transform.parent.GetComponent<RectTransform>().anchoredPosition = new Vector2(43, 7);
		cards[1].GetComponent<RectTransform>().anchoredPosition = new Vector2(102, 0);
	}

	/// <summary>
	/// Maps four bot types to two-letter codes. Any other type returns an empty string.
	/// </summary>
	string GetBotTypeText(PlayerTypes type)
	{
		string result = "";

		switch (type)
		{
			case PlayerTypes.loose_a:
				result = "LA";
				break;
			case PlayerTypes.loose_p:
				result = "LP";
				break;
			case PlayerTypes.thight_a:
				result = "TA";
				break;
			case PlayerTypes.thight_p:
				result = "TP";
				break;
			default:
				break;
		}

		return result;
	}

	/// <summary>
	/// Moves each element relative to its current position, reversing the offsets applied by
	/// InitWithDelayRoutine or Hide. Each Show needs a matching earlier offset, or the panel ends
	/// up 100 units away from where it started.
	/// </summary>
	public virtual void Show(float duration)
	{
		RectTransform aRectTransform = avatarContainer.GetComponent<RectTransform>();
		RectTransform bRectTransform = chipStackContainer.GetComponent<RectTransform>();

		aRectTransform.DOAnchorPosY(aRectTransform.anchoredPosition.y - 100.0f, duration);
		avatarContainer.DOFade(1, duration);

		bRectTransform.DOAnchorPosX(bRectTransform.anchoredPosition.x + 100.0f, duration);
		chipStackContainer.DOFade(1, duration);

		shadow.rectTransform.DOAnchorPosX(shadow.rectTransform.anchoredPosition.x + 100, duration);
		shadow.DOFade(1, duration);

		playerChips.DOFade(1, duration);
		playerName.DOFade(1, duration);

		if(notoriousBadge && notoriousBadge.isActiveAndEnabled)
		{
			notoriousBadge.DOFade(1, duration);
		}
	}

	/// <summary>
	/// Mirror of Show: it applies the same offsets that Show reverses and fades everything to zero.
	/// </summary>
	public void Hide(float duration)
	{
		RectTransform aRectTransform = avatarContainer.GetComponent<RectTransform>();
		RectTransform bRectTransform = chipStackContainer.GetComponent<RectTransform>();

		if (aRectTransform == null)
			return;

		aRectTransform.DOAnchorPosY(aRectTransform.anchoredPosition.y + 100.0f, duration);
		avatarContainer.DOFade(0, duration);

		bRectTransform.DOAnchorPosX(bRectTransform.anchoredPosition.x - 100.0f, duration);
		chipStackContainer.DOFade(0, duration);

		shadow.rectTransform.DOAnchorPosX(shadow.rectTransform.anchoredPosition.x - 100, duration);
		shadow.DOFade(0, duration);

		playerChips.DOFade(0, duration);
		playerName.DOFade(0, duration);

		if(notoriousBadge != null)
		{
			if(notoriousBadge.gameObject.activeInHierarchy)
			{
				notoriousBadge.DOFade(0, duration);
			}
		}
		
	}

	/// <summary>
	/// Resets the round visuals and plays the bust sound before sliding the panel out. The
	/// GameObject is destroyed when the name fade completes, after duration seconds.
	/// </summary>
	public void HideAndDestroy(float duration)
	{
		ResetForNewRound();

		SoundManager.Instance.PlaySound(soundBusted, 0, -1);

		RectTransform aRectTransform = avatarContainer.GetComponent<RectTransform>();
		RectTransform bRectTransform = chipStackContainer.GetComponent<RectTransform>();

		if (aRectTransform == null)
			return;

		aRectTransform.DOAnchorPosY(aRectTransform.anchoredPosition.y + 100.0f, duration);
		avatarContainer.DOFade(0, duration);

		bRectTransform.DOAnchorPosX(bRectTransform.anchoredPosition.x - 100.0f, duration);
		chipStackContainer.DOFade(0, duration);

		shadow.rectTransform.DOAnchorPosX(shadow.rectTransform.anchoredPosition.x - 100, duration);
		shadow.DOFade(0, duration);

		playerChips.DOFade(0, duration);
		playerName.DOFade(0, duration).OnComplete(() =>
		{
			Destroy(gameObject);
		});

		if(notoriousBadge != null)
		{
			if(notoriousBadge.gameObject.activeInHierarchy)
			{
				notoriousBadge.DOFade(0, duration);
			}
		}
	}

	/// <summary>
	/// Replaces the stored info and re-runs the state checks against the prev values.
	/// </summary>
	public void UpdateVisualStates(PokerPlayerInfo info)
	{
		_info = info;
		StartCoroutine(CheckPokerStates());
	}

	/// <summary>
	/// Waits 0.75 s after an on-fire change so that the stack effects and their text do not start
	/// at the same moment.
	/// </summary>
	private IEnumerator CheckPokerStates()
	{
		CheckOnFire();

		if(onFireTriggered)
		{
			yield return new WaitForSeconds(0.75f);
		}

		CheckShortAndBigStack();
	}

	/// <summary>
	/// Acts only when the value changes from prevOnFire. Rising to 90 or more from below shows the
	/// full flame at alpha 1, plus the text and TriggerOnFireEvent. Rising into 70 to 89 gives
	/// alpha 0.3. Falling below 70 hides the flame, and falling into 70 to 89 gives alpha 0.5 with
	/// switchSpeed 0.05 instead of 0.06. For example, 95 then 80 gives 0.5, a later 60 turns it
	/// off, and 92 then 95 does nothing.
	/// </summary>
	internal void CheckOnFire()
	{
		float onFireValue = _info.OnFire;
		onFireTriggered = false;

		if(onFireValue > prevOnFire)
		{
			if(onFireValue >= ONFIRE_FULL)
			{
				if(prevOnFire < ONFIRE_FULL)
				{
					if(onFireEffect != null)
					{
						onFireEffect.gameObject.SetActive(true);
						onFireEffect.active = true;
						onFireEffect.switchSpeed = 0.06f;

						onFireEffect.imageSource.DOFade(1, 0.4f).SetDelay(0.1775f);
						onFireTriggered = true;
					}

					if(onFireStateText != null)
					{
						onFireStateText.color = new Color(1, 0, 0.1411765f);
						ShowStateText(onFireStateText);
						onFireTriggered = true;
					}

					TriggerOnFireEvent();
				}
			}
			else if(onFireValue >= ONFIRE_PARTIAL)
			{
				if(onFireEffect != null)
				{
					onFireEffect.gameObject.SetActive(true);
					onFireEffect.active = true;
					onFireEffect.switchSpeed = 0.06f;
					onFireEffect.imageSource.DOFade(0.3f, 0.4f);
					onFireTriggered = true;
				}
			}
		}
		else if(onFireValue < prevOnFire)
		{
			if(onFireValue < ONFIRE_PARTIAL)
			{
				//deactivate
				if(onFireEffect != null)
				{
					onFireEffect.gameObject.SetActive(false);
					onFireEffect.active = false;
					onFireEffect.imageSource.DOFade(0f, 0.33f);
					onFireTriggered = false;
				}
			}
			else if(onFireValue < ONFIRE_FULL)
			{
				if(onFireEffect != null)
				{
					onFireEffect.gameObject.SetActive(true);
					onFireEffect.active = true;
					onFireEffect.switchSpeed = 0.05f;
					onFireEffect.imageSource.DOFade(0.5f, 0.4f);
					onFireTriggered = true;
				}
			}
		}

		prevOnFire = onFireValue;
	}

	public virtual void TriggerOnFireEvent()
	{
		
	}

	/// <summary>
	/// BigStackBully takes priority over LowOnChips: when both are true, only the big-stack effect
	/// starts. Returning early when an effect is already on also skips the clearing steps below.
	/// </summary>
	internal void CheckShortAndBigStack()
	{
		if(_info.BigStackBully == true)
		{
			if(prevBigStackBully == true)
			{
				return;
			}

			if(bigStackBullyEffect != null)
			{
				bigStackBullyEffect.transform.DOScale(1, 0.4f).SetEase(Ease.OutBack).SetDelay(0.1775f);
				bigStackBullyShine.transform.DOScale(1, 0.4f).SetEase(Ease.OutSine).SetDelay(0.1775f);
				bigStackBullyShine.gameObject.SetActive(true);
				bigStackBullyEffect.gameObject.SetActive(true);
				bigStackBullyEffect.active = true;
			}

			if(bigStackBullyStateText != null)
			{
				ShowStateText(bigStackBullyStateText);
			}

			TriggerBigStackBullyEvent();
			prevBigStackBully = true;
		}
		else if(_info.LowOnChips == true)
		{
			if(prevLowOnChips == true)
			{
				return;
			}

			if(lowOnChipsRoutine == null && lowOnChipsEffect != null)
			{
				// Sets the image to transparent so the pulse begins from zero.
				lowOnChipsEffect.DOFade(0, 0f);
				lowOnChipsRoutine = StartCoroutine(PulseLowOnChips());
			}

			if(lowOnChipsStateText != null)
			{
				ShowStateText(lowOnChipsStateText);
			}

			prevLowOnChips = true;
		}

		// When LowOnChips is false, the pulse is stopped, its image hidden and the name colour
		// reset to white.
		if(_info.LowOnChips == false)
		{
			if(lowOnChipsRoutine != null)
			{
				StopCoroutine(lowOnChipsRoutine);
				lowOnChipsEffect.DOFade(0, 0f);
				lowOnChipsRoutine = null;
			}

			playerName.color = Color.white;
			prevLowOnChips = false;
		}

		if(_info.BigStackBully == false)
		{
			if(prevBigStackBully == true && bigStackBullyEffect != null)
			{
				bigStackBullyEffect.transform.DOScale(0, 0.4f).SetEase(Ease.OutBack);
				bigStackBullyShine.transform.DOScale(0, 0.4f).SetEase(Ease.OutSine);
			}

			playerName.color = Color.white;
			prevBigStackBully = false;
		}
	}

	public virtual void TriggerBigStackBullyEvent()
	{
		
	}

	/// <summary>
	/// Pops the text in over 0.375 s, then after 0.4 s fades its CanvasGroup and raises it to y 200
	/// over 1.5 s. It then snaps back to y 113 at scale zero with full alpha, ready to show again,
	/// which takes about 2.3 s in all.
	/// </summary>
	private void ShowStateText(Text stateText)
	{
		stateText.gameObject.SetActive(true);

		stateText.transform.DOScale(1, stateTextAnimationTime / 4f).SetEase(Ease.OutBack).OnComplete(()=>
		{
			stateText.GetComponent<CanvasGroup>().DOFade(0, stateTextAnimationTime).SetDelay(stateTextDelay).SetEase(Ease.Linear);

			stateText.rectTransform.DOAnchorPosY(200, stateTextAnimationTime).SetDelay(stateTextDelay).SetEase(Ease.InSine).OnComplete(()=>
			{
				stateText.rectTransform.DOAnchorPosY(113, 0);
				stateText.transform.localScale = Vector3.zero;
				stateText.DOFade(1, 0);
				stateText.GetComponent<CanvasGroup>().DOFade(1, 0);
			});
		});
	}

	/// <summary>
	/// One cycle lasts 1.3 s: a flash to 0.3, off, a flash to 0.5, then a slower fade out. The
	/// condition is checked only between cycles, and CheckShortAndBigStack also stops the coroutine
	/// once LowOnChips turns false.
	/// </summary>
	private IEnumerator PulseLowOnChips()
	{
		while(_info.LowOnChips == true)
		{
			lowOnChipsEffect.DOFade(0.3f, 0.2f).SetEase(Ease.Linear);
			yield return new WaitForSeconds(0.2f);

			lowOnChipsEffect.DOFade(0, 0.2f).SetEase(Ease.Linear);
			yield return new WaitForSeconds(0.2f);

			lowOnChipsEffect.DOFade(0.5f, 0.2f).SetEase(Ease.Linear);
			yield return new WaitForSeconds(0.2f);

			lowOnChipsEffect.DOFade(0, 0.7f).SetEase(Ease.OutSine);
			yield return new WaitForSeconds(0.7f);
		}
	}

	/// <summary>
	/// Kills tweens by target so that no running tween or completion callback touches objects
	/// belonging to the destroyed panel.
	/// </summary>
	public void OnDestroy()
	{
		InputManager.OnKeyDownInput -= OnKeyDownInput;

		StopCoroutine("PulseLowOnChips");
		StopCoroutine("CheckPokerStates");
		StopCoroutine("InitWithDelayRoutine");
		StopCoroutine("DelayedUpdateState");

		Text stateText = playerState.GetComponent<Text>();

		CanvasGroup avatarCanvasGroup = avatar.GetComponent<CanvasGroup>();
		RectTransform aRectTransform = null;
		if(avatarContainer != null)
		{
			aRectTransform = avatarContainer.GetComponent<RectTransform>();
		}

		RectTransform bRectTransform = null;
		if(chipStackContainer != null)
		{
			bRectTransform = chipStackContainer.GetComponent<RectTransform>();
		}

		DG.Tweening.DOTween.Kill(lowOnChipsEffect);
		DG.Tweening.DOTween.Kill(playerName);
		DG.Tweening.DOTween.Kill(playerStateBG);
		DG.Tweening.DOTween.Kill(avatarContainer);
		DG.Tweening.DOTween.Kill(chipStackContainer);
		DG.Tweening.DOTween.Kill(shadow);
		DG.Tweening.DOTween.Kill(playerChips);
		DG.Tweening.DOTween.Kill(notoriousBadge);
		DG.Tweening.DOTween.Kill(playerState.transform.parent.transform);
		DG.Tweening.DOTween.Kill(playerName.transform);
		DG.Tweening.DOTween.Kill(ring.transform.parent);
		DG.Tweening.DOTween.Kill(stateText);
		DG.Tweening.DOTween.Kill(avatarCanvasGroup);

		if(bRectTransform != null)
		{
			DG.Tweening.DOTween.Kill(bRectTransform);
		}

		if(aRectTransform != null)
		{
			DG.Tweening.DOTween.Kill(aRectTransform);
		}

		if(cards != null)
		{
			if(cards[0])
			{
				DG.Tweening.DOTween.Kill(cards[0].transform);
			}

			if(cards[1])
			{
				DG.Tweening.DOTween.Kill(cards[1].transform);
			}
		}

		if(shadow != null)
		{
			DG.Tweening.DOTween.Kill(shadow.rectTransform);
		}

		if(onFireEffect != null)
		{
			DG.Tweening.DOTween.Kill(onFireEffect.imageSource);
		}

		if(bigStackBullyEffect != null)
		{
			DG.Tweening.DOTween.Kill(bigStackBullyEffect.transform);
		}

		if(bigStackBullyShine != null)
		{
			DG.Tweening.DOTween.Kill(bigStackBullyShine.transform);
		}
		
		if(stateText != null)
		{
			DG.Tweening.DOTween.Kill(stateText.rectTransform);
		}
		
		if(stateText != null)
		{
			DG.Tweening.DOTween.Kill(stateText.GetComponent<CanvasGroup>());
		}
	}
}
