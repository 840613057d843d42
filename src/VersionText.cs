/*
 * Shows the build version prefixed with v in the required Text when the object starts.
 */
using UnityEngine;
using UnityEngine.UI;

[RequireComponent(typeof(Text))]
public class VersionText : MonoBehaviour
{
    // Use this for initialization
    void Start()
    {
        this.GetComponent<Text>().text = "v" + GameManager.Instance.BuildVersion;
    }

}
