/*
 * Runs the idle panel that offers objectives as three cards. On enable it loads the new objectives
 * and their chip or ticket rewards, then either plays the deck-dealing animation or slides the
 * cards in at stored positions. Spine events from the deck place each card in turn, and the random
 * positions are kept in the rotation and position arrays for later enables. Clicking a card
 * selects it, reveals the start button and syncs the toggles; the start button activates that
 * objective and asks the menu to re-read its state. OnDisable resets flags, tweens and chip stacks
 * so the next enable starts from the undealt state.
 */
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using Spine;
using Spine.Unity;
using UnityEngine;
using UnityEngine.UI;

public class IdleWithObjectivesPanel : MonoBehaviour
{
    [SerializeField] private Button _startButton;
    /// <summary>
    /// The per-card arrays are indexed in parallel with objectives, so each needs at least as many
    /// entries as objectives.
    /// </summary>
    [SerializeField] private ObjectiveItemOffered[] objectives;
    [SerializeField] private Button[] objectiveButtons;
    [SerializeField] private RectTransform[] objectivesPosition;
    [SerializeField] private CanvasGroup[] objectivesPositionCanvas;
    private ObjectiveItemOffered _currentObjective;
    private int _currentObjectiveIndex;
    [SerializeField] private ChipRewardImages[] showChips;
	[SerializeField] private TicketRewardImages[] showTickets;
    [SerializeField] private GameObject[] chipHolder;
    [SerializeField] private GameObject[] ticketHolder;
    [SerializeField] private ObjectiveMenu _objectiveMenu;
    [SerializeField] private GameObject _titles;
    [SerializeField] private RectTransform[] m_chipsOnSide;
    private bool _selected;

    [SerializeField] private SkeletonGraphic _cardDeck;

    [Space(20)]
    [SerializeField] private UnityEngine.UI.Toggle[] m_Toggles;
    [SerializeField] private CanvasGroup m_ToggleGroupAlpha;
    
    /// <summary>
    /// Last rotation and local position of each card, filled by the deal event handler or read from
    /// the scene on the first non-animated enable; the three slots match the three deal events.
    /// </summary>
    private float[] rotation = new float[3];
    private float[] positionX = new float[3];
    private float[] positionY = new float[3];

    /// <summary>
    /// Deal progress flags: each Spine event places the first card whose flag is unset, and Reset
    /// clears all three.
    /// </summary>
    private bool firstCard, secondCard, thirdCard;

    private int currentCard;

    private List<ObjectiveData> objectiveList;

    /// <summary>
    /// Set after the first non-animated enable, so positions are captured or restored only once for
    /// this component.
    /// </summary>
    private bool hasStoredValues = false;

    private void OnEnable()
    {
        _cardDeck.Initialize(true);
        SetTogglesOff();

        // Toggles start hidden and collapsed; ShowToggles tweens them back in.
        m_ToggleGroupAlpha.alpha = 0;
        m_ToggleGroupAlpha.transform.localScale = Vector2.zero;

        // Subscribed before the deal animation starts so each deal event reaches the handler;
        // OnDisable unsubscribes.
        _cardDeck.AnimationState.Event += AnimationState_Event;
        // New objectives get the full deal animation; otherwise the cards appear at their previous
        // positions without the deck.
        if (ObjectivesManager.Instance.AreThereNewObjectives())
        {
            GetNewObjectives();
            StartCoroutine(AnimateIdleWithObjectives());
        }
        else
        {
            GetNewObjectives();
            if (!hasStoredValues)
            {
                for (int i = 0; i < objectives.Length; i++)
                {                    
                    // Three nonzero X values mean a deal already stored positions, so they are
                    // restored; otherwise the scene layout is read. A stored X of exactly 0 counts
                    // as not stored.
                    if (positionX[0] != 0 && positionX[1] != 0 && positionX[2] != 0)
                    {
                        objectivesPosition[i].transform.localPosition = new Vector3(positionX[i], positionY[i]);
                        objectivesPosition[i].transform.localRotation = Quaternion.Euler(0, 0, rotation[i]);
                    }
                    else
                    {
						positionX[i] = objectivesPosition[i].transform.localPosition.x;
						positionY[i] = objectivesPosition[i].transform.localPosition.y;
						rotation[i] = objectivesPosition[i].transform.localEulerAngles.z;
                    }
                }

                hasStoredValues = true;
            }

            StartCoroutine(AnimateIdleWithObjectives(false));
        }
    }

