/*
 * Plain container for one spinner: its type, a prize entry and an ordered list of item entries.
 */
using System.Collections.Generic;

public class SpinnerData
{
	public SpinnerType	        spinnerType;
	public SpinnerItemData	    itemDataPrize;
	public List<SpinnerItemData> itemDataList = new List<SpinnerItemData>();
}
