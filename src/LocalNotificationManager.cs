/*
 * Keeps one saved record per LocalNotificationType and turns schedule and clear requests into
 * named APIManager actions. Init must run first: Load reads the JSON save, falls back to fresh
 * data when the save is missing or unparsable, adds records for enum values not yet present, and
 * saves. Schedule and unschedule update a record, report the action and save again. Completion
 * callbacks re-send active notifications after a clear-all and register the push token after
 * pushMessageInit, which is requested on authentication.
 */
using System;
using UnityEngine;

public class LocalNotificationManager : Singleton<LocalNotificationManager>
{
	public void Init()
	{
		this.Load();
	}

	private void Start()
	{
		APIManager.OnAPIActionComplete += this.OnAPIActionComplete;
		SocialManager.OnGSAuthenticated += this.OnGSAuthenticated;
	}

	public void GetNotificationToken()
	{
		Debug.Log("PushNotificationManager; OnGSAuthenticated");
		Singleton<APIManager>.Instance.ReportAPIAction("pushMessageInit", new object[0]);
	}

	public void OnGSAuthenticated()
	{
		this.GetNotificationToken();
	}

	private void Update()
	{
	}

	/// <summary>
	/// For pushMessageInit, args[0] carries the token string, which is registered under the "FCM"
	/// label; a completed single clear needs no follow-up.
	/// </summary>
	private void OnAPIActionComplete(string actionName, IAPIProxy apiProxy, string message, object[] args)
	{
		if (actionName == "lnClearAllNotification")
		{
			this.ResendAllActiveNotifications();
			return;
		}
		if (actionName == "lnClearNotification")
		{
			return;
		}
		if (!(actionName == "pushMessageInit"))
		{
			return;
		}
		Singleton<APIManager>.Instance.ReportAPIAction("registerPushToken", new object[]
		{
			(string)args[0],
			"FCM"
		});
	}

	public void UnScheduleNotification(LocalNotificationType type)
	{
		Debug.Log("############# UnScheduleNotification " + type);
		LocalNotificationData pushNotificationData = this.GetPushNotificationData(type);
		pushNotificationData.active = false;
		this.ClearNotification(pushNotificationData);
		this.Save();
	}

	/// <summary>
	/// An already active record is cleared first, which marks it inactive, and is then re-armed;
	/// the id is the enum value, so a type with value 3 gets id 3.
	/// </summary>
	public void ScheduleLocalNotification(LocalNotificationType type, string title, string message, int notifyTime)
	{
		Debug.Log("############# ScheduleLocalNotification " + type);
		LocalNotificationData pushNotificationData = this.GetPushNotificationData(type);
		if (pushNotificationData.active)
		{
			this.UnScheduleNotification(type);
		}
		pushNotificationData.active = true;
		pushNotificationData.title = title;
		pushNotificationData.message = message;
		pushNotificationData.notifyTime = notifyTime;
		pushNotificationData.id = (int)type;
		this.ScheduleLocalNoticication(pushNotificationData);
		this.Save();
	}

	public bool IsNotificationActive(LocalNotificationType type)
	{
		return this.GetPushNotificationData(type).active;
	}

	/// <summary>
	/// Only records still marked active are re-sent, so unscheduled types stay cleared after a
	/// clear-all.
	/// </summary>
	private void ResendAllActiveNotifications()
	{
		for (int i = 0; i < this._data.notificationList.Count; i++)
		{
			if (this._data.notificationList[i].active)
			{
				this.ScheduleLocalNoticication(this._data.notificationList[i]);
			}
		}
	}

	private void ClearNotification(LocalNotificationData localNotificationData)
	{
		Singleton<APIManager>.Instance.ReportAPIAction("lnClearNotification", new object[]
		{
			localNotificationData
		});
	}

	private void ClearAllLocalNotifications()
	{
		Singleton<APIManager>.Instance.ReportAPIAction("lnClearAllNotification", new object[]
		{
			this._data.notificationList
		});
	}

	private void ScheduleLocalNoticication(LocalNotificationData localNotificationData)
	{
		Singleton<APIManager>.Instance.ReportAPIAction("lnScheduleNotification", new object[]
		{
			localNotificationData
		});
	}

	private LocalNotificationData GetPushNotificationData(LocalNotificationType type)
	{
		return this._data.notificationList.Find((LocalNotificationData p) => p.type == type);
	}

	private void Load()
	{
		string text = Singleton<SaveAndLoadProxy>.Instance.Load("PushNotificationSaveData");
		// A missing save, or one of two characters or fewer such as "{}", counts as no data.
		if (string.IsNullOrEmpty(text) || text.Length <= 2)
		{
			this._data = new LocalNotificationSaveData();
			this.TryToAddNewNotificationTypes();
			this.Save();
			return;
		}
		try
		{
			this._data = JsonUtility.FromJson<LocalNotificationSaveData>(text);
		}
		catch (ArgumentException)
		{
			this._data = null;
		}
		if (this._data == null)
		{
			this._data = new LocalNotificationSaveData();
		}
		this.TryToAddNewNotificationTypes();
		this.Save();
	}

	private void TryToAddNewNotificationTypes()
	{
		// Enum values missing from the save are added with active true, so they start switched on;
		// existing records keep their saved state.
		foreach (LocalNotificationType type in (LocalNotificationType[])Enum.GetValues(typeof(LocalNotificationType)))
		{
			if (this._data.notificationList.Find((LocalNotificationData x) => x.type == type) == null)
			{
				LocalNotificationData item = new LocalNotificationData
				{
					type = type,
					active = true
				};
				this._data.notificationList.Add(item);
			}
		}
	}

	private void Save()
	{
		string value = JsonUtility.ToJson(this._data);
		Singleton<SaveAndLoadProxy>.Instance.Save("PushNotificationSaveData", value);
	}

	private const string SAVE_KEY = "PushNotificationSaveData";

	private LocalNotificationSaveData _data;

	private bool listenForToken;
}
