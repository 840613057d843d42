/*
 * Redeems coupon and promo codes. A code is first checked locally against its length and the saved
 * list of used codes. The current promo data is fetched once and cached, and the code and device
 * id are then posted to the coupon server. The server's reply carries an HMAC-SHA256 digest that
 * is recomputed locally over the code, device id and reward; only on a match is the reward
 * granted, the code recorded and CouponData saved. RedeemCoupon starts the chain, which runs
 * through GetPromoCodes or its callbacks, then HandleCouponCode, ValidateResponse and
 * ProcessReward. Every failure except a digest mismatch ends in ShowRedeemResult(false), and Init
 * must run first because every check reads the loaded data.
 */
using GameSparks.Api.Responses;
using IxdeTo.PokerWorld.Buttons;
using IxdeTo.PokerWorld.Items;
using System;
using System.IO;
using System.Net;
using System.Net.Security;
using System.Security.Cryptography.X509Certificates;
using System.Text;
using UnityEngine;

public class CouponManager : Singleton<CouponManager>
{
    /// <summary>
    /// Saved coupon state: used coupon codes, used promo types and the remove-ads flag. It stays
    /// null until Init runs Load.
    /// </summary>
    private CouponData data;
    /// <summary>
    /// Key for the HMAC-SHA256 check in ValidateResponse, used as UTF-8 bytes; the server's digest
    /// only matches if it was made with the same key.
    /// </summary>
    private string _sharedSecret = "YOUR_SHARED_SECRET";
    /// <summary>
    /// Expected length of the server's result string: 64 lowercase hex characters for the 32-byte
    /// HMAC-SHA256 digest, plus one trailing validity flag.
    /// </summary>
    private int _hashLength = 65;
    /// <summary>
    /// Minimum code length. Codes of exactly this length go straight to the server, while longer
    /// ones are first checked as promo codes.
    /// </summary>
    private int _couponLength = 10;

    /// <summary>
    /// Recorded in usedPromoTypes once the promo code is redeemed, and from then on every longer
    /// code is refused.
    /// </summary>
    private const string PROMO_WEBGLDEMO = "PROMO_WEBGLDEMO";
    /// <summary>
    /// Cached from the first successful promo fetch. While it is null, every code longer than ten
    /// characters fails, and the next GetPromoCodes call requests it again.
    /// </summary>
    private PromoData _promoData;

    /// <summary>
    /// Raised with the code and PROMO_WEBGLDEMO after the promo code is redeemed.
    /// </summary>
    public static Action<string, string> OnPromoCodeUsed;

    /// <summary>
    /// Holds the code across the asynchronous promo fetch, because the request callbacks receive
    /// only the response text; a second RedeemCoupon before they fire replaces it.
    /// </summary>
    private string _codeToRedeem;

    public void Init()
    {
        Load();
    }

    private void Start()
    {
    }

    private void Update()
    {
    }

    /// <summary>
    /// Requests promo data only while none is cached. Both request callbacks and the cached branch
    /// continue to HandleCouponCode with the stored code, so a failed fetch does not stop the
    /// redemption.
    /// </summary>
    public void GetPromoCodes()
    {
        if(_promoData == null)
        {
            SteamRequest request = SteamRequest.Make(GameConfig.PROMO_URL, "");
            request.OnComplete += PromoRequest_OnComplete;
            request.OnError += PromoRequest_OnError;
        }
        else
        {
            HandleCouponCode(_codeToRedeem);
        }
    }

    /// <summary>
    /// A failed fetch leaves _promoData null, so a long code then fails in HandleCouponCode while a
    /// code of exactly ten characters still goes to the server.
    /// </summary>
    private void PromoRequest_OnError(string obj)
    {
        HandleCouponCode(_codeToRedeem);
    }

    private void PromoRequest_OnComplete(string response)
    {
        _promoData = JsonUtility.FromJson<PromoData>(response);
        HandleCouponCode(_codeToRedeem);
    }

    /// <summary>
    /// Rejects codes shorter than ten characters, or already in usedCoupons, before any network
    /// work; for example, a nine-character code fails at once.
    /// </summary>
    public void RedeemCoupon(string code)
    {
        if (code.Length < _couponLength || data.usedCoupons.IndexOf(code) != -1)
        {
            ShowRedeemResult(false);
            return;
        }

        _codeToRedeem = code;

        // Passes the no-connection message handler and GetPromoCodes as the two callbacks; the
        // redemption continues only if GetPromoCodes is invoked.
        InternetConnection.Instance.CheckConnection(InternetConnection.Instance.ShowNoInternetConnectionMessage, GetPromoCodes);
    }

