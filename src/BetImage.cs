using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Shows a bet amount as plain digits.
/// </summary>
public class BetImage : MonoBehaviour {

    public Text bet;

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}

    public void Init(long amount)
    {
        bet.text = amount.ToString();
    }
}