	private void OnDisable()
	{
		// Reset chips to stack when switching idle & active objective menu states
		for (int i = 0; i < objectives.Length; i++)
		{
			// Only stacks that have spawned children are reset, so a later Show with the same
			// amount is not skipped.
			if (showChips[i].transform.childCount > 0)
			{
				showChips[i].Reset();
			}
		}

		Reset();
		StopCoroutine(AnimateIdleWithObjectives());
		StopCoroutine(ButtonAnimation());
		KillTweens();
		_cardDeck.AnimationState.Event -= AnimationState_Event;
		// Reactivated because CardDeckDelayedHide deactivates the deck after the deal.
		_cardDeck.gameObject.SetActive(true);
		// ShowToggles tags its tweens with this id.
		DOTween.Kill("ObjectiveToggles");
	}

    private void GetNewObjectives()
    {
        // The loop below expects the manager to return at least as many objectives as there are
        // cards.
        objectiveList = ObjectivesManager.Instance.GetNewObjectives();

        for (int i = 0; i < objectives.Length; i++)
        {
            objectives[i].SetObjectiveData(objectiveList[i]);
            // A reward type other than chips or tickets leaves both holders in their previous
            // state.
            if (objectives[i].GetObjectiveData.rewardType == ShopProductCurrencyType.CHIPS)
            {
                chipHolder[i].gameObject.SetActive(true);
                ticketHolder[i].gameObject.SetActive(false);
                showChips[i].Show(objectives[i].GetObjectiveData.rewardAmount);
            }
            else if (objectives[i].GetObjectiveData.rewardType == ShopProductCurrencyType.TICKET)
            {
                chipHolder[i].gameObject.SetActive(false);
                ticketHolder[i].gameObject.SetActive(true);
                showTickets[i].Show(objectives[i].GetObjectiveData.rewardAmount);
            }
        }
    }

    /// <summary>
    /// Each deal event places the next card at a random tilt and offset, at increasing X from card
    /// 0 to card 2; events after the third do nothing until Reset.
    /// </summary>
    private void AnimationState_Event(TrackEntry trackEntry, Spine.Event e)
    {
        if (!firstCard)
        {
            currentCard = 0;
            objectives[currentCard].gameObject.SetActive(true);
            // Integer Random.Range excludes its upper bound, so card 0 tilts 3 to 8 degrees and
            // sits at X -30 to 19 and Y -20 to 9.
            rotation[currentCard] = Random.Range(3, 9);
            positionX[currentCard] = Random.Range(-30, 20);
            positionY[currentCard] = Random.Range(-20, 10);
			objectivesPosition[currentCard].transform.localPosition = new Vector3(positionX[currentCard], positionY[currentCard]);
			objectivesPosition[currentCard].transform.localRotation = Quaternion.Euler(0, 0, rotation[currentCard]);
            firstCard = true;
            return;
        }
        
        if(firstCard && !secondCard)
        {
            currentCard = 1;
            objectives[currentCard].gameObject.SetActive(true);            
            rotation[currentCard] = Random.Range(-6, 0);
            positionX[currentCard] = Random.Range(320, 370);
            positionY[currentCard] = Random.Range(-65, -60);
			objectivesPosition[currentCard].transform.localPosition = new Vector3(positionX[currentCard], positionY[currentCard]);
			objectivesPosition[currentCard].transform.localRotation = Quaternion.Euler(0, 0, rotation[currentCard]);
            secondCard = true;
			return;
		}
        
        if(secondCard && !thirdCard)
        {
            currentCard = 2;
            objectives[currentCard].gameObject.SetActive(true);            
            rotation[currentCard] = Random.Range(-15, -9);
            positionX[currentCard] = Random.Range(680, 720);
            positionY[currentCard] = Random.Range(-130, -100);
			objectivesPosition[currentCard].transform.localPosition = new Vector3(positionX[currentCard], positionY[currentCard]);
			objectivesPosition[currentCard].transform.localRotation = Quaternion.Euler(0, 0, rotation[currentCard]);
			thirdCard = true;

            // Cards become clickable only once all three are placed.
            for(int i = 0; i < objectives.Length; i++)
            {
				objectiveButtons[i].interactable = true;
			}
            
			return;
		}
    }

