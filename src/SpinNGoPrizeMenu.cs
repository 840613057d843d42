/*
 * Reveals a spin-and-go prize by flashing random multiples of the chip buy-in. The delay between
 * changes grows by 1.2× each step. It then settles on the match's calculatedChipsPrizePool, shakes
 * the text and shows the OK button, which hides the menu.
 */
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class SpinNGoPrizeMenu : BaseMenu
{
    public GameObject okButton;
    public Text prizeValue;
    /// <summary>
    /// Multiples of the buy-in from 2 to 1000, e.g. buy-in 100 gives 200 up to 100000; used only
    /// for the flashing values.
    /// </summary>
    private List<long> _possiblePrizes;

    public override void Show(params object[] args)
    {
        base.Show(args);
        AnimateInFromCenter();
        okButton.SetActive(false);
        
        long normalPrize = Singleton<MatchManager>.Instance.CurrentMatchInfo.buyinChips;
        
        _possiblePrizes = new List<long>();
        _possiblePrizes.Add(2*normalPrize);
        _possiblePrizes.Add(10*normalPrize);
        _possiblePrizes.Add(25*normalPrize);
        _possiblePrizes.Add(50*normalPrize);
        _possiblePrizes.Add(100*normalPrize);
        _possiblePrizes.Add(250*normalPrize);
        _possiblePrizes.Add(500*normalPrize);
        _possiblePrizes.Add(1000*normalPrize);

        prizeValue.text = _possiblePrizes[Random.Range(0, _possiblePrizes.Count)].ToString();

        StartCoroutine(AnimatePrize(0.01f));
    }

    private IEnumerator AnimatePrize(float delay)
    {
        yield return new WaitForSeconds(delay);
        // Starting at 0.01 s and multiplying by 1.2, 26 more random values appear before the delay
        // passes 1 s, about 6.8 s in total. Each step starts a new coroutine.
        if (delay <= 1)
        {
            prizeValue.text = _possiblePrizes[Random.Range(0, _possiblePrizes.Count)].ToString();
            StartCoroutine(AnimatePrize(delay*1.2f));
        }
        else
        {
            // The final figure comes from the match info, not from the flashed list.
            prizeValue.text = Singleton<MatchManager>.Instance.CurrentMatchInfo.calculatedChipsPrizePool.ToString();
            prizeValue.transform.DOShakeScale(2, 2, 10, 90, true);
            okButton.SetActive(true);
        }
    }

    public void OkClicked()
    {
        Hide();
    }

    void Update()
    {
        
    }

    
}
