/*
 * Forwards purchase and session milestones to AppsFlyer as rich events. Start subscribes to
 * UnityInAppAPIProxy.OnTransactionCompleted and SessionInfo.OnSessionCountChanged, so events only
 * flow after the proxy has been started. It handles no routed actions, so its action list is empty
 * and ReportAction does nothing.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Purchasing;

public class AppsflyerAPIProxy : IAPIProxy
{
    List<string> _interestedActions = new List<string> {
    
    };

    private int _instanceId;

    public List<string> interestedActions {
        get { return _interestedActions; }
    }

    public int instanceId
    {
        get { return _instanceId; }
        set
        {
            _instanceId = value;
        }
    }

    public void ReportAction(string actionName, BuildPlatform platform, params object[] args)
    {
    }

    void IAPIProxy.Start()
    {
        ConfigureSDK();
        HandleListeners(true);
    }

    private void ConfigureSDK()
    {
    }

    /// <summary>
    /// Passing true adds both handlers and false removes the same two. Calling with true twice
    /// subscribes twice, and each event is then sent twice.
    /// </summary>
    private void HandleListeners(bool add)
    {
        if(add)
        {
            UnityInAppAPIProxy.OnTransactionCompleted += OnTransactionCompleted;
            SessionInfo.OnSessionCountChanged += OnSessionCountChanged;
        }
        else
        {
            UnityInAppAPIProxy.OnTransactionCompleted -= OnTransactionCompleted;
            SessionInfo.OnSessionCountChanged -= OnSessionCountChanged;
        }
    }

    private void OnSessionCountChanged(int sessionCount, int previousSessionTime)
    {
        // Only the change to a session count of exactly 2 reports anything; every other count is
        // ignored.
        if (sessionCount == 2)
        {
            int userLevel = LevelManager.Instance.GetUserLevel();

            if (userLevel >= 2)
            {
                // The event name carries the level, e.g. level 5 yields session1_reachedLevel5;
                // levels below 2 send nothing.
                AppsFlyer.trackRichEvent ("session1_reachedLevel" + userLevel, new Dictionary<string, string> ());
            }

            if (ShopManager.Instance.GetProductBoughtAmount () > 0)
            {
                AppsFlyer.trackRichEvent ("session1_paymentDone", new Dictionary<string, string> ());
            }

            // previousSessionTime is divided by 60 and floored. For example, 3000 gives 50, which
            // is not above 50, so only the Greater40 event fires. 1800 gives 30 and sends nothing,
            // since every branch needs a strictly greater value.
            int secondsBetweenSessions = Mathf.FloorToInt (previousSessionTime / 60f);

            if (secondsBetweenSessions > 60)
            {
                AppsFlyer.trackRichEvent ("session1_sessionTimeGreater60", new Dictionary<string, string> ());
            }
            else if (secondsBetweenSessions > 50)
            {
                AppsFlyer.trackRichEvent ("session1_sessionTimeGreater50", new Dictionary<string, string> ());
            }
            else if (secondsBetweenSessions > 40)
            {
                AppsFlyer.trackRichEvent ("session1_sessionTimeGreater40", new Dictionary<string, string> ());
            }
            else if (secondsBetweenSessions > 30)
            {
                AppsFlyer.trackRichEvent ("session1_sessionTimeGreater30", new Dictionary<string, string> ());
            }
        }
    }

    private void OnGameProgressChanged(int sessionCount)
    {
        AppsFlyer.trackRichEvent ("gameProgress_" + GameProgressInfo.Instance.GameProgress, new Dictionary<string, string> ());
    }

    private void OnTransactionCompleted(ShopProduct shopProduct, PurchaseEventArgs e)
    {
        // Revenue is the ShopProduct price converted with ToString. The currency is the ISO code
        // filled in during IAP initialization, and the quantity is always 1 per transaction.
        Dictionary<string, string> eventValues = new Dictionary<string, string> ();
        eventValues.Add ("af_currency", shopProduct.priceCurrencyCode);
        eventValues.Add ("af_revenue", shopProduct.price.ToString());
        eventValues.Add ("af_quantity", "1");

        AppsFlyer.trackRichEvent ("af_purchase", eventValues);
    }
}
