using Facebook.Unity;
using UnityEngine;
using UnityEngine.Purchasing;

using System;
using System.Collections.Generic;
using System.Linq;

/// <summary>
/// API Proxy for all Facebook functions.
/// Inherits from IAPIProxy, which is an interface, defining the basic functions and variables of an API proxy
/// </summary>
public class FacebookAPIProxy : IAPIProxy
{
    // Interested actions are the actions that this API proxy will respond to if the APIManager broadcasts them.
    public List<string> interestedActions { get { return _interestedActions; } }
    // Stores the index of this API proxy in the APIProxies list in the APIManager
    public int instanceId { get => _instanceId; set => _instanceId = value; }

    /// <summary>
    /// Rebuilt on every read for Android, iOS and Gameroom; on any other platform the list stays as
    /// last set, which is empty unless one of those platforms was read before.
    /// </summary>
    public List<string> GetFacebookPermissions
    {
        get
        {
            switch (GameManager.Instance.buildPlatform)
            {
                case BuildPlatform.GooglePlay:
                case BuildPlatform.iOS:
                case BuildPlatform.Gameroom:
                    m_FacebookPermissions = new List<string>() { "public_profile", "user_friends" };
                    break;
            }
            return m_FacebookPermissions;
        }
    }

    /// <summary>
    /// These names must match the case labels in ReportAction exactly; an action listed here
    /// without a case is received and silently ignored.
    /// </summary>
    private List<string> _interestedActions = new List<string>() {
        "facebookInit",
        "facebookLogout",
        "facebookLogin",
        "facebookUserName", 
        "facebookInvite",
        "facebookCheckAuthentication"
    };

    private List<string> m_FacebookPermissions = new List<string>();

    /// <summary>
    /// Keys into local storage shared with other code; renaming one orphans values already saved
    /// under the old name.
    /// </summary>
    private static string FACEBOOK_USERID = "facebookUserId";
    private static string FACEBOOK_TOKENSTRING = "facebookTokenString";
    /// <summary>
    /// Not read or written anywhere in this class.
    /// </summary>
    private static string GAMESPARKS_AUTH = "gameSparksAuthentication";

    private const string m_AppRequestMessage = "Come and play Poker World with me!";
    private const string m_AppRequestTitle = "Invite friends!";


    private int _instanceId;


    /// <summary>
    /// Function that is called by the APIManager if an action was sent around that this API proxy is interested in (can be defined in _interestedActions).
    /// </summary>
    /// <param name="actionName">Name of the action.</param>
    /// <param name="platform">Platform.</param>
    /// <param name="args">Arguments.</param>
    public void ReportAction(string actionName, BuildPlatform platform, params object[] args)
    {
        switch (actionName)
        {
            case "facebookInit": Init(); break;
            case "facebookLogin": Login(); break;
            case "facebookLogout": Logout(); break;
            case "facebookUserName": GetUserName(); break;
            case "facebookInvite": DoAppRequest(); break;
            case "facebookCheckAuthentication": CheckAuthentication(); break;
        }
    }

    /// <summary>
    /// Start this instance.
    /// </summary>
    void IAPIProxy.Start()
    {
        Debug.Log("FacebookAPIProxy; Start");
        // Subscribed once per Start; a second Start would report every purchase to Facebook twice,
        // and nothing here unsubscribes.
        UnityInAppAPIProxy.OnTransactionCompleted += OnTransactionCompleted;
    }

    /// <summary>
    /// Initializes Facebook
    /// </summary>
    private void Init()
    {
        // FB.Init must run once only, so a repeat request reports success straight away with the
        // stored picture URL.
        if (!FB.IsInitialized)
        {
            // Initialize the Facebook SDK
            FB.Init(OnInitComplete, OnHideUnity);
        }
        else
        {
            // The URL is empty when no Facebook user id has been saved yet.
            Singleton<APIManager>.Instance.CompleteAPIAction("facebookInit", this, "Facebook Init Success", GetProfilePictureURL());
        }

    }

    /// <summary>
    /// Called when initializing facebook is completed
    /// </summary>
    private void OnInitComplete()
    {
        // Check if FB is initialized
        if (FB.IsInitialized)
        {
            Singleton<APIManager>.Instance.CompleteAPIAction("facebookInit", this, "Facebook Init Success", GetProfilePictureURL());
        }
        else
        {
            Singleton<APIManager>.Instance.FailAPIAction("facebookInit", this, "Facebook Init Failed");
        }

        //do a quick refresh of FB connection
        if(GameManager.Instance.buildPlatform != BuildPlatform.Gameroom)
        {
            if (FB.IsLoggedIn)
            {
                FB.Mobile.RefreshCurrentAccessToken(this.HandleRefreshAccessToken);
            }
        } 
    }