    private void Reset()
    {
        // Returns the panel to the undealt state: deck on its empty loop and invisible, flags and
        // selection cleared, start button hidden, and cards reset, hidden and not clickable.
        _cardDeck.AnimationState.SetAnimation(0, "empty", true);

        firstCard = false;
        secondCard = false;
        thirdCard = false;
        _selected = false;

        _startButton.gameObject.SetActive(false);
        _cardDeck.DOFade(0, 0);
        
        for (int i = 0; i < objectives.Length; i++)
        {
            objectives[i].ResetOffer();
            objectives[i].gameObject.SetActive(false);
            objectiveButtons[i].interactable = false;
        }
    }

    private void KillTweens()
    {
        _titles.transform.DOKill();
        m_chipsOnSide[0].DOKill();
        m_chipsOnSide[1].DOKill();
        // The deck's tweens are completed, callbacks included, before being killed, so its fade
        // ends at its target alpha instead of partway.
        _cardDeck.DOComplete(true);
        _cardDeck.DOKill();
        _startButton.DOKill();

        for (int i = 0; i < objectives.Length; i++)
        {
            objectivesPosition[i].DOKill();
            objectivesPositionCanvas[i].DOKill();
        }
    }

    /// <summary>
    /// With animate, fades the deck in and plays its deal animation, whose events place the cards,
    /// showing toggles at 1.566 s and hiding the deck at 2.233 s. Without it, shows toggles and
    /// raises each card 100 units into its stored position, 0.1 s apart. Both paths then pop in the
    /// titles and slide the side chips in.
    /// </summary>
    private IEnumerator AnimateIdleWithObjectives(bool animate = true)
    {
        _titles.transform.localScale = Vector3.zero;

        // Side chips start off-screen and tween to their resting places at the end of the
        // coroutine.
        m_chipsOnSide[0].anchoredPosition = new Vector2(-1700, -1100);
        m_chipsOnSide[1].anchoredPosition = new Vector2(1700, -1100);

        if (animate)
        {
            // A zero-length fade hides the deck at once before the deal begins.
            _cardDeck.DOFade(0, 0);
            yield return new WaitForSeconds(0.1f);
            _cardDeck.AnimationState.SetAnimation(0, "objectives_total", false);
            StartCoroutine(DelayedShowToggles(1.566f));
            StartCoroutine(CardDeckDelayedHide(2.233f));

            SoundManager.Instance.PlaySound("DealCardFirst", 0.5f, -1f, 1f, false);

            _cardDeck.DOFade(1, 0.2f);
        }
        else
        {
            ShowToggles();
            
            for (int i = 0; i < objectives.Length; i++)
            {
                // Starting 100 units below the stored Y and transparent lets the next loop rise
                // and fade each card in.
                objectivesPosition[i].anchoredPosition = new Vector2(positionX[i], positionY[i] - 100);
                objectivesPositionCanvas[i].alpha = 0;
                objectives[i].gameObject.SetActive(true);
            }

            for (int i = 0; i < objectives.Length; i++)
            {
                yield return new WaitForSeconds(0.1f);
                objectivesPosition[i].DOAnchorPosY(positionY[i], 0.5f).SetEase(Ease.OutExpo);
                objectivesPositionCanvas[i].DOFade(1f, 0.5f);
                objectiveButtons[i].interactable = true;
            }
        }

        yield return new WaitForSeconds(0.1f);
        _titles.transform.DOScale(1, 0.5f).SetEase(Ease.OutBack);

        yield return new WaitForSeconds(0.1f);
        m_chipsOnSide[0].DOAnchorPos(new Vector2(-1075, -550), 1).SetEase(Ease.OutExpo);
        m_chipsOnSide[1].DOAnchorPos(new Vector2(1050, -550), 1).SetEase(Ease.OutExpo);
    }

