using UnityEngine;
using UnityEngine.SceneManagement;

/// <summary>
/// One scene-persistent instance of T, found in the open scenes or created (as a GameObject named
/// after T) on first access. Once that instance is destroyed, as on quitting, Instance stays null
/// until another scene loads, so late OnDestroy handlers do not create a new one.
/// </summary>
public abstract class Singleton<T> : MonoBehaviour where T : MonoBehaviour
{
    private static T _instance;
    private static int _destroyedInScene;

    public static T Instance
    {
        get
        {
            if (_instance == null)
            {
                if (_destroyedInScene != 0 && _destroyedInScene == SceneManager.GetActiveScene().handle)
                {
                    return null;
                }

                _instance = FindObjectOfType<T>();
                if (_instance == null)
                {
                    _instance = new GameObject(typeof(T).Name).AddComponent<T>();
                }

                // Only a root object can be kept; callers usually reparent it under GameManager.
                if (_instance.transform.parent == null)
                {
                    DontDestroyOnLoad(_instance.gameObject);
                }
            }

            return _instance;
        }
    }

    public virtual void OnDestroy()
    {
        if (_instance == this)
        {
            _destroyedInScene = SceneManager.GetActiveScene().handle;
        }
    }
}
