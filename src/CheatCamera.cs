/*
 * Keeps the first instance alive across scene loads and has any later copy destroy its own
 * GameObject during Awake.
 */
using UnityEngine;

public class CheatCamera : MonoBehaviour
{

    public static CheatCamera instance;
    public Transform[] transformsToTouch;

    void Awake()
    {

        if (instance == null)
        {
            instance = this;
            DontDestroyOnLoad(this);
        }
        else
        {
            Destroy(gameObject);
        }
    }
}
