/// <summary>
/// A static event hub for the map: each event pairs a public static delegate field, which listeners
/// add handlers to, with a static method that invokes it. Every raise method first checks the field
/// for null, so raising an event that has no subscribers does nothing. Handlers run synchronously
/// on the caller's thread, in the order they were added, and an exception from one handler stops
/// the handlers after it. Because the fields are public, any code can also invoke them directly or
/// assign them with =, which drops every existing subscriber.
/// </summary>
public class MapEvents
{
	/// <summary>
	/// Each delegate type is declared for the field after it; types with identical signatures are
	/// still distinct, so a variable of one cannot be added to another's field without wrapping.
	/// </summary>
	public delegate void ClickedSpotUnfilteredDelegate(Spot spot);
	public static ClickedSpotUnfilteredDelegate OnClickedSpotUnfiltered;
	
	public delegate void HideSpotPopupDelegate(Spot spot);
	public static HideSpotPopupDelegate OnHideSpotPopup;

    /// <summary>
    /// Boat spots have their own hide and click events typed on BoatSpot, separate from the Spot
    /// events; raising one never calls handlers of the other.
    /// </summary>
    public delegate void HideBoatSpotPopupDelegate(BoatSpot spot);
    public static HideBoatSpotPopupDelegate OnHideBoatSpotPopup;

    /// <summary>
    /// Handlers see only raises made after they subscribe, because nothing is stored or replayed.
    /// </summary>
    public delegate void SpotInitDelegate(Spot spot);
	public static SpotInitDelegate OnSpotInit;
	
	public delegate void ClickedSpotCompletedDelegate(Spot spot);
	public static ClickedSpotCompletedDelegate OnClickedSpotCompleted;

	/// <summary>
	/// One event per lock reason, combined reasons included; this class never chooses between them,
	/// so the caller must raise the one matching the spot's state.
	/// </summary>
	public delegate void ClickedSpotLockedByLinkDelegate(Spot spot);
	public static ClickedSpotLockedByLinkDelegate OnClickedSpotLockedByLink;

	public delegate void ClickedSpotLockedByReputationDelegate(Spot spot);
	public static ClickedSpotLockedByReputationDelegate OnClickedSpotLockedByReputation;

	public delegate void ClickedSpotLockedByReputationAndLinkDelegate(Spot spot);
	public static ClickedSpotLockedByReputationAndLinkDelegate OnClickedSpotLockedByReputationAndLink;

	public delegate void ClickedSpotLockedByLevelDelegate(Spot spot);
	public static ClickedSpotLockedByLevelDelegate OnClickedSpotLockedByLevel;

	public delegate void ClickedSpotLockedByLevelAndLinkDelegate(Spot spot);
	public static ClickedSpotLockedByLevelAndLinkDelegate OnClickedSpotLockedByLevelAndLink;
	
	public delegate void ClickedSpotLockedByClusterDelegate(Spot spot);
	public static ClickedSpotLockedByClusterDelegate OnClickedSpotLockedByCluster;

	public delegate void ClickedSpotLockedByBetaDelegate(Spot spot);
	public static ClickedSpotLockedByBetaDelegate OnClickedSpotLockedByBeta;

	public delegate void ClickedNotoriousLockedByBetaDelegate(Spot spot);
	public static ClickedNotoriousLockedByBetaDelegate OnClickedNotoriousLockedByBeta;
	
	public delegate void ClickedSpotDelegate(Spot spot);
	public static ClickedSpotDelegate OnClickedSpot;

    public delegate void ClickedBoatSpotDelegate(BoatSpot spot);
    public static ClickedBoatSpotDelegate OnClickedBoatSpot;

    /// <summary>
    /// Intro and world events carry no arguments, so handlers must get any state they need
    /// elsewhere.
    /// </summary>
    public delegate void IntroStartedDelegate();
	public static IntroStartedDelegate OnIntroStarted;

	public delegate void IntroCompletedDelegate();
	public static IntroCompletedDelegate OnIntroCompleted;

	public delegate void ClickedAreaDelegate(Spot spot);
	public static ClickedAreaDelegate OnClickedArea;

	/// <summary>
	/// Carries the player state alongside the spot, passed through unchanged.
	/// </summary>
	public delegate void NotoriousSpotClickedDelegate(Spot spot, NotoriousPlayerState state);
	public static NotoriousSpotClickedDelegate OnNotoriousSpotClicked;

	/// <summary>
	/// Areas and maps are identified by string id, not by object.
	/// </summary>
	public delegate void LoadAreaDelegate(string areaId);
	public static LoadAreaDelegate OnLoadArea;
	
	public delegate void RequestTournamentDelegate(TournamentInfo tournamentInfo);
	public static RequestTournamentDelegate OnRequestTournament;
	
	public delegate void WorldLoadedDelegate();	
	public static WorldLoadedDelegate OnWorldLoaded;

