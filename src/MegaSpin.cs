/*
 * Each time the component is enabled, fills five text labels with amounts from the PaidSpinner10
 * spinner data, so the labels show the data current at that moment.
 */
using UnityEngine;
using UnityEngine.UI;

public class MegaSpin : MonoBehaviour {
	#region Fields

	[SerializeField] private Text entryMegaFirst;
	[SerializeField] private Text entryMegaSecond;
	[SerializeField] private Text entryMegaFourth;
	[SerializeField] private Text entryMegaFifth;
	[SerializeField] private Text mainPrizeMega;

	#endregion

	#region Unity Methods

	private void OnEnable()
	{
		// Reads fixed positions 0, 1, 2, 3 and 8 of itemDataList, so the list must hold at least
		// nine entries.
		SpinnerData data = SpinnerManager.Instance.GetSpinnerData(SpinnerType.PaidSpinner10);

		entryMegaFirst.text = UITools.ShortFormatNumber(data.itemDataList[2].amount, false, 1000000000, 3);
		entryMegaSecond.text = UITools.ShortFormatNumber(data.itemDataList[3].amount, false, 1000000000, 3);
		entryMegaFourth.text = UITools.ShortFormatNumber(data.itemDataList[0].amount, false, 1000000000, 3);
		entryMegaFifth.text = "x" + UITools.ShortFormatNumber(data.itemDataList[1].amount, false, 1000000000, 3);
		mainPrizeMega.text = UITools.ShortFormatNumber(data.itemDataList[8].amount, true, 1000000000, 3);
	}

	#endregion
}