    /// <summary>
    /// Called when the Facebook SDK hides or shows the game
    /// </summary>
    /// <param name="isGameShown">If set to <c>true</c> is game shown.</param>
    private void OnHideUnity(bool isGameShown)
    {
    }

    /// <summary>
    /// Login with permissions
    /// </summary>
    private void Login()
    {
        bool hasPermission = false;
        var tmpFBPermissions = GetFacebookPermissions;

        // Login is skipped only when a token exists, a user id was saved, and the permission check
        // passes; otherwise the login dialog is shown.
        if(AccessToken.CurrentAccessToken != null)
        {
            if (Singleton<SaveAndLoadProxy>.Instance.HasKey(FACEBOOK_USERID) == true)
            {
                // Each pass overwrites hasPermission, so only the last permission in the list
                // decides. For { "public_profile", "user_friends" } a token missing public_profile
                // but holding user_friends still counts as permitted. An empty list leaves it
                // false.
                for (int i = 0; i < tmpFBPermissions.Count; i++)
                {

                    if (AccessToken.CurrentAccessToken.Permissions.Contains(tmpFBPermissions[i]))
                    {
                        hasPermission = true;
                    }
                    else
                    {
                        hasPermission = false;
                    }
                }
            }
        }

        // When login is skipped, no CompleteAPIAction or FailAPIAction is sent for
        // "facebookLogin".
        if (hasPermission == false)
        {
            // Request read permissions from Facebook
            FB.LogInWithReadPermissions(tmpFBPermissions, LoginResult);
        }
    }

    /// <summary>
    /// Only logs the new expiry; nothing is stored from the refreshed token.
    /// </summary>
    private void HandleRefreshAccessToken(IAccessTokenRefreshResult result)
    {
        if (FB.IsLoggedIn)
        {
            if (result == null)
            {
                UnityEngine.Debug.Log("HandleRefreshAccessToken result = null");
                return;
            }

            if (result.AccessToken == null)
            {

                UnityEngine.Debug.Log("HandleRefreshAccessToken result.AccessToken = null");
                return;
            }

            UnityEngine.Debug.Log(result.AccessToken.ExpirationTime.ToString());

        }
    }

    /// <summary>
    ///Log out
    /// </summary>
    private void Logout()
    {
        FB.LogOut();
        // Success is reported without waiting, as FB.LogOut takes no callback.
        Singleton<APIManager>.Instance.CompleteAPIAction("facebookLogout", this, "facebook logout success");
    }

    /// <summary>
    /// Callback after logging in to Facebook
    /// </summary>
    /// <param name="result">Result.</param>
    private void LoginResult(ILoginResult result)
    {
        // Check if FB is loggedin, if so we're good to go
        if (FB.IsLoggedIn)
        {
            // Retrieve details from the response
            AccessToken token = AccessToken.CurrentAccessToken;
            Debug.Log(token.UserId);

            // Save data in local storage
            Singleton<SaveAndLoadProxy>.Instance.Save(FACEBOOK_USERID, token.UserId);
            // The token string is stored as well as returned, so later reads can use it without a
            // new login.
            Singleton<SaveAndLoadProxy>.Instance.Save(FACEBOOK_TOKENSTRING, token.TokenString);

            // Get the link to the profile picture of the user
            string url = GetProfilePictureURL(token.UserId);

            // Signal success to the APIManager
            Singleton<APIManager>.Instance.CompleteAPIAction("facebookLogin", this, "facebook login success", new object[] { token.UserId, url, token.TokenString });
        }
        // If something went wrong with logging in, signal failure to the APIManager
        else
        {
            // Covers both a cancel and an error; the two are told apart only in this log line.
            Debug.Log("FacebookAPIProxy; User login failed; cancelled:" + result.Cancelled + ", error:" + result.Error);
            Singleton<APIManager>.Instance.FailAPIAction("facebookLogin", this, "facebook login failed");
        }
    }

    /// <summary>
    /// Get the url of the Facebook profile picture of the currently logged in user, or the user defined with the optional userId parameter
    /// </summary>
    /// <returns>The profile picture URL.</returns>
    /// <param name="userId">User identifier.</param>
    private string GetProfilePictureURL(string userId = "")
    {
        // If no userId is supplied, try to get it from local storage
        if (string.IsNullOrEmpty(userId))
        {
            userId = Singleton<SaveAndLoadProxy>.Instance.Load(FACEBOOK_USERID);
        }

        if (string.IsNullOrEmpty(userId))
        {
            return "";
        }

        string url = "https://graph.facebook.com/" + userId + "/picture?type=square&width=400&height=400";
        return url;
    }

