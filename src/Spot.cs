/*
 * Drives one map location: it keeps the spot's lock or completion state, persists its SpotData as
 * JSON under spotId, and draws ring, fill, label, trophy, friend carousel and notorious avatar
 * from that state. SetState computes the state from the saved finishing place, the previous
 * cluster's main spot, the spots in lockedBySpots and the user level, and ShowState draws it;
 * ChangeState does both and also saves and raises a change event. Most updates arrive through
 * static event handlers that Awake subscribes and OnDestroy removes: match results, trophy clicks,
 * completed spots and clusters, comet landings, and language and friend changes. Completing a
 * linked spot sends a comet along the shared line, and its landing re-evaluates the target's lock.
 */
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using TMPro;
using UnityEngine;
using UnityEngine.SceneManagement;

public class Spot : MonoBehaviour
{
	/// <summary>
	/// Key for this spot's saved SpotData, copied into matchInfo in Awake and compared against
	/// match results, friend lists and other spots' events; the value "LASVEGAS" also selects
	/// special label, fill and trophy handling.
	/// </summary>
	public string spotId;

	internal ClusterID clusterId;

	[Header("Spot data")]
	public SpotState state;

	/// <summary>
	/// Persisted per-spot progress. A finishedAtPosition of 0 means no recorded finish, and 1 to 3
	/// count as a podium that makes SetState return Completed.
	/// </summary>
	public SpotData data;

	public SpotType spotType;

	internal NotoriousPlayer notoriousPlayer;

	[Header("Optional")]
	public Transform cameraLookAt;

	[Header("Match info")]
	public MatchInfo matchInfo;
	
	[Header("Locks")]
	public List<Spot> lockedBySpots;

	[Header("Graphics")]
	public SpotSize size;

	public Transform spotFill;

	public MeshRenderer spotRing;

	public SpriteRenderer laurel;

	public SpriteRenderer reputationStar;

	[SerializeField]
	private TextMeshPro m_levelLockText;

	public SpotText spotText;

	[Header("Animations")]
	public TrophyAnimation trophy;

	public RingAnimation ringAnimation;

	public AvatarAnimation avatarAnimation;

	public GameObject mainSpotActiveAnimation;
	
	public GameObject mainSpotInActiveAnimation;

	[Header("Trigger distance")]
	public float triggerDistance;

	public bool debug;

	private bool faded;

	/// <summary>
	/// Captured in Awake so the comet bounce in OnCometReachedTarget returns to the original scale
	/// instead of compounding.
	/// </summary>
	private Vector3 startScale;

	/// <summary>
	/// When set, clicks raise ClickedSpotLockedByBeta instead of the state-based click event.
	/// </summary>
	public bool betaLock;

	/// <summary>
	/// At most one carousel per spot, shared by the friend list and the upsell; its Upsell flag
	/// decides which handler may destroy it.
	/// </summary>
	private FriendCarousel _friendCarousel;

	/// <summary>
	/// Stops OnClickedTrophy from starting the cluster-completion flow a second time for a main
	/// spot that can be completed without gold.
	/// </summary>
	public bool mainSpotAlreadyCompleted;

	/// <summary>
	/// Subscribes first so no event is missed, and loads saved data before SetState because
	/// SetState reads data.finishedAtPosition. Until the intro flag has been saved (LoadInt returns
	/// its -1 default), the spot stays Locked whatever its progress.
	/// </summary>
	private void Awake()
	{
		MatchManager.OnMatchPlayed += OnMatchPlayed;
		MapEvents.OnIntroCompleted += OnIntroCompleted;
		MapEvents.OnSpotCompleted += OnSpotCompleted;
		MapEvents.OnClusterCompleted += OnClusterCompleted;
		MapEvents.OnShownStaticTrophy += OnShownStaticTrophy;
		MapEvents.OnClickedTrophy += OnClickedTrophy;
		MapEvents.OnCometReachedTarget += OnCometReachedTarget;
		MapEvents.OnResetSpotUpsell += OnResetSpotUpsell;
		GameEvents.OnStatusSymbolBought += OnBoughtStatusSymbol;
		LanguageManager.OnLanguageChanged += LanguageChanged;
		FriendManager.OnFriendsLoaded += OnFriendsLoaded;
		matchInfo.spotId = spotId;
		startScale = base.transform.localScale;
		LoadSpot();
		if (SaveAndLoadProxy.Instance != null)
		{
			if (SaveAndLoadProxy.Instance.LoadInt("IntroAnimationDone", -1) != -1)
			{
				SetState();
			}
			else
			{
				state = SpotState.Locked;
			}
		}
		// Calls the handler once directly so a friend list that is already loaded is shown without
		// waiting for the next event.
		OnFriendsLoaded();
		// Marks a main spot as already completed on load, so tapping its trophy later skips the
		// cluster-unlock sequence.
		if (MatchManager.Instance.CanCompleteMainSpotWithoutGold(this) && state == SpotState.Completed)
		{
			mainSpotAlreadyCompleted = true;
		}
	}

