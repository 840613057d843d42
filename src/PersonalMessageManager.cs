/*
 * Queues personal-message popups and shows one only while _showingMessage is false and
 * _timeToShowStuff is true. Init must run first: it creates the queue, subscribes to map, game and
 * menu events, and fills the button-action table. Events such as an intro starting, a tournament
 * starting, a cluster unlock animation or certain menus opening clear _timeToShowStuff; their
 * counterparts set it and call DequeueMessage, which waits 0.5 s and then to end of frame,
 * rechecks both flags and shows the next queued message. PersonalMessageParams bundles everything
 * one popup needs.
 */
using System.Collections;
using System.Collections.Generic;
using System;
using UnityEngine;
using UnityEngine.SceneManagement;

public class PersonalMessageManager : Singleton<PersonalMessageManager>
{
    public Dictionary<PersonalMessageButtonAction, Action> ButtonActions => m_buttonActions;

    #region Fields

    private Queue<PersonalMessageParams> _messageQueue;
    /// <summary>
    /// Set by ShowMessage and cleared only when PersonalMessageMenu closes, so at most one message
    /// is up at a time.
    /// </summary>
    private bool _showingMessage;

    /// <summary>
    /// False after Init, so messages queue until some event opens the window.
    /// </summary>
    private bool _timeToShowStuff;

    private Dictionary<PersonalMessageButtonAction, Action> m_buttonActions =new Dictionary<PersonalMessageButtonAction, Action>();

    #endregion

    /// <summary>
    /// Dictionary.Add throws on a duplicate key, so this must run once; a second Init call would
    /// fail here.
    /// </summary>
    private void CreateButtonActions()
    {
        m_buttonActions.Add(PersonalMessageButtonAction.CloseMessage, () => { MenuManager.Instance.Hide("PersonalMessageMenu"); });
        m_buttonActions.Add(PersonalMessageButtonAction.OpenNotoriousMenu, () => 
        { 
            MenuManager.Instance.Hide("PersonalMessageMenu"); 
            MenuManager.Instance.Show<NotoriousMenu>();
        });
        m_buttonActions.Add(PersonalMessageButtonAction.OpenShopOnChips, () => 
        {
            MenuManager.Instance.Hide("PersonalMessageMenu");
            MenuManager.Instance.Show<ShopMenu>(ShopMenu.ShopTab.CHIPS, "PersonalMessageMenu");
        });
        m_buttonActions.Add(PersonalMessageButtonAction.OpenShopOnTickets, () => 
        {
            MenuManager.Instance.Hide("PersonalMessageMenu");
            MenuManager.Instance.Show<ShopMenu>(ShopMenu.ShopTab.TICKETS, "PersonalMessageMenu");
        });
        m_buttonActions.Add(PersonalMessageButtonAction.OpenStatusSymbolMenu, () =>
        {
            MenuManager.Instance.Hide("PersonalMessageMenu");
            MenuManager.Instance.Show<StatusSymbolMenu>();
        });
        m_buttonActions.Add(PersonalMessageButtonAction.OpenObjectivesMenu, () =>
        {
            MenuManager.Instance.Hide("PersonalMessageMenu");
            MenuManager.Instance.Show<ObjectiveMenu>();
        });
        // Stored with a null action, so looking up this key returns null rather than a delegate.
        m_buttonActions.Add(PersonalMessageButtonAction.CloseMessageWithAnimation, null);
    }

    #region Methods

    public void Init()
    {
        _messageQueue = new Queue<PersonalMessageParams>();
        _timeToShowStuff = false;

        // OnIntroCompleted is not subscribed here; OnIntroStarted adds it once an intro begins.
        MapEvents.OnIntroStarted += OnIntroStarted;
        MapEvents.OnWorldLoaded += OnWorldLoaded;
        GameEvents.OnTournamentStart += OnTournamentStart;
        GameEvents.OnTournamentLost += OnTournamentLost;
        MapEvents.OnClickedTrophy += OnClickedTrophy;
        MapEvents.OnStartedClusterUnlockAnimation += OnStartedClusterUnlockAnimation;
        GameEvents.OnClusterAnimationCompleted += OnClusterAnimationCompleted;
        GameEvents.OnTournamentFinished += OnTournamentFinished;

        BaseMenu.OnMenuOpened += OnMenuOpened;
        BaseMenu.OnMenuClosed += OnMenuClosed;

        CreateButtonActions();
    }

