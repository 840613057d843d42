/*
 * Drives the local player's action panel. ShowActiveButtons sets up the fold, check and bet
 * buttons, the call and raise chip stacks, and a vertical raise slider. On that slider, the
 * indicator's y position between minSliderY and maxSliderY maps to a bet through RaiseValues steps
 * built from the big blind, the minimum bet and the stack. While the panel is active, Update feeds
 * touches into HandleTouch, or the mouse as finger 10 when no touches exist. A drag that starts
 * inside the raise area and outside the fold area moves the indicator through UpdateIFScreenPos,
 * and preset clicks jump it through UpdateIFToPos; both refresh chipBet, the label, the slider
 * chips, the rings and the all-in state.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

using DG.Tweening;

public class DecisionInterface : MonoBehaviour
{
    public Camera canvasCamera;

    public FoldButton foldButton;
    public CheckButton checkButton;
    public BetButton betButton;
    public SkipButton skipButton;

    public UserCards userCards;

    public GameObject callStack;
    public GameObject callStackChips;

    public GameObject raiseStack;

    public RectTransform pot;
    public BetSliderFicheStack betSliderFicheStack;
    public Text callAmount;
    public Text betAmount;

    public RectTransform foldTouchArea;
    public RectTransform raiseTouchArea;

    public RectTransform tapTouchArea;

    public GameObject betIndicator;
    /// <summary>
    /// Bounds for the indicator's y; every slider percentage is computed as (y - minSliderY) /
    /// (maxSliderY - minSliderY).
    /// </summary>
    public float minSliderY;
    public float maxSliderY;
    public float maxSliderYFixed;
    public RectTransform raiseBarParent;
    public RectTransform raiseBar;
    public RectTransform allInPreset;

    public UserInfoPanel userInfoPanel;

    /// <summary>
    /// Currently selected bet; float, but it is filled from long chip amounts.
    /// </summary>
    [HideInInspector]
    public float chipBet;

    [SerializeField]
    private List<GameObject> m_raiseRings;

    private PokerPlayerInfo _playerInfo;

	private bool _active;

    private long _callChipAmount;

    private bool _startFold;
    private int _taps;
    private Vector3 _startFoldPos;
    private Vector3 _startTouchFoldPos;
    private Vector2 _startTouchRaisePos;

    /// <summary>
    /// Start captures the layout spacing here; the maximum is the target spacing once a raise drag
    /// passes five touch events.
    /// </summary>
    private float _minSpacingRaiseLabel;
    private float _maxSpacingRaiseLabel = 200.0f;

    private FicheStack m_callFicheStack;

    private bool _startTouchRaise;
    private bool _startTouchFold;

    /// <summary>
    /// False when the minimum bet already covers the stack, which locks the indicator at the top.
    /// </summary>
    private bool _raiseChangeAllowed;

    /// <summary>
    /// Counts Began and Moved events of the current raise drag; Ended resets it to 0.
    /// </summary>
    private int _raiseTouchCount;

    private long _potAmount;
    private long _stackAmount;

    [SerializeField] public List<GameObject> _chipsRings;

    [SerializeField] public UnityEngine.UI.HorizontalLayoutGroup horizontalLayoutGroupRaiseLabel;

    RaiseValues _raiseValues;

    private Camera m_MainCamera;

    // Use this for initialization
    void Start()
    {
        _active = false;
        _raiseValues = new RaiseValues();
        _minSpacingRaiseLabel = horizontalLayoutGroupRaiseLabel.spacing;

		DeactivateButtons();
        skipButton.gameObject.SetActive(false);

        // Checked once: with a nonzero safe-area offset and an active calendar, the top of the
        // slider moves to maxSliderYFixed.
        if (SafeAreaManager.Instance.SafeArea.x != 0 || SafeAreaManager.Instance.SafeArea.y != 0)
        {
            if (CalendarManager.Instance.IsCalendarActive())
            {
                maxSliderY = maxSliderYFixed;
            }
        }
    }

    private void OnEnable()
    {
        m_MainCamera = Camera.main;
    }

    public void ShowActiveButtons(List<PokerAction> actions, PokerPlayerInfo playerInfo, long bb, long minimalBet, long call, long potAmount)
    {
        // The raise bar height and the all-in preset follow maxSliderY, so any adjustment made in
        // Start is applied here.
        raiseBar.sizeDelta = new Vector2(raiseBar.sizeDelta.x, maxSliderY + 100);
        allInPreset.anchoredPosition = new Vector2(allInPreset.anchoredPosition.x, maxSliderY);

        _active = true;

		_potAmount = potAmount;
        _stackAmount = playerInfo.Stack;

        // Clamps the minimum bet to the stack so the slider range and the label never exceed what
        // the player holds.
        if (minimalBet > playerInfo.Stack)
        {
            minimalBet = playerInfo.Stack;
        }

        _callChipAmount = call;
        _playerInfo = playerInfo;

        skipButton.gameObject.SetActive(false);
        // The call stack is only switched on here; turning it off is left to DeactivateButtons.
        if (call > 0)
        {
            callStack.SetActive(true);
        }

        raiseStack.SetActive(true);

        betSliderFicheStack.gameObject.SetActive(true);
        betSliderFicheStack.Init(minimalBet, playerInfo.Stack);
        _raiseValues.CreateSteps(bb, minimalBet, playerInfo.Stack);

        var callStackData = FichesCalculator.GetCallStackData(call);
        var raiseStackData = FichesCalculator.GetCallStackData(playerInfo.Stack);

        foldButton.ActivateButton(actions);
        checkButton.ActivateButton(actions, call);
        betButton.ActivateButton(actions);

        chipBet = minimalBet;
        betAmount.text = UITools.ShortFormatNumber(minimalBet, true, 10000, 3);
        callAmount.text = UITools.ShortFormatNumber(call, true, 1000, 3);


        // When the minimum bet is the whole stack, the indicator is parked at the top, the bet
        // button shows all-in and dragging is disabled.
        if (minimalBet >= _playerInfo.Stack)
        {
            betIndicator.GetComponent<RectTransform>().anchoredPosition = new Vector2(betIndicator.GetComponent<RectTransform>().anchoredPosition.x, maxSliderY);
            betButton.ShowAllIn(true);
            _raiseChangeAllowed = false;
        }
        else
        {
            betIndicator.GetComponent<RectTransform>().anchoredPosition = new Vector2(betIndicator.GetComponent<RectTransform>().anchoredPosition.x, minSliderY);
            _raiseChangeAllowed = true;
        }

        

        float potPerc = 0;

        // The call chip stack is spawned once and reused afterwards with a new value.
        if (m_callFicheStack == null)
        {
            m_callFicheStack = FicheManager.Instance.SpawnFicheStack(_callChipAmount, callStackChips.transform).GetComponent<FicheStack>();
        }
        else
        {
            m_callFicheStack.SetStackValue(FichesCalculator.GetCallStackData(_callChipAmount));
        }

        
        UpdateRaiseRings();

        // Shows the second ring variant when the call stack uses more than one row, otherwise the
        // first.
        if (m_callFicheStack.GetRowsInUse() > 1)
        {
            _chipsRings[0].gameObject.SetActive(false);
            _chipsRings[1].gameObject.SetActive(true);
        }
        else
        {
            _chipsRings[0].gameObject.SetActive(true);
            _chipsRings[1].gameObject.SetActive(false);
        }

        // The pot marker is hidden when the pot reaches the stack. Otherwise its percentage is
        // capped at 1 and mapped onto the slider; for example, with a range of 0..400, 0.5 gives y
        // 200.
        if (potAmount >= playerInfo.Stack)
        {
            pot.gameObject.SetActive(false);
        }
        else
        {
            potPerc = _raiseValues.GetPerc(potAmount);
            if (potPerc > 1)
            {
                potPerc = 1;
            }

            float xPos = potPerc * (maxSliderY - minSliderY) + minSliderY;

            pot.anchoredPosition = new Vector2(pot.anchoredPosition.x, xPos);

            // Hides the marker within 60 units of either end; with 0..400, y 30 or 350 hides it.
            // PotPresetClicked reads this visibility.
            if (pot.anchoredPosition.y - 60 <= minSliderY || pot.anchoredPosition.y + 60 >= maxSliderY)
            {
                pot.gameObject.SetActive(false);
            }
            else
            {
                pot.gameObject.SetActive(true);
            }
        }

        // animate the buttons on activation
        AnimateButton(foldButton.GetComponent<RectTransform>());
        // Staggered delays make the buttons appear one after another.
        AnimateButton(checkButton.GetComponent<RectTransform>(), 0.05f);
        AnimateButton(betButton.GetComponent<RectTransform>(), 0.05f);
        AnimateButton(callStack.GetComponent<RectTransform>(), 0.1f);
        AnimateButton(raiseStack.GetComponent<RectTransform>(), 0.1f);
    }

    public void ShowSkipButton()
    {
        skipButton.gameObject.SetActive(true);

        AnimateButton(skipButton.GetComponent<RectTransform>(), 0.5f);
    }

    public void HideSkipButton()
    {
        skipButton.gameObject.SetActive(false);
    }    

    /// <summary>
    /// Drops the element 20 units, slides it back to its y over 0.2s and fades it in over 0.25s
    /// after the delay; a CanvasGroup is required.
    /// </summary>
    private void AnimateButton(RectTransform button, float delay = 0)
    {
        float tp = button.anchoredPosition.y;
        button.anchoredPosition = new Vector2(button.anchoredPosition.x, tp - 20);
        button.DOAnchorPosY(tp, 0.2f).SetDelay(delay);
        CanvasGroup add = button.GetComponent<CanvasGroup>();
        add.alpha = 0;
        add.DOFade(1, 0.25f).SetDelay(delay);
    }

    public void DeactivateButtons()
    {
        _active = false;

        betButton.gameObject.SetActive(false);
        foldButton.gameObject.SetActive(false);
        checkButton.gameObject.SetActive(false);
        callStack.SetActive(false);
        raiseStack.SetActive(false);
        betSliderFicheStack.gameObject.SetActive(false);
        betSliderFicheStack.Reset();



        // Clears the touch state so a drag cut off by deactivation cannot continue on the next
        // activation.
        _startTouchRaise = false;
        _startTouchFold = false;
        _startTouchRaisePos = Vector3.zero;
        _startTouchFoldPos = Vector3.zero;
    }

    // Update is called once per frame
    void Update()
    {
        if (!_active)
        {
            return;
        }

        if(m_MainCamera == null)
        {
            m_MainCamera = Camera.main;
        }

        
        foreach (Touch touch in Input.touches)
        {
            HandleTouch(touch.fingerId, m_MainCamera.ScreenToWorldPoint(touch.position), touch.phase);
        }

        // The mouse is read only when there are no touches, which keeps one press from being
        // handled twice.
        if (Input.touchCount == 0)
        {
            if (Input.GetMouseButtonDown(0))
            { HandleTouch(10, m_MainCamera.ScreenToWorldPoint(Input.mousePosition), TouchPhase.Began); }
            if (Input.GetMouseButton(0))
            { HandleTouch(10, m_MainCamera.ScreenToWorldPoint(Input.mousePosition), TouchPhase.Moved); }
            if (Input.GetMouseButtonUp(0))
            { HandleTouch(10, m_MainCamera.ScreenToWorldPoint(Input.mousePosition), TouchPhase.Ended); }
        }


        float spacing = _minSpacingRaiseLabel;
        // While a drag exceeds five events, the label spacing eases toward 200 at a rate of
        // deltaTime*20, and after release it eases back.
        if (_raiseTouchCount > 5)
        {
            spacing = _maxSpacingRaiseLabel;
        }

        horizontalLayoutGroupRaiseLabel.spacing = Mathf.Lerp(horizontalLayoutGroupRaiseLabel.spacing, spacing, Time.deltaTime * 20);
    }

    void HandleTouch(int touchFingerId, Vector3 touchPosition, TouchPhase touchPhase)
    {
        Vector2 localTouh = Vector2.zero;
        Vector2 localTouh2 = Vector2.zero;

        switch (touchPhase)
        {

            case TouchPhase.Began:
                // While a menu is open, new touches are ignored, but Moved and Ended events are
                // still processed.
                if (MenuManager.Instance.IsMenuOpen)
                {
                    return;
                }

                localTouh2 = Vector2.zero;
                RectTransformUtility.ScreenPointToLocalPointInRectangle(raiseBarParent, touchPosition, null, out localTouh2);
                _startTouchRaisePos =  localTouh2;
                _startTouchFoldPos = touchPosition;

                localTouh = Vector2.zero;
                Vector2 localTouh3 = Vector2.zero;
                RectTransformUtility.ScreenPointToLocalPointInRectangle(foldTouchArea, touchPosition, null, out localTouh);
                RectTransformUtility.ScreenPointToLocalPointInRectangle(raiseTouchArea, touchPosition, null, out localTouh3);

                // A raise drag starts only inside the raise area, outside the fold area, and only
                // when raising is allowed.
                if (!foldTouchArea.rect.Contains(localTouh) && raiseTouchArea.rect.Contains(localTouh3) && _raiseChangeAllowed)
                {
                    _startTouchRaise = true;
                    _raiseTouchCount++;
                }

                    break;
                case TouchPhase.Moved:
                    if (_startTouchRaise)
                    {
                         localTouh2 = Vector2.zero;
                        RectTransformUtility.ScreenPointToLocalPointInRectangle(raiseBarParent, touchPosition, null, out localTouh2);

                        // Each move applies only the delta since the last stored position.
                        UpdateIFScreenPos(localTouh2);

                    _raiseTouchCount++;
                }

                    if (_startTouchFold && !_startFold)
                    {
                        _startFold = true;
                        _startFoldPos = touchPosition;
                        userCards.FoldCards();
                        userInfoPanel.handResult.gameObject.SetActive(false);
                    }


                    break;
                case TouchPhase.Ended:
                    // Ending any touch clears both drag flags and the event counter.
                    _startTouchRaise = false;
                    _startTouchFold = false;

                    _raiseTouchCount = 0;

                break;
            default:
                break;
        }
    }
    
    void ShowTapFeedback(Vector3 touchPosition)
    {
        Vector2 localTouh = Vector2.zero;
        RectTransformUtility.ScreenPointToLocalPointInRectangle(transform.GetComponent<RectTransform>(), touchPosition, null, out localTouh);

        GameObject tapGo = (GameObject)Instantiate(Resources.Load("TapFeedback") as GameObject);
        tapGo.transform.SetParent(transform, false);
        tapGo.GetComponent<RectTransform>().anchoredPosition = localTouh;
    }

    /// <summary>
    /// Moves the indicator by the vertical delta, clamps it, converts it to a percentage and asks
    /// RaiseValues for the bet; with 0..400, y 100 gives 0.25. A sound plays only when the bet
    /// changes, and storing the new position makes the next delta relative to it.
    /// </summary>
    void UpdateIFScreenPos(Vector2 localTouch)
    {
        float delta = localTouch.y - _startTouchRaisePos.y;
        Vector2 pos = betIndicator.GetComponent<RectTransform>().anchoredPosition;
        pos.y += delta;
        if (pos.y < minSliderY)
        {
            pos.y = minSliderY;
        }
        if (pos.y > maxSliderY)
        {
            pos.y = maxSliderY;
        }
        betIndicator.GetComponent<RectTransform>().anchoredPosition = pos;

        float oldBet = chipBet;
        float perc = (pos.y - minSliderY) / (maxSliderY - minSliderY);
        chipBet = _raiseValues.GetRaiseValue(perc);
        if (oldBet != chipBet)
        {
            SoundManager.Instance.PlaySound("RaiseBarChips");
        }

        betAmount.text = UITools.ShortFormatNumber((long)chipBet, true, 10000, 4);

        betSliderFicheStack.UpdateFicheStack(perc);

        UpdateRaiseRings();

        betButton.ShowAllIn(chipBet >= _playerInfo.Stack);

        _startTouchRaisePos = localTouch;
    }

    /// <summary>
    /// Places the indicator at a given y and takes the given chip amount as the bet rather than
    /// asking RaiseValues; the label uses 3 instead of 4 as its last formatting argument.
    /// </summary>
    void UpdateIFToPos(Vector2 pos, long chipsAmount)
    {
        Vector2 ifPos = betIndicator.GetComponent<RectTransform>().anchoredPosition;
        ifPos.y = pos.y;
        if (ifPos.y < minSliderY)
        {
            ifPos.y = minSliderY;
        }
        if (ifPos.y > maxSliderY)
        {
            ifPos.y = maxSliderY;
        }

        float perc = (ifPos.y - minSliderY) / (maxSliderY - minSliderY);

        betIndicator.GetComponent<RectTransform>().anchoredPosition = ifPos;

        float oldBet = chipBet;
        chipBet = chipsAmount;
        if (oldBet != chipBet)
        {
            SoundManager.Instance.PlaySound("RaiseBarChips");
        }

        betAmount.text = UITools.ShortFormatNumber((long)chipBet, true, 10000, 3);

        betSliderFicheStack.UpdateFicheStack(perc);

        UpdateRaiseRings();

        betButton.ShowAllIn(chipBet >= _playerInfo.Stack);

        _startTouchRaisePos = pos;
    }

    public void AllInPresetClicked()
    {
        // Jumps to the top of the slider with the full stack as the bet.
        UpdateIFToPos(new Vector2(0,maxSliderY), _stackAmount);
    }

    public void PotPresetClicked()
    {
        // Works only while the pot marker is visible, so a hidden marker makes this click do
        // nothing.
        if (pot.gameObject.activeInHierarchy)
        {
            UpdateIFToPos(new Vector2(0, pot.anchoredPosition.y), _potAmount);
        }
    }

    /// <summary>
    /// Activates one ring per row the slider chips use; for example, usedRows 2 with four rings
    /// leaves the first two active. The activeSelf checks skip calls that would change nothing.
    /// </summary>
    public void UpdateRaiseRings()
    {
        for (int i = 0; i < m_raiseRings.Count; ++i)
        {
            if (i < betSliderFicheStack.usedRows)
            {
                if (!m_raiseRings[i].activeSelf)
                {
                    m_raiseRings[i].SetActive(true);
                }
            }
            else
            {
                if (m_raiseRings[i].activeSelf)
                {
                    m_raiseRings[i].SetActive(false);
                }
            }
        }
    }

}