	/// <summary>
	/// The events are static, so a handler not removed here would keep being invoked on a destroyed
	/// spot.
	/// </summary>
	private void OnDestroy()
	{
		MatchManager.OnMatchPlayed -= OnMatchPlayed;
		MapEvents.OnIntroCompleted -= OnIntroCompleted;
		MapEvents.OnSpotCompleted -= OnSpotCompleted;
		MapEvents.OnClusterCompleted -= OnClusterCompleted;
		MapEvents.OnShownStaticTrophy -= OnShownStaticTrophy;
		MapEvents.OnClickedTrophy -= OnClickedTrophy;
		MapEvents.OnCometReachedTarget -= OnCometReachedTarget;
		MapEvents.OnResetSpotUpsell -= OnResetSpotUpsell;
		GameEvents.OnStatusSymbolBought -= OnBoughtStatusSymbol;
		LanguageManager.OnLanguageChanged -= LanguageChanged;
		FriendManager.OnFriendsLoaded -= OnFriendsLoaded;
	}

	/// <summary>
	/// On returning from the Poker scene or with a pending match result, only the visuals are
	/// refreshed here; otherwise Init recomputes the state and draws everything. SpotInit is raised
	/// in both cases.
	/// </summary>
	private void Start()
	{
		SetCluster();
		if (SceneLoader.Instance != null && (SceneLoader.Instance.PreviousSceneName == "Poker" || MatchManager.Instance.LastResult != null))
		{
			if (SceneLoader.Instance.PreviousSceneName != "Poker" && MatchManager.Instance.LastResult == null)
			{
				ShowPrize();
			}
			ShowAdditives();
			switch (state)
			{
			case SpotState.Unlocked:
			case SpotState.Completed:
				ShowState();
				break;
			case SpotState.Locked:
			case SpotState.LockedByCluster:
			case SpotState.LockedByReputation:
			case SpotState.LockedByReputationAndLinks:
			case SpotState.LockedByLevel:
			case SpotState.LockedByLevelAndLinks:
			case SpotState.LockedByLinks:
			case SpotState.LockedByBeta:
				// Locked spots only get the cluster-coloured fill; ring and label are left as they
				// are.
				SetSpotFill(null);
				break;
			}
		}
		else
		{
			Init(matchInfo, true);
		}
		MapEvents.SpotInit(this);
	}

	private void LanguageChanged()
	{
		// Relabels only while the world map scene is active.
		if (SceneManager.GetActiveScene().name == "WorldSceneNewV3")
		{
			SetLabel();
		}
	}

	/// <summary>
	/// Positions the label by spot size, then picks the price. Unlocked spots show tickets if any,
	/// else chips; with neither the method returns and the text is left unchanged. Locked and
	/// completed spots show the buy-in only when finishedAtPosition is above 1, so a gold spot or
	/// an unplayed locked one (position 0) shows its name with an empty price.
	/// </summary>
	private void SetLabel()
	{
		if (spotText != null)
		{
			switch (size)
			{
			case SpotSize.Small:
				spotText.transform.localPosition = new Vector3(0f, -1f, 0.25f);
				break;
			case SpotSize.Medium:
				spotText.transform.localPosition = new Vector3(0f, -1.25f, 0.25f);
				break;
			case SpotSize.Large:
				if (spotId == "LASVEGAS")
				{
					spotText.transform.localPosition = new Vector3(0f, -2f, 0.2f);
				}
				else
				{
					spotText.transform.localPosition = new Vector3(0f, -1.75f, 0.2f);
				}
				break;
			}
			switch (state)
			{
			case SpotState.Unlocked:
				if (matchInfo.buyinTickets > 0)
				{
					spotText.SetSpotName(spotId, true, matchInfo.buyinTickets.ToString());
					return;
				}
				if (matchInfo.buyinChips <= 0)
				{
					return;
				}
				spotText.SetSpotName(spotId, false, UITools.ShortFormatNumber(matchInfo.buyinChips));
				break;
			case SpotState.Locked:
			case SpotState.LockedByCluster:
			case SpotState.LockedByReputation:
			case SpotState.LockedByReputationAndLinks:
			case SpotState.LockedByLevel:
			case SpotState.LockedByLevelAndLinks:
			case SpotState.LockedByLinks:
			case SpotState.LockedByBeta:
			case SpotState.Completed:
				if (data.finishedAtPosition > 1)
				{
					if (matchInfo.buyinTickets > 0)
					{
						spotText.SetSpotName(spotId, true, matchInfo.buyinTickets.ToString());
						return;
					}
					if (matchInfo.buyinChips > 0)
					{
						spotText.SetSpotName(spotId, false, UITools.ShortFormatNumber(matchInfo.buyinChips));
						return;
					}
				}
				else
				{
					spotText.SetSpotName(spotId, false, "");
				}
				break;
			}
		}
	}

	/// <summary>
	/// Removes the carousel only when it is the upsell variant; a friend carousel stays.
	/// </summary>
	private void OnResetSpotUpsell()
	{
		if (_friendCarousel != null && _friendCarousel.Upsell)
		{
			Object.Destroy(_friendCarousel.gameObject);
			_friendCarousel = null;
		}
	}

