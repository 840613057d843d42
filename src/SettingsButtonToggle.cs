using UnityEngine;

/// <summary>
/// Shows one of two objects according to a toggle's value.
/// </summary>
public class SettingsButtonToggle : MonoBehaviour
{
    public GameObject enabledGO;
    public GameObject disabledGO;

    // Start is called before the first frame update
    private void Start()
    {

    }

    // Update is called once per frame
    private void Update()
    {

    }

    public void OnValueChanged(bool value)
    {
        // Exactly one of the two objects is active at a time.
        enabledGO.SetActive(value);
        disabledGO.SetActive(!value);
    }
}
