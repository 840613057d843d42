/*
 * Deactivates its own GameObject when Clicked is called.
 */
using UnityEngine;

public class BetaScreen : MonoBehaviour 
{
	void Start ()
	{
	}
	
	void Update ()
	{
	}

	public void Clicked()
	{
		gameObject.SetActive(false);
	}
}
