/*
 * Displays one playing card. Init copies a CardInfo's suit and value through property setters that
 * choose sprites from the serialized arrays and tint the symbols red or black, then shows the
 * front or back face and runs an entry tween chosen by cardType. Hide, ShowActive and
 * ShowHighlight later change the same card's visibility. ShowActive(false) dims the card in a way
 * that depends on its type, and for USER cards it saves the front color so that ShowActive(true)
 * can restore it. DOTween drives the fades, moves and scaling, and most paths read a CanvasGroup
 * on the same object.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class CardImage : MonoBehaviour
{
    /// <summary>
    /// Chooses the entry animation in Init, how Hide removes the card and how ShowActive dims it.
    /// </summary>
    public enum CardType { PLAYER = 0, USER, TABLE, USER_FOLD };
    public CardType cardType;

    public Color red;
    public Color black;

    public Image backImage;

    public Image frontImage;
    public Image suitImage;
    public Image valueImage;
    public Image smallSuitImage;

    public Sprite[] suitSprites;
    public Sprite[] valueSprites;

    public GameObject shadow;
    public GameObject highlight;

    /// <summary>
    /// Backing data for the Suit and Value properties; Init overwrites its fields and keeps the
    /// same instance.
    /// </summary>
    public CardInfo _cardInfo = new CardInfo();

    /// <summary>
    /// Holds the front image color saved at the first USER dim; _frontDimmed keeps a second dim
    /// from overwriting it with the already dimmed color.
    /// </summary>
    private Color _frontColor;
    private bool _frontDimmed;

    // Update is called once per frame
    void Update()
    {

    }

    /// <summary>
    /// animateShow matters only for USER_FOLD cards, and showFront picks face or back before any
    /// animation starts.
    /// </summary>
    public void Init(CardInfo info, bool animateShow, bool showFront = false)
    {
        // reset highlight
        if (highlight)
        {
            highlight.SetActive(false);
        }

        // Assigning through the properties, not _cardInfo directly, is what swaps the sprites and
        // applies the suit color.
        Suit = info.Suit;
        Value = info.Value;

        if (showFront)
        {
            ShowCardImage();
        }
        else
        {
            ShowCardBack();
        }
        
        // Resets CanvasGroup alpha to 1 and restores a dimmed USER front before the type-specific
        // animation runs.
        ShowActive(true);

        switch (cardType)
        {
            case CardType.PLAYER:
                InitPlayerCardAnimation();
                break;
            case CardType.USER:
                InitUserCardAnimation();
                break;
            case CardType.TABLE:
                InitTableCardAnimation();
                break;
            case CardType.USER_FOLD:
                InitUserFoldCardAnimation(animateShow);
                break;
        }
    }

    /// <summary>
    /// Fades in over 0.1s while sliding from y -53 up to 0 in 0.3s; the scale is reset because Hide
    /// shrinks PLAYER cards to zero.
    /// </summary>
    void InitPlayerCardAnimation()
    {
        transform.localScale = Vector3.one;
        CanvasGroup cg = GetComponent<CanvasGroup>();
        cg.alpha = 0;
        cg.DOFade(1, 0.1f);
        
        transform.localPosition = new Vector2(transform.localPosition.x, -53.0f);
        transform.DOLocalMoveY(0, 0.3f);
    }

    void InitUserCardAnimation()
    {
    }

    /// <summary>
    /// With animateShow false the card appears at full alpha at once; otherwise it fades in over
    /// 0.4s.
    /// </summary>
    void InitUserFoldCardAnimation(bool animateShow)
    {
        transform.localScale = Vector3.one;
        CanvasGroup cg = GetComponent<CanvasGroup>();
        if (!animateShow)
        {
            cg.alpha = 1;
        }
        else
        {
            cg.alpha = 0;
            cg.DOFade(1, 0.4f);
        }
    }

    /// <summary>
    /// Drops from y 60 down to 0 over 0.5s while fading in over 0.3s.
    /// </summary>
    void InitTableCardAnimation()
    {
        transform.localScale = Vector3.one;
        CanvasGroup cg = GetComponent<CanvasGroup>();
        cg.alpha = 0;
        cg.DOFade(1, 0.3f);
        
        transform.localPosition = new Vector2(transform.localPosition.x, 60.0f);
        transform.DOLocalMoveY(0, 0.5f);
    }

    /// <summary>
    /// The value indexes suitSprites directly. Suits 0 and 3 get the black tint and all others red.
    /// When no smallSuitImage exists, the large suit image is resized to its sprite's native rect.
    /// </summary>
    int Suit
    {
        get { return _cardInfo.Suit; }
        set
        {
            _cardInfo.Suit = value;
            Sprite sprite = suitSprites[value];

            suitImage.sprite = sprite;
            if (!smallSuitImage)
            {
                suitImage.GetComponent<RectTransform>().sizeDelta = new Vector2(sprite.rect.width, sprite.rect.height);
            }

            if (smallSuitImage)
            {
                smallSuitImage.sprite = sprite;
            }

            // setting the right color
            if (value == 0 || value == 3)
            {
                SetColor(black);
            }
            else
            {
                SetColor(red);
            }
        }
    }

    /// <summary>
    /// valueSprites starts at card value 2: value 2 reads index 0 and value 10 reads index 8, so
    /// values below 2 fall outside the array.
    /// </summary>
    int Value
    {
        get { return _cardInfo.Value; }
        set
        {
            _cardInfo.Value = value;
            Sprite sprite = valueSprites[value - 2];

            valueImage.sprite = sprite;
            valueImage.GetComponent<RectTransform>().sizeDelta = new Vector2(sprite.rect.width, sprite.rect.height);
        }
    }

    /// <summary>
    /// Only the symbols are tinted; the front background keeps its own color.
    /// </summary>
    void SetColor(Color color)
    {
        valueImage.color = color;
        suitImage.color = color;
        if (smallSuitImage)
        {
            smallSuitImage.color = color;
        }
    }

    public CardInfo CardInfo
    {
        get { return _cardInfo; }
    }

    public void ShowCardImage()
    {
        frontImage.gameObject.SetActive(true);
        if (backImage != null)
        {
            backImage.gameObject.SetActive(false);
        }
        
    }

    public void ShowCardBack()
    {
        frontImage.gameObject.SetActive(false);
        if (backImage != null)
        {
            backImage.gameObject.SetActive(true);
        }
    }

    /// <summary>
    /// PLAYER, TABLE and USER_FOLD cards are hidden by zero scale, which the Init animations reset
    /// to one; USER cards are deactivated instead.
    /// </summary>
    public void Hide()
    {
        switch (cardType)
        {
            case CardType.PLAYER:
                transform.localScale = Vector3.zero;
                break;
            case CardType.USER:
                gameObject.SetActive(false);
                break;
            case CardType.TABLE:
                transform.localScale = Vector3.zero;
                break;
            case CardType.USER_FOLD:
                transform.localScale = Vector3.zero;
                break;
        }

        // hide highlight
        if (highlight)
        {
            highlight.SetActive(false);
        }
    }

    public void ShowActive(bool active)
    {
        if (active)
        {
            GetComponent<CanvasGroup>().alpha = 1;
            // Restores the saved front color and clears the flag so the next dim saves afresh.
            if (_frontDimmed)
            {
                frontImage.color = _frontColor;
                // The self-assignment reruns the setter, which reapplies the red or black tint
                // that dimming replaced on the suit and value images.
                Suit = Suit;
                _frontDimmed = false;
            }
        }
        else
        {
            switch (cardType)
            {
                case CardType.PLAYER:
                    GetComponent<CanvasGroup>().alpha = 0.3f;
                    break;
                case CardType.USER:
                    // Keeps the suit's current hue at alpha 0.3 for all symbols, while the front
                    // becomes translucent black.
                    Color color = suitImage.color;
                    color.a = 0.3f;
                    if (!_frontDimmed)
                    {
                        _frontColor = frontImage.color;
                        _frontDimmed = true;
                    }
                    frontImage.color = new Color(0, 0, 0, 0.3f);
                    suitImage.color = color;
                    valueImage.color = color;
                    if (smallSuitImage)
                    {
                        smallSuitImage.color = color;
                    }
                    break;
                case CardType.TABLE:
                    // Table cards fade only to 0.8 over 0.1s, a lighter dim than the 0.3 alpha of
                    // other types.
                    DOTweenModuleUI.DOFade(GetComponent<CanvasGroup>(), 0.8f, 0.1f);
                    break;
                case CardType.USER_FOLD:
                    GetComponent<CanvasGroup>().alpha = 0.3f;
                    break;
            }
        }
    }

    public void ShowHighlight()
    {
        // Undoes any dimming before highlighting; only cards other than PLAYER and USER also grow
        // to 1.05 with an overshoot ease.
        ShowActive(true);
        if (highlight)
        {
            highlight.SetActive(true);

            if (cardType != CardType.PLAYER && cardType != CardType.USER)
            {
                transform.DOScale(1.05f, 0.3f).SetEase(Ease.OutBack);
            }
            frontImage.DOFade(1, 0.1f);
        }
    }
}
