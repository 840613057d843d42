/*
 * Shows or hides a cheat panel and keeps the button text matching its state, with the panel
 * starting hidden. RestartMatch stops the running poker match before reloading the Poker scene.
 */
using UnityEngine;
using UnityEngine.UI;

public class Cheat : MonoBehaviour
{
	public GameObject cheatPanel;

	public void CheatClicked()
	{
		cheatPanel.SetActive(!cheatPanel.activeSelf);
		HandleButton();
	}
	void Start()
    {
		cheatPanel.SetActive(false);
		HandleButton();
	}
	private void HandleButton()
	{
		if (cheatPanel.activeSelf)
		{
			GetComponentInChildren<Text>().text = "Hide Cheats";
		}
		else
		{
			GetComponentInChildren<Text>().text = "Show Cheats";
		}
	}

	void Update()
    {
        
    }

	public void RestartMatch()
	{
		FindObjectOfType<PokerController>().StopPoker();

		SceneLoader.Instance.LoadScene("Poker");
	}
}
