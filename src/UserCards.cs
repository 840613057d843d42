/*
 * Animates the local player's two hole cards between two poses. In the shown pose the face cards
 * are raised and their closed backs pushed down; in the folded pose the faces drop away and the
 * backs return. Init places one card at a time, ShowCards and FoldCards tween between the poses
 * with DOTween, and the NoAnimation variants snap to the same end values. Each transition first
 * kills the tweens on its targets with completion, and FoldCards holds the _animating lock until a
 * coroutine releases it.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using DG.Tweening.Core;

public class UserCards : MonoBehaviour
{
    public Vector2 safeAreaPos;

    /// <summary>
    /// Holds two cards; Init's index, like every cards and closedCards access here, must be 0 or 1.
    /// </summary>
    [HideInInspector]
    public CardInfo[] cardInfo = new CardInfo[2];
    public CardImage[] cards;
    public GameObject tableShadow;
    public GameObject sideCardShadow;
    public GameObject closedCardsParent;
    public GameObject[] closedCards;
    public LanguageText foldText;
    public Image glow;
    
    private bool show = true;
    private bool _animating;
    private string _currentKey = "";

    void Start()
    {
        // On devices reporting a nonzero safe-area y offset the whole group is moved to
        // safeAreaPos.
        if (Singleton<SafeAreaManager>.Instance.SafeArea.y != 0)
        {
            gameObject.GetComponent<RectTransform>().anchoredPosition = safeAreaPos;
        }
    }

    void Update()
    {
    }

    void OnDisable()
    {
        // Clearing the lock here keeps a later FoldCards from being blocked for good when the
        // object was switched off during a fold.
        _animating = false;
    }

    public void Init(CardInfo cardInfoObj, int index, bool animate = true)
    {
        cardInfo[index] = cardInfoObj;

        gameObject.SetActive(true);
        tableShadow.SetActive(true);
        sideCardShadow.SetActive(true);

        cards[index].Init(cardInfoObj, animate, true);

        // Without animation the card is dealt silently: both its back and its face object are
        // hidden.
        if (!animate)
        {
            closedCards[index].SetActive(false);
            cards[index].gameObject.SetActive(false);
            return;
        }

        closedCards[index].SetActive(true);
        
        // The rest sets up the folded pose for this card, matching where FoldCards ends: back
        // group at y 0 and scale 0.9, the card's shadow at 191, the table shadow flattened to zero
        // height and the side shadow at -198.
        closedCardsParent.transform.localScale = new Vector3(0.9f, 0.9f, 0.9f);
        RectTransform rt;
        rt = closedCardsParent.GetComponent<RectTransform>();
        rt.anchoredPosition = new Vector2(rt.anchoredPosition.x, 0);

        rt = closedCards[index].GetComponent<RectTransform>();
        // Card 0's back slides from (-127,14) to (-133,-20) and card 1's from (-260,14) to
        // (-254,-20), each in 0.25 s, while the back fades in over 0.15 s.
        if (index == 0)
        {
            rt.anchoredPosition = new Vector2(-127, 14);
            rt.DOAnchorPos(new Vector2(-133, -20), 0.25f);
        }
        if (index == 1)
        {
            rt.anchoredPosition = new Vector2(-260, 14);
            rt.DOAnchorPos(new Vector2(-254, -20), 0.25f);
        }

        rt = cards[index].shadow.GetComponent<RectTransform>();
        rt.anchoredPosition = new Vector2(rt.anchoredPosition.x, 191);

        CanvasGroup canvasGroup = closedCards[index].GetComponent<CanvasGroup>();
        canvasGroup.alpha = 0;
        canvasGroup.DOFade(1, 0.15f);

        tableShadow.transform.localScale = new Vector3(1, 0, 1);

        rt = sideCardShadow.GetComponent<RectTransform>();
        rt.anchoredPosition = new Vector2(8, -198);
    }

    public void ShowCards(bool startDelay = true)
    {
        show = true;
        
        // Completing the old tweens first makes a running fold land at its end before the new
        // start values are written, so it cannot move things afterwards.
        DOTween.Kill(closedCardsParent, true);
        DOTween.Kill(closedCardsParent.GetComponent<RectTransform>(), true);
        DOTween.Kill(tableShadow, true);

        tableShadow.transform.localScale = new Vector3(1, 0, 1);

        closedCards[0].SetActive(true);
        closedCards[1].SetActive(true);
        
        float speed = 1f;
        // startDelay adds 0.45 s before everything; the faces wait a further 0.11 s.
        float bonus = startDelay ? 0.45f : 0f;
        float aT = 0.45f * speed;
        float bT = 0.11f * speed;
        RectTransform rt;

        rt = closedCardsParent.GetComponent<RectTransform>();
        rt.anchoredPosition = new Vector2(rt.anchoredPosition.x, 0);
        closedCardsParent.transform.localScale = new Vector3(0.9f, 0.9f, 0.9f);
        // Timeline with startDelay: the back group grows to full size from 0.45 s to 0.65 s and
        // moves to y -130 by 0.8 s, the faces and shadows rise from 0.56 s to 1.01 s, and the
        // table shadow grows from 0.57 s to 0.77 s.
        closedCardsParent.transform.DOScale(1, 0.2f * speed).SetDelay(bonus);
        rt.DOAnchorPosY(-130, 0.35f * speed).SetDelay(bonus);

        cards[0].gameObject.SetActive(true);
        rt = cards[0].GetComponent<RectTransform>();
        rt.anchoredPosition = new Vector2(28, -186);
        rt.DOAnchorPos(new Vector2(6, 27), aT).SetDelay(bT + bonus);
        rt = cards[0].shadow.GetComponent<RectTransform>();
        rt.anchoredPosition = new Vector2(rt.anchoredPosition.x, 191);
        rt.DOAnchorPosY(-22, aT).SetDelay(bT + bonus);

        cards[1].gameObject.SetActive(true);
        rt = cards[1].GetComponent<RectTransform>();
        rt.anchoredPosition = new Vector2(-28, -186);
        rt.DOAnchorPos(new Vector2(-6, 27), aT).SetDelay(bT + bonus);
        rt = cards[1].shadow.GetComponent<RectTransform>();
        rt.anchoredPosition = new Vector2(rt.anchoredPosition.x, 191);
        rt.DOAnchorPosY(-22, aT).SetDelay(bT + bonus);

        rt = sideCardShadow.GetComponent<RectTransform>();
        rt.anchoredPosition = new Vector2(8, -198);
        rt.DOAnchorPosY(-4, aT).SetDelay(bT + bonus);

        tableShadow.transform.DOScaleY(1, 0.2f * speed).SetDelay(0.01f * speed + bT + bonus);
    }

    public void Hide()
    {
        gameObject.SetActive(false);
        cards[0].Hide();
        cards[1].Hide();
        closedCards[0].SetActive(false);
        closedCards[1].SetActive(false);
    }

    public void HideClosedCards()
    {
        // Alpha is forced to 1 first so the 0.1 s fade starts from fully visible, even if an
        // earlier fade had lowered it.
        CanvasGroup canvasGroup = closedCards[0].GetComponent<CanvasGroup>();
        canvasGroup.alpha = 1;
        canvasGroup.DOFade(0, 0.1f);

        canvasGroup = closedCards[1].GetComponent<CanvasGroup>();
        canvasGroup.alpha = 1;
        canvasGroup.DOFade(0, 0.1f);
    }

    public void FoldCards(bool hide = true)
    {
        // Calls made while a fold is still locked are dropped without effect.
        if (_animating) return;

        _animating = true;
        show = false;

        // Tweens on the face cards, side shadow and back group are completed first, so a running
        // ShowCards lands at its end before the fold's start values are written.
        DOTween.Kill(cards[0], true);
        DOTween.Kill(cards[0].GetComponent<RectTransform>(), true);
        DOTween.Kill(cards[1], true);
        DOTween.Kill(cards[1].GetComponent<RectTransform>(), true);
        DOTween.Kill(sideCardShadow, true);
        DOTween.Kill(sideCardShadow.GetComponent<RectTransform>(), true);
        DOTween.Kill(closedCardsParent, true);
        DOTween.Kill(closedCardsParent.GetComponent<RectTransform>(), true);

        tableShadow.transform.localScale = new Vector3(1, 1, 1);
        closedCardsParent.transform.localScale = Vector3.one;

        closedCards[0].SetActive(true);
        closedCards[1].SetActive(true);

        float speed = 1f;
        float delay = 0;
        float aT = 0.45f * speed;
        float bT = 0.21f * speed;
        // Lock length: 0 + 0.45 + 0.21 + 0.35 = 1.01 s, the end of the back group's move; hide
        // adds 0.15 for 1.16 s.
        float animationTime = delay + aT + bT + 0.35f;
        RectTransform rt;
        cards[0].gameObject.SetActive(true);
        rt = cards[0].GetComponent<RectTransform>();
        rt.anchoredPosition = new Vector2(6, 27);
        // InQuad starts slowly and speeds up, so the faces accelerate away and reach (±28,-186)
        // after 0.45 s.
        rt.DOAnchorPos(new Vector2(28, -186), aT).SetDelay(delay).SetEase(Ease.InQuad);
        rt = cards[0].shadow.GetComponent<RectTransform>();
        rt.anchoredPosition = new Vector2(rt.anchoredPosition.x, -22);
        rt.DOAnchorPosY(191, aT).SetDelay(delay).SetEase(Ease.InQuad);

        cards[1].gameObject.SetActive(true);
        rt = cards[1].GetComponent<RectTransform>();
        rt.anchoredPosition = new Vector2(-6, 27);
        rt.DOAnchorPos(new Vector2(-28, -186), aT).SetDelay(delay).SetEase(Ease.InQuad);
        rt = cards[1].shadow.GetComponent<RectTransform>();
        rt.anchoredPosition = new Vector2(rt.anchoredPosition.x, -22);
        rt.DOAnchorPosY(191, aT).SetDelay(delay).SetEase(Ease.InQuad);

        rt = sideCardShadow.GetComponent<RectTransform>();
        rt.anchoredPosition = new Vector2(8, -4);
        rt.DOAnchorPosY(-198, aT).SetDelay(delay).SetEase(Ease.InQuad);

        // The table shadow flattens from 0.24 s to 0.44 s; the back group rises to y 0 from 0.21 s
        // to 0.56 s and shrinks to 0.9 from 0.36 s to 0.56 s.
        tableShadow.transform.DOScaleY(0, 0.2f * speed).SetDelay(0.24f * speed + delay).SetEase(Ease.InQuad);

        rt = closedCardsParent.GetComponent<RectTransform>();
        rt.anchoredPosition = new Vector2(rt.anchoredPosition.x, -130);
        rt.DOAnchorPosY(0, 0.35f * speed).SetDelay(bT + delay).SetEase(Ease.InQuad);
        closedCardsParent.transform.DOScale(0.9f, 0.2f * speed).SetDelay(bT + delay + 0.15f * speed).SetEase(Ease.InQuad);
        
        if (hide)
        {
            // With hide the backs fade out from 1.35 s to 1.5 s, after all folding movement has
            // ended at 0.56 s.
            CanvasGroup canvasGroup = closedCards[0].GetComponent<CanvasGroup>();
            canvasGroup.alpha = 1;
            canvasGroup.DOFade(0, 0.15f).SetDelay(delay + 1.35f * speed);

            canvasGroup = closedCards[1].GetComponent<CanvasGroup>();
            canvasGroup.alpha = 1;
            canvasGroup.DOFade(0, 0.15f).SetDelay(delay + 1.35f * speed);

            animationTime += 0.15f;
        }

        StartCoroutine(SetAnimating(animationTime, false));
    }

    /// <summary>
    /// Clears the fold lock after the delay; if the object is disabled first the coroutine stops
    /// and OnDisable clears the lock.
    /// </summary>
    private IEnumerator SetAnimating(float delay, bool animating)
    {
        yield return new WaitForSeconds(delay);
        _animating = animating;
    }

    /// <summary>
    /// Snaps to the same end values ShowCards tweens toward; the fold lock is left untouched.
    /// </summary>
    public void ShowCardsNoAnimation()
    {
        show = true;
        DOTween.Kill(cards[0], true);
        DOTween.Kill(cards[0].GetComponent<RectTransform>(), true);
        DOTween.Kill(cards[1], true);
        DOTween.Kill(cards[1].GetComponent<RectTransform>(), true);
        DOTween.Kill(sideCardShadow, true);
        DOTween.Kill(sideCardShadow.GetComponent<RectTransform>(), true);
        DOTween.Kill(closedCardsParent, true);
        DOTween.Kill(closedCardsParent.GetComponent<RectTransform>(), true);
        DOTween.Kill(tableShadow, true);

        closedCards[0].SetActive(true);
        closedCards[1].SetActive(true);

        RectTransform rt;

        rt = closedCardsParent.GetComponent<RectTransform>();
        rt.anchoredPosition = new Vector2(rt.anchoredPosition.x, -130);
        closedCardsParent.transform.localScale = Vector3.one;

        cards[0].gameObject.SetActive(true);
        rt = cards[0].GetComponent<RectTransform>();
        rt.anchoredPosition = new Vector2(6, 27);
        rt = cards[0].shadow.GetComponent<RectTransform>();
        rt.anchoredPosition = new Vector2(rt.anchoredPosition.x, -22);

        cards[1].gameObject.SetActive(true);
        rt = cards[1].GetComponent<RectTransform>();
        rt.anchoredPosition = new Vector2(-6, 27);
        rt = cards[1].shadow.GetComponent<RectTransform>();
        rt.anchoredPosition = new Vector2(rt.anchoredPosition.x, -22);

        rt = sideCardShadow.GetComponent<RectTransform>();
        rt.anchoredPosition = new Vector2(8, -4);

        tableShadow.transform.localScale = Vector3.one;
    }

    public void FoldCardsNoAnimation()
    {
        show = false;
        // KillAll completes every active DOTween tween, not only this object's, before the folded
        // pose is written.
        DOTween.KillAll(true);

        tableShadow.transform.localScale = new Vector3(1, 1, 1);
        closedCardsParent.transform.localScale = Vector3.one;

        closedCards[0].SetActive(true);
        closedCards[1].SetActive(true);
        
        cards[0].gameObject.SetActive(false);
        cards[0].GetComponent<RectTransform>().anchoredPosition = new Vector2(28, -186);
        RectTransform rt = cards[0].shadow.GetComponent<RectTransform>();
        rt.anchoredPosition = new Vector2(rt.anchoredPosition.x, 191);        

        cards[1].gameObject.SetActive(false);
        cards[1].GetComponent<RectTransform>().anchoredPosition = new Vector2(-28, -186);
        rt = cards[1].shadow.GetComponent<RectTransform>();
        rt.anchoredPosition = new Vector2(rt.anchoredPosition.x, 191);

        rt = sideCardShadow.GetComponent<RectTransform>();
        rt.anchoredPosition = new Vector2(8, -198);

        // Unlike FoldCards, which flattens only the y scale, this scales the table shadow to zero
        // on all axes; ShowCards resets it to (1,0,1) before growing it.
        tableShadow.transform.localScale = new Vector3(0, 0, 0);

        rt = closedCardsParent.GetComponent<RectTransform>();
        rt.anchoredPosition = new Vector2(rt.anchoredPosition.x, 0);
        closedCardsParent.transform.localScale = new Vector3(0.9f, 0.9f, 0.9f);
    }

    public void UpdateFoldText(string key, string textToAppend = "")
    {
        // Repeating the current key does nothing, even with a different textToAppend; because
        // _currentKey starts empty, an empty key is also ignored until some other key has been
        // shown.
        if (key == _currentKey)
            return;

        _currentKey = key;

        if(key != "")
        {
            foldText.ShowText(key, true, textToAppend);
        }
        else
        {
            foldText.ClearText();
        }
    }

    public void ShowHighlight()
    {
        cards[0].ShowHighlight();
        cards[1].ShowHighlight();
    }
}