    /// <summary>
    /// Called when a In-App transaction is completed with success (only on Android or iOS where Unity's IAP is used).
    /// In it, Facebook is notified that someone bought an IAP, so they can report on it.
    /// </summary>
    /// <param name="shopProduct">ShopProduct.</param>
    /// <param name="e">E.</param>
    private void OnTransactionCompleted(ShopProduct shopProduct, PurchaseEventArgs e)
    {
        Debug.Log("FacebookAPIProxy; OnTransactionCompleted " + shopProduct.id + " " + shopProduct.type);
        Dictionary<string, object> param = new Dictionary<string, object>();
        // Only the product id goes with the purchase event; price and currency are passed as
        // separate arguments.
        param["mygame_packagename"] = shopProduct.id;

        FB.LogPurchase(
            shopProduct.price,
            shopProduct.priceCurrencyCode,
            param
            );
    }

    /// <summary>
    /// Get the username of the currently logged in user.
    /// </summary>
    private void GetUserName()
    {
        // With no token nothing is sent, and no completion or failure is reported for
        // "facebookUserName".
        if (AccessToken.CurrentAccessToken != null)
        {
            FB.API("me?fields=name", HttpMethod.GET, NameCallBack);
        }

    }

    /// <summary>
    /// Callback function after requesting the username.
    /// </summary>
    /// <param name="result">Result of Facebook API call.</param>
    private void NameCallBack(IGraphResult result)
    {
        if (result.Error == null)
        {
            // JsonUtility fills only fields present in the reply; a reply without "name" yields a
            // null name.
            FacebookUser fbUserName = JsonUtility.FromJson<FacebookUser>(result.RawResult);
            Singleton<APIManager>.Instance.CompleteAPIAction("facebookUserName", this, "facebook username success", fbUserName.name);
        }

        else
        {
            Singleton<APIManager>.Instance.FailAPIAction("facebookUserName", this, "facebook username failed");
        }
    }

    /// <summary>
    /// Calls for an app request message, allowing logged in users to invite other logged in users IN THE SAME GAME (facebook allows these requests for your app only).
    /// </summary>
    private void DoAppRequest()
    {
        // No callback is given, so the outcome of the request dialog is never reported back.
        FB.AppRequest(
                    message: m_AppRequestMessage,
                    title: m_AppRequestTitle
                );
    }

    /// <summary>
    /// Checks if the currently logged in user has an access token, and stores its token string if so.
    /// </summary>
    private void CheckAuthentication()
    {
        if (AccessToken.CurrentAccessToken == null)
        {
            // The result is the boolean argument; the message is left empty in both branches.
            Singleton<APIManager>.Instance.CompleteAPIAction("facebookCheckAuthentication", this, "", false);
            return;
        }
        else
        {
            // Success is reported before the token string is saved, so handlers run while the old
            // stored token is still in place.
            Singleton<APIManager>.Instance.CompleteAPIAction("facebookCheckAuthentication", this, "", true);
            Singleton<SaveAndLoadProxy>.Instance.Save(FACEBOOK_TOKENSTRING, AccessToken.CurrentAccessToken.TokenString);
        } 
    }
}

/// <summary>
/// Facebook user data.
/// </summary>
[Serializable]
public class FacebookUser
{
    public string id;
    public string name;
}

/// <summary>
/// List of Facebook products.
/// </summary>
public class FacebookProductListResponse
{
    /// <summary>
    /// Not marked [Serializable], so JsonUtility will not fill it when nested in another object.
    /// </summary>
    public FacebookProduct[] data;
}

/// <summary>
/// Facebook product data.
/// </summary>
[Serializable]
public class FacebookProduct
{
    public string title;
    public string price;
    public string product_id;
    public int price_amount_cents;
    public string price_currency_code;
}

/// <summary>
/// Response of a Facebook purchase.
/// </summary>
public class FacebookPurchaseResponse
{
    public string payment_id;
    public string status;
    public bool cancelled;
    public string error;
    public string callback_id;
}

/// <summary>
/// Price information of a product.
/// </summary>
public class ProductPriceInfo
{
    public float price;
    public string priceString;
    public string priceCurrencyCode;
}
