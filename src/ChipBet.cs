/*
 * Shows one bet stack, for a seat or the pot: a shortened number, a chip stack built from fiches,
 * and a label for the last action. UpdateAmount shows or hides the object by amount. It creates
 * the FicheStack through FicheManager on the first nonzero amount, updates it after that, and
 * applies the scale stored by SetScale. UpdateState writes the action label and pulses its size.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class ChipBet : MonoBehaviour
{
    public Text text;
    /// <summary>
    /// A pot stays visible at an amount of zero; other bets hide.
    /// </summary>
    public bool _isPot = false;
    [HideInInspector]
    public int seatIndex = -1;
    public RectTransform chipStackHolder;
    FicheStack m_FicheStack;
    public LanguageText actiontext;
    PokerAction _previousAction;
    public long chipAmount = 0;

    private Vector3 setScale = Vector3.one;

    public FicheStack ficheStack { get {return m_FicheStack;} set{ m_FicheStack = value;}}

    public Vector3 getScale
    {
        get { return setScale; }
    }

    public void UpdateAmount(long amount)
    {
        chipAmount = amount;

        text.text = UITools.ShortFormatNumber(amount);
        

        if (amount > 0)
        {
            gameObject.SetActive(true);
        }
        else if (!_isPot)
        {
            gameObject.SetActive(false);
        }

        // At zero the existing stack is cleared but kept, so the next nonzero amount reuses it
        // through SetStackValue.
        if (amount == 0)
        {
            if (m_FicheStack != null)
                m_FicheStack.ClearStack();
        }
        else
        {
            if (m_FicheStack == null)
            {
                m_FicheStack = FicheManager.Instance.SpawnFicheStack(amount, chipStackHolder).GetComponent<FicheStack>();
            }
            else
            {
                m_FicheStack.SetStackValue(FichesCalculator.GetFichesStackData(amount));
            }
            // SetScale only stores a value; an existing stack takes the new scale at the next
            // nonzero UpdateAmount.
            m_FicheStack.transform.localScale = setScale;
        }
    }

    public void UpdateState(PokerAction action)
    {
        gameObject.SetActive(true);
        actiontext.ClearText();

        if ((action == PokerAction.NONE) && (_previousAction == PokerAction.FOLD || _previousAction == PokerAction.ALLIN))
        {
            return;
        }

        // Blinds and NONE never show a label and do not change _previousAction.
        if ((action != PokerAction.SMALLBLIND) && (action != PokerAction.BIGBLIND) && (action != PokerAction.NONE))
        {
            actiontext.ShowText(action.ToString());  
            _previousAction = action;
        
            // A pulse: the label grows to 1.2 over 0.3 s, then after a 0.3 s delay eases back to 1
            // over 0.3 s.
            actiontext.transform.DOScale(1.2f , 0.3f);
            actiontext.transform.DOScale( 1 , 0.3f).SetEase(Ease.InOutSine).SetDelay(0.3f);
        }
    }

    void LoadChipStacks()
    {
        
    }

    public Vector2 GetChipsPos()
    {
        return chipStackHolder.GetComponent<RectTransform>().anchoredPosition;
    }
    public void SetScale(Vector3 scale)
    {
        setScale = scale;
    }

    public void ClearFicheStacks()
    {
    }
}
