/*
 * Spawns the BlackjackEngine prefab as a child in Awake and forwards start, stop and reset
 * requests to it. Requests come from public calls and from S and R key presses received through
 * InputManager. The static Instance points at the most recently woken controller.
 */
using UnityEngine;

public class BlackjackController : MonoBehaviour 
{
	public bool _initialized;
	public GameObject BlackjackEngine;

	private GameObject mBlackjackEngineObject;
	private BlackjackEngine mBlackjackEngine;

	public int Speed;

	public void Awake()
	{
		mBlackjackEngineObject = Instantiate(BlackjackEngine, Vector3.zero, Quaternion.identity);
		mBlackjackEngineObject.transform.parent = transform;
		mBlackjackEngine = mBlackjackEngineObject.GetComponent<BlackjackEngine>();

		InputManager.OnKeyDownInput += OnInput;

		_instance = this;
	}

	void OnInput(KeyCode key)
	{
		if(key == KeyCode.S)
		{
			StartBlackjack();
		}

		if(key == KeyCode.R)
		{
			mBlackjackEngine.Reset();
		}
	}

	void OnDestroy()
	{
		// Unsubscribes so the static event no longer holds this destroyed controller or calls
		// OnInput on it.
		InputManager.OnKeyDownInput -= OnInput;
	}

    private static BlackjackController _instance;
    public static BlackjackController Instance
    {
        get 
		{ 
			return _instance; 
		}
    }

	public void StartBlackjack(BlackjackSaveData saveData = null)
	{
		mBlackjackEngine.StartBlackjack(saveData);
	}

	public void StopBlackjack()
	{
		mBlackjackEngine.StopBlackjack();
	}
}
