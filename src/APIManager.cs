/*
 * Creates an instance of each registered API proxy type for the current build platform and relays
 * named game actions to them. It tracks which proxies are ready and how many replies are still
 * outstanding. Type names must be registered with AddAPIProxy and the platform property set before
 * Init, which creates the matching proxies by type name and starts them. Each proxy reports once
 * through APIReady, and once every started proxy has reported, success or failure,
 * OnAPIManagerReady fires. ReportAPIAction counts the proxies interested in an action, and each
 * CompleteAPIAction or FailAPIAction call counts one down until OnEventActionFinished fires.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class APIManager : Singleton<APIManager> {
	public delegate void ApiActionCompleteDelegate(string actionName, IAPIProxy apiProxy, string message, params object[] args);

	public delegate void ApiActionFailDelegate(string actionName, IAPIProxy apiProxy, string message, params object[] args);

	public static Action OnAPIManagerReady;
	public static Action OnAPIReady;
	public static Action OnAPIFailed;
	public static ApiActionCompleteDelegate OnAPIActionComplete;
	public static ApiActionFailDelegate OnAPIActionFail;
	public static Action<string> OnEventActionFinished;
	private Dictionary<string, List<BuildPlatform>> _apisToInit = new Dictionary<string, List<BuildPlatform>>();
	private List<IAPIProxy> _apiList = new List<IAPIProxy>();
	private BuildPlatform _platform;
	private Dictionary<string, int> _waitingActionDic = new Dictionary<string, int>();
	/// <summary>
	/// The presence of a key marks that a proxy has reported, and the value records whether it
	/// succeeded.
	/// </summary>
	private Dictionary<IAPIProxy, bool> _readyAPIDic = new Dictionary<IAPIProxy, bool>();

	public void Init() {
		// Ids are numbered from 1 in start order, counting only proxies created for this platform.
		int instance = 0;
		foreach (var entry in _apisToInit) {
			var buildPlatforms = entry.Value;
			for (int i = 0; i < buildPlatforms.Count; i++) {
				if (buildPlatforms[i] == _platform) {
					instance++;
					var apiProxy = Activator.CreateInstance(Type.GetType(entry.Key)) as IAPIProxy;
					apiProxy.instanceId = instance;
					_apiList.Add(apiProxy);
					Debug.Log("APIManager; Init; Started API: " + apiProxy + ", instanceId:" + apiProxy.instanceId);
					apiProxy.Start();

					break;
				}
			}
		}

		// When no proxy matches this platform, no APIReady call will ever arrive, so readiness is
		// announced here instead.
		if (_apiList.Count == 0 && OnAPIManagerReady != null) {
			OnAPIManagerReady();
		}
	}

	public void AddAPIProxy(string apiName, List<BuildPlatform> platforms) {
		if (_apisToInit.ContainsKey(apiName)) {
			Debug.LogError($"APIManager; AddAPIProxy; already added {apiName} to _apisToInit");
		}
		else {
			_apisToInit.Add(apiName, platforms);
		}
	}

	public void APIReady(IAPIProxy api, bool complete, string message, params object[] args) {
		if (_readyAPIDic.ContainsKey(api)) {
			Debug.LogError("APIManager; Already called APIReady for " + api);
			return;
		}

		_readyAPIDic[api] = complete;
		if (complete) {
			if (OnAPIReady != null) {
				OnAPIReady();
			}
		}
		else {
			if (OnAPIFailed != null) {
				OnAPIFailed();
			}
		}

		// Failed proxies count as well. For example, with three started proxies, two successes and
		// one failure, OnAPIManagerReady fires on the third report.
		var readyAPICount = 0;
		foreach (var dicEntry in _readyAPIDic) {
			readyAPICount++;
		}

		if (readyAPICount == _apiList.Count && OnAPIManagerReady != null) {
			OnAPIManagerReady();
		}
	}

	public List<IAPIProxy> apiList
	{
		get
		{
			return _apiList;
		}
	}

	public void ReportAPIAction(string actionName, params object[] args) {
		if (!_waitingActionDic.ContainsKey(actionName)) {
			_waitingActionDic[actionName] = 0;
		}

		var listeningAPIs = new List<IAPIProxy>();
		for (int i = 0; i < _apiList.Count; i++) {
			if (_apiList[i].interestedActions.IndexOf(actionName) != -1) {
				_waitingActionDic[actionName]++;
				listeningAPIs.Add(_apiList[i]);
			}
		}

		// Listeners are counted before any is called, so a proxy that replies from inside
		// ReportAction cannot drive the count to zero early.
		for (int i = 0; i < listeningAPIs.Count; i++) {
			listeningAPIs[i].ReportAction(actionName, _platform, args);
		}
	}

	public void CompleteAPIAction(string actionName, IAPIProxy senderAPI, string message = "", params object[] args) {
		if (OnAPIActionComplete != null) {
			OnAPIActionComplete(actionName, senderAPI, message, args);
		}

		FinishActionControl(actionName);
	}

	public void FailAPIAction(string actionName, IAPIProxy senderAPI, string message, params object[] args) {
		if (OnAPIActionFail != null) {
			OnAPIActionFail(actionName, senderAPI, message, args);
		}

		FinishActionControl(actionName);
	}

	private void FinishActionControl(string actionName) {
		_waitingActionDic[actionName]--;
		// The check uses less than or equal, so a reply beyond the counted listeners still signals
		// that the action finished.
		if (_waitingActionDic[actionName] <= 0 && OnEventActionFinished != null) {
			OnEventActionFinished(actionName);
		}
	}

	public BuildPlatform platform
	{
		get
		{
			return _platform;
		}
		set
		{
			_platform = value;
		}
	}
}
