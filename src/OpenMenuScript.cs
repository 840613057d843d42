/*
 * Wires the attached Button so each click shows the menu named by menuClassName.
 */
using UnityEngine;
using UnityEngine.UI;

public class OpenMenuScript : MonoBehaviour
{
    public string menuClassName;

    void Awake()
    {
        GetComponent<Button>().onClick.AddListener(OpenMenu);
    }

    public void OpenMenu()
    {
        MenuManager.Instance.Show(menuClassName);
    }
}
