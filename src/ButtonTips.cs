/*
 * Stores two shown-once tip flags as JSON under a fixed key through SaveAndLoadProxy. Init and
 * Reset both reload from storage, dropping unsaved flag changes, and an empty or missing stored
 * value gives both flags false.
 */
using UnityEngine;

public class ButtonTipData
{
	public bool shownNotorious = false;
	public bool shownStatus = false;
}

public class ButtonTips : Singleton<ButtonTips>
{
	public ButtonTipData Data { get; private set; }
	private const string SAVE_DATA_KEY = "ButtonTipData";
	
	public void Init()
	{
		Load();
	}

	public void Reset()
	{
		Load();
	}
	
	public void Save()
	{
		Singleton<SaveAndLoadProxy>.Instance.Save(SAVE_DATA_KEY, JsonUtility.ToJson(Data));
	}

	private void Load()
	{
		var json = Singleton<SaveAndLoadProxy>.Instance.Load(SAVE_DATA_KEY);

		Data = string.IsNullOrEmpty(json)
			? new ButtonTipData()
			: JsonUtility.FromJson<ButtonTipData>(json);
	}
}
