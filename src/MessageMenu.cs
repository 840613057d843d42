/*
 * A message popup: the first two show arguments fill the title and body, and a button click is
 * forwarded to a static event for whoever is listening.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class MessageMenu : BaseMenu
{
    public static Action OnButtonClicked;

    public Text titleText;
    public Text messageText;

    public override void Show(params object[] args)
    {
        // The base Show always runs, even when the arguments are null.
        base.Show(args);

        // With null arguments the popup is not animated in, and the text from a previous showing
        // stays.
        if (args == null)
        {
            Debug.LogError("MessageMenu has no arguments");
            return;
        }

        // Each argument must be a string, or the cast throws. Missing arguments leave the matching
        // text unchanged.
        if (args.Length > 0)
        {
            titleText.text = (string)(args[0]);
        }

        if(args.Length > 1)
        {
            messageText.text = (string)(args[1]);
        }

        AnimateInFromCenter();
    }

    public void OnClickedButton()
    {
        if(OnButtonClicked != null)
        {
            OnButtonClicked.Invoke();
        }
    }
}