	/// <summary>
	/// Looks up this spot's entry in the friend dictionary; a missing or null entry leaves the list
	/// empty. No friends removes a friend carousel but leaves an upsell one. With friends, the
	/// carousel is created once from the WorldManager prefab and re-initialised with the list on
	/// each load.
	/// </summary>
	private void OnFriendsLoaded()
	{
		List<PlayerItem> list = new List<PlayerItem>();
		Dictionary<string, List<PlayerItem>> getSpotFriendList = FriendManager.Instance.GetSpotFriendList;
		if (getSpotFriendList == null)
		{
			return;
		}
		foreach (KeyValuePair<string, List<PlayerItem>> item in getSpotFriendList)
		{
			if (item.Key == spotId && item.Value != null)
			{
				// The list is used as returned, not copied.
				list = item.Value;
				break;
			}
		}
		if (list.Count == 0)
		{
			if (_friendCarousel != null && !_friendCarousel.Upsell)
			{
				Object.Destroy(_friendCarousel.gameObject);
				_friendCarousel = null;
			}
		}
		else
		{
			if (_friendCarousel == null)
			{
				GameObject obj = Object.Instantiate(WorldManager.Instance.GetFriendCarousel);
				// worldPositionStays false keeps the prefab's local offset relative to the spot.
				obj.transform.SetParent(base.gameObject.transform, false);
				_friendCarousel = obj.GetComponent<FriendCarousel>();
			}
			_friendCarousel.Init(spotId, list);
		}
	}

	/// <summary>
	/// Reuses an existing carousel rather than creating a second one, then switches it to the
	/// upsell content.
	/// </summary>
	public void ShowFriendCarouselUpsell()
	{
		if (_friendCarousel == null)
		{
			GameObject obj = Object.Instantiate(WorldManager.Instance.GetFriendCarousel);
			obj.transform.SetParent(base.gameObject.transform, false);
			_friendCarousel = obj.GetComponent<FriendCarousel>();
		}
		_friendCarousel.InitUpsell(spotId);
	}

	/// <summary>
	/// Every live spot receives each result. The played spot updates its own trophy and state,
	/// spots that depend on it redraw, and unrelated spots reinitialise. The cluster is refreshed
	/// first because the code below uses clusterId.
	/// </summary>
	private void OnMatchPlayed(object sender, MatchResultEventArgs e)
	{
		if (string.IsNullOrEmpty(spotId))
		{
			return;
		}
		SetCluster();
		MatchResult matchResult = e.matchResult;
		if (matchResult.spotId == spotId)
		{
			CameraControl.Instance.ScrollTo(base.transform);
			CheckLines();
			if (MatchManager.Instance.CheckMatchWon(this, matchResult.placeNumber))
			{
				// Only an improvement is recorded: lower place numbers are better, and 0 means no
				// finish yet. Example: stored 2 and new 1 stores 1 and plays the animated trophy;
				// stored 1 and new 2 keeps 1 and shows the static trophy.
				if (matchResult.placeNumber < data.finishedAtPosition || data.finishedAtPosition == 0)
				{
					data.finishedAtPosition = matchResult.placeNumber;
					// ChangeState also saves data, so the new place is persisted here.
					ChangeState(SpotState.Completed);
					ShowTrophyWithAnimation(matchResult.placeNumber);
				}
				else
				{
					ChangeState(SpotState.Completed);
					ShowTrophyWithoutAnimation();
					MapEvents.ShownStaticTrophy(this);
					SoundManager.Instance.FadeIn("WorldMusic", 0.3f);
					CameraControl.Instance.ScrollTo(base.transform);
					SocialManager.Instance.BackendSavePlayer();
				}
				return;
			}
			// On a loss the state is recomputed, but an earlier podium result still restores the
			// Completed ring and the static trophy.
			SetState();
			SoundManager.Instance.FadeIn("WorldMusic", 0.3f);
			if (spotType == SpotType.NotoriousSpot)
			{
				avatarAnimation.ScaleAvatar();
			}
			else if (data.finishedAtPosition <= 3 && data.finishedAtPosition != 0)
			{
				ChangeState(SpotState.Completed);
				ShowTrophyWithoutAnimation();
				MapEvents.ShownStaticTrophy(this);
			}
			CameraControl.Instance.ScrollTo(base.transform);
			CameraControl.Instance.Zoom(27.5f, 0.5f);
			SocialManager.Instance.BackendSavePlayer();
		}
		else
		{
			// Find returns a Spot, and Unity's bool conversion treats a missing result as false.
			if (!lockedBySpots.Find((Spot s) => s.spotId == matchResult.spotId))
			{
				Init(matchInfo, checkLock: false);
				return;
			}
			// Excludes the played spot's line so this redraw does not mark it complete;
			// OnShownStaticTrophy and OnClickedTrophy run CheckLines again later.
			CheckLines(matchResult.spotId);
			ShowPrize();
			if (spotType == SpotType.NotoriousSpot)
			{
				SetState();
			}
			if (state != SpotState.Locked)
			{
				ShowState();
			}
		}
	}

	/// <summary>
	/// Acts only in play mode. The state is recomputed only after the intro has been saved as done;
	/// otherwise the current state is drawn as it is. SaveAndLoadProxy.Instance is read here
	/// without a null check, so it must exist.
	/// </summary>
	public void Init(MatchInfo info, bool checkLock)
	{
		matchInfo = info;
		if (Application.isPlaying)
		{
			if (SaveAndLoadProxy.Instance.LoadInt("IntroAnimationDone", -1) != -1)
			{
				SetState();
				if (spotType == SpotType.NotoriousSpot)
				{
					avatarAnimation.ScaleAvatar();
				}
			}
			ShowState();
			ShowPrize();
			CheckLines();
			ShowAdditives();
		}
	}

