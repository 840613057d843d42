/*
 * Chooses the screen orientation once at Awake from the physical screen size. It then watches the
 * resolution every frame and raises the static OnResize event at the end of a frame in which the
 * size changed.
 */
using UnityEngine;
using System.Collections;
using System;

public class ResizeManager : MonoBehaviour
{
    public static bool IsPortrait
    {
        get
        {
            // A square screen counts as not portrait.
            if (Screen.height > Screen.width)
            {
                return true;
            }
            return false;
        }
    }

    int _screenWidth;
    int _screenHeight;

    public static float screenWidthInInches;
    public static float screenHeightInInches;
    public static float smallestScreenSizeInInches;
    public static float minScreenSizeInInchesForLandscape = 3.543307f;

    public static Action OnResize;

    void Awake()
    {
        // A dpi of zero means the size in inches is unknown, so the else branch forces portrait.
        // Example: 1080x1920 at 480 dpi gives 2.25 by 4 inches; 2.25 is below the threshold, so
        // portrait is forced.
        if (Screen.dpi > 0)
        {
            screenWidthInInches = (float)Screen.width / Screen.dpi;
            screenHeightInInches = (float)Screen.height / Screen.dpi;
            smallestScreenSizeInInches = Mathf.Min (screenWidthInInches, screenHeightInInches);

            if (smallestScreenSizeInInches < minScreenSizeInInchesForLandscape)
            {
                Screen.orientation = ScreenOrientation.LandscapeLeft;
                Screen.orientation = ScreenOrientation.Portrait;
            }
            else
            {
                Screen.orientation = ScreenOrientation.AutoRotation;
            }
        }
        else
        {
            Screen.orientation = ScreenOrientation.LandscapeLeft;
            Screen.orientation = ScreenOrientation.Portrait;
        }
    }
    
    void LateUpdate()
    {
        // The stored size starts at zero, so the first LateUpdate always counts as a resize and
        // fires OnResize once.
        if (_screenWidth != Screen.width || _screenHeight != Screen.height)
        {
            _screenWidth = Screen.width;
            _screenHeight = Screen.height;

            StopCoroutine (DelayedOnResize ());
            StartCoroutine (DelayedOnResize ());
        }       
    }

    IEnumerator DelayedOnResize()
    {
        // Listeners run after rendering of the current frame, once the new layout has been
        // applied.
        yield return new WaitForEndOfFrame ();

        if (OnResize != null)
        {
            OnResize ();
        }
    }
}
