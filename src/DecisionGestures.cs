/*
 * Turns a vertical drag on the table into a bet size. The moving chip slides between a bottom and
 * a top position four world units apart, and its height as a fraction of that span, times the
 * player's stack, gives the chips. Update feeds touches into HandleTouch, or mouse input as finger
 * 10 when there are no touches, and HandleTouch is gated by show and ignores presses over UI. A
 * rise past the tolerance opens the bet and UpdateBetIF moves the chip and redraws the chip
 * column. A release without vertical movement closes it through HideBetIF, unless BetButtonClicked
 * asked to keep it open.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class DecisionGestures : MonoBehaviour
{
    public DecisionButtonPanel decisionPanel;

    public Text output;
    public GameObject holder;
    public GameObject topChip;
    public GameObject bottomChip;
    public GameObject movingChip;
    public GameObject potChip;
    public GameObject halfPotChip;
    public Text betAmount;
    public GameObject testChip;
    
    [HideInInspector]
    public float chipBet;
    [HideInInspector]
    public bool selectedBet;
    [HideInInspector]
    public bool show;

    private long _tapTime = 1100; //milliseconds
    private Vector3 _startTouch;
    private Vector3 _prevTouch;
    private float movedY;

    /// <summary>
    /// Height of the slider in world units; every conversion between fraction and position here
    /// multiplies or divides by it.
    /// </summary>
    private float _sliderSize = 4f;
    /// <summary>
    /// Minimum upward drag that opens the bet, and minimum total vertical movement for a release to
    /// keep it open.
    /// </summary>
    private float _moveTolerance = 0.1f;
    private bool _betActive = false;
    private Vector3 _betMinPos;
    private Vector3 _betMaxPos;
    private Vector3 _betPos;
    private long _startTouchTime = 0;
    private int _taps = 0;

    private bool _cardTouched = false;

    private GameObject cards;

    List<GameObject> testChips = new List<GameObject>();

    void Start()
    {
        _betMinPos = bottomChip.transform.position;
        _betMaxPos = _betMinPos;
        _betMaxPos.y += _sliderSize;
        _betPos = _betMinPos;
        topChip.transform.position = _betMaxPos;
        movingChip.transform.position = _betMinPos;
        movingChip.GetComponentInChildren<Text>().text = "" + 0;
    }

    public void UpdateMinMax(PokerPlayerInfo playerInfo, float pot)
    {
        // With a pot at or above the stack both markers are hidden; this also returns before
        // dividing by a zero stack whenever the pot is not negative.
        if (pot >= playerInfo.Stack)
        {
            potChip.SetActive(false);
            halfPotChip.SetActive(false);
            return;
        }

        potChip.SetActive(true);
        halfPotChip.SetActive(false);

        Vector3 newPos = _betMinPos;
        // Example: pot 250 and stack 1000 give 0.25, so the pot marker sits 1.0 above the bottom,
        // and the half-pot marker, positioned below but left inactive, sits at 0.5.
        float perc = pot / playerInfo.Stack;
        newPos.y = _betMinPos.y + _sliderSize * perc;
        potChip.transform.position = newPos;

        newPos = _betMinPos;
        perc = (pot / 2f) / playerInfo.Stack;
        newPos.y = _betMinPos.y + _sliderSize * perc;
        halfPotChip.transform.position = newPos;
    }

    public void Show(bool active)
    {
        show = active;
    }

    public void TouchedCard()
    {
        if (!show) return;

        _cardTouched = true;

        // Spawns the FoldedCards prefab under the object named Poker; while _cardTouched is set,
        // Moved drags this copy instead of the bet chip.
        cards = Instantiate(Resources.Load("FoldedCards")) as GameObject;
        cards.transform.SetParent(GameObject.Find("Poker").transform, false);
        cards.transform.position = Vector3.zero;
    }

    void Update()
    {
        if (!show) return;

        foreach (Touch touch in Input.touches)
        {
            HandleTouch(touch.fingerId, Camera.main.ScreenToWorldPoint(touch.position), touch.phase);
        }

        //Mouse emulation
        if (Input.touchCount == 0)
        {
            // On the frame of a press both Began and Moved are sent; Moved then sees no rise
            // because the start was just recorded.
            if (Input.GetMouseButtonDown(0))
            {
                HandleTouch(10, Camera.main.ScreenToWorldPoint(Input.mousePosition), TouchPhase.Began);
            }
            if (Input.GetMouseButton(0))
            {
                HandleTouch(10, Camera.main.ScreenToWorldPoint(Input.mousePosition), TouchPhase.Moved);
            }
            if (Input.GetMouseButtonUp(0))
            {
                HandleTouch(10, Camera.main.ScreenToWorldPoint(Input.mousePosition), TouchPhase.Ended);
            }
        }
    }

    void HandleTouch(int touchFingerId, Vector3 touchPosition, TouchPhase touchPhase)
    {
        if (!show) return;

        if (GameManager.Instance.IsPointerOverUIObject()) return;

        switch (touchPhase)
        {
            case TouchPhase.Began:
                {
                    _startTouch = touchPosition;
                    _prevTouch = _startTouch;
                    movedY = 0;
                    // Each drag continues from where the chip rests, so the bet follows finger
                    // movement, not absolute finger height.
                    _betPos = movingChip.transform.position;

                    if (_betActive)
                    {
                        UpdateBetIF(touchPosition);
                    }
                }
                break;
            case TouchPhase.Moved:
                {
                    //Bet Stuff
                    if (_cardTouched)
                    {
                        touchPosition.z = 0;
                        cards.transform.position = touchPosition;
                    }

                    // Only a rise of more than _moveTolerance above the start opens the bet;
                    // dragging downward or dragging a card never does.
                    if (!_cardTouched && !_betActive && _startTouch.y + _moveTolerance < touchPosition.y)
                    {
                        _betActive = true;
                    }

                    if (_betActive)
                    {
                        UpdateBetIF(touchPosition);
                        // Sums movement in both directions, so a drag up and back down still
                        // counts as moved at release.
                        movedY += Mathf.Abs(_prevTouch.y - touchPosition.y);
                    }

                    _prevTouch = touchPosition;
                }
                break;
            case TouchPhase.Stationary:
                break;
            case TouchPhase.Ended:
                _cardTouched = false;

                bool simulatedTap = true;

                // movedY only grows while the bet is active, so a plain tap, or a drag that never
                // opened the bet, takes the hiding branch.
                if (movedY < _moveTolerance)
                {
                    simulatedTap = false;
                }

                if (!simulatedTap)
                {
                    HideBetIF();
                    _betPos = _betMinPos;
                }
                else
                {
                    _betPos = movingChip.transform.position;
                }
                break;
            case TouchPhase.Canceled:
                break;
        }
    }

    private void UpdateBetIF(Vector3 touchPosition)
    {
        if (!holder.activeInHierarchy)
        {
            holder.SetActive(true);
        }

        selectedBet = true;

        decisionPanel.SelectedBet();

        // New height is the base height plus the finger's rise since Began, clamped to the slider
        // span, so betPerc below stays within 0 to 1.
        Vector3 newPos = new Vector3(_betPos.x, _betPos.y + (touchPosition.y - _startTouch.y), 0);
        if (newPos.y < _betMinPos.y)
        {
            newPos.y = _betMinPos.y;
        }
        if (newPos.y > _betMaxPos.y)
        {
            newPos.y = _betMaxPos.y;
        }

        movingChip.transform.position = newPos;

        float betPerc = (newPos.y - _betMinPos.y) / _sliderSize;

        if (decisionPanel.pokerPlayer != null)
        {
            // Example: chip 3 units above the bottom gives 3 / 4 = 0.75; with a stack of 2000 the
            // bet is 1500 chips.
            chipBet = Mathf.Round(betPerc * decisionPanel.pokerPlayer.Stack);
            movingChip.GetComponentInChildren<Text>().text = "" + chipBet;
        }

        UpdateChipStack(betPerc);
    }

    void UpdateChipStack(float betPerc)
    {
        for (int i = 0, len = testChips.Count; i < len; i++)
        {
            Destroy(testChips[i]);
        }
        testChips = new List<GameObject>();

        if (betPerc == 0)
        {
            return;
        }

        float chipHeight = 0.12f;
        // One 0.12-unit chip per step of height, truncated: betPerc 0.75 gives 3 / 0.12 = 25
        // chips, stacked upward from the bottom; the moving chip is then put last so it draws on
        // top.
        int amount = (int)((betPerc * _sliderSize)/chipHeight);
        for (int i = 0; i < amount; i++)
        {
            GameObject go = Instantiate(testChip);
            go.transform.SetParent(movingChip.transform.parent, false);
            Vector3 pos = _betMinPos;
            pos.y += i * chipHeight;
            go.transform.position = pos;

            testChips.Add(go);
        }

        movingChip.transform.SetAsLastSibling();
    }

    public void SetChipBet(float chips)
    {
        // Unlike UpdateBetIF this does not clamp, so chips must lie between 0 and the stack for
        // the chip to stay on the slider.
        float betPerc = chips / decisionPanel.pokerPlayer.Stack;

        float y = _betMinPos.y + _sliderSize * betPerc;
        Vector3 newPos = new Vector3(_betPos.x, y, 0);
        movingChip.transform.position = newPos;
        
        if (decisionPanel.pokerPlayer != null)
        {
            chipBet = chips;
            movingChip.GetComponentInChildren<Text>().text = "" + chipBet;
        }

        UpdateChipStack(betPerc);
    }

    private void HideBetIF()
    {
        // Consumes the one-shot request from BetButtonClicked: the release keeps the slider open
        // and takes the chip's current height as the base for the next drag.
        if (tempCheck)
        {
            tempCheck = false;
            _betPos = movingChip.transform.position;
            _betActive = true;
            selectedBet = true;

            decisionPanel.SelectedBet();

            return;
        }

        holder.SetActive(false);        
        _betActive = false;
        selectedBet = false;

        decisionPanel.DeselectedBet();
    }

    bool tempCheck;

    public void BetButtonClicked()
    {
        holder.SetActive(true);
        tempCheck = true;
    }

    public void Reset()
    {
        // Returns to a zero bet and clears the column; _betPos is left as is because Began
        // re-reads it from the chip.
        movingChip.transform.position = _betMinPos;
        movingChip.GetComponentInChildren<Text>().text = "" + 0;
        holder.SetActive(false);
        _betActive = false;
        selectedBet = false;
        chipBet = 0;
        UpdateChipStack(0);
    }
}
