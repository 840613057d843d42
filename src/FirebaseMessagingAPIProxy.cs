using System.Collections.Generic;
using UnityEngine;
using Firebase;
using Firebase.Messaging;
using UnityEngine.Purchasing;

/// <summary>
/// API Proxy for all Firebase Messaging functions.
/// Inherits from IAPIProxy, which is an interface, defining the basic functions and variables of an API proxy
/// </summary>
public class FirebaseMessagingAPIProxy : IAPIProxy
{
    // Interested actions are the actions that this API proxy will respond to if the APIManager broadcasts them.
    public List<string> interestedActions { get { return _interestedActions; } }
    // Stores the index of this API proxy in the APIProxies list in the APIManager
    public int instanceId { get => _instanceId; set => _instanceId = value; }

    private List<string> _interestedActions = new List<string>() {
        "pushMessageInit"
    };

    private int _instanceId;


    /// <summary>
    /// Function that is called by the APIManager if an action was sent around that this API proxy is interested in (can be defined in _interestedActions).
    /// </summary>
    /// <param name="actionName">Name of the action.</param>
    /// <param name="platform">Platform.</param>
    /// <param name="args">Arguments.</param>
    public void ReportAction(string actionName, BuildPlatform platform, params object[] args)
    {
        if (actionName == "pushMessageInit")
        {
            // ContinueWith may run off the main thread, so these subscriptions and logs can happen
            // on a worker thread.
            FirebaseApp.CheckAndFixDependenciesAsync().ContinueWith(task =>
            {
                // task.Result throws again if the dependency check itself faulted, and the
                // handlers are then never attached.
                var dependencyStatus = task.Result;
                if (dependencyStatus == DependencyStatus.Available)
                {
                    Debug.Log("FirebaseMessagingAPIProxy; Start success");
                    // Each "pushMessageInit" adds the handlers once more, so repeated init
                    // delivers every token and message more than once.
                    FirebaseMessaging.TokenReceived += OnTokenReceived;
                    FirebaseMessaging.MessageReceived += OnMessageReceived;
                }
                else
                {
                    Debug.LogError(System.String.Format(
                    "Could not resolve all Firebase dependencies: {0}", dependencyStatus));
                }
            });
        }
    }

    /// <summary>
    /// Start this instance.
    /// </summary>
    void IAPIProxy.Start()
    {
        Debug.Log("FirebaseMessagingAPIProxy; Start");
    }

    public void OnTokenReceived(object sender, TokenReceivedEventArgs token)
    {
        Debug.Log("FirebaseMessagingAPIProxy; OnTokenReceived; token:" + token.Token);
        // Called for every new token, so "pushMessageInit" can complete several times over the
        // app's life.
        Singleton<APIManager>.Instance.CompleteAPIAction("pushMessageInit", this, "Token retreived", token.Token);
    }

    public void OnMessageReceived(object sender, MessageReceivedEventArgs e)
    {
        Debug.Log("FirebaseMessagingAPIProxy; OnMessageReceived");
        
        // Every incoming message is counted as this one click, whatever its content.
        GameEvents.ButtonClicked("pushNotificationClicked_levelLeaderboard");
    }
}
