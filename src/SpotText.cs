/*
 * Fades a spot's world-space name label by its distance from the cluster pointer, and builds the
 * label's localized text. Each frame, the label is hidden while a cluster animation runs or user
 * input is locked; otherwise its alpha falls off with distance.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class SpotText : MonoBehaviour
{
    public TextMeshPro TMProSpotName;

    private float solidDistance = 2f;

    private float baseDistance = 4f;

    private bool checkDistance = true;

    private void Update()
    {
        if (ClusterAnimationManager.IsActive || WorldManager.UserInputLocked)
        {
            FadeOut();
            return;
        }
        if (checkDistance)
        {
            // The label is fully opaque within 6 units, that is baseDistance plus solidDistance.
            // Beyond that, alpha is 2 / (distance - 4), so it is 0.5 at 8 units and 0.25 at 12.
            float distanceBeyondBase = Vector3.Distance(ClusterDetector.Pointer, base.transform.position) - baseDistance;
            if (distanceBeyondBase < solidDistance)
            {
                distanceBeyondBase = solidDistance;
            }
            float alpha = solidDistance / distanceBeyondBase;
            if (TMProSpotName != null)
            {
                TMProSpotName.color = new Color(1f, 1f, 1f, alpha);
            }
        }
    }

    public void SetSpotName(string key, bool ticket = false, string additives = "")
    {
        // Non-empty additives are appended after a dash, and the ticket sprite tag goes at the end
        // in either case.
        if (additives != "")
        {
            if (TMProSpotName != null)
            {
                TMProSpotName.text = LanguageManager.GetText(key).ToUpper() + " - " + additives;
            }
        }
        else if (TMProSpotName != null)
        {
            TMProSpotName.text = LanguageManager.GetText(key).ToUpper();
        }
        if (ticket && TMProSpotName != null)
        {
            TextMeshPro tMProSpotName = TMProSpotName;
            tMProSpotName.text += "<sprite name=ticket>";
        }
    }

    private void FadeOut()
    {
        // Alpha is written only when it is not already zero, so a hidden label is not recolored
        // every frame.
        if (TMProSpotName != null && TMProSpotName.color.a != 0f && TMProSpotName != null)
        {
            TMProSpotName.color = new Color(1f, 1f, 1f, 0f);
        }
    }
}