    /// <summary>
    /// Closing PersonalMessageMenu also clears _showingMessage, which lets the next queued message
    /// through.
    /// </summary>
    private void OnMenuClosed(string name)
    {
        if (name == "StatusSymbolMenu" || name == "NotoriousMenu")
        {
            _timeToShowStuff = true;

            //Dequeue
            DequeueMessage();
        }
        else if (name == "PersonalMessageMenu")
        {
            _showingMessage = false;
            _timeToShowStuff = true;

            //Dequeue
            DequeueMessage();
        }
        else if (name == "OfferMenu")
        {
            // OfferMenu only affects the window in the "WorldSceneNewV3" scene with an active
            // cluster other than CLUSTER1 or NONE; elsewhere its closing changes nothing.
            if (SceneManager.GetActiveScene().name == "WorldSceneNewV3" &&
                WorldManager.Instance.GetActiveCluster() != ClusterID.CLUSTER1 &&
                WorldManager.Instance.GetActiveCluster() != ClusterID.NONE)
            {
                _timeToShowStuff = true;

                //Dequeue
                DequeueMessage();
            }
        }
    }

    /// <summary>
    /// Mirrors OnMenuClosed. Because PersonalMessageMenu is included, showing a message also closes
    /// the window until that menu closes again.
    /// </summary>
    private void OnMenuOpened(string name)
    {
        if (name == "StatusSymbolMenu" || name == "NotoriousMenu" || name == "PersonalMessageMenu")
        {
            _timeToShowStuff = false;
        }
        else if (name == "OfferMenu")
        {
            if (SceneManager.GetActiveScene().name == "WorldSceneNewV3" &&
                WorldManager.Instance.GetActiveCluster() != ClusterID.CLUSTER1 &&
                WorldManager.Instance.GetActiveCluster() != ClusterID.NONE)
            {
                _timeToShowStuff = false;
            }
        }
    }

    public override void OnDestroy()
    {
        MapEvents.OnIntroStarted -= OnIntroStarted;
        MapEvents.OnWorldLoaded -= OnWorldLoaded;
        GameEvents.OnTournamentStart -= OnTournamentStart;
        GameEvents.OnTournamentLost -= OnTournamentLost;
        MapEvents.OnClickedTrophy -= OnClickedTrophy;
        MapEvents.OnStartedClusterUnlockAnimation -= OnStartedClusterUnlockAnimation;
        // The completed-animation handler is subscribed in Init alongside the
        // unlock-animation handler.
        GameEvents.OnClusterAnimationCompleted -= OnClusterAnimationCompleted;
        GameEvents.OnTournamentFinished -= OnTournamentFinished;

        BaseMenu.OnMenuOpened -= OnMenuOpened;
        BaseMenu.OnMenuClosed -= OnMenuClosed;
    }

    private void OnIntroStarted()
    {
        _timeToShowStuff = false;
        MapEvents.OnIntroCompleted += OnIntroCompleted;
    }

    private void OnIntroCompleted()
    {
        _timeToShowStuff = true;
        DequeueMessage();
    }

    private void OnWorldLoaded()
    {
        // After coming back from the "Poker" scene the window is left as it was; any other
        // previous scene opens it on world load.
        if (SceneLoader.Instance.PreviousSceneName != "Poker")
        {
            _timeToShowStuff = true;
            DequeueMessage();
        }
    }

    private void OnTournamentStart(MatchInfo obj)
    {
        _timeToShowStuff = false;
    }

    private void OnClickedTrophy(Spot spot)
    {
        _timeToShowStuff = true;
        DequeueMessage();
    }

    private void OnStartedClusterUnlockAnimation(Spot spot)
    {
        _timeToShowStuff = false;
    }

    private void OnClusterAnimationCompleted()
    {
        _timeToShowStuff = true;
        DequeueMessage();
    }

    private void OnTournamentLost(MatchInfo arg1, int arg2)
    {
        _timeToShowStuff = true;
        DequeueMessage();
    }

    /// <summary>
    /// Opens the window only if the spot's finishedAtPosition is non-zero and placeFinished is at
    /// least that value: with 3, finishing 4th opens it and 2nd does not.
    /// </summary>
    private void OnTournamentFinished(MatchInfo arg1, int amountMatchesFinished, int placeFinished)
    {
        Spot spot = MatchManager.Instance.CurrentSpot;

        if (spot.data.finishedAtPosition != 0)
        {
            if (placeFinished >= spot.data.finishedAtPosition)
            {
                _timeToShowStuff = true;
                DequeueMessage();
            }
        }
    }

