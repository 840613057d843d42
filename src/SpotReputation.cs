/*
 * Activates this object and writes a reputation value as short-formatted text to its TextMesh;
 * Hide deactivates the object again.
 */
using UnityEngine;

public class SpotReputation : MonoBehaviour
{
    public TextMesh text;

    public void Show(long reputation)
    {
        base.gameObject.SetActive(true);
        text.text = UITools.ShortFormatNumber(reputation, false, 10000, 3);
    }

    public void Hide()
    {
        base.gameObject.SetActive(false);
    }
}
