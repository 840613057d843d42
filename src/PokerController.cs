/*
 * Creates a PokerEngine from the assigned prefab and a BotsManager object as children in Awake,
 * then forwards start, stop, speed and data calls to that engine. The static Instance is the most
 * recently awakened controller. Keys D, F and E force the game to end with positions 2, 1 and 4,
 * and H stops poker. The input subscription is removed in OnDestroy.
 */
using IxdeTo.PokerEngine.Core;
using System.Collections.Generic;
using UnityEngine;

public class PokerController : MonoBehaviour
{
	public bool _initialized;
	public GameObject PokerEngine;
	private GameObject mPokerEngineObject;
	private PokerEngine mPokerEngine;
	public int Speed;

	private static PokerController _instance;

	public void Awake()
	{
		// The engine exists only after Awake, so the forwarding methods rely on it having run.
		mPokerEngineObject = Instantiate(this.PokerEngine, Vector3.zero, Quaternion.identity);
		mPokerEngineObject.transform.parent = transform;

		mPokerEngine = mPokerEngineObject.GetComponent<PokerEngine>();
		var bm = new GameObject();
		bm.transform.parent = transform;
		bm.AddComponent<BotsManager>();
		bm.name = "BotsManager";

		InputManager.OnKeyDownInput += OnInput;

		_instance = this;
	}

	private void OnInput(KeyCode key)
	{
		//cheats
		if (key == KeyCode.D)
		{
			ForceEndPokerGame(2, false);
		}

		if (key == KeyCode.F)
		{
			ForceEndPokerGame(1, false);
		}

		if (key == KeyCode.E)
		{
			ForceEndPokerGame(4, false);
		}

		if (key == KeyCode.H)
		{
			StopPoker();
		}
	}

	private void OnDestroy()
	{
		InputManager.OnKeyDownInput -= OnInput;
	}

	public static PokerController Instance
	{
		get { return _instance; }
	}

	public void StartPoker(PokerGameData gameInfo, List<PokerPlayerInfo> players)
	{
		mPokerEngine.StartPoker(gameInfo, players);
	}

	public void StartPoker(PokerGameData savedData, PokerMemory pokerMemory)
	{
		mPokerEngine.StartPoker(savedData, pokerMemory);
	}

	public void StopPoker()
	{
		mPokerEngine.StopPoker();
	}

	public void SetSpeed(float _speed, bool save = true)
	{
		mPokerEngine.SetSpeed(_speed, save);
	}

	public float GetSpeed()
	{
		return mPokerEngine.mSpeed;
	}

	public PokerGameData GetPokerGameData()
	{
		return mPokerEngine.PokerGameData;
	}

	public PokerMemory GetPokerMemory()
	{
		return mPokerEngine.PokerMemory;
	}

	public List<PokerPlayerInfo> GetPlayers()
	{
		return mPokerEngine.GetPlayers();
	}

	public void ForceEndPokerGame(int _position = 1, bool leftTable = false)
	{
		// Guarded so a forced end before the engine exists does nothing.
		if (mPokerEngine != null)
		{
			mPokerEngine.ForceEndPokerGame(_position, leftTable);
		}
	}
}