    #endregion

    /// <summary>
    /// Skips the queue and both flag checks, but still sets _showingMessage.
    /// </summary>
    public void ForceShowMessage(PersonalMessageParams messageParams)
    {
        ShowMessage(messageParams);
    }

    /// <summary>
    /// Shows at once when allowed; otherwise queues, dropping the message if one with the same
    /// messageKey is already waiting. Two calls with key "X" while blocked leave one "X" queued.
    /// </summary>
    public void EnqueueMessage(PersonalMessageParams messageParams)
    {
        if (_showingMessage || !_timeToShowStuff)
        {
            if (ExistsInQueue(messageParams))
                return;

            _messageQueue.Enqueue(messageParams);
        }
        else
        {
            ShowMessage(messageParams);
        }
    }

    /// <summary>
    /// Checks queue for message already in it
    /// </summary>
    /// <param name="messageParams">Message to check</param>
    /// <returns>If the message exists in queue</returns>
    bool ExistsInQueue(PersonalMessageParams messageParams)
    {
        // Compares messageKey only, so two messages with different buttons but the same key count
        // as duplicates; the message already on screen is not in the queue and is not checked.
        foreach (PersonalMessageParams mParams in _messageQueue.ToArray())
        {
            if (mParams.messageKey == messageParams.messageKey)
                return true;
        }
        return false;
    }

    private void DequeueMessage()
    {
        // Each call starts its own coroutine; ShowMessage sets _showingMessage synchronously, so
        // the first to reach its final check shows a message and the others exit.
        StartCoroutine(DelayDequeue());
    }

    /// <summary>
    /// Small little delay for the Dequeue to avoid some little issues with the queue popup opening menu that closes quickly
    /// </summary>
    /// <returns></returns>
    private IEnumerator DelayDequeue()
    {
        // The flags are checked after the wait, since events during it may have closed the window
        // again.
        yield return new WaitForSeconds(0.5f);

        if (_showingMessage || !_timeToShowStuff)
            yield break;

        StartCoroutine(ShowDelayed());
    }

    IEnumerator ShowDelayed()
    {
        // Checked again after the frame ends, for changes made within the same frame.
        yield return new WaitForEndOfFrame();

        if (_showingMessage || !_timeToShowStuff)
            yield break;
        // Takes only one message; the rest wait for the next DequeueMessage, such as the one run
        // when PersonalMessageMenu closes.
        if (_messageQueue.Count > 0)
            ShowMessage(_messageQueue.Dequeue());
    }

    private void ShowMessage(PersonalMessageParams messageParams)
    {
        // Set before the menu is shown so a concurrent DelayDequeue or ShowDelayed sees a message
        // in progress.
        _showingMessage = true;
        // Right button text and action come before the left ones in this argument list.
        MenuManager.Instance.Show<PersonalMessageMenu>(
            messageParams.type,
            messageParams.messageKey,
            messageParams.notPlayer,
            messageParams.rightButtonText,
            messageParams.rightButton,
            messageParams.leftButtonText,
            messageParams.leftButton,
            messageParams.cityId,
            messageParams.messageButton,
            messageParams.closeButton);
    }
}

/// <summary>
/// Optional fields default to null for NotoriousPlayer and actions, and to "" for texts and cityId.
/// </summary>
public class PersonalMessageParams
{
    public PersonalMessageType type;
    public string messageKey;
    public NotoriousPlayer notPlayer;
    public string leftButtonText;
    public string rightButtonText;
    public Action leftButton;
    public Action rightButton;
    public string cityId;
    public Action messageButton;
    public Action closeButton;

    /// <summary>
    /// Right button parameters come before left ones, so positional callers must supply the right
    /// button first.
    /// </summary>
    public PersonalMessageParams(PersonalMessageType _type, string _messageKey, NotoriousPlayer _notPlayer = null, 
        string _rightButtonText = "", Action _rightButton = null, string _leftButtonText = "", Action _leftButton = null,
        string _cityId = "", Action _messageButton = null, Action _closeButton = null)
    {
        type = _type;
        messageKey = _messageKey;
        notPlayer = _notPlayer;
        leftButtonText = _leftButtonText;
        rightButtonText = _rightButtonText;
        leftButton = _leftButton;
        rightButton = _rightButton;
        cityId = _cityId;
        messageButton = _messageButton;
        closeButton = _closeButton;
    }
}
