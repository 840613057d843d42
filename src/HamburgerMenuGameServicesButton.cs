/*
 * Hamburger button that opens either the achievements view or the leaderboard view. It colors its
 * text and icon with inactiveColor while signed out and white while signed in. It follows
 * GameServicesManager's static sign-in events, subscribed in Awake and removed in OnDestroy.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class HamburgerMenuGameServicesButton : HamburgerMenuBaseButton
{
    public Color inactiveColor;

    public Text text;
    public Image icon;

    /// <summary>
    /// Only the exact value achievements opens achievements; any other value, including an empty
    /// one, opens the leaderboard.
    /// </summary>
    public string type;


    void Awake()
    {
        GameServicesManager.GPGSSignedIn += OnSignedIn;
        GameServicesManager.GPGSSignedOut += OnSignedOut;

        // If the manager exists but is not signed in, the colors stay as set in the scene;
        // inactiveColor is applied only when the manager is missing.
        if (GameServicesManager.instance != null)
        {
            if (GameServicesManager.instance.signedIn)
            {
                // These null checks let either text or icon be left unassigned.
                if (text)
                {
                    text.color = Color.white;
                }

                if (icon)
                {
                    icon.color = Color.white;
                }
            }
        }
        else
        {
            if (text)
            {
                text.color = inactiveColor;
            }

            if (icon)
            {
                icon.color = inactiveColor;
            }
        }
    }

    void OnDestroy()
    {
        GameServicesManager.GPGSSignedIn -= OnSignedIn;
        GameServicesManager.GPGSSignedOut -= OnSignedOut;
    }


    private void OnSignedOut(object sender, EventArgs e)
    {
        if (text)
        {
            text.color = inactiveColor;
        }

        if (icon)
        {
            icon.color = inactiveColor;
        }
    }


    private void OnSignedIn(object sender, EventArgs e)
    {
        if (text)
        {
            text.color = Color.white;
        }

        if (icon)
        {
            icon.color = Color.white;
        }
    }

    public override void OnClick()
    {
        base.OnClick();

        if (GameServicesManager.instance != null)
        {
            if (type == "achievements")
            {
                GameServicesManager.instance.ShowAchievements();
            }
            else
            {
                GameServicesManager.instance.ShowLeaderboard();
            }
        }
    }
}
