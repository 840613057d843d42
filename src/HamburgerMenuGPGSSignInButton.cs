/*
 * Shows Sign In or Sign Out on a hamburger button, tints the icon activeColor while signed in, and
 * toggles the state through GameServicesManager when clicked. Start subscribes to the static
 * sign-in events and sets the first look from GameServicesManager.instance.signedIn. A missing
 * manager counts as signed out. OnDestroy removes the handlers.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class HamburgerMenuGPGSSignInButton : HamburgerMenuBaseButton
{
    public Color activeColor;
    public Image iconImg;
    public Text buttonText;

    void Start()
    {
        // The static events outlive this object, so OnDestroy must remove these same handlers.
        GameServicesManager.GPGSSignedIn += OnSignedIn;
        GameServicesManager.GPGSSignedOut += OnSignedOut;
        if (GameServicesManager.instance != null)
        {
            if (GameServicesManager.instance.signedIn)
            {
                iconImg.color = activeColor;
                buttonText.text = LanguageManager.GetText("SIGN_OUT");
            }
            else
            {
                iconImg.color = Color.white;
                buttonText.text = LanguageManager.GetText("SIGN_IN");
            }
        }
        else
        {
            iconImg.color = Color.white;
            buttonText.text = LanguageManager.GetText("SIGN_IN");
        }
    }

    private void OnSignedOut(object sender, EventArgs e)
    {
        iconImg.color = Color.white;
        buttonText.text = LanguageManager.GetText("SIGN_IN");
    }

    private void OnSignedIn(object sender, EventArgs e)
    {
        iconImg.color = activeColor;
        buttonText.text = LanguageManager.GetText("SIGN_OUT");
    }

    void OnDestroy()
    {
        GameServicesManager.GPGSSignedIn -= OnSignedIn;
        GameServicesManager.GPGSSignedOut -= OnSignedOut;
    }

    /// <summary>
    /// The label is not changed here; it updates when GPGSSignedIn or GPGSSignedOut fires.
    /// </summary>
    public override void OnClick()
    {
        base.OnClick();
        if (GameServicesManager.instance != null)
        {
            GameServicesManager.instance.ToggleSignInOut();
        }
    }
}
