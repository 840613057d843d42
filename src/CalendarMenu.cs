/*
 * Builds and animates the calendar popup from CalendarManager data. Show takes a snapshot of the
 * current day, settings and days, syncs the remind-me toggle with the saved notification, then
 * calls CreateCalendarDays. If remote images are not loaded yet, LoadingImages polls every 0.1 s
 * and re-enters CreateCalendarDays once they are, or gives up and shows a message. Otherwise one
 * item per day plus an end-day item are created, PrepareForAnimation shrinks or hides them, and
 * the Animate coroutine tweens them in with DOTween. OnDisable kills tweens, destroys the items
 * and resets counters; day-claimed events refresh the counter while the menu is enabled.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using IxdeTo.PokerWorld.Items;
using UnityEngine;
using UnityEngine.UI;

public class CalendarMenu : BaseMenu
{
	/// <summary>
	/// Paired with the unsubscribe in OnDisable, so claim events only reach the menu while it is
	/// enabled.
	/// </summary>
	public void OnEnable()
	{
		CalendarEvents.OnCalendarDayClaimed += OnCalendarDayClaimed;
	}

	/// <summary>
	/// Recounts from scratch over the list taken in Show rather than incrementing, so the total
	/// reflects the claimed flags as they are now; then rebuilds the bottom text.
	/// </summary>
	private void OnCalendarDayClaimed(CalendarDay calendarDay)
	{
		this.m_ClaimedDays = 0;
		for (int i = 0; i < this.m_CalendarDays.Count; i++)
		{
			if (this.m_CalendarDays[i].claimed)
			{
				this.m_ClaimedDays++;
			}
		}
		this.UpdateBottomText();
	}

	public override void Show(params object[] args)
	{
		base.Show(args);
		this.m_CurrentDay = Singleton<CalendarManager>.Instance.CurrentDayIndex;
		this.m_CalendarSettings = Singleton<CalendarManager>.Instance.Settings;
		// The list is a copy, so ClearMenu's Clear on it leaves the manager's own collection
		// untouched.
		this.m_CalendarDays = new List<CalendarDay>(Singleton<CalendarManager>.Instance.GetDays());
		this.m_ClaimedDays = 0;
		// Days on each side of the current day that get the pop-in animation; e.g. with current
		// day 7, children 2 to 12 animate and the rest stay at full size.
		this.m_AnimatingDays = 5;
		for (int i = 0; i < this.m_CalendarDays.Count; i++)
		{
			if (this.m_CalendarDays[i].claimed)
			{
				this.m_ClaimedDays++;
			}
		}
		// The top image is only activated when a sprite exists; otherwise it keeps whatever active
		// state it had.
		if (Singleton<CalendarManager>.Instance.topImageSprite != null)
		{
			this.m_TopImage.gameObject.SetActive(true);
			this.m_TopImage.sprite = Singleton<CalendarManager>.Instance.topImageSprite;
		}
		Debug.Log("############ Remind me = " + Singleton<LocalNotificationManager>.Instance.IsNotificationActive(LocalNotificationType.CALENDAR_PLAY_NEXT_DAY).ToString());
		// The toggle mirrors the saved notification state; OnClickToggleRemindMe ignores values
		// that already match it.
		this.remindMeToggle.isOn = Singleton<LocalNotificationManager>.Instance.IsNotificationActive(LocalNotificationType.CALENDAR_PLAY_NEXT_DAY);
		if (this.remindMeToggle.isOn)
		{
			// ClearMenu never resets this flag, so Show schedules the reminder at most once per
			// menu instance; once the end reward date has passed the reminder is removed instead.
			if (!this.m_PlayNextDayNotificationIsAlreadyScheduled)
			{
				if (DateTime.Now < Singleton<CalendarManager>.Instance.GetEndRewardDay())
				{
					this.m_PlayNextDayNotificationIsAlreadyScheduled = true;
					Singleton<CalendarManager>.Instance.ScheduleRemindMeNotification();
				}
				else
				{
					Singleton<CalendarManager>.Instance.UnScheduleRemindMeNotification();
				}
			}
		}
		this.CreateCalendarDays();
	}

	private void CreateCalendarDays()
	{
		// Half the safe-area inset pushes the corner controls inward; e.g. SafeArea.x 80 gives 40,
		// placing the close button at (-55, -15) and the remind-me rect at (65, -55).
		float halfSafeAreaInset = Singleton<SafeAreaManager>.Instance.SafeArea.x / 2f;
		this.m_CloseButtonRect.anchoredPosition = new Vector3(-15f - halfSafeAreaInset, -15f, 0f);
		this.m_RemindMeRect.anchoredPosition = new Vector3(25f + halfSafeAreaInset, -55f, 0f);
		// Without remote images nothing is built yet: the top elements are hidden while the title
		// keeps its scale, the loader shows, and polling starts from a zero attempt count.
		if (!Singleton<CalendarManager>.Instance.HasLoadedRemoteImages())
		{
			this.PrepareForAnimation(true);
			this.m_Loader.gameObject.SetActive(true);
			this.m_LoadTimes = 0;
			base.StartCoroutine(this.LoadingImages());
			return;
		}
		// Removes items from a previous build before adding new ones.
		for (int i = 0; i < this.m_ContentHolder.childCount; i++)
		{
			UnityEngine.Object.Destroy(this.m_ContentHolder.GetChild(i).gameObject);
		}
		this.m_TitleText.text = this.m_CalendarSettings.title.ToUpper();
		this.m_TitleText.color = Singleton<CalendarManager>.Instance.titleColor;
		this.UpdateBottomText();
		this.m_BottomLeftImage.sprite = Singleton<CalendarManager>.Instance.chipsImageSprite;
		// Days are added in list order and the end-day item is appended last; the index window
		// used by PrepareForAnimation, Animate and KillTweens counts over these children.
		for (int j = 0; j < this.m_CalendarDays.Count; j++)
		{
			CalendarDayItem item = UnityEngine.Object.Instantiate<CalendarDayItem>(this.m_CalendarDayItemToCopy, Vector3.zero, Quaternion.identity);
			item.transform.SetParent(this.m_ContentHolder, false);
			item.Init(this.m_CalendarDays[j], this.m_CalendarSettings);
			this.m_CalendarDayItems.Add(item);
		}
		CalendarDayItem endDayItem = UnityEngine.Object.Instantiate<CalendarDayItem>(this.m_EndDayItem, Vector3.zero, Quaternion.identity);
		endDayItem.transform.SetParent(this.m_ContentHolder, false);
		endDayItem.Init(Singleton<CalendarManager>.Instance.EndDay, this.m_CalendarSettings);
		// Runs only after the items exist, so their scale can be zeroed before Animate grows them
		// back.
		this.PrepareForAnimation(false);
		base.StartCoroutine(this.Animate());
	}

	private void UpdateBottomText()
	{
		// Rich-text markup: a larger two-line header with the gift texts, then the claimed counter
		// in a smaller colored line, reading as the localized label followed by ": 3/7" when 3 of
		// 7 days are claimed.
		int headerFontSize = 50;
		int counterFontSize = 40;
		string text = "";
		RectTransform rectTransform = (RectTransform)this.m_BottomText.gameObject.transform;
		// When GameManager.IsAspectRatio(4, 3, 0.01f) holds, the text box is 120 high instead of
		// 200.
		if (GameManager.Instance.IsAspectRatio(4, 3, 0.01f))
		{
			rectTransform.sizeDelta = new Vector2(0f, 120f);
		}
		else
		{
			rectTransform.sizeDelta = new Vector2(0f, 200f);
		}
		text = text + "<size=" + headerFontSize + ">";
		text += LanguageManager.GetText("CLAIM_DAYS_GIFT").ToUpper();
		text += "\n";
		// The all-days reward name is itself localized and passed as the argument of
		// CLAIM_ALL_DAYS_GIFT.
		text += LanguageManager.GetText("CLAIM_ALL_DAYS_GIFT", new string[]
		{
			LanguageManager.GetText(ItemLibrary.GetName(Singleton<CalendarManager>.Instance.AllDaysClaimedReward)).ToUpper()
		}).ToUpper();
		text += "</size>\n";
		text = text + "<size=" + counterFontSize + "><color=#D20C21FF>";
		text = text + LanguageManager.GetText("DAYS_CLAIMED").ToUpper() + ": " + this.m_ClaimedDays + "/" + this.m_CalendarDays.Count;
		text += "</color></size>";
		this.m_BottomText.text = text;
	}

	/// <summary>
	/// Polls every 0.1 s by starting a fresh run of itself each time; m_LoadTimes counts attempts
	/// across runs, so with m_MaxLoadTime 6 the menu gives up on the 60th attempt, about six
	/// seconds in, hides itself and shows a timeout message.
	/// </summary>
	private IEnumerator LoadingImages()
	{
		this.m_LoadTimes++;
		if (this.m_LoadTimes >= this.m_MaxLoadTime * 10)
		{
			Debug.LogWarning("Could not load menu assets... Closing menu.");
			this.Hide();
			MenuManager.Instance.Show<MessageMenu>(new object[]
			{
				LanguageManager.GetText("TIMED_OUT").ToUpper(),
				LanguageManager.GetText("LOAD_CALENDAR_FAILED")
			});
		}
		else
		{
			yield return new WaitForSeconds(0.1f);
			// On success the loader is hidden and CreateCalendarDays runs again, now taking the
			// build path.
			if (Singleton<CalendarManager>.Instance.HasLoadedRemoteImages())
			{
				this.m_Loader.gameObject.SetActive(false);
				this.CreateCalendarDays();
				base.StopCoroutine(this.LoadingImages());
			}
			else
			{
				base.StartCoroutine(this.LoadingImages());
			}
		}
		yield break;
	}

	public override void Hide()
	{
		base.Hide();
	}

	public void CloseClicked()
	{
		this.Hide();
	}

	/// <summary>
	/// Acts only when the toggle differs from the saved notification state, so setting isOn to
	/// match it, as Show does, schedules or clears nothing.
	/// </summary>
	public void OnClickToggleRemindMe(bool on)
	{
		Debug.Log("############## OnClickToggleRemindMe Play next day " + on.ToString());
		if (this.remindMeToggle.isOn != Singleton<LocalNotificationManager>.Instance.IsNotificationActive(LocalNotificationType.CALENDAR_PLAY_NEXT_DAY))
		{
			if (on)
			{
				this.m_PlayNextDayNotificationIsAlreadyScheduled = true;
				Singleton<CalendarManager>.Instance.ScheduleRemindMeNotification();
			}
			else
			{
				Singleton<CalendarManager>.Instance.UnScheduleRemindMeNotification();
			}
		}
	}

	/// <summary>
	/// Puts each animated element in its start state: top image 600 units up and transparent;
	/// toggle, chest and day items inside the window at zero scale; scrollbar invisible;
	/// bottom-left image off to the left. The title keeps its scale when onlyShowTitle is true, as
	/// during loading.
	/// </summary>
	private void PrepareForAnimation(bool onlyShowTitle)
	{
		this.m_TopImage.GetComponent<RectTransform>().anchoredPosition = new Vector2(0f, 600f);
		this.m_TopImage.GetComponent<CanvasGroup>().alpha = 0f;
		if (!onlyShowTitle)
		{
			this.m_TitleText.transform.localScale = Vector3.zero;
		}
		this.remindMeToggle.transform.localScale = Vector3.zero;
		for (int i = 0; i < this.m_ContentHolder.childCount; i++)
		{
			if (i >= this.m_CurrentDay - this.m_AnimatingDays && i <= this.m_CurrentDay + this.m_AnimatingDays)
			{
				this.m_ContentHolder.GetChild(i).gameObject.transform.localScale = Vector3.zero;
			}
		}
		this.m_ScrollBar.alpha = 0f;
		this.m_BottomLeftImage.GetComponent<RectTransform>().anchoredPosition = new Vector2(-600f, -615f);
		this.m_ChestVisual.transform.localScale = Vector3.zero;
	}

	private IEnumerator Animate()
	{
		// Padding grows with the safe area: SafeArea.x 60 gives extraAdd 30, extraPadding 20, and
		// 55 padding on each side.
		float extraAdd = Singleton<SafeAreaManager>.Instance.SafeArea.x / 2f;
		float extraPadding = extraAdd / 1.5f;
		this.m_ContentHolder.GetComponent<HorizontalLayoutGroup>().padding.left = (int)(35f + extraPadding);
		this.m_ContentHolder.GetComponent<HorizontalLayoutGroup>().padding.right = (int)(35f + extraPadding);
		// Snaps before the first yield, so the current day is already in view when the items start
		// popping in.
		this.ScrollToPos(this.m_CurrentDay);
		yield return new WaitForEndOfFrame();
		// The remind-me toggle only reappears before the end reward date; otherwise it stays at
		// the zero scale set by PrepareForAnimation.
		if (DateTime.Now < Singleton<CalendarManager>.Instance.GetEndRewardDay())
		{
			this.remindMeToggle.transform.DOScale(1f, 0.33f).SetEase(Ease.OutBack);
		}
		yield return new WaitForSeconds(0.1f);
		this.m_TopImage.GetComponent<RectTransform>().DOAnchorPos(new Vector2(0f, 0f), 0.5f, false).SetEase(Ease.OutExpo);
		this.m_TopImage.GetComponent<CanvasGroup>().DOFade(1f, 2f);
		yield return new WaitForSeconds(0.1f);
		this.m_TitleText.transform.DOScale(1f, 0.33f).SetEase(Ease.OutBack);
		yield return new WaitForSeconds(0.1f);
		for (int i = 0; i < this.m_ContentHolder.childCount; i++)
		{
			if (i >= this.m_CurrentDay - this.m_AnimatingDays && i <= this.m_CurrentDay + this.m_AnimatingDays)
			{
				CalendarDayItem dayItem = this.m_ContentHolder.GetChild(i).GetComponent<CalendarDayItem>();
				// The current day, and the end-day item once the end reward date has passed, grow
				// to 1.1; every other item in the window returns to 1. Items are staggered 0.1 s
				// apart.
				if ((dayItem.calendarDay != null && dayItem.calendarDay == Singleton<CalendarManager>.Instance.GetDay(Singleton<CalendarManager>.Instance.CurrentDayIndex)) || (dayItem.EndDay && DateTime.Now >= Singleton<CalendarManager>.Instance.GetEndRewardDay()))
				{
					this.m_ContentHolder.GetChild(i).gameObject.transform.DOScale(1.1f, 0.33f).SetEase(Ease.OutBack);
				}
				else
				{
					this.m_ContentHolder.GetChild(i).gameObject.transform.DOScale(1f, 0.33f).SetEase(Ease.OutBack);
				}
				yield return new WaitForSeconds(0.1f);
			}
		}
		this.m_ScrollBar.DOFade(1f, 0.33f);
		this.m_ScrollBar.GetComponent<RectTransform>().anchoredPosition = new Vector3(0f, 208f, 0f);
		yield return new WaitForSeconds(0.1f);
		// The bottom-left image and chest are offset by the full safe-area half-inset, in opposite
		// directions.
		this.m_BottomLeftImage.GetComponent<RectTransform>().DOAnchorPos(new Vector2(-140f + extraAdd, -15f), 0.33f, false).SetEase(Ease.OutExpo);
		yield return new WaitForSeconds(0.05f);
		this.m_ChestVisual.transform.DOScale(0.5f, 0.33f).SetEase(Ease.OutBack);
		this.m_ChestVisual.GetComponent<RectTransform>().anchoredPosition = new Vector3(-160f - extraAdd, 120f, 0f);
		yield break;
	}

	/// <summary>
	/// Throws when there are no children; otherwise the index is clamped, so day 40 with 31
	/// children snaps to the last child. Velocity is zeroed afterwards so ScrollRect inertia does
	/// not move the content off the snapped position.
	/// </summary>
	private void ScrollToPos(int index)
	{
		if (this.m_ScrollRectEx.content.childCount <= 0)
		{
			throw new Exception(string.Concat(new object[]
			{
				"Calendar Menu is trying to scroll its ScrollRect to its content's child at index ",
				index,
				". The content holder has no childs."
			}));
		}
		index = Mathf.Clamp(index, 0, this.m_ScrollRectEx.content.childCount - 1);
		this.SnapTo((RectTransform)this.m_ScrollRectEx.content.GetChild(index).transform, true, false);
		this.m_ScrollRectEx.velocity = Vector2.zero;
	}

	/// <summary>
	/// ForceUpdateCanvases first, so layout-group positions are current. The offset between the
	/// content origin and the target in the viewport's local space becomes the new anchored
	/// position, clamped to ±(content size − viewport size)/2; e.g. content 3000 wide in a
	/// 1000-wide viewport limits x to ±1000. Only the requested axes change.
	/// </summary>
	private void SnapTo(RectTransform target, bool snapHorizontal, bool snapVertical)
	{
		Canvas.ForceUpdateCanvases();
		Vector2 targetOffset = this.m_ScrollRectEx.transform.InverseTransformPoint(this.m_ScrollRectEx.content.position) - this.m_ScrollRectEx.transform.InverseTransformPoint(target.position);
		float newX = snapHorizontal ? targetOffset.x : this.m_ScrollRectEx.content.anchoredPosition.x;
		float newY = snapVertical ? targetOffset.y : this.m_ScrollRectEx.content.anchoredPosition.y;
		Rect rect = this.m_ScrollRectEx.transform.GetComponent<RectTransform>().rect;
		if (snapHorizontal)
		{
			float width = rect.width;
			float limitX = this.m_ScrollRectEx.content.rect.width / 2f - width / 2f;
			if (newX > limitX)
			{
				newX = limitX;
			}
			else if (newX < -limitX)
			{
				newX = -limitX;
			}
		}
		if (snapVertical)
		{
			float height = rect.height;
			float limitY = this.m_ScrollRectEx.content.rect.height / 2f - height / 2f;
			if (newY > limitY)
			{
				newY = limitY;
			}
			else if (newY < -limitY)
			{
				newY = -limitY;
			}
		}
		this.m_ScrollRectEx.content.anchoredPosition = new Vector2(newX, newY);
	}

	/// <summary>
	/// Tears down on every disable, so each Show rebuilds from scratch.
	/// </summary>
	private void OnDisable()
	{
		this.ClearMenu();
		CalendarEvents.OnCalendarDayClaimed -= this.OnCalendarDayClaimed;
	}

	private void ClearMenu()
	{
		// Tweens are killed before m_CurrentDay is reset, because KillTweens uses it to find the
		// animated window.
		this.KillTweens();
		for (int i = 0; i < this.m_ContentHolder.childCount; i++)
		{
			UnityEngine.Object.Destroy(this.m_ContentHolder.GetChild(i).gameObject);
		}
		base.StopCoroutine(this.Animate());
		base.StopCoroutine(this.LoadingImages());
		// Only the menu's own copies and counters are reset;
		// m_PlayNextDayNotificationIsAlreadyScheduled is kept.
		this.m_CalendarDays.Clear();
		this.m_CalendarDayItems.Clear();
		this.m_CurrentDay = 0;
		this.m_ClaimedDays = 0;
	}

	/// <summary>
	/// Kills tweens on the same targets Animate tweens, using the same index window for day items.
	/// </summary>
	private void KillTweens()
	{
		this.remindMeToggle.transform.DOKill(false);
		this.m_TitleText.transform.DOKill(false);
		this.m_TopImage.GetComponent<CanvasGroup>().DOKill(false);
		this.m_TopImage.GetComponent<RectTransform>().DOKill(false);
		for (int i = 0; i < this.m_ContentHolder.childCount; i++)
		{
			if (i >= this.m_CurrentDay - this.m_AnimatingDays && i <= this.m_CurrentDay + this.m_AnimatingDays)
			{
				this.m_ContentHolder.GetChild(i).gameObject.transform.DOKill(false);
			}
		}
		this.m_ScrollBar.DOKill(false);
		this.m_BottomLeftImage.GetComponent<RectTransform>().DOKill(false);
		this.m_ChestVisual.transform.DOKill(false);
	}

	[Header("> TOP BAR <")]
	[SerializeField]
	private Image m_TopImage;

	[SerializeField]
	private Text m_TitleText;

	[SerializeField]
	private Toggle remindMeToggle;

	[SerializeField]
	private RectTransform m_RemindMeRect;

	[SerializeField]
	private RectTransform m_CloseButtonRect;

	[Header("> MIDDLE BAR <")]
	[SerializeField]
	private CalendarDayItem m_CalendarDayItemToCopy;

	[SerializeField]
	private Transform m_ContentHolder;

	[SerializeField]
	private ScrollRectEx m_ScrollRectEx;

	[SerializeField]
	private CalendarDayItem m_EndDayItem;

	[SerializeField]
	private CanvasGroup m_ScrollBar;

	[Header("> BOTTOM BAR <")]
	[SerializeField]
	private Text m_BottomText;

	[SerializeField]
	private Image m_BottomLeftImage;

	[SerializeField]
	private GameObject m_ChestVisual;

	/// <summary>
	/// Current day index from CalendarManager; it is the centre of the animated window and the
	/// scroll target.
	/// </summary>
	private int m_CurrentDay;

	private CalendarSettings m_CalendarSettings;

	[Space(20f)]
	private List<CalendarDay> m_CalendarDays = new List<CalendarDay>();

	private List<CalendarDayItem> m_CalendarDayItems = new List<CalendarDayItem>();

	private int m_ClaimedDays;

	/// <summary>
	/// Set when Show or the toggle schedules the reminder; nothing in this class sets it back to
	/// false.
	/// </summary>
	private bool m_PlayNextDayNotificationIsAlreadyScheduled;

	private int m_AnimatingDays;

	[Header("> OTHER <")]
	[SerializeField]
	private Image m_Loader;

	/// <summary>
	/// Timeout counted in tens of 0.1 s polls, so 6 allows 60 attempts.
	/// </summary>
	private readonly int m_MaxLoadTime = 6;

	private int m_LoadTimes;
}
