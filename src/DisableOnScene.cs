/*
 * Keeps its GameObject active only after a scene named Poker loads, and deactivates it after any
 * other scene loads.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class DisableOnScene : MonoBehaviour
{
    void Awake()
    {
        SceneManager.sceneLoaded += OnSceneLoaded;
    }

    void OnDestroy()
    {
        // Unhooks the static event so it stops calling this destroyed component.
        SceneManager.sceneLoaded -= OnSceneLoaded;
    }

    private void OnSceneLoaded(Scene arg0, LoadSceneMode arg1)
    {
        if (arg0.name == "Poker")
        {
            gameObject.SetActive(true);
        }
        else
        {
            gameObject.SetActive(false);
        }
    }
}