	private void SaveSpot()
	{
		// LoadSpot reads the same key back.
		SaveAndLoadProxy.Instance.Save(spotId, JsonUtility.ToJson(data));
	}

	/// <summary>
	/// Keeps the serialized inspector data when nothing is saved or the JSON parses to null.
	/// </summary>
	private void LoadSpot()
	{
		if (SaveAndLoadProxy.Instance != null)
		{
			string data = SaveAndLoadProxy.Instance.Load(spotId);
			if (!string.IsNullOrEmpty(data))
			{
				SpotData spotData = JsonUtility.FromJson<SpotData>(data);
				if (spotData != null)
				{
					this.data = spotData;
				}
			}
		}
	}

	/// <summary>
	/// Takes the cluster from the parent's WorldCluster, or NONE when there is none, and mirrors it
	/// as an int in matchInfo. The spot needs a parent transform.
	/// </summary>
	private void SetCluster()
	{
		WorldCluster component = base.transform.parent.GetComponent<WorldCluster>();
		clusterId = ((!(component != null)) ? ClusterID.NONE : component.clusterId);
		matchInfo.clusterId = (int)clusterId;
	}

	/// <summary>
	/// Marks the line to each locking spot complete when that spot is completed (and its id differs
	/// from ignore), or marks every line when this spot is completed. Lines are never set back to
	/// incomplete here.
	/// </summary>
	private void CheckLines(string ignore = null)
	{
		for (int i = 0; i < lockedBySpots.Count; i++)
		{
			if ((lockedBySpots[i].state == SpotState.Completed && lockedBySpots[i].spotId != ignore) || state == SpotState.Completed)
			{
				LineManager.Instance.GetLine(this, lockedBySpots[i]).LineComplete();
			}
		}
	}

	/// <summary>
	/// A null colour means the current cluster colour, which is why SetCluster runs first. LASVEGAS
	/// uses a SkinnedMeshRenderer on the SpotLayer sorting layer, and other spots use a
	/// MeshRenderer. Nothing happens when spotFill is missing.
	/// </summary>
	public void SetSpotFill(Color? color)
	{
		if (!(spotFill == null))
		{
			SetCluster();
			if (spotId == "LASVEGAS")
			{
				spotFill.GetComponent<SkinnedMeshRenderer>().sortingLayerName = "SpotLayer";
				if (!color.HasValue)
				{
					spotFill.GetComponent<SkinnedMeshRenderer>().material.color = ClusterManager.Instance.GetSpotColorOfClusterId(clusterId);
				}
				else
				{
					spotFill.GetComponent<SkinnedMeshRenderer>().material.color = color.Value;
				}
			}
			else if (!color.HasValue)
			{
				spotFill.GetComponent<MeshRenderer>().material.color = ClusterManager.Instance.GetSpotColorOfClusterId(clusterId);
			}
			else
			{
				spotFill.GetComponent<MeshRenderer>().material.color = color.Value;
			}
		}
	}

	/// <summary>
	/// Affects notorious spots only: it sets the avatar and laurel from the notorious list entry
	/// and dims the laurel to 40% opacity black while the spot is Locked.
	/// </summary>
	private void ShowAdditives()
	{
		if (spotType == SpotType.NotoriousSpot)
		{
			notoriousPlayer = NotoriousList.Instance.GetPlayer(spotId);
			avatarAnimation.avatar.sprite = notoriousPlayer.avatar;
			laurel.sprite = NotoriousList.Instance.GetLaurelForIndex(notoriousPlayer.notoriousListPosition);
			if (state == SpotState.Locked)
			{
				laurel.color = new Color(0f, 0f, 0f, 0.4f);
			}
			else
			{
				laurel.color = Color.white;
			}
		}
	}

	/// <summary>
	/// Shows a static trophy only for a completed spot whose place is 1 to 3.
	/// </summary>
	private void ShowPrize()
	{
		if (state == SpotState.Completed && data.finishedAtPosition <= 3 && data.finishedAtPosition > 0)
		{
			ShowTrophyWithoutAnimation();
		}
	}

