/*
 * Keeps this object active only in the WorldSceneNewV3 scene; there, it hides while a bottom menu
 * is active and shows again when a bottom menu turns inactive.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class GradientHUD : MonoBehaviour
{
    private void Awake()
    {
        SceneManager.sceneLoaded += OnSceneLoaded;
        MenuManager.OnMenuActiveStateChanged += OnMenuActiveStateChanged;
    }

    private void OnDestroy()
    {
        SceneManager.sceneLoaded -= OnSceneLoaded;
        MenuManager.OnMenuActiveStateChanged -= OnMenuActiveStateChanged;
    }

    private void OnSceneLoaded(Scene scene, LoadSceneMode loadMode)
    {
        gameObject.SetActive(scene.name == "WorldSceneNewV3");
    }

    private void OnMenuActiveStateChanged(BaseMenu menu, bool active)
    {
        if (SceneManager.GetActiveScene().name == "WorldSceneNewV3" && menu.MenuType == MenuType.BOTTOM)
        {
            // Menus of other types leave the object unchanged.
            gameObject.SetActive(!active);
        }
    }
}
