/*
 * One card in the status symbol menu. SetInfo binds a StatusSymbolInfo and redraws it. ShowState
 * first resets every visual to a base look, then applies the look for LOCKED, UNAVAILABLE,
 * AVAILABLE or OWNED. Click lets only AVAILABLE cards go on: it opens a decision menu when the
 * price is more than the player's total chips or would leave less than the cheapest active spot's
 * buy-in. Otherwise BuyStatusSymbol gives the symbol to StatusSymbolManager, sends reputation
 * particles to the profile button and animates the owned look.
 */
using System.Collections;
using DG.Tweening;
using IxdeTo.PokerWorld.Buttons;
using UnityEngine;
using UnityEngine.UI;

public class StatusSymbolMenuItem : MonoBehaviour
{
    public GameObject availableGameObject;
    public GameObject lockedGameObject;
    public Text chipsAmountText;
    public Text reputationAmountText;
    public Image symbolImage;
    public Image symbolGlowImage;
    public GameObject lightBackground;
    public GameObject darkBackground;
    public GameObject reputationInfo;
    public Button button;
    /// <summary>
    /// Set by SetInfo; Click and OnSymbolStateChanged read it, so SetInfo must run before any
    /// click.
    /// </summary>
    public StatusSymbolInfo info;
    
    public Image check;

    [Header("Border")]
    public Image topBorderDarkBackground;
    public Image bottomBorderDarkBackground;
    public Color availableColor;
    public Color lockedColor;
    public Color unavailableColor;
    public MoveParticlesComp particles;
    
    private StatusSymbolManager statusSymbolManager;


    private void Start()
    {
    }

    private void OnDestroy()
    {

    }

    private void OnSymbolStateChanged(StatusSymbolInfo info)
    {
        // Compares references through the object cast, so only the very same info instance redraws
        // this card.
        if (this.info == null || (object)this.info != (object)info)
        {
            return;
        }

        ShowState(info.state);
    }


    public void SetInfo(StatusSymbolInfo _info)
    {
        info = _info;

        symbolImage.sprite = _info.symbol;
        symbolGlowImage.sprite = _info.symbolGlow;
        // Localized price label followed by the chips amount in short number format.
        chipsAmountText.text = LanguageManager.GetText("PRICE") + " " + UITools.ShortFormatNumber(_info.chips);
        reputationAmountText.text = "+" + _info.reputation;
        
        ShowState(_info.state);
    }

    public void Click()
    {
        if (info.state != StatusSymbolState.AVAILABLE)
        {
            return;
        }
        
        if (WorldManager.Instance == null)
        {
            Debug.LogError("[StatusSymbolMenuItem.cs] Click() WorldManager.Instance == null");
            return;
        }

        if (PlayerManager.Instance == null)
        {
            Debug.LogError("[StatusSymbolMenuItem.cs] Click() PlayerManager.Instance == null");
            return;
        }

        var cheapestSpot = WorldManager.Instance.GetCheapestActiveSpot();
        
        // The affordability check uses UserInfo.TotalChips, while the leftover check uses
        // UserChips. With a price of 5000, 6000 UserChips and a cheapest buy-in of 2000, 1000
        // would be left, so the warning opens instead of buying.
        var statusSymbolChipsLeft = PlayerManager.Instance.UserChips - info.chips;
        
        if (info.chips > PlayerManager.Instance.UserInfo.TotalChips)
        {
		        MenuManager.Instance.Show<DecisionMenu>(DecisionMenuType.NOT_ENOUGH_CHIPS_STATUS_SYMBOL);
	        return;
        }

        if (statusSymbolChipsLeft < cheapestSpot.matchInfo.buyinChips)
        {
		        // This card is passed to the warning menu.
		        MenuManager.Instance.Show<DecisionMenu>(DecisionMenuType.STATUS_SYMBOL_WARNING, this);
            return;   
        }
        
        BuyStatusSymbol();
    }

