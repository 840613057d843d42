/*
 * Button that starts a sign-in through GameServicesManager.instance and activates its GameObject
 * when that manager exists.
 */
using UnityEngine;

public class SignInGameServicesButton : MonoBehaviour 
{
    void Awake()
    {
        if (GameServicesManager.instance != null)
        {
            gameObject.SetActive(true);
        }
    }

    public void Clicked()
    {
        GameServicesManager.instance.SignIn();
    }
}
