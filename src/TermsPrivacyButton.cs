using UnityEngine;

public class TermsPrivacyButton : MonoBehaviour
{
    // Use this for initialization
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {

    }

    /// <summary>
    /// Opens the privacy policy address from GameConfig.
    /// </summary>
    public void OnClick()
    {
        Application.OpenURL(GameConfig.PRIVACY_POLICY_URL);
    }
}
