/*
 * Shows a bet amount as a fiche stack with a number, and can animate that number from one value to
 * another over time. SetAllValues sets up a count, and Update calls CountChips each frame until it
 * ends. UpdateAmount sets the value at once and spawns or refreshes the stack.
 * GetCardValuePosition fills preset spots for one to four hands.
 */
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;

public class BlackjackChipBet : ChipBet {
	public List<Vector3> m_PresetPositions;
	private int m_StandardY = -260;

    /// <summary>
    /// When true, UpdateAmount leaves the chip stack holder in place instead of shifting it by
    /// column count.
    /// </summary>
    public bool IsTotal = false;
	
	private long chipsShown;
    private long chipsTargetAmount;
    private float chipsTimer;
    private float chipsCountDuration;
    private long currentChipAmount;
    private bool countUp;
	
	void Update()
    {
        // Without countUp the count runs only from a positive start and stops once chipsShown
        // reaches the target; with countUp it runs while the target is positive, and CountChips
        // zeroes the target at the end to stop it.
        if (chipsShown > 0 && !countUp && chipsShown != chipsTargetAmount)
        {
            CountChips();
        }

        if (chipsTargetAmount > 0 && countUp)
        {
            CountChips();
        }
    }

	private void CountChips()
    {
        chipsTimer += Time.deltaTime;
        // t is clamped at 1. Example: counting from 100 to 300 over 2s, after 1s t is 0.5 and the
        // text shows 200.
        float t = chipsTimer / chipsCountDuration;

        if (t > 1f)
        {
            t = 1f;
        }

        currentChipAmount = (long)Mathf.Lerp(chipsShown, chipsTargetAmount, t);

        text.text = UITools.ShortFormatNumber(currentChipAmount, true);

        if (t == 1f)
        {
            chipsShown = chipsTargetAmount;
            text.text = UITools.ShortFormatNumber(chipsTargetAmount, true);
            currentChipAmount = 0;
            if (countUp)
            {
                chipsTargetAmount = 0;
            }
            chipsTimer = 0;
        }
    }
	
	public void SetAllValues(long chipsShown, long chipsTargetAmount, float chipsCountDuration, Color32 color, bool countUp = false)
    {
        this.chipsShown = chipsShown;
        this.chipsTargetAmount = chipsTargetAmount;
        this.chipsCountDuration = chipsCountDuration;
        text.color = color;
        this.countUp = countUp;
        // Storing the target in chipAmount makes a later UpdateAmount with that same amount return
        // at once.
        chipAmount = chipsTargetAmount;
    }
	
	//Get the value and place on preset position
	public void GetCardValuePosition(int hands) {
		// Spots sit 340 units apart on one row at m_StandardY; any count outside 1 to 4 leaves the
		// list unchanged.
		switch (hands) {
			case 1:
				//change to static position for left end
				m_PresetPositions.Clear ();
				m_PresetPositions.Add (new Vector3(-80f,m_StandardY,0f));
				break;
			case 2:
				//change to static position for left and right
				m_PresetPositions.Clear ();
				m_PresetPositions.Add(new Vector3(-250,m_StandardY,0f));
				m_PresetPositions.Add(new Vector3(90,m_StandardY,0f));
				break;
			case 3:
				// change to static position for left, center, right
				m_PresetPositions.Clear ();
				m_PresetPositions.Add(new Vector3(-420,m_StandardY,0f));
				m_PresetPositions.Add(new Vector3(-80,m_StandardY,0f));
				m_PresetPositions.Add(new Vector3(260,m_StandardY,0f));
				break;
			case 4:
				//change to static position for left, center left, center right, right
				m_PresetPositions.Clear ();
				m_PresetPositions.Add(new Vector3(-590,m_StandardY,0f));
				m_PresetPositions.Add(new Vector3(-250,m_StandardY,0f));
				m_PresetPositions.Add(new Vector3(90,m_StandardY,0f));
				m_PresetPositions.Add(new Vector3(430,m_StandardY,0f));
				break;
			default:
				break;
		}
	}

	public void UpdateAmount(List<List<Sprite>> sprites, long amount, bool endGame = false)
    {
        // An unchanged amount returns early, so new sprites with the same total are not shown.
        if (amount == chipAmount)
        {
            return;
        }

        chipAmount = amount;
        text.text = UITools.ShortFormatNumber(amount, true);
		text.color = Color.white;
		
		if (!IsTotal) {
			// Shifts the holder left for wider stacks: one column sits at x -68, two or three at
			// -93, four at -133.
			Vector2 fixPos = new Vector2(-68f, -12f);
			if (sprites.Count == 2) {
				fixPos.x -= 25;
			}
			if (sprites.Count == 3) {
				fixPos.x -= 25;
			}
			if (sprites.Count == 4) {
				fixPos.x -= 65;
			}
			chipStackHolder.anchoredPosition = fixPos;
		}
		
        // A zero amount hides the stack unless it is a pot or the end of a game.
        if (amount > 0)
        {
            gameObject.SetActive(true);
        }
        else if (!_isPot && !endGame)
        {
            gameObject.SetActive(false);
        }

		// A zero amount outside the end of a game clears any existing stack and stops here.
		if ((amount == 0 && !endGame))
        {
            if (ficheStack != null)
            {
                ficheStack.ClearStack();
            }
			return;
        }

		// add the fiche stack if we don't have one. otherwise we just update the value
		if (ficheStack == null)
        {
            ficheStack = FicheManager.Instance.SpawnFicheStack(sprites, chipStackHolder).GetComponent<FicheStack>();
        }
        else
        {
            ficheStack.SetStackValue(sprites);
        }

		ficheStack.transform.localScale = getScale;

	}

}
