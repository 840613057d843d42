/*
 * Keeps the sign-in, achievements and leaderboard button images and the sign-in label in step with
 * the sign-in state reported by GameServicesManager. Awake subscribes to the static GPGSSignedIn,
 * GPGSSignedOut and GCSignedIn events and OnDestroy removes the same handlers, so the static
 * events keep no reference to a destroyed component. Start applies the GPGS look from the
 * manager's signedIn flag, and later events restyle the buttons. The public click methods only
 * forward to GameServicesManager.instance.
 */
using UnityEngine;
using UnityEngine.UI;

public class GameServicesUIManager : MonoBehaviour 
{
    [Header("GameServices")]
    public Text signInText;
    public Image signInImage;
    public Image achievementsImage;
    public Image leaderboardsImage;
    
    [Header("Google")]
    public Sprite gpgsSignedInSprite;
    public Sprite gpgsSignedOutSprite;
    public Sprite gpgsAchievementSprite;
    public Sprite gpgsLeaderboardSprite;
    
    [Header("Apple")]
    public bool disableAdditiveButtons;
    public Sprite gcSprite;
    /// <summary>
    /// Read only in SetGCButtons, when disableAdditiveButtons is true and signedIn is true.
    /// </summary>
    public Sprite gcSpriteEnabled;
    
    #region StandardMethods
    private void Awake()
    {
        GameServicesManager.GPGSSignedIn += OnGPGSSignedIn;
        GameServicesManager.GPGSSignedOut += OnGPGSSignedOut;

        GameServicesManager.GCSignedIn += OnGCSignedIn;
    }

    private void OnDestroy()
    {
        GameServicesManager.GPGSSignedIn -= OnGPGSSignedIn;
        GameServicesManager.GPGSSignedOut -= OnGPGSSignedOut;

        GameServicesManager.GCSignedIn -= OnGCSignedIn;
    }

    private void Start()
    {
        // GameServicesManager.instance is dereferenced without a null check, so it must exist
        // before Start runs. Start only applies the GPGS look; the GC look appears only after
        // GCSignedIn is raised.
        if (GameServicesManager.instance.signedIn)
        {
            SetGPGSButtons(true);
        }
        else
        {
            SetGPGSButtons(false);
        }
    }
    #endregion

    #region UpdateInterface
    /// <summary>
    /// Only the sign-in sprite and label depend on the flag; both branches give the leaderboard and
    /// achievement images the same GPGS sprites. signInText is optional, but the three images must
    /// be assigned.
    /// </summary>
    private void SetGPGSButtons(bool signedIn)
    {
        if (signedIn)
        {
            signInImage.sprite = gpgsSignedInSprite;
            if (signInText != null)
            {
                signInText.text = "SIGN OUT";
            }
            leaderboardsImage.sprite = gpgsLeaderboardSprite;
            achievementsImage.sprite = gpgsAchievementSprite;
        }
        else
        {
            signInImage.sprite = gpgsSignedOutSprite;
            if (signInText != null)
            {
                signInText.text = "SIGN IN";
            }
            leaderboardsImage.sprite = gpgsLeaderboardSprite;
            achievementsImage.sprite = gpgsAchievementSprite;
        }
    }

    /// <summary>
    /// SetNativeSize resizes each image to its sprite's pixel size. In the disableAdditiveButtons
    /// branch the sign-in sprite is swapped to gcSpriteEnabled after sizing, so that image keeps
    /// gcSprite's size.
    /// </summary>
    private void SetGCButtons(bool signedIn)
    {
        if (signedIn)
        {
            if (signInText != null)
            {
                signInText.text = "SIGNED IN";
            }
        }
        else
        {
            if (signInText != null)
            {
                signInText.text = "SIGN IN";
            }
        }
        
        signInImage.sprite = gcSprite;
        signInImage.SetNativeSize();
        
        if (disableAdditiveButtons)
        {
            leaderboardsImage.sprite = gcSprite;
            leaderboardsImage.SetNativeSize();
                
            achievementsImage.gameObject.SetActive(false);
            
            if (signedIn)
            {
                signInImage.sprite = gcSpriteEnabled;
            }
        }
        else
        {
            leaderboardsImage.sprite = gcSprite;
            // Activates both images again, so a call with disableAdditiveButtons false shows an
            // achievements image that an earlier call had hidden.
            leaderboardsImage.gameObject.SetActive(true);
            leaderboardsImage.SetNativeSize();
            
            achievementsImage.sprite = gcSprite;
            achievementsImage.gameObject.SetActive(true);
            achievementsImage.SetNativeSize();
        }
    }
    #endregion

    #region CallbackEvents
    private void OnGPGSSignedIn(System.Object sender, System.EventArgs e)
    {
        SetGPGSButtons(true);
    }

    private void OnGPGSSignedOut(System.Object sender, System.EventArgs e)
    {
        SetGPGSButtons(false);
    }
    
    private void OnGCSignedIn(System.Object sender, System.EventArgs e)
    {
        SetGCButtons(true);
    }
    #endregion

    #region ButtonClickedEvents
    /// <summary>
    /// Click handlers, meant to be wired to UI buttons; they rely on GameServicesManager.instance
    /// being set.
    /// </summary>
    public void ToggleSignInOut()
    {
        GameServicesManager.instance.ToggleSignInOut();
    }

    public void ShowAchievements()
    {
        GameServicesManager.instance.ShowAchievements();
    }

    public void ShowLeaderboards()
    {
        GameServicesManager.instance.ShowLeaderboard();
    }
    #endregion
}