	/// <summary>
	/// Draws fill, label, ring material and lock badge for the current state. Locked and
	/// LockedByBeta have no case, so their ring and badge keep what they showed. A completed spot
	/// with a place above 3 keeps its previous ring material.
	/// </summary>
	private void ShowState()
	{
		SetSpotFill(null);
		SetLabel();
		switch (state)
		{
		case SpotState.Unlocked:
			// Stops tweens on the ring renderer before the white material is swapped in.
			spotRing.DOKill();
			spotRing.material = MaterialLibrary.GetMaterial("SpotWhite");
			ToggleRingAnimation(enable: true);
			if (size == SpotSize.Large && mainSpotActiveAnimation != null)
			{
				mainSpotInActiveAnimation.SetActive(false);
				mainSpotActiveAnimation.SetActive(true);
			}
			if (reputationStar != null)
			{
				reputationStar.gameObject.SetActive(false);
			}
			break;
		case SpotState.LockedByCluster:
		case SpotState.LockedByReputation:
		case SpotState.LockedByReputationAndLinks:
		case SpotState.LockedByLevel:
		case SpotState.LockedByLevelAndLinks:
		case SpotState.LockedByLinks:
			spotRing.material = MaterialLibrary.GetMaterial("SpotBlack");
			ToggleRingAnimation(enable: false);
			if (size == SpotSize.Large && mainSpotActiveAnimation != null)
			{
				mainSpotInActiveAnimation.SetActive(true);
				mainSpotActiveAnimation.SetActive(false);
			}
			if (state == SpotState.LockedByReputationAndLinks || state == SpotState.LockedByReputation || state == SpotState.LockedByLevel || state == SpotState.LockedByLevelAndLinks)
			{
				if (reputationStar != null)
				{
					reputationStar.gameObject.SetActive(true);
					if (m_levelLockText != null)
					{
						// Example: level 9 gets font size 12, while level 10 has two digits and
						// gets 9.
						if (matchInfo.userLevelLock <= 9)
						{
							m_levelLockText.fontSize = 12f;
						}
						else
						{
							m_levelLockText.fontSize = 9f;
						}
						m_levelLockText.text = matchInfo.userLevelLock.ToString();
					}
				}
			}
			else if (reputationStar != null)
			{
				reputationStar.gameObject.SetActive(false);
			}
			break;
		case SpotState.Completed:
			switch (data.finishedAtPosition)
			{
			case 1:
				spotRing.material = MaterialLibrary.GetMaterial("SpotGold");
				break;
			case 2:
				spotRing.material = MaterialLibrary.GetMaterial("SpotSilver");
				break;
			case 3:
				spotRing.material = MaterialLibrary.GetMaterial("SpotBronze");
				break;
			}
			if (size == SpotSize.Large && mainSpotActiveAnimation != null)
			{
				mainSpotInActiveAnimation.SetActive(false);
				mainSpotActiveAnimation.SetActive(true);
			}
			ToggleRingAnimation(enable: false);
			if (reputationStar != null)
			{
				reputationStar.gameObject.SetActive(false);
			}
			break;
		}
	}

	/// <summary>
	/// Redraws and saves on every call, but raises SpotStateChanged only when the state actually
	/// differs.
	/// </summary>
	private void ChangeState(SpotState newState)
	{
		if (debug)
		{
			Debug.Log("Changed state of " + spotId + " new state is " + newState);
		}
		SpotState spotState = state;
		state = newState;
		ShowState();
		ShowAdditives();
		SaveSpot();
		if (spotState != newState)
		{
			MapEvents.SpotStateChanged(this);
		}
	}

	/// <summary>
	/// Maps the notorious list state to a spot state: too high or next on the list gives Locked,
	/// available gives Unlocked, and beaten gives Completed. Any other value leaves the state
	/// unchanged, but the avatar is still refreshed.
	/// </summary>
	internal void ChangeState(NotoriousPlayerState state)
	{
		if (spotType != SpotType.NotoriousSpot)
		{
			Debug.LogError("Can't change state of " + spotId + " because it is not a NotoriousSpot");
			return;
		}
		switch (state)
		{
		case NotoriousPlayerState.TOO_HIGH_ON_THE_LIST:
		case NotoriousPlayerState.NEXT_ON_THE_LIST:
			ChangeState(SpotState.Locked);
			break;
		case NotoriousPlayerState.AVAILABLE:
			ChangeState(SpotState.Unlocked);
			break;
		case NotoriousPlayerState.BEATEN:
			ChangeState(SpotState.Completed);
			break;
		}
		if (avatarAnimation != null)
		{
			avatarAnimation.avatar.sprite = notoriousPlayer.avatar;
		}
	}

	public string GetSpotId()
	{
		return spotId;
	}

	/// <summary>
	/// Notorious spots show their avatar instead of a trophy.
	/// </summary>
	public void ShowTrophyWithoutAnimation()
	{
		if (spotType != SpotType.NotoriousSpot)
		{
			trophy.gameObject.SetActive(true);
			trophy.GetComponent<TrophyAnimation>().ShowStaticTrophy(this, data.finishedAtPosition);
		}
		else
		{
			avatarAnimation.ShowStatic();
		}
	}

	/// <summary>
	/// Reacts only when the spot showing a trophy is one this spot depends on; its line can then be
	/// completed and the lock recomputed.
	/// </summary>
	private void OnShownStaticTrophy(Spot spot)
	{
		if ((bool)lockedBySpots.Find((Spot s) => s.spotId == spot.spotId))
		{
			CheckLines();
			SetState();
		}
	}

