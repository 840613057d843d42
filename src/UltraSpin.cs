/*
 * On enable, fills the ultra spin offer's labels from the PaidSpinner30 data. Items 2, 3, 0 and 1
 * fill the four entries and item 8 fills the main prize, so the item list needs at least nine
 * items.
 */
using UnityEngine;
using UnityEngine.UI;

public class UltraSpin : MonoBehaviour
{
    [SerializeField]
    private Text entryUltraFirst;
    [SerializeField]
    private Text entryUltraSecond;
    [SerializeField]
    private Text entryUltraFourth;
    [SerializeField]
    private Text entryUltraFifth;

    [SerializeField]
    private Text mainPrizeUltra;

    private void OnEnable()
    {
        SpinnerData spinnerData = Singleton<SpinnerManager>.Instance.GetSpinnerData(SpinnerType.PaidSpinner30);
        entryUltraFirst.text = UITools.ShortFormatNumber(spinnerData.itemDataList[2].amount);
        entryUltraSecond.text = UITools.ShortFormatNumber(spinnerData.itemDataList[3].amount);
        entryUltraFourth.text = UITools.ShortFormatNumber(spinnerData.itemDataList[0].amount);
        // The fifth entry is shown as a multiplier, with an x in front of the number.
        entryUltraFifth.text = "x" + UITools.ShortFormatNumber(spinnerData.itemDataList[1].amount);
        mainPrizeUltra.text = UITools.ShortFormatNumber(spinnerData.itemDataList[8].amount, true);
    }
}