    private IEnumerator DelayedShowToggles(float delay)
    {
        yield return new WaitForSeconds(delay);
        ShowToggles();
    }

    private void SetTogglesOff()
    {
        for (int i = 0; i < m_Toggles.Length; i++)
        {
            m_Toggles[i].isOn = false;
        }
    }
    
    /// <summary>
    /// Turns on only the toggle at _currentObjectiveIndex, which ObjectiveClicked sets to the same
    /// index just before calling.
    /// </summary>
    private void EnableToggle(int index)
    {
        for (int i = 0; i < m_Toggles.Length; i++)
        {
            if (i == _currentObjectiveIndex)
                m_Toggles[i].isOn = true;
            else
                m_Toggles[i].isOn = false;
        }
    }
    
    private void ShowToggles()
    {
        m_ToggleGroupAlpha.DOFade(1, 0.3f).SetDelay(0.2f).SetId("ObjectiveToggles");
        m_ToggleGroupAlpha.transform.DOScale(1, 0.5f).SetEase(Ease.OutExpo).SetId("ObjectiveToggles");
    }

    /// <summary>
    /// Reveals the start button from zero scale after a 0.1 s wait, while putting the deck back on
    /// its empty loop and hiding it.
    /// </summary>
    private IEnumerator ButtonAnimation()
    {
        _startButton.gameObject.SetActive(true);
        _startButton.transform.localScale = Vector3.zero;
        _cardDeck.AnimationState.SetAnimation(0, "empty", true);
        _cardDeck.DOFade(0, 0);
        yield return new WaitForSeconds(0.1f);
        _startButton.transform.DOScale(1, 0.2f).SetEase(Ease.OutBack);
    }

    private IEnumerator CardDeckDelayedHide(float delay)
    {
        yield return new WaitForSeconds(delay);
        _cardDeck.gameObject.SetActive(false);
    }

    /// <summary>
    /// The first click since the last Reset also reveals the start button; later clicks only move
    /// the selection.
    /// </summary>
    public void ObjectiveClicked(int index)
    {       
        if (_selected == false)
        {
            StartCoroutine(ButtonAnimation());
            _selected = true;
        }

        _currentObjective = objectives[index];
        _currentObjectiveIndex = index;
        ToggleObjectiveState();
        EnableToggle(index);
    }

    /// <summary>
    /// Selects the current card and deselects the rest; SetAsSelected ignores repeats, so clicking
    /// the same card again replays nothing.
    /// </summary>
    private void ToggleObjectiveState()
    {
        for (int i = 0; i < objectives.Length; i++)
        {
            if (i == _currentObjectiveIndex)
            {
                objectives[i].SetAsSelected();
            }
            else
            {
                objectives[i].Deselect();
            }
        }
    }

    public void OnStartClicked()
    {
        // The start button is only shown after a card click, which sets _currentObjective.
        ObjectivesManager.Instance.ActivateObjective(_currentObjective.GetObjectiveData);
		// Re-reads the manager state so the menu can switch to the panel for the new state.
		_objectiveMenu.GetCurrentState();
    }
}