	/// <summary>
	/// Normal spots close in on the trophy with confetti in the trophy's metal; places above 3 give
	/// a null material. Notorious spots always use gold and animate the avatar. LASVEGAS gets no
	/// trophy animation here and raises VegasCompleted instead of ShownAnimatedTrophy. The trophy
	/// reads data.finishedAtPosition, so callers set it first.
	/// </summary>
	public void ShowTrophyWithAnimation(int finishedAtPosition)
	{
		CameraControl.Instance.ScrollTo(base.transform);
		if (trophy != null && spotType != SpotType.NotoriousSpot && spotId != "LASVEGAS")
		{
			trophy.gameObject.SetActive(true);
			CameraControl.Instance.CloseUp(trophy.lookAt, this);
			WorldManager.Instance.ChangeWorldColor(clusterId);
			Material material = null;
			switch (finishedAtPosition)
			{
			case 1:
				material = MaterialLibrary.GetMaterial("SpotGold");
				break;
			case 2:
				material = MaterialLibrary.GetMaterial("SpotSilver");
				break;
			case 3:
				material = MaterialLibrary.GetMaterial("SpotBronze");
				break;
			}
			ConfettiManager.Instance.ShowConfetti(material);
			trophy.ShowAnimatingTrophy(this, data.finishedAtPosition);
		}
		else if (spotType == SpotType.NotoriousSpot)
		{
			CameraControl.Instance.CloseUp(avatarAnimation.lookAt, this);
			WorldManager.Instance.ChangeWorldColor(clusterId);
			Material material2 = null;
			material2 = MaterialLibrary.GetMaterial("SpotGold");
			ConfettiManager.Instance.ShowConfetti(material2);
			avatarAnimation.ShowAnimation();
		}
		if (spotId == "LASVEGAS")
		{
			MapEvents.VegasCompleted(this);
		}
		else
		{
			MapEvents.ShownAnimatedTrophy(this);
		}
	}

	/// <summary>
	/// Fireworks run only while the trophy object is active in the hierarchy.
	/// </summary>
	public void ShowFireWorks(int amount, Color? color, bool loopAfterBurst)
	{
		if (trophy != null && trophy.gameObject.activeInHierarchy)
		{
			trophy.ShowFireWorks(this, clusterId, amount, color, loopAfterBurst);
		}
	}

	public void StopFireWorks()
	{
		if (trophy != null && trophy.gameObject.activeInHierarchy)
		{
			trophy.StopFireworkSequence(this);
		}
	}

	/// <summary>
	/// Every spot receives each trophy click. The clicked spot raises a completion event one second
	/// later: a main spot raises ClusterCompleted, unless it was already marked completed without
	/// gold, in which case only SpotCompleted is raised. Other unlocked spots refresh their lines,
	/// other notorious spots recompute their state, and every receiver stops the confetti.
	/// </summary>
	private void OnClickedTrophy(Spot spot)
	{
		if (spot.spotId == spotId)
		{
			if (WorldManager.Instance.CheckIfMainSpot(this))
			{
				if (MatchManager.Instance.CanCompleteMainSpotWithoutGold(this))
				{
					if (!mainSpotAlreadyCompleted)
					{
						// The unlock-animation event and the notification lock come before the
						// one-second wait.
						MapEvents.StartedClusterUnlockAnimation(spot);
						NotificationManager.Instance.AddLock("ClusterCompleted");
						StartCoroutine(WaitForCamera(clusterCompleted: true));
						// Set after the flow starts, so the next click takes the SpotCompleted
						// branch.
						mainSpotAlreadyCompleted = true;
					}
					else
					{
						StartCoroutine(WaitForCamera(false));
					}
				}
				else
				{
					MapEvents.StartedClusterUnlockAnimation(spot);
					NotificationManager.Instance.AddLock("ClusterCompleted");
					StartCoroutine(WaitForCamera(clusterCompleted: true));
				}
			}
			else
			{
				StartCoroutine(WaitForCamera(false));
			}
		}
		else if (state == SpotState.Unlocked)
		{
			CheckLines();
		}
		if (spot.spotId != spotId && spotType == SpotType.NotoriousSpot)
		{
			SetState();
		}
		ConfettiManager.Instance.StopConfetti();
	}

	/// <summary>
	/// Waits one second, then raises either SpotCompleted or ClusterCompleted for this spot.
	/// </summary>
	private IEnumerator WaitForCamera(bool clusterCompleted)
	{
		yield return new WaitForSeconds(1f);
		if (!clusterCompleted)
		{
			MapEvents.SpotCompleted(this);
		}
		else
		{
			MapEvents.ClusterCompleted(this);
		}
	}

	internal void ToggleRingAnimation(bool enable)
	{
		ringAnimation.gameObject.SetActive(enable);
	}

	/// <summary>
	/// Leaves Unlocked spots alone. Other spots tween the ring material to black after the delay
	/// and recompute their state when the tween ends; the id "FadeToBlack" identifies these tweens.
	/// </summary>
	public void FadeOutRing(float duration, float delay = 0f)
	{
		if (state != SpotState.Unlocked)
		{
			spotRing.material.DOColor(Color.black, duration).OnComplete(delegate
			{
				SetState();
			}).SetDelay(delay)
				.SetId("FadeToBlack");
		}
	}

	private void OnIntroCompleted()
	{
		if (spotType == SpotType.NotoriousSpot)
		{
			avatarAnimation.ScaleAvatar();
		}
		ShowState();
	}

