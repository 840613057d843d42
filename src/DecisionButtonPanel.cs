/*
 * Shows the poker action buttons the player may use and ties them to the drag-to-bet control.
 * ShowActiveButtons stores the pot and player, switches the gesture input on, lets it place the
 * pot markers, then turns on one button object per offered action. DecisionGestures reads
 * pokerPlayer from here to turn slider height into chips. It also calls SelectedBet and
 * DeselectedBet as a drag bet opens and closes, and these pass the call on to both the bet and the
 * raise button.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;


public class DecisionButtonPanel : MonoBehaviour
{
    public GameObject fold;
    public GameObject check;
    public GameObject call;
    public GameObject raise;
    public GameObject bet;
    public GameObject allin;
    public GameObject betBar;
    public Slider betSlider;
    public Text betValue;
    public GameObject[] potButtons;
    public DecisionGestures decisionGestures;

    /// <summary>
    /// Passed to the bet and raise buttons when they are shown; nothing in this class assigns it.
    /// </summary>
    [HideInInspector]
    public long highestBet;
    [HideInInspector]
    public PokerPlayerInfo pokerPlayer;
    [HideInInspector]
    public long totalChipsPot;

    private void Start()
    {
    }

    private void Update()
    {
    }

    public void ShowActiveButtons(List<PokerAction> actions, PokerPlayerInfo playerInfo, long currentTotalChipsInPot)
    {
        totalChipsPot = currentTotalChipsInPot;
        pokerPlayer = playerInfo;

        decisionGestures.Show(true);
        decisionGestures.UpdateMinMax(pokerPlayer, currentTotalChipsInPot);

        // Buttons are only switched on here, so ones left on from an earlier turn stay visible
        // unless DeactivateButtons ran first; a repeated action just re-activates the same object
        // and values without a case are ignored.
        for (int i = 0, len = actions.Count; i < len; i++)
        {
            switch (actions[i])
            {
                case PokerAction.ALLIN:
                    allin.SetActive(true);
                    break;
                case PokerAction.BET:
                    bet.GetComponent<DecisionButton>().SetPlayerInfo(playerInfo, highestBet);
                    bet.SetActive(true);
                    break;
                case PokerAction.CALL:
                    call.SetActive(true);
                    break;
                case PokerAction.CHECK:
                    check.SetActive(true);
                    break;
                case PokerAction.FOLD:
                    fold.SetActive(true);
                    break;
                case PokerAction.RAISE:
                    raise.GetComponent<DecisionButton>().SetPlayerInfo(playerInfo, highestBet);
                    raise.SetActive(true);
                    break;
            }
        }
    }
    
    public void UpdateBetText()
    {
        betValue.text = betSlider.value.ToString();
    }

    public void DeactivateButtons()
    {
        fold.SetActive(false);
        check.SetActive(false);
        call.SetActive(false);
        raise.SetActive(false);
        bet.SetActive(false);
        allin.SetActive(false);

        betBar.SetActive(false);
    }

    public void SelectedBet()
    {
        bet.GetComponent<DecisionButton>().SelectedBet();
        raise.GetComponent<DecisionButton>().SelectedBet();
    }

    public void DeselectedBet()
    {
        bet.GetComponent<DecisionButton>().DeselectedBet();
        raise.GetComponent<DecisionButton>().DeselectedBet();
    }
}
