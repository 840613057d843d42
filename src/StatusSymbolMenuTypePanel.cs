/*
 * One row of status symbol cards for one type. Init stores the type, fills the child cards that
 * already exist with that type's symbols, applies the category lock and scrolls back to the start
 * at the end of the frame. Reputation changes re-check the lock, and symbol state changes refresh
 * the matching card of this type.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class StatusSymbolMenuTypePanel : MonoBehaviour
{
	public StatusSymbolType type;
	public Text title;
	public Color titleLockedColor;
	public Transform contentHolder;
	private List<StatusSymbolInfo> _symbolList;

	public GameObject categoryLock;
	public Text reputationLockAmount;
	
	private ScrollRect myScrollRect;

	private void Awake()
	{
		// Both events are removed again in OnDestroy.
		GameEvents.OnUserReputationChanged += OnUserReputationChanged;
		StatusSymbolManager.OnSymbolStateChanged += OnSymbolStateChanged;
		myScrollRect = GetComponentInChildren<ScrollRect>();
	}

	public void Init(StatusSymbolType type)
	{
		this.type = type;
		_symbolList = StatusSymbolManager.Instance.GetStatusSymbolListByType(type);
		UpdateItems();
		HandleCategoryLock();

		StartCoroutine(ScrollToStart());
	}

	public void UpdateInfo()
	{
		// Unlike Init, the scroll is reset right away here, not at the end of the frame.
		myScrollRect.horizontalNormalizedPosition = 0;
		UpdateItems();
	}

	private void OnDestroy()
	{
		GameEvents.OnUserReputationChanged -= OnUserReputationChanged;
		StatusSymbolManager.OnSymbolStateChanged -= OnSymbolStateChanged;
	}

	private void OnSymbolStateChanged(StatusSymbolInfo symbolInfo)
	{
		if (symbolInfo.type != type)
		{
			return;
		}

		for (int i = 0; i < contentHolder.childCount; i++)
		{
			StatusSymbolMenuItem symbol = contentHolder.GetChild(i).GetComponent<StatusSymbolMenuItem>();
			if (symbol != null && symbol.info.id == symbolInfo.id)
			{
				symbol.SetInfo(symbolInfo);
			}
		}
	}

	private IEnumerator ScrollToStart()
	{
		// The reset waits until the end of the current frame.
		yield return new WaitForEndOfFrame();
		myScrollRect.horizontalNormalizedPosition = 0;
	}

	private void UpdateItems()
	{
		int counter = 0;
		title.text = LanguageManager.GetText(type + "_TITLE").ToUpper();
		_symbolList = StatusSymbolManager.Instance.GetStatusSymbolListByType(type);
		
		// Children are walked from last to first while the list is read from the start: with 3
		// cards and symbols A, B, C, the last child gets A and the first gets C. Children without
		// a card are skipped and use no list entry; more cards than symbols make
		// _symbolList[counter] fail.
		for (int i = contentHolder.childCount - 1; i >= 0; i--)
		{
			StatusSymbolMenuItem symbol = contentHolder.GetChild(i).GetComponent<StatusSymbolMenuItem>();
			if (symbol == null)
			{
				continue;
			}

			symbol.gameObject.SetActive(true);
			symbol.transform.SetParent(contentHolder, false);
			symbol.SetInfo(_symbolList[counter]);
			counter++;
		}
		
	}

	private void HandleCategoryLock()
	{
		var category = StatusSymbolManager.Instance.GetCategory(type);
		
		// The category opens once the user's level reaches its userLevel; otherwise the lock shows
		// that required level.
		if (category.userLevel <= Singleton<LevelManager>.Instance.GetUserLevel())
		{
			categoryLock.SetActive(false);
			title.color = Color.white;
		}
		else
		{
			categoryLock.SetActive(true);
			reputationLockAmount.text = category.userLevel.ToString();
			title.color = titleLockedColor;
		}
	}

	private void OnUserReputationChanged(float before, float current)
	{
		HandleCategoryLock();
	}
}