	/// <summary>
	/// Computes the state without drawing or saving, so callers follow it with ShowState. The
	/// singleton null checks only log. Notorious spots delegate to ChangeState, and a podium place
	/// returns Completed at once without raising the event. Otherwise the order is: cluster lock,
	/// then link lock (raised to LevelAndLinks when the level is too low), then a plain level lock
	/// that overrides Unlocked or LockedByLinks. The ignore list removes lock kinds from
	/// consideration.
	/// </summary>
	public void SetState(List<SpotState> ignore = null)
	{
		if (NotoriousList.Instance == null)
		{
			Debug.LogError("[Spot.cs] NotoriousList.Instance == null, spotType = " + spotType);
		}
		if (WorldManager.Instance == null)
		{
			Debug.LogError("[Spot.cs] WorldManager.Instance == null, spotType = " + spotType);
		}
		if (PlayerManager.Instance == null)
		{
			Debug.LogError("[Spot.cs] PlayerManager.Instance == null, spotType = " + spotType);
		}
		if (spotType == SpotType.NotoriousSpot)
		{
			notoriousPlayer = NotoriousList.Instance.GetPlayer(spotId);
			NotoriousPlayerState playerState = NotoriousList.Instance.GetPlayerState(notoriousPlayer.notoriousListPosition);
			ChangeState(playerState);
			return;
		}
		if (data.finishedAtPosition <= 3 && data.finishedAtPosition > 0)
		{
			state = SpotState.Completed;
			return;
		}
		SpotState spotState = SpotState.Unlocked;
		if (ignore == null)
		{
			ignore = new List<SpotState>();
		}
		// clusterId - 1 selects the previous cluster; while its main spot is not completed, this
		// spot is LockedByCluster.
		Spot mainSpotOfCluster = WorldManager.Instance.GetMainSpotOfCluster(clusterId - 1);
		if ((mainSpotOfCluster != null && mainSpotOfCluster.state != SpotState.Completed && !ignore.Contains(SpotState.LockedByCluster)) || (mainSpotOfCluster != null && mainSpotOfCluster.state != SpotState.Completed && !mainSpotOfCluster.data.sentClusterComet && !ignore.Contains(SpotState.LockedByCluster)))
		{
			spotState = SpotState.LockedByCluster;
		}
		else if (!ignore.Contains(SpotState.LockedByLinks))
		{
			// Only the first uncompleted locking spot matters; the loop stops there.
			for (int i = 0; i < lockedBySpots.Count; i++)
			{
				if (lockedBySpots[i].state != SpotState.Completed)
				{
					spotState = SpotState.LockedByLinks;
					if (matchInfo.userLevelLock > LevelManager.Instance.GetUserLevel() && !ignore.Contains(SpotState.LockedByLevelAndLinks))
					{
						spotState = SpotState.LockedByLevelAndLinks;
						break;
					}
					break;
				}
			}
		}
		// Example: userLevelLock 10 at user level 8 with all links completed gives LockedByLevel;
		// with one link still open, the result stays LockedByLevelAndLinks from above.
		switch (spotState)
		{
		case SpotState.LockedByCluster:
		case SpotState.LockedByLevelAndLinks:
			break;
		default:
			if (matchInfo.userLevelLock > LevelManager.Instance.GetUserLevel() && !ignore.Contains(SpotState.LockedByLevel))
			{
				spotState = SpotState.LockedByLevel;
			}
			break;
		}
		state = spotState;
		// Raised whenever this path completes, even when the state did not change.
		MapEvents.OnSpotStateChanged(this);
	}

	/// <summary>
	/// Unity calls this when the spot's collider is clicked; the click is ignored while map input
	/// is locked or the pointer is over UI.
	/// </summary>
	private void OnMouseDown()
	{
		if (!WorldManager.UserInputLocked && !GameManager.Instance.IsPointerOverUIObject())
		{
			ClickedSpot();
		}
	}

	/// <summary>
	/// Always scrolls and raises the unfiltered event, then at most one specific event in this
	/// order: beta-locked notorious, beta lock, notorious state, then spot state. Locked and
	/// LockedByBeta spots raise no specific event. A gold completion raises ClickedSpotCompleted,
	/// while other finishes raise the same event as an unlocked spot.
	/// </summary>
	internal void ClickedSpot()
	{
		WorldManager.Instance.ScrollTo(this, 1f, Ease.InOutSine);
		MapEvents.ClickedSpotUnfiltered(this);
		if (spotType == SpotType.NotoriousSpot && notoriousPlayer.lockedByBeta)
		{
			MapEvents.ClickedNotoriousLockedByBeta(this);
		}
		else if (betaLock)
		{
			MapEvents.ClickedSpotLockedByBeta(this);
		}
		else if (spotType == SpotType.NotoriousSpot)
		{
			notoriousPlayer = NotoriousList.Instance.GetPlayer(spotId);
			NotoriousPlayerState playerState = NotoriousList.Instance.GetPlayerState(notoriousPlayer.notoriousListPosition);
			MapEvents.NotoriousSpotClicked(this, playerState);
		}
		else
		{
			switch (state)
			{
			case SpotState.Unlocked:
				MapEvents.ClickedSpot(this);
				break;
			case SpotState.LockedByReputation:
				MapEvents.ClickedSpotLockedByReputation(this);
				break;
			case SpotState.LockedByLinks:
				MapEvents.ClickedSpotLockedByLink(this);
				break;
			case SpotState.LockedByReputationAndLinks:
				MapEvents.ClickedSpotLockedByReputationAndLink(this);
				break;
			case SpotState.LockedByLevel:
				MapEvents.ClickedSpotLockedByLevel(this);
				break;
			case SpotState.LockedByLevelAndLinks:
				MapEvents.ClickedSpotLockedByLevelAndLink(this);
				break;
			case SpotState.LockedByCluster:
				MapEvents.ClickedSpotLockedByCluster(this);
				break;
			case SpotState.Completed:
				if (data.finishedAtPosition == 1)
				{
					MapEvents.ClickedSpotCompleted(this);
				}
				else
				{
					MapEvents.ClickedSpot(this);
				}
				break;
			}
		}
	}

