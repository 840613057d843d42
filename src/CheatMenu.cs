/*
 * A debug panel, kept as a single instance, opens a cheats panel on a key press or when touches
 * cover marker points in the world, and offers handlers that change player balances, save data and
 * world progress. Awake keeps the first instance and subscribes to key input and scene loads. Init
 * runs from Start and after each scene load: it caches marker positions from CheatCamera and turns
 * this object on or off from GameManager flags. Update checks touches each frame once CheatCamera
 * exists. CompleteCluster plays spots through DebugPlaySpot, which pays buy-ins, grants prizes,
 * saves spot data and can buy status symbols through the status symbol menu, then reloads the
 * world scene.
 */
using System;
using System.Collections.Generic;
using DG.Tweening;
using GameSparks.Core;
using IxdeTo.PokerWorld.Buttons;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class CheatMenu : MonoBehaviour
{
	/// <summary>
	/// Set by the first CheatMenu to wake; any later one destroys itself.
	/// </summary>
	public static CheatMenu Instance;
	public Camera cheatCamera;
	public Transform cheats;

	/// <summary>
	/// Taken from CheatCamera.instance when empty or when its first entry has been destroyed;
	/// pointsToTouch keeps their world positions, and pointsTouched keeps one flag per current
	/// touch.
	/// </summary>
	private Transform[] transformsToTouch;
	public GameObject transformsParent;
	private Vector3[] pointsToTouch;
	private bool[] pointsTouched;

	private void Awake()
	{
		if (Instance == null)
		{
			Instance = this;
		}
		else
		{
			// A duplicate also destroys its transformsParent object along with itself.
			Destroy(transformsParent);
			Destroy(gameObject);
		}

		// Both handlers are removed again in OnDestroy. The static key event keeps calling
		// OnKeyDownInput even while this GameObject is inactive.
		InputManager.OnKeyDownInput += OnKeyDownInput;
		SceneManager.sceneLoaded += OnSceneLoaded;
	}

	private void OnKeyDownInput(KeyCode key)
	{
		// C toggles the cheats panel, 0 writes a screenshot, and the up and down arrows add or
		// remove 1000 chips.
		switch (key)
		{
			// show/hide cheat menu
			case KeyCode.C:
				if (cheats.gameObject.activeInHierarchy)
				{
					Hide();
				}
				else
				{
					cheats.gameObject.SetActive(true);
				}

				break;

			case KeyCode.Alpha0:
				// Each press writes to the same file name, so the previous screenshot is replaced.
				ScreenCapture.CaptureScreenshot("Screenshot.png");
				break;
			case KeyCode.DownArrow:
				Debug.Log("<color=red>CHEATMENU REMOVING 1000 CHIPS!!!</color>");
				PlayerManager.Instance.UserChips -= 1000;
				break;
			case KeyCode.UpArrow:
				Debug.Log("<color=red>CHEATMENU ADDING 1000 CHIPS!!!</color>");
				PlayerManager.Instance.UserChips += 1000;
				break;
		}
	}

	private void OnDestroy()
	{
		SceneManager.sceneLoaded -= OnSceneLoaded;
		InputManager.OnKeyDownInput -= OnKeyDownInput;
	}

	private void OnSceneLoaded(Scene arg0, LoadSceneMode arg1)
	{
		Init();
	}

	private void Init()
	{
		// world is not loaded yet
		if (CheatCamera.instance == null)
		{
			return;
		}

		// get screen positions of block transforms
		if (transformsToTouch == null || transformsToTouch.Length == 0 || transformsToTouch[0] == null)
		{
			transformsToTouch = CheatCamera.instance.transformsToTouch;
		}

		// The positions are a snapshot taken when Init runs; markers that move later are not
		// followed.
		pointsToTouch = new Vector3[transformsToTouch.Length];

		for (int i = 0; i < pointsToTouch.Length; i++)
		{
			pointsToTouch[i] = transformsToTouch[i].position;
		}

		// releaseBuild wins over cheatsEnabled. Turning this object off stops Update and therefore
		// touch detection.
		if (GameManager.Instance.releaseBuild)
		{
			gameObject.SetActive(false);
		}
		else
		{
			if (GameManager.Instance.cheatsEnabled)
			{
				gameObject.SetActive(true);
			}
			else
			{
				gameObject.SetActive(false);
			}
		}
	}

	/// <summary>
	/// Init can run more than once; each run rebuilds pointsToTouch.
	/// </summary>
	private void Start()
	{
		Init();
	}

	private void Update()
	{
		// world is not loaded yet
		if (CheatCamera.instance == null)
		{
			return;
		}

		CheckTouches();
	}

	private void CheckTouches()
	{
		// At least as many fingers as markers must be down at once; with 3 markers, 3 or more
		// touches are needed before any check.
		if (Input.touchCount >= pointsToTouch.Length)
		{
			Touch[] touches = Input.touches;

			// set all touches to non-touched
			pointsTouched = new bool[touches.Length];

			for (int i = 0; i < touches.Length; i++)
			{
				// transform match points to camera's points
				Vector3 touchPos = CheatCamera.instance.GetComponent<Camera>().ScreenToWorldPoint(touches[i].position);
				Vector3 touchPoint = new Vector3(touchPos.x, touchPos.y, 0.0f);

				foreach (Vector3 point in pointsToTouch)
				{
					if (Vector3.Distance(touchPoint, point) <= 1.0f)
					{
						pointsTouched[i] = true;
					}
				}
			}

			// A single touch far from every marker stops the check; otherwise the panel opens.
			for (int i = 0; i < pointsTouched.Length; i++)
			{
				if (!pointsTouched[i])
				{
					return;
				}
			}

			// This only opens the panel; Hide or the C key closes it.
			cheats.gameObject.SetActive(true);
		}
	}

	public void Hide()
	{
		cheats.gameObject.SetActive(false);
	}

	public void Reset()
	{
		// Wipes all saved data through the proxy and then quits; Application.Quit has no effect in
		// the editor.
		Singleton<SaveAndLoadProxy>.Instance.DeleteAll();
		Application.Quit();
	}

	public void WinPoker(int place)
	{
		// Does nothing when no poker game controller exists.
		if (PokerController.Instance != null)
		{
			PokerController.Instance.ForceEndPokerGame(place, false);
		}
	}

	public void ToggleCluster()
	{
	}

	public void ShowHeyzapMediationTest()
	{
		Singleton<APIManager>.Instance.ReportAPIAction("showInterstitialAd");
	}

	public void ShowCards()
	{
		var pokerView = FindObjectOfType<PokerView>();
		if (pokerView != null)
		{
			pokerView.ShowPlayerCards();
		}
	}

    public void UpdatedCalendarProgress()
    {
	    Singleton<CalendarManager>.Instance.DebugUpdateProgress();
	}

    public void CompleteClusters(int region = 5)
    {
	    // Placement 1 for every spot; RandomClusters passes -1 so each attempt rolls a weighted
	    // placement.
	    CompleteCluster(1, region);
    }
    
    public void RandomClusters(int region = 5)
    {
	    CompleteCluster(-1, region);
    }

	/// <summary>
	/// region is the inclusive index of the last list to play, 0 to 5, and values above 5 fail on
	/// regions[r]. Spots are played in list order, and each buy-in is paid from balances left by
	/// earlier spots.
	/// </summary>
	public void CompleteCluster(int placement = -1, int region = 5)
    {
	    List<string> northAmerica = new List<string>
	    {
		    "MIAMI",
		    "DALLAS",
		    "HAWAII",
		    "JACKSONVILLE",
		    "NASHVILLE",
		    "CHICAGO",
		    "BALTIMORE",
		    "MONTREAL"
	    };

	    List<string> southAmerica = new List<string>
	    {
		    "ATLANTICCITY",
		    "BERMUDA",
		    "SANJOSE",
		    "BOGOTA",
		    "PARIMARIBO",
		    "BRASILIA",
		    "LIMA",
		    "LAPAZ",
		    "SALVADOR",
		    "RIODEJANEIRO",
		    "SANTIAGO",
		    "BUENOSAIRES",
		    "MADAGASKAR"
	    };

	    List<string> europe = new List<string>
	    {
		    "SAOPAULO",
		    "DAKAR",
		    "MOSCOW",
		    "HELSINKI",
		    "OSLO",
		    "ISTANBUL",
		    "MARRAKESH",
		    "BARCELONA",
		    "AMSTERDAM",
		    "REYKJAVIK",
		    "BUCHAREST",
		    "STOCKHOLM",
		    "BERLIN",
		    "DUBLIN",
		    "LONDON",
		    "PRAGUE"
	    };

	    List<string> asia = new List<string>
	    {
		    "MONACO",
		    "MANILLA",
		    "TOKYO",
		    "BEJING",
		    "SEOUL",
		    "GOA",
		    "SHANGHAI",
		    "NEWDEHLI",
		    "CAIRO",
		    "NOVOSIBIRSK",
		    "KUALALUMPUR",
		    "BANGKOK",
		    "CHENGDU"
	    };

	    List<string> oceania = new List<string>
	    {
		    "MACAU",
		    "ANCHORAGE",
		    "PAPUANEWGUINEA",
		    "BRISBANE",
		    "AUCKLAND",
		    "WELLINGTON",
		    "JAKARTA",
		    "DARWIN",
		    "PERTH",
		    "ADELAIDE",
		    "SYDNEY"
	    };

	    List<string> lastCluster = new List<string>
	    {
		    "MELBOURNE",
		    "CAPETOWN",
		    "VANCOUVER",
		    "SEATTLE",
		    "CALGARY",
		    "MINNEAPOLIS",
		    "SALTLAKECITY",
		    "DENVER",
		    "MEXICOCITY",
		    "PHOENIX",
		    "SANFRANCISCO",
		    "PORTLAND",
		    "LOSANGELES",
		    "DUBAI"
	    };

	    List<List<string>> regions = new List<List<string>>
	    {
		    northAmerica,
		    southAmerica,
		    europe,
		    asia,
		    oceania,
		    lastCluster
	    };

	    // With region 2 this plays northAmerica, southAmerica and europe.
	    for (int r = 0; r <= region; r++)
	    {
		    for (int i = 0; i < regions[r].Count; i++)
		    {
			    Spot spot = WorldManager.Instance.GetSpot(regions[r][i]);


			    // Spots already finished at a winning position are skipped.
			    if (spot.data.finishedAtPosition != 0 &&
			        Singleton<MatchManager>.Instance.CheckMatchWon(spot, spot.data.finishedAtPosition))
			    {
				    continue;
			    }


			    Debug.Log("-----------" + spot.spotId + "-----------");

			    Debug.Log("UserChips:" +
			              PlayerManager.Instance.UserChips +
			              ", UserTickets:" +
			              PlayerManager.Instance.UserTickets +
			              ", UserLevel:" +
			              Singleton<LevelManager>.Instance.GetUserLevel() +
			              ", UserReputation:" +
			              PlayerManager.Instance.UserReputation);

			    // A spot is played again until its stored finish counts as a win. Each attempt
			    // pays another buy-in, and with placement -1 each one rolls a new placement.
			    while (spot.data.finishedAtPosition == 0 ||
			           !Singleton<MatchManager>.Instance.CheckMatchWon(spot, spot.data.finishedAtPosition))
			    {
				    // A failed attempt (level, chips or tickets) ends the whole run the same way a
				    // full run ends: progress is refreshed and the world scene reloads.
				    if (!DebugPlaySpot(spot, placement))
				    {
					    // if not able to play, stop cheats
					    Debug.Log("----------- exit -----------");
					    Singleton<GameProgressInfo>.Instance.UpdateProgress();
					    SceneLoader.Instance.LoadScene("WorldSceneNewV3");
					    return;
				    }
			    }
		    }

	    }

		// Move to start spot
	    Singleton<GameProgressInfo>.Instance.UpdateProgress();
		// Progress is recalculated from the changed spot data before the world scene reloads.
		SceneLoader.Instance.LoadScene("WorldSceneNewV3");
    }

    /// <summary>
    /// Returns false without touching balances when the level lock or the buy-in can't be met.
    /// Otherwise it takes the buy-in, adds the prizes for the placement, stores it, fires the win
    /// follow-ups and saves the spot as JSON under spotId.
    /// </summary>
    private bool DebugPlaySpot(Spot spot, int place)
    {
	    int toPlace = place;

	    if (place == -1)
	    {
		    toPlace = GetRandomPlacement(spot);
	    }
	    
	    // This runs before the level and funds checks, so the state can become Completed even when
	    // this attempt then returns false.
	    if (Singleton<MatchManager>.Instance.CheckMatchWon(spot, toPlace))
	    {
		    spot.state = SpotState.Completed;
	    }

	    if (spot.matchInfo.userLevelLock > Singleton<LevelManager>.Instance.GetUserLevel())
	    {
		    Debug.Log(spot.spotId + " NOT ENOUGH REPUTATION FOR TOURNAMENT; lock:" + spot.matchInfo.userLevelLock +
		              ", user level:" + Singleton<LevelManager>.Instance.GetUserLevel());
		    return false;
	    }

	    // Chips are checked only when the spot has no ticket buy-in; ticket spots never look at
	    // buyinChips.
	    if (spot.matchInfo.buyinTickets == 0 && spot.matchInfo.buyinChips > PlayerManager.Instance.UserChips)
	    {
		    Debug.Log(spot.spotId + " NOT ENOUGH CHIPS FOR TOURNAMENT; buyin:" + spot.matchInfo.buyinChips +
		              ", user chips:" + PlayerManager.Instance.UserChips);
		    return false;
	    }

	    if (spot.matchInfo.buyinTickets > 0 && spot.matchInfo.buyinTickets > PlayerManager.Instance.UserTickets)
	    {
		    Debug.Log(spot.spotId + " NOT ENOUGH TICKETS FOR TOURNAMENT; buyin:" + spot.matchInfo.buyinTickets +
		              ", user tickets:" + PlayerManager.Instance.UserTickets);
		    return false;
	    }

	    if (spot.matchInfo.buyinTickets == 0)
	    {
		    PlayerManager.Instance.UserChips -= spot.matchInfo.buyinChips;
	    }
	    else
	    {
		    PlayerManager.Instance.UserTickets -= spot.matchInfo.buyinTickets;
	    }

	    float repWin = Singleton<MatchManager>.Instance.GetReputationPrize(spot, toPlace);
	    long chipsWin = Singleton<MatchManager>.Instance.GetChipsPrize(spot, toPlace);
	    int ticketWin = Singleton<MatchManager>.Instance.GetTicketPrize(spot, toPlace);

	    Debug.Log("buyinChips:" + spot.matchInfo.buyinChips + ", levelLock:" + spot.matchInfo.userLevelLock +
	              ", finishedAtPosition:" + toPlace + ", chips won:" + chipsWin + ", tickets won:" + ticketWin +
	              ", rep won:" +
	              repWin);

	    PlayerManager.Instance.UserChips += chipsWin;
	    PlayerManager.Instance.UserReputation += repWin;
	    PlayerManager.Instance.UserTickets += ticketWin;

	    spot.data.finishedAtPosition = toPlace;

	    if (Singleton<MatchManager>.Instance.CheckMatchWon(spot, spot.data.finishedAtPosition))
	    {
		    GameEvents.OnTournamentCompleted.Invoke(Singleton<MatchManager>.Instance.CurrentMatchInfo,
			    spot.data.finishedAtPosition);
		    // Status symbols are chosen by spot.name, not spotId.
		    CheckToBuyStatusSymbol(spot.name);
	    }
	    
	    if (spot.spotType == SpotType.NotoriousSpot)
	    {
		    if (Singleton<MatchManager>.Instance.CheckMatchWon(spot, spot.data.finishedAtPosition))
		    {
			    // Each win on a notorious spot lowers UserNotoriousPosition by one.
			    NotoriousList.Instance.UserNotoriousPosition = NotoriousList.Instance.UserNotoriousPosition - 1;
		    }	
	    }
	    
	    Singleton<SaveAndLoadProxy>.Instance.Save(spot.spotId, JsonUtility.ToJson(spot.data));

	    return true;
    }

    /// <summary>
    /// Only these four spot names buy anything; any other name does nothing.
    /// </summary>
    private void CheckToBuyStatusSymbol(string spotName)
    {
		    switch (spotName)
		    {
			    case "BUENOSAIRES":

				    BuyStatusSymbol("1_0");
				    BuyStatusSymbol("1_1");
				    break;

			    case "AMSTERDAM":

				    BuyStatusSymbol("2_0");
				    break;

			    case "NEWDEHLI":

				    BuyStatusSymbol("3_0");
				    break;

			    case "PORTLAND":

				    BuyStatusSymbol("4_0");
				    BuyStatusSymbol("4_1");
				    BuyStatusSymbol("4_2");
				    BuyStatusSymbol("4_3");
				    break;
		    }
    }

    private void BuyStatusSymbol(string statusSymbol)
    {
	    // Each child of the menu's content holder is a type panel whose own content holder holds
	    // the item cards.
	    Transform content =
		    MenuManager.Instance.GetBottomMenu<StatusSymbolMenu>().GetComponent<StatusSymbolMenu>().contentHolder;
	    for (int i = 0; i < content.childCount; i++)
	    {
		    Transform statusSymbolMenuType =
			    content.GetChild(i).GetComponent<StatusSymbolMenuTypePanel>().contentHolder;
		    for (int j = 0; j < statusSymbolMenuType.childCount; j++)
		    {
			    StatusSymbolMenuItem symbol = statusSymbolMenuType.GetChild(j).GetComponent<StatusSymbolMenuItem>();
			    if (symbol != null && symbol.info.id == statusSymbol)
			    {
				    // Click goes through the card's usual checks, so it may open a decision menu
				    // or do nothing instead of buying.
				    symbol.Click();
			    }
		    }
	    }
    }

    private int GetRandomPlacement(Spot spot)
    {
	    // The values are cumulative cut-offs for places 1 to 3; anything above the last one gives
	    // place 4.
	    int[] weights = {30, 60, 80, 100};

	    if (spot.spotType == SpotType.NotoriousSpot)
	    {
		    weights = new int[] {50, 100, 100, 100};
	    }
	    else if (spot.spotType == SpotType.MainSpot)
	    {
		    weights = new int[] {30, 100, 100, 100};
	    }

	    // The integer Range excludes its maximum, so number is 0 to 98. With the default weights,
	    // 0–29 gives 1, 30–59 gives 2, 60–79 gives 3 and 80–98 gives 4; for example 72 gives 3.
	    // Notorious spots only return 1 or 2, and main spots return 1 for 0–29 and 2 otherwise.
	    int number = UnityEngine.Random.Range(0, 99);

	    if (number < weights[0])
	    {
		    return 1;
	    }

	    if (number < weights[1])
	    {
		    return 2;
	    }

	    if (number < weights[2])
	    {
		    return 3;
	    }

	    return 4;
    }
    
    // reset vegas to unplayed
    public void ResetVegas()
    {
	    // Only finishedAtPosition is cleared and saved; spot.state and player balances stay as
	    // they are.
	    Spot spot = WorldManager.Instance.GetMainSpotOfCluster(ClusterID.CLUSTER6);
	    spot.data.finishedAtPosition = 0;
	    Singleton<SaveAndLoadProxy>.Instance.Save(spot.spotId, JsonUtility.ToJson(spot.data));
	    SceneLoader.Instance.LoadScene("WorldSceneNewV3");
    }

    public void IncreaseObjectiveProgress()
    {
	    Singleton<ObjectivesManager>.Instance.DebugIncreaseProgress();
    }

    public void SendFriendRequest()
    {
	    // Takes whichever InputField FindObjectOfType returns first; with several fields in the
	    // scene, which one is not defined.
	    string recipient = FindObjectOfType<InputField>().text;
	    Singleton<FriendRequestManager>.Instance.BackendSendFriendRequest(recipient);
    }

    public void SendFriendRequestByCode()
    {
	    // Closes the cheats panel before opening the add-friend-by-code menu.
	    Hide();
	    MenuManager.Instance.Show<AddFriendByCodeMenu>();
    }
    
    public void ShowiOSReviewPopup(bool newPopup)
    {
	    Singleton<APIManager>.Instance.ReportAPIAction("rateUsPopup", newPopup);
    }
}
