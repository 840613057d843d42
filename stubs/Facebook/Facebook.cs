// Stand-in for the Facebook SDK for Unity (Facebook.Unity): signs in a local user and, as the SDK does on a device, keeps
// the login between starts until LogOut (a file beside the PlayerPrefs file, read at Init); Graph requests answer with an
// error, payments end unpaid unless a test turns FacebookStandIn.PaymentsSucceed on; logs what the game reports.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;

namespace Facebook.Unity
{
    /// <summary>Test-only switches and the local user of the Facebook stand-in.</summary>
    public static class FacebookStandIn
    {
        public static string LocalUserId = "1000000000000001";
        /// <summary>Off by default: every payment ends cancelled. Only a test's own call turns it on.</summary>
        public static bool PaymentsSucceed;
    }

    public delegate void InitDelegate();
    public delegate void HideUnityDelegate(bool isUnityShown);
    public delegate void FacebookDelegate<T>(T result) where T : IResult;

    public enum HttpMethod { GET, POST, DELETE }

    public interface IResult
    {
        string Error { get; }
        string RawResult { get; }
        bool Cancelled { get; }
    }
    public interface ILoginResult : IResult { }
    public interface IAccessTokenRefreshResult : IResult { AccessToken AccessToken { get; } }
    public interface IGraphResult : IResult { }
    public interface IPayResult : IResult { }

    class Result : ILoginResult, IAccessTokenRefreshResult, IGraphResult, IPayResult
    {
        public string Error { get; set; }
        public string RawResult { get; set; }
        public bool Cancelled { get; set; }
        public AccessToken AccessToken { get; set; }
    }

    public class AccessToken
    {
        public AccessToken(string tokenString, string userId, DateTime expirationTime, IEnumerable<string> permissions)
        {
            TokenString = tokenString;
            UserId = userId;
            ExpirationTime = expirationTime;
            Permissions = permissions.ToList();
        }

        public static AccessToken CurrentAccessToken { get; internal set; }
        public string TokenString { get; private set; }
        public string UserId { get; private set; }
        public DateTime ExpirationTime { get; private set; }
        public IEnumerable<string> Permissions { get; private set; }
    }

    public static class FB
    {
        public static bool IsInitialized { get; private set; }
        public static bool IsLoggedIn { get { return AccessToken.CurrentAccessToken != null; } }

        static void Log(string message) { Debug.Log("FB stand-in: " + message); }

        static void Answer<T>(FacebookDelegate<T> callback, Result result) where T : IResult
        {
            if (callback != null) Later.Run(() => callback((T)(IResult)result));
        }

        public static void Init(InitDelegate onInitComplete = null, HideUnityDelegate onHideUnity = null)
        {
            Log("Init");
            Later.Run(() =>
            {
                string[] saved = File.Exists(TokenFile) ? File.ReadAllLines(TokenFile) : null;
                AccessToken.CurrentAccessToken = saved == null ? null : new AccessToken(LocalTokenString, saved[0], DateTime.Parse(saved[1], null, System.Globalization.DateTimeStyles.RoundtripKind), saved.Skip(2));
                IsInitialized = true;
                // onHideUnity is never called here, while the real SDK calls it when its own
                // dialogs cover the game; the saved login is restored only on a later frame, just
                // before onInitComplete.
                onInitComplete?.Invoke();
            });
        }

        const string LocalTokenString = "local-facebook-token";
        static string TokenFile { get { return PlayerPrefs.StoragePath + ".facebook-token"; } }

        public static void LogInWithReadPermissions(IEnumerable<string> permissions = null, FacebookDelegate<ILoginResult> callback = null) { LogIn(permissions, callback); }
        public static void LogInWithPublishPermissions(IEnumerable<string> permissions = null, FacebookDelegate<ILoginResult> callback = null) { LogIn(permissions, callback); }

        // The local user accepts every permission asked for; earlier ones are kept.
        static void LogIn(IEnumerable<string> permissions, FacebookDelegate<ILoginResult> callback)
        {
            IEnumerable<string> granted = (permissions ?? new string[0]).Union(AccessToken.CurrentAccessToken?.Permissions ?? new string[0]);
            // No login dialog appears, unlike the real SDK, and each login gives the token a fresh
            // 60-day expiry.
            var token = new AccessToken(LocalTokenString, FacebookStandIn.LocalUserId, DateTime.UtcNow.AddDays(60), granted);
            Log("log in of local user " + token.UserId + " with permissions " + string.Join(",", token.Permissions));
            Later.Run(() =>
            {
                AccessToken.CurrentAccessToken = token;
                File.WriteAllLines(TokenFile, new[] { token.UserId, token.ExpirationTime.ToString("o") }.Concat(token.Permissions));
                callback?.Invoke(new Result
                {
                    AccessToken = token,
                    RawResult = "{\"access_token\":\"" + token.TokenString + "\",\"user_id\":\"" + token.UserId + "\",\"granted_permissions\":\"" + string.Join(",", token.Permissions) + "\"}"
                });
            });
        }

        public static void LogOut()
        {
            Log("log out");
            AccessToken.CurrentAccessToken = null;
            File.Delete(TokenFile);
        }

        /// <summary>
        /// Only logged here, while the real SDK sends the purchase to Facebook as an app event.
        /// </summary>
        public static void LogPurchase(float logPurchase, string currency = null, Dictionary<string, object> parameters = null)
        {
            Log("purchase logged: " + logPurchase + " " + currency + " {" + string.Join(", ", (parameters ?? new Dictionary<string, object>()).Select(p => p.Key + "=" + p.Value)) + "}");
        }

        public static void AppRequest(string message, string title = "")
        {
            Log("app request \"" + title + "\": " + message + " (no dialog here)");
        }

        /// <summary>The Graph API is not reachable here: every request answers with an error.</summary>
        public static void API(string query, HttpMethod method, FacebookDelegate<IGraphResult> callback = null, WWWForm formData = null)
        {
            Log("Graph " + method + " " + query + (formData != null ? " with form fields " + string.Join(",", formData.FieldNames) : "") + ": answered with an error");
            const string error = "The Graph API cannot be reached";
            Answer(callback, new Result { Error = error, RawResult = "{\"error\":{\"message\":\"" + error + "\"}}" });
        }

        public static class Mobile
        {
            public static void RefreshCurrentAccessToken(FacebookDelegate<IAccessTokenRefreshResult> callback = null)
            {
                Log("access token refreshed");
                // No new token is fetched as in the real SDK: the current token comes back
                // unchanged, null when logged out, and with no error.
                Answer(callback, new Result { AccessToken = AccessToken.CurrentAccessToken, RawResult = "{}" });
            }
        }

        public static class Canvas
        {
            public static void PayWithProductId(string productId, string action = "purchaseiap", int quantity = 1, int? quantityMin = null, int? quantityMax = null,
                string requestId = null, string pricepointId = null, string testCurrency = null, FacebookDelegate<IPayResult> callback = null)
            {
                // No payment dialog opens, unlike the real SDK: the result depends only on the
                // test switch.
                bool pays = FacebookStandIn.PaymentsSucceed;
                Log("payment for " + quantity + " x " + productId + (pays ? " completed (test switch)" : " cancelled"));
                Answer(callback, pays
                    ? new Result { RawResult = "{\"payment_id\":\"" + Guid.NewGuid().ToString("N") + "\",\"quantity\":\"" + quantity + "\",\"status\":\"completed\"}" }
                    : new Result { Cancelled = true, RawResult = "{\"cancelled\":true}" });
            }
        }
    }
}