	/// <summary>
	/// Called on the source spot with the target as argument. It needs a link in either direction
	/// and a LinkedLine; otherwise it only logs a warning. The comet starts at this spot and flies
	/// along the line's points for 2 seconds, matching the sparkle fade-out and the line animation.
	/// </summary>
	public void CometRequest(Spot spotRequesting, bool followComet = false)
	{
		if (spotRequesting.lockedBySpots.Contains(this) || lockedBySpots.Contains(spotRequesting))
		{
			LinkedLine line = LineManager.Instance.GetLine(this, spotRequesting);
			if (line != null)
			{
				Comet comet = CometManager.Instance.GetComet();
				comet.gameObject.SetActive(true);
				comet.transform.position = base.transform.position;
				comet.Fly(line._points, 2f, spotRequesting);
				SoundManager.Instance.PlaySound("CometSparkle", 0f, -1f);
				SoundManager.Instance.FadeIn("CometSparkle", 1f);
				SoundManager.Instance.FadeOutAfter("CometSparkle", 2f);
				if (followComet && comet.helper != null)
				{
					CameraControl.Instance.LookAtFor(comet.helperDuration, comet.helper.transform);
				}
				line.AnimateLine(2f, 0.5f);
			}
			else
			{
				Debug.LogWarning("Can't show a comet from |" + spotId + "| to |" + spotRequesting.spotId + "| because we have no LinkedLine");
			}
		}
		else
		{
			Debug.LogWarning("Can't show a comet from |" + spotId + "| to |" + spotRequesting.spotId + "| since they are not connected.");
		}
	}

	/// <summary>
	/// Only a dependent spot that is still locked reacts: it pulls a comet from the completed spot,
	/// with the camera following, and then recomputes its lock.
	/// </summary>
	private void OnSpotCompleted(Spot completedSpot)
	{
		if (lockedBySpots.Contains(completedSpot) && state != SpotState.Unlocked && state != SpotState.Completed)
		{
			completedSpot.CometRequest(this, followComet: true);
			SetState();
		}
	}

	/// <summary>
	/// Completing the previous cluster's main spot puts this spot into LockedByCluster through
	/// ChangeState; notorious spots recompute after any main spot completes.
	/// </summary>
	private void OnClusterCompleted(Spot completedSpot)
	{
		if (completedSpot.spotType == SpotType.MainSpot && completedSpot.clusterId == clusterId - 1)
		{
			ChangeState(SpotState.LockedByCluster);
		}
		else if (completedSpot.spotType == SpotType.MainSpot && spotType == SpotType.NotoriousSpot)
		{
			SetState();
			ShowState();
		}
	}

	/// <summary>
	/// Bounces the spot to 1.25 times its size over 0.1 s and back to startScale over 0.3 s. During
	/// a cluster animation it only switches the ring to the pulse material. Otherwise it recomputes
	/// and draws the state; a spot that is still locked pulses and then fades to black, and the
	/// fade recomputes the state again when it ends.
	/// </summary>
	private void OnCometReachedTarget(Comet comet, Spot spot)
	{
		if (spot == this)
		{
			base.transform.DOScale(Vector3.one * 1.25f, 0.1f).SetEase(Ease.Linear);
			base.transform.DOScale(startScale, 0.3f).SetEase(Ease.OutSine).SetDelay(0.1f);
			if (ClusterAnimationManager.IsActive)
			{
				spotRing.material = MaterialLibrary.GetMaterial("SpotPulse");
				return;
			}
			if (!ClusterAnimationManager.UnlockClusterActive)
			{
				SoundManager.Instance.StopAudio("CometSparkle");
				SoundManager.Instance.PlaySound("BouncingSpot", 0f, -1f, Random.Range(0.9f, 1.1f));
			}
			SetState();
			ShowState();
			switch (state)
			{
			case SpotState.Unlocked:
			case SpotState.Completed:
				break;
			case SpotState.Locked:
			case SpotState.LockedByCluster:
			case SpotState.LockedByReputation:
			case SpotState.LockedByReputationAndLinks:
			case SpotState.LockedByLevel:
			case SpotState.LockedByLevelAndLinks:
			case SpotState.LockedByLinks:
			case SpotState.LockedByBeta:
				spotRing.material = MaterialLibrary.GetMaterial("SpotPulse");
				FadeOutRing(1f, 0.5f);
				break;
			}
		}
	}

	/// <summary>
	/// Re-evaluates locks after a purchase and closes the open map popup only when the state
	/// changed.
	/// </summary>
	private void OnBoughtStatusSymbol(StatusSymbolInfo obj)
	{
		SpotState spotState = state;
		SetState();
		ShowState();
		if (spotState != state)
		{
			MapCanvas.HideOpenedPopup();
		}
	}
}
