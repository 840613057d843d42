/*
 * On enable, fills the super spin offer's labels from the PaidSpinner1 data. Items 2, 3, 0 and 1
 * fill the four entries and item 8 fills the main prize, so the item list needs at least nine
 * items.
 */
using UnityEngine;
using UnityEngine.UI;

public class SuperSpin : MonoBehaviour
{
    [SerializeField]
    private Text entrySuperFirst;
    [SerializeField]
    private Text entrySuperSecond;
    [SerializeField]
    private Text entrySuperFourth;
    [SerializeField]
    private Text  entrySuperFifth;

    [SerializeField]
    private Text mainPrizeSuper;

    private void OnEnable()
    {
        SpinnerData spinnerData = Singleton<SpinnerManager>.Instance.GetSpinnerData(SpinnerType.PaidSpinner1);
        entrySuperFirst.text= UITools.ShortFormatNumber(spinnerData.itemDataList[2].amount);
        entrySuperSecond.text = UITools.ShortFormatNumber(spinnerData.itemDataList[3].amount);
        entrySuperFourth.text = UITools.ShortFormatNumber(spinnerData.itemDataList[0].amount);
        // The fifth entry is shown as a multiplier, with an x in front of the number.
        entrySuperFifth.text = "x" + UITools.ShortFormatNumber(spinnerData.itemDataList[1].amount);
        mainPrizeSuper.text = UITools.ShortFormatNumber(spinnerData.itemDataList[8].amount, true);
    }
}