    private void HandleCouponCode(string code)
    {
        // Longer codes are promo codes. Each must equal the cached promo code, and only one can be
        // redeemed per saved data, tracked by PROMO_WEBGLDEMO.
        if (code.Length > _couponLength)
        {
            if (data.usedPromoTypes.IndexOf(PROMO_WEBGLDEMO) != -1)
            {
                ShowRedeemResult(false);
                return;
            }

            if (_promoData == null)
            {
                ShowRedeemResult(false);
                return;
            }

            if(_promoData.promoCode != code)
            {
                ShowRedeemResult(false);
                return;
            }
        }

        // The device id is both posted and included in the hash in ValidateResponse, which ties
        // the server's digest to this device.
        string deviceId = SystemInfo.deviceUniqueIdentifier;
        // ServicePointManager is static, so this callback applies to later requests in the process
        // as well. It accepts a certificate only when there are no SSL policy errors.
        ServicePointManager.ServerCertificateValidationCallback = new RemoteCertificateValidationCallback(MyRemoteCertificateValidationCallback);
        WebRequest wr = WebRequest.Create(GameConfig.COUPON_URL);
        wr.Method = "POST";
        // Both values are percent-escaped for the form body; for example, code AB+C is sent as
        // coupon=AB%2BC.
        string postData = "coupon=" + Uri.EscapeDataString(code) + "&deviceId=" + Uri.EscapeDataString(deviceId);
        byte[] byteArray = Encoding.UTF8.GetBytes(postData);
        wr.ContentType = "application/x-www-form-urlencoded";
        wr.ContentLength = byteArray.Length;
        Stream dataStream;
        WebResponse response;
        try
        {
            // The request is synchronous, so the calling thread waits here until the server
            // answers or the request fails.
            dataStream = wr.GetRequestStream();
            dataStream.Write(byteArray, 0, byteArray.Length);
            dataStream.Close();
            response = wr.GetResponse();
        }
        catch (WebException ex)
        {
            // HTTP error statuses surface as WebException and fail the redemption; the error
            // response stream, if any, is only disposed.
            using (Stream stream = ex.Response != null ? ex.Response.GetResponseStream() : null)
            {
            }
            ShowRedeemResult(false);
            return;
        }
        // Any status other than 200 that arrived without an exception also fails.
        if (((HttpWebResponse)response).StatusCode != HttpStatusCode.OK)
        {
            ShowRedeemResult(false);
            return;
        }

        dataStream = response.GetResponseStream();

        StreamReader reader = new StreamReader(dataStream);
        string responseFromServer = reader.ReadToEnd();
        reader.Close();
        dataStream.Close();
        response.Close();

        ValidateResponse(code, deviceId, responseFromServer);

    }

    /// <summary>
    /// Accepts a reward only when the result is 65 characters long, ends in 1, and its first 64
    /// characters equal the lowercase hex HMAC-SHA256 of code, deviceId, type, an underscore and
    /// value, keyed by _sharedSecret.
    /// </summary>
    private void ValidateResponse(string code, string deviceId, string response)
    {
        CouponServerResponse serverResponse = JsonUtility.FromJson<CouponServerResponse>(response);
        if (serverResponse == null || serverResponse.result.Length != _hashLength)
        {
            ShowRedeemResult(false);
            return;
        }

        // Splits a 65-character result into a 64-character digest and its last character, the
        // validity flag.
        string cleanResponse = serverResponse.result.Substring(0, serverResponse.result.Length - 1);
        string isValid = serverResponse.result.Substring((serverResponse.result.Length - 1), 1);
        if (isValid != "1")
        {
            ShowRedeemResult(false);
            return;
        }

        CouponReward finalReward = null;

        byte[] key = Encoding.UTF8.GetBytes(_sharedSecret);
        // The layout must match the server's exactly: for code ABCDEFGHIJ, device id dev1, type
        // chips and value 500, the hashed text is ABCDEFGHIJdev1chips_500.
        byte[] byteArray = Encoding.UTF8.GetBytes(code + deviceId + serverResponse.config.type + "_" + serverResponse.config.value);
        System.Security.Cryptography.HMACSHA256 sha256 = new System.Security.Cryptography.HMACSHA256(key);
        sha256.Key = key;

        byte[] hash = sha256.ComputeHash(byteArray);
        StringBuilder sb = new StringBuilder(hash.Length * 2);
        foreach (byte b in hash)
        {
            // x2 writes two lowercase hex digits per byte, so the 32 bytes become 64 characters;
            // the string comparison below is case-sensitive.
            sb.AppendFormat("{0:x2}", b);
        }
        string result = sb.ToString();
        if (cleanResponse == result)
        {
            finalReward = serverResponse.config;
        }

        // On a digest mismatch finalReward stays null, and the method returns without showing any
        // result.
        if (finalReward != null)
        {
            ProcessReward(code, finalReward);
        }

    }