	public delegate void SpotStateChangedDelegate(Spot spot);
	public static SpotStateChangedDelegate OnSpotStateChanged;

	public delegate void SpotCompletedDelegate(Spot spot);
	public static SpotCompletedDelegate OnSpotCompleted;

	public delegate void ClusterCompletedDelegate(Spot spot);
	public static ClusterCompletedDelegate OnClusterCompleted;

	public delegate void StartedClusterUnlockAnimationDelegate(Spot spot);
	/// <summary>
	/// This field is typed ClusterCompletedDelegate, so a StartedClusterUnlockAnimationDelegate
	/// instance cannot be combined with it directly; method groups and lambdas that take a Spot
	/// still subscribe.
	/// </summary>
	public static ClusterCompletedDelegate OnStartedClusterUnlockAnimation;

	public delegate void ClickedTrophyDelegate(Spot spot);
	public static ClickedTrophyDelegate OnClickedTrophy;

	public delegate void ShownStaticTrophyDelegate(Spot spot);
	public static ShownStaticTrophyDelegate OnShownStaticTrophy;

	public delegate void ShownAnimatedTrophyDelegate(Spot spot);
	public static ShownAnimatedTrophyDelegate OnShownAnimatedTrophy;

	public delegate void VegasCompletedDelegate(Spot spot);
	public static VegasCompletedDelegate OnVegasCompleted;

	public delegate void ClickedEndAnimationPopupDelegate();
	public static ClickedEndAnimationPopupDelegate OnClickedEndAnimationPopup;

	public delegate void MapScrollingStartDelegate();
	public static MapScrollingStartDelegate OnMapScrollingStarted;

	/// <summary>
	/// Takes a spot id string rather than a Spot, so handlers must resolve the id themselves.
	/// </summary>
	public delegate void MapScrollToStartDelegate(string spotId);
	public static MapScrollToStartDelegate OnMapScrollTo;

	public delegate void ShowMapUIDelegate(string mapId);
	public static ShowMapUIDelegate OnShowMapUI;

	/// <summary>
	/// Carries both the comet and the spot it reached.
	/// </summary>
	public delegate void CometReachedTargetDelegate(Comet comet, Spot spot);
	public static CometReachedTargetDelegate OnCometReachedTarget;

	public delegate void ResetSpotUpsellDelegate();
	public static ResetSpotUpsellDelegate OnResetSpotUpsell;

	/// <summary>
	/// Raised independently of ClickedSpot; this class does not link the two, so a caller that
	/// wants both must call both.
	/// </summary>
	public static void ClickedSpotUnfiltered (Spot spot)
	{
		// The field is null while no handler is subscribed, and invoking a null delegate throws
		// NullReferenceException, hence the check.
		if (OnClickedSpotUnfiltered != null)
		{
			OnClickedSpotUnfiltered (spot);
		}
	}

	public static void HideSpotPopup (Spot spot)
	{
		if (OnHideSpotPopup != null)
		{
            OnHideSpotPopup (spot);
		}
	}

    public static void HideBoatSpotPopup(BoatSpot spot)
    {
        if (OnHideBoatSpotPopup != null)
        {
            OnHideBoatSpotPopup(spot);
        }
    }

	public static void SpotInit (Spot spot)
	{
		if (OnSpotInit != null)
		{
			OnSpotInit (spot);
		}
	}

	public static void ClickedSpotCompleted(Spot spot)
	{
		if (OnClickedSpotCompleted != null)
		{
			OnClickedSpotCompleted(spot);
		}
	}

	public static void ClickedSpotLockedByLink(Spot spot)
	{
		if (OnClickedSpotLockedByLink != null)
		{
			OnClickedSpotLockedByLink(spot);
		}
	}

	public static void ClickedSpotLockedByReputation(Spot spot)
	{
		if (OnClickedSpotLockedByReputation != null)
		{
			OnClickedSpotLockedByReputation(spot);
		}
	}

	public static void ClickedSpotLockedByReputationAndLink(Spot spot)
	{
		if (OnClickedSpotLockedByReputationAndLink != null)
		{
			OnClickedSpotLockedByReputationAndLink(spot);
		}
	}

	public static void ClickedSpotLockedByLevel(Spot spot)
	{
		if (OnClickedSpotLockedByLevel != null)
		{
			OnClickedSpotLockedByLevel(spot);
		}
	}

	public static void ClickedSpotLockedByLevelAndLink(Spot spot)
	{
		if (OnClickedSpotLockedByLevelAndLink != null)
		{
			OnClickedSpotLockedByLevelAndLink(spot);
		}
	}

	public static void ClickedSpotLockedByCluster(Spot spot)
	{
		if (OnClickedSpotLockedByCluster != null)
		{
			OnClickedSpotLockedByCluster(spot);
		}
	}