    public void BuyStatusSymbol()
    {
        if (StatusSymbolManager.Instance == null)
        {
            Debug.LogError("[StatusSymbolMenuItem.cs] BuyStatusSymbol() StatusSymbolManager.Instance == null");
            return;
        }

        // Ownership is recorded first; the particles then carry info.reputation toward the HUD
        // profile button over 0.5 seconds.
        StatusSymbolManager.Instance.OwnStatusSymbol(info);

        particles.path = HUD.Instance.ParticlePathToProfileButton;
        particles.MoveParticles(ParticleTarget.Reputation, info.reputation, 0.5f, ProfileHUDButton.LevelParticlesID);
		// reset particle queue to enable them now and not after GC
		GameEvents.CanPlayQueuedReputationAnimations();

        // Unity can't start a coroutine on an inactive object, so a hidden card completes the
        // purchase without the animation or sound.
        if (!gameObject.activeInHierarchy)
        {
            return;
        }
        StartCoroutine(ShowOwnedAnimation());
        SoundManager.Instance.PlaySound("Buy");
    }

    /// <summary>
    /// Every state starts from the same base look, so no leftovers from an earlier state remain; a
    /// value not matched below keeps the base look.
    /// </summary>
    private void ShowState(StatusSymbolState state)
    {
        availableGameObject.SetActive(false);
        lockedGameObject.SetActive(false);
        chipsAmountText.gameObject.SetActive(false);
        reputationInfo.SetActive(true);
        
        check.gameObject.SetActive(false);
        lightBackground.SetActive(false);
        darkBackground.SetActive(true);
	    symbolGlowImage.enabled = false;
	    symbolGlowImage.transform.localScale = new Vector3(.8f, .8f, 1f);
	    
        symbolImage.color = new Color(1f, 1f, 1f,1f);
	    switch (state)
        {
            case StatusSymbolState.LOCKED:

                lockedGameObject.gameObject.SetActive(true);
                topBorderDarkBackground.color = lockedColor;
                bottomBorderDarkBackground.color = lockedColor;
                // Locked and unavailable cards share this dark, partly transparent tint and differ
                // only in border colour.
                symbolImage.color = new Color(0f, 0f, 0f,0.39215687f);
                break;

            case StatusSymbolState.UNAVAILABLE:

                lockedGameObject.gameObject.SetActive(true);
                topBorderDarkBackground.color = unavailableColor;
                bottomBorderDarkBackground.color = unavailableColor;
                symbolImage.color = new Color(0f, 0f, 0f,0.39215687f);
                break;

            case StatusSymbolState.AVAILABLE:

                availableGameObject.gameObject.SetActive(true);
                chipsAmountText.gameObject.SetActive(true);
                topBorderDarkBackground.color = availableColor;
                bottomBorderDarkBackground.color = availableColor;
                // Same partial alpha as locked, but white, so the symbol shows in its own colours,
                // only faded.
                symbolImage.color = new Color(1f, 1f, 1f,0.39215687f);
                break;

            case StatusSymbolState.OWNED:
                
                check.gameObject.SetActive(true);
                lightBackground.SetActive(true);
                darkBackground.SetActive(false);
                reputationInfo.SetActive(false);
                // Owned is drawn instantly here; ShowOwnedAnimation reaches the same look through
                // tweens.
                check.fillAmount = 1;
                symbolImage.color = new Color(1f, 1f, 1f,1f);
                symbolGlowImage.enabled = true;
                symbolGlowImage.transform.localScale = Vector3.one;
                break;
        }
    }

    private IEnumerator ShowOwnedAnimation()
    {
        // The tweens start one frame after the purchase.
        yield return null;
        
        check.gameObject.SetActive(true);
        check.DOFillAmount(1, 0.2f);
        lightBackground.SetActive(true);
        darkBackground.SetActive(false);
        reputationInfo.SetActive(false);
        symbolImage.DOColor(Color.white, 0.1f);
        symbolGlowImage.enabled = true;
        // The glow grows to 1.1 over 0.2 seconds, and after a 0.2 second delay shrinks back to 1,
        // about 0.4 seconds in all.
        symbolGlowImage.transform.DOScale(1.1f, 0.2f);
        symbolGlowImage.transform.DOScale(1f, 0.2f).SetDelay(0.2f);
    }
}