    /// <summary>
    /// Grants the reward by type, then records the code and saves. An unknown type fails before
    /// anything is recorded, so that code can be tried again.
    /// </summary>
    private void ProcessReward(string code, CouponReward reward)
    {

        switch (reward.type)
        {
            case "chips":
                PlayerManager.Instance.UserChips += reward.value;
                // Chips and tickets are reported to GameEvents.Source as COUPON income, with the
                // value cast to int; reputation and remove_ads are not reported.
                GameEvents.Source(SourceType.COUPON, ShopProductCurrencyType.CHIPS, (int)reward.value);
                MenuParticleManager.Instance.SpawnParticles(Vector2.zero, ParticleTarget.Chips, reward.value, 0.5f);
                break;
            case "tickets":
                PlayerManager.Instance.UserTickets += (int)reward.value;
                GameEvents.Source(SourceType.COUPON, ShopProductCurrencyType.TICKET, (int)reward.value);
                MenuParticleManager.Instance.SpawnParticles(Vector2.zero, ParticleTarget.Tickets, reward.value, 0.5f);
                break;
            case "reputation":
                PlayerManager.Instance.UserReputation += reward.value;
                MenuParticleManager.Instance.SpawnParticles(Vector2.zero, ParticleTarget.Reputation, reward.value, 0.5f, ProfileHUDButton.LevelParticlesID);
                GameEvents.CanPlayQueuedReputationAnimations();
                break;
            // Only sets the saved flag exposed through RemoveAdsCouponUsed.
            case "remove_ads":
                data.removeAdsUsed = true;
                break;
            // Any other type is looked up as an item id in ItemLibrary, and the value is used as
            // the quantity.
            default:
                Item item = ItemLibrary.GetItem(reward.type);
                if (item != null)
                {
                    Inventory.Instance.AddItem(item.id, item.category, (int)reward.value);
                }
                else
                {
                    ShowRedeemResult(false);
                    return;
                }
                break;
        }

        // The promo type is recorded only when the code equals the cached promo code, and that
        // record is what refuses later long codes.
        if (_promoData != null && _promoData.promoCode == code)
        {
            data.usedPromoTypes.Add(PROMO_WEBGLDEMO);
            if (OnPromoCodeUsed != null)
            {
                OnPromoCodeUsed(code, PROMO_WEBGLDEMO);
            }
        }
        data.usedCoupons.Add(code);

        Save();

        ShowRedeemResult(true, reward);
    }

    /// <summary>
    /// Shows the outcome in a MessageMenu. When success is true, reward must be non-null; on
    /// failure the message stays REDEEM_FAILED_MESSAGE.
    /// </summary>
    private void ShowRedeemResult(bool success, CouponReward reward = null)
    {
        string title = "REDEEM_TITLE";
        string message = LanguageManager.GetText("REDEEM_FAILED_MESSAGE");
        if (success)
        {
            if (reward.type == "remove_ads")
            {
                message = LanguageManager.GetText("REMOVED_ADS_COUPON");
            }
            else if(reward.type == "superSpinToken" || reward.type == "megaSpinToken" || reward.type == "ultraSpinToken")
            {
                // Spin tokens use the plural label only for values above 1, so a value of 1 shows
                // SPINTOKEN.
                if (reward.value > 1)
                    message = LanguageManager.GetText("REDEEM_SUCCESS_MESSAGE", new string[] { reward.value.ToString(), LanguageManager.GetText("SPINTOKENS") });
                else
                    message = LanguageManager.GetText("REDEEM_SUCCESS_MESSAGE", new string[] { reward.value.ToString(), LanguageManager.GetText("SPINTOKEN") });
            }
            else
            {
                // Other types use their upper-cased type as the label key and lower-case the
                // localized text; for example, type chips looks up CHIPS.
                message = LanguageManager.GetText("REDEEM_SUCCESS_MESSAGE", new string[] { reward.value.ToString(), LanguageManager.GetText(reward.type.ToUpper()).ToLower() });
            }
        }

        MenuManager.Instance.Show<MessageMenu>(new object[] { LanguageManager.GetText(title).ToUpper(), message });
    }

    /// <summary>
    /// Returning false rejects the certificate, which makes the request throw a WebException, and
    /// HandleCouponCode turns that into a failed redemption.
    /// </summary>
    public bool MyRemoteCertificateValidationCallback(System.Object sender, X509Certificate certificate, X509Chain chain, SslPolicyErrors sslPolicyErrors)
    {
        return sslPolicyErrors == SslPolicyErrors.None;
    }

    /// <summary>
    /// Reads the loaded data, so it is valid only after Init.
    /// </summary>
    public bool RemoveAdsCouponUsed { get { return data.removeAdsUsed; } }

    private void Save()
    {
        SaveAndLoadProxy.Instance.Save("CouponData", JsonUtility.ToJson(data));
    }

    /// <summary>
    /// Missing or empty saved text starts a new CouponData; otherwise the JSON stored under
    /// CouponData is parsed.
    /// </summary>
    private void Load()
    {
        string sd = SaveAndLoadProxy.Instance.Load("CouponData");
        if (string.IsNullOrEmpty(sd))
        {
            data = new CouponData();
            return;
        }

        data = JsonUtility.FromJson<CouponData>(sd);
    }

}