	public static void ClickedSpotLockedByBeta(Spot spot)
	{
		if (OnClickedSpotLockedByBeta != null)
		{
			OnClickedSpotLockedByBeta(spot);
		}
	}

	public static void ClickedNotoriousLockedByBeta(Spot spot)
	{
		if (OnClickedNotoriousLockedByBeta != null)
		{
			OnClickedNotoriousLockedByBeta(spot);
		}
	}
	
	/// <summary>
	/// The spot reference is handed to each handler as given, null included.
	/// </summary>
	public static void ClickedSpot (Spot spot)
	{
		if (OnClickedSpot != null)
		{
			OnClickedSpot(spot);
		}
	}

    /// <summary>
    /// Only handlers on OnClickedBoatSpot run; OnClickedSpot is not raised here.
    /// </summary>
    public static void ClickedBoatSpot(BoatSpot spot)
    {
        if (OnClickedBoatSpot != null)
        {
            OnClickedBoatSpot(spot);
        }
    }

    public static void IntroStarted()
	{
		if (OnIntroStarted != null)
		{
			OnIntroStarted();
		}
	}

	public static void IntroCompleted()
	{
		if (OnIntroCompleted != null)
		{
			OnIntroCompleted();
		}
	}
	
	public static void ClickedArea (Spot spot)
	{
		if (OnClickedArea != null)
		{
			OnClickedArea(spot);
		}
	}

	public static void NotoriousSpotClicked(Spot spot, NotoriousPlayerState state)
	{
		if (OnNotoriousSpotClicked != null)
		{
			// Both arguments are forwarded in order, spot first.
			OnNotoriousSpotClicked(spot, state);
		}
	}

	public static void LoadArea(string areaId)
	{
		if (OnLoadArea != null)
		{
			OnLoadArea(areaId);
		}
	}

	public static void RequestTournament(TournamentInfo tournamentInfo)
	{
		if (OnRequestTournament != null)
		{
			OnRequestTournament(tournamentInfo);
		}
	}
	
	/// <summary>
	/// The same null guard, written compactly.
	/// </summary>
	public static void WorldLoaded(){
		if(OnWorldLoaded != null){
			OnWorldLoaded();
		}
	}

	public static void SpotStateChanged(Spot spot)
	{
		if(OnSpotStateChanged != null)
		{
			OnSpotStateChanged(spot);
		}
	}

	public static void SpotCompleted(Spot spot)
	{
		if(OnSpotCompleted != null)
		{
			OnSpotCompleted(spot);
		}
	}

	public static void ClusterCompleted(Spot spot)
	{
		if(OnClusterCompleted != null)
		{
			OnClusterCompleted(spot);
		}
	}

	/// <summary>
	/// Raised through the ClusterCompletedDelegate-typed field, so handlers receive only the spot.
	/// </summary>
	public static void StartedClusterUnlockAnimation(Spot spot)
	{
		if(OnStartedClusterUnlockAnimation != null)
		{
			OnStartedClusterUnlockAnimation(spot);
		}
	}

	public static void ClickedTrophy(Spot spot)
	{
		if(OnClickedTrophy != null)
		{
			OnClickedTrophy(spot);
		}
	}

	public static void ShownStaticTrophy(Spot spot)
	{
		if(OnShownStaticTrophy != null)
		{
			OnShownStaticTrophy(spot);
		}
	}

	public static void ShownAnimatedTrophy(Spot spot)
	{
		if(OnShownAnimatedTrophy != null)
		{
			OnShownAnimatedTrophy(spot);
		}
	}

	public static void VegasCompleted(Spot spot)
	{
		if(OnVegasCompleted != null)
		{
			OnVegasCompleted(spot);
		}
	}

	public static void ClickedEndAnimationPopup()
	{
		if(OnClickedEndAnimationPopup != null)
		{
			OnClickedEndAnimationPopup();
		}
	}

	public static void MapScrollingStarted()
	{
		if(OnMapScrollingStarted != null)
		{
			OnMapScrollingStarted();
		}
	}

	public static void MapScrollTo(string spotId)
	{
		if(OnMapScrollTo != null)
		{
			OnMapScrollTo(spotId);
		}
	}

	public static void ShowMapUI(string mapId)
	{
		if(OnShowMapUI != null)
		{
			OnShowMapUI(mapId);
		}
	}

	/// <summary>
	/// Forwards both arguments in order, comet first.
	/// </summary>
	public static void CometReachedTarget(Comet comet, Spot spot)
	{
		if(OnCometReachedTarget != null)
		{
			OnCometReachedTarget(comet, spot);
		}
	}

	/// <summary>
	/// Takes no arguments, so handlers cannot tell which spot or popup triggered it.
	/// </summary>
	public static void ResetSpotUpsell()
	{
		if(OnResetSpotUpsell != null)
		{
			OnResetSpotUpsell();
		}
	}
}
