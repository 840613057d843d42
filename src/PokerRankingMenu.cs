/*
 * Keeps a ranking board in step with poker room events. On start and on each new round, Init sorts
 * all players by stack, fills as many rows as exist and marks zero-stack players as busted. A
 * separate row shows the human only when they fall outside the listed rows. Init sets
 * numberOfPlayers, which tells ShowRoutine how many rows to stagger. Show and Hide stop each
 * other's coroutine. HideAll snaps every element right and to transparent, so ShowRoutine can
 * slide the rows back to the positions recorded in Awake.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

/// <summary>
/// Manages the PokerRanking menu shown in game.
/// </summary>
public class PokerRankingMenu : BaseMenu
{
	public CanvasGroup background;
	public LayoutGroup verticalLayoutGroup;
	public Image first;
	public Image second;
	public Image third;
	public Text header;
	public Text subHeader;
	private bool firstTimeDone = false;
	private bool playerSetup = false;
	private int numberOfPlayers = -1;
	public PokerRankingEntry playerEntry;

	private List<PokerPlayerInfo> allPlayers;
	public List<PokerRankingEntry> entries;

	private float startPosX;
	private float playerPosX;
	private int currentPlayerCount;

	private Coroutine showRoutine;
	private Coroutine hideRoutine;

	void Awake()
    {
		PokerEventHandler.PokerRoomNewRoundEvent += OnNewRound;
		PokerEventHandler.PokerRoomStartEvent += OnPokerStart;
		PokerEventHandler.PokerRoomEndGameEvent += OnEndGame;
		LanguageManager.OnLanguageChanged += LanguageChanged;

		// Resting x positions are captured here, before HideAll shifts anything by 100, and
		// ShowRoutine uses them as slide-in targets.
		startPosX = entries[0].GetComponent<RectTransform>().anchoredPosition.x;
		playerPosX = playerEntry.GetComponent<RectTransform>().anchoredPosition.x;
	}

	private void LanguageChanged()
	{
		// Rebuilds the headers from the currentPlayerCount saved by Init, so no game data is
		// needed. It only runs in the Poker scene and outside daily challenges.
		if (MatchManager.Instance.CurrentSpot.spotType != SpotType.DailyChallengeSpot)
		{
			if (SceneManager.GetActiveScene().name == "Poker")
			{
				header.text = LanguageManager.GetText(MatchManager.Instance.CurrentMatchInfo.spotId) + " " + LanguageManager.GetText("TOP_10");
				subHeader.text = currentPlayerCount + "/" + MatchManager.Instance.CurrentMatchInfo.players + " " + LanguageManager.GetText("PLAYERS").ToUpper();
			}
		}
	}

	void OnDestroy()
	{
		PokerEventHandler.PokerRoomNewRoundEvent -= OnNewRound;
		PokerEventHandler.PokerRoomStartEvent -= OnPokerStart;
		PokerEventHandler.PokerRoomEndGameEvent -= OnEndGame;
		LanguageManager.OnLanguageChanged -= LanguageChanged;
	}

    void OnEnable()
    {
		for(int i = 0; i < verticalLayoutGroup.transform.childCount; i++)
        {
			// Rows are matched by the text "YOU" in their name label so the human's avatar can be
			// refreshed.
			if(verticalLayoutGroup.transform.GetChild(i).GetComponent<PokerRankingEntry>().playerName.text.Contains("YOU"))
				verticalLayoutGroup.transform.GetChild(i).GetComponent<PokerRankingEntry>().avatar.sprite = PlayerManager.Instance.UserAvatar;
		}
        playerEntry.avatar.sprite = PlayerManager.Instance.UserAvatar;
	}

    private void OnEndGame(List<PokerPlayerInfo> arg1, bool arg2)
    {
		// Clearing the flag makes the next Init call SetupPlayers again.
		playerSetup = false;
    }

    private void OnNewRound(PokerGameData obj)
    {
		Init(obj);
    }

    private void OnPokerStart(PokerGameData obj, PokerMemory pokerMemory, bool startedFromSaveData)
    {
		// A start with no seated players is ignored, but new rounds call Init without this check.
		if (obj == null || obj.Players == null || obj.Players.Count == 0)
			return;

		Init(obj);
    }

    private void Init(PokerGameData obj)
    {
		if (!playerSetup)
			SetupPlayers(obj);

		List<PokerPlayerInfo> humanPlayers = new List<PokerPlayerInfo>();
		humanPlayers.AddRange(obj.Players);
		// Despite its name, this list holds everyone from this table and from other tables. Its
		// count feeds the subheader counter and the visibility check below.
		humanPlayers.AddRange(obj.OtherTablePlayers);

		allPlayers = new List<PokerPlayerInfo>();
		allPlayers.AddRange(obj.TotalPlayers);
		// Players are ranked by stack, highest first. Ties keep their TotalPlayers order because
		// OrderByDescending is a stable sort.
		allPlayers = allPlayers.OrderByDescending(p => p.Stack).ToList();

		numberOfPlayers = allPlayers.Count;
		// Caps the rows to fill. With 25 players and 10 entries, 10 rows are filled. With 6
		// players, all rows are hidden first and SetEntry reactivates the first 6.
		if (numberOfPlayers > entries.Count)
        {
			numberOfPlayers = entries.Count;
        }
		else
		{
			for (int i = 0; i < entries.Count; i++)
				entries[i].gameObject.SetActive(false);
		}

		bool humanFoundInTop10 = false;
		for (int i = 0; i < numberOfPlayers; i++)
		{
			// Rank is the index plus one. Players with no chips still take a row but appear dimmed
			// as busted.
			if (allPlayers[i].Stack > 0)
				entries[i].SetEntry(allPlayers[i], i + 1);
			else
				entries[i].SetInactive(allPlayers[i], i + 1);
			if (allPlayers[i].IsHuman)
				humanFoundInTop10 = true;
		}

		var humanPlayer = allPlayers.Find(p => p.IsHuman);
		// The human's overall rank is used even beyond the listed rows, for example 14 of 30.
		playerEntry.SetEntry(humanPlayer, allPlayers.IndexOf(humanPlayer) + 1);

		// SetEntry just activated this row, so it is switched off again when fewer than 10 players
		// remain or the human is already listed.
		if (humanPlayers.Count < 10 || humanFoundInTop10)
			playerEntry.gameObject.SetActive(false);

		if (MatchManager.Instance.CurrentSpot.spotType != SpotType.DailyChallengeSpot)
		{
			header.text = LanguageManager.GetText(MatchManager.Instance.CurrentMatchInfo.spotId) + " " + LanguageManager.GetText("TOP_10");
			subHeader.text = humanPlayers.Count + "/" + MatchManager.Instance.CurrentMatchInfo.players + " " + LanguageManager.GetText("PLAYERS").ToUpper();
		}
		currentPlayerCount = humanPlayers.Count;
    }

    private void SetupPlayers(PokerGameData obj)
    {
		allPlayers = new List<PokerPlayerInfo>();
		allPlayers.AddRange(obj.TotalPlayers);
		// Init overwrites numberOfPlayers with the capped count right after this returns.
		numberOfPlayers = MatchManager.Instance.CurrentMatchInfo.players;
		playerSetup = true;
	}

	public override void Show(params object[] args)
    {
		// Main spots keep only the first of the three podium images.
		if(MatchManager.Instance.CurrentSpot.spotType == SpotType.MainSpot)
        {
			second.gameObject.SetActive(false);
			third.gameObject.SetActive(false);
		}

		base.Show();

		// On the first show, HideAll puts everything off to the right and transparent, so the
		// entry animation starts from there.
		if (!firstTimeDone)
			HideAll();

		// An interrupted hide leaves elements mid-tween, so they are snapped back to the hidden
		// state before showing.
		if (hideRoutine != null)
        {
			StopCoroutine(hideRoutine);
			HideAll();
		}

		showRoutine = StartCoroutine(ShowRoutine());
    }

    IEnumerator ShowRoutine()
	{
		yield return new WaitForEndOfFrame();

		menuPanel.gameObject.SetActive(true);


		background.DOFade(1, 0.1f);
		header.rectTransform.DOAnchorPosX(0, 0.15f);
		header.DOFade(1, 0.15f);

		subHeader.rectTransform.DOAnchorPosX(0, 0.15f).SetDelay(0.15f);
		subHeader.DOFade(1, 0.15f).SetDelay(0.15f);
		// The header tweens end at 0.15 s and the subheader at 0.3 s, so both finish before the
		// rows slide in.
		yield return new WaitForSeconds(0.3f);

		for (int i = 0; i < numberOfPlayers; i++)
        {
			// Rows are staggered 0.05 s apart: with 10 rows, the last starts at 0.45 s and the
			// player row at 0.55 s. Each row fades to its own targetAlpha, so busted rows stop at
			// 0.5.
			entries[i].GetComponent<RectTransform>().DOAnchorPosX(startPosX, 0.15f).SetDelay(0.05f * i);
			entries[i].canvasGroup.DOFade(entries[i].targetAlpha, 0.15f).SetDelay(0.05f * i);
		}

		playerEntry.GetComponent<RectTransform>().DOAnchorPosX(playerPosX, 0.15f).SetDelay(0.05f * (numberOfPlayers + 1));
		playerEntry.canvasGroup.DOFade(1, 0.15f).SetDelay(0.05f * (numberOfPlayers + 1));

		// The podium images fade in after the row stagger, for example after 0.5 s for 10 rows.
		yield return new WaitForSeconds(numberOfPlayers * 0.05f);

		first.DOFade(1, 0.15f);
		second.DOFade(1, 0.15f).SetDelay(0.05f);
		third.DOFade(1, 0.15f).SetDelay(0.1f);
		yield return new WaitForSeconds(0.25f);
	}

	public override void Hide()
    {
		if(showRoutine != null)
			StopCoroutine(showRoutine);
		hideRoutine = StartCoroutine(HideRoutine());
    }

	IEnumerator HideRoutine()
	{
		header.rectTransform.DOAnchorPosX(100, 0.15f);
		header.DOFade(0, 0.15f);

		subHeader.rectTransform.DOAnchorPosX(100, 0.15f);
		subHeader.DOFade(0, 0.15f);

		for (int i = 0; i < entries.Count; i++)
		{
			var rect = entries[i].GetComponent<RectTransform>();
			// Each row slides 100 units right from its current position, staggered 0.025 s per
			// row.
			rect.DOAnchorPosX(rect.anchoredPosition.x + 100, 0.15f).SetDelay(0.025f * i);
			entries[i].canvasGroup.DOFade(0, 0.15f).SetDelay(0.025f * i);
		}

		first.DOFade(0, 0.15f);
		second.DOFade(0, 0.15f);
		third.DOFade(0, 0.15f);

		var rect2 = playerEntry.GetComponent<RectTransform>();
		rect2.DOAnchorPosX(rect2.anchoredPosition.x + 100, 0.15f).SetDelay(0.025f * (numberOfPlayers + 1));
		playerEntry.canvasGroup.DOFade(0, 0.15f).SetDelay(0.025f * (numberOfPlayers + 1));
		// The background fades only after the content tweens end, and the panel is deactivated
		// once that fade has had time to finish.
		yield return new WaitForSeconds(0.15f);

		background.DOFade(0, 0.1f);
		yield return new WaitForSeconds(0.15f);
		menuPanel.gameObject.SetActive(false);
		base.Hide();
	}
	private void HideAll()
	{
		// Zero-duration tweens apply the offset and transparency at once.
		header.rectTransform.DOAnchorPosX(header.rectTransform.anchoredPosition.x + 100, 0);
		header.DOFade(0, 0);
		subHeader.rectTransform.DOAnchorPosX(subHeader.rectTransform.anchoredPosition.x + 100, 0);
		subHeader.DOFade(0, 0);
		first.DOFade(0, 0);
		second.DOFade(0, 0);
		third.DOFade(0, 0);
		background.DOFade(0, 0);

		for (int i = 0; i < entries.Count; i++)
		{
			var rect = entries[i].GetComponent<RectTransform>();
			rect.DOAnchorPosX(rect.anchoredPosition.x + 100, 0);
			entries[i].canvasGroup.DOFade(0, 0);
		}

		var rect2 = playerEntry.GetComponent<RectTransform>();
		rect2.DOAnchorPosX(rect2.anchoredPosition.x + 100, 0);
		playerEntry.canvasGroup.DOFade(0, 0);

		firstTimeDone = true;
	}
}
