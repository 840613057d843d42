/*
 * Shows the localised name of the current match's spot in this object's Text, refreshing it on
 * each language change until destroyed, when the handler is unsubscribed.
 */
using UnityEngine;
using UnityEngine.UI;

public class SetPokerSpotName : MonoBehaviour
{
    private void Start()
    {
        LanguageManager.OnLanguageChanged += this.OnLanguageChanged;
        // The text is only written while this object itself is active.
        if (this.gameObject.activeSelf)
        {
            this.GetComponent<Text>().text = LanguageManager.GetText(Singleton<MatchManager>.Instance.CurrentMatchInfo.spotId);
        }
    }

    private void OnLanguageChanged()
    {
        if (this.gameObject.activeSelf)
        {
            this.GetComponent<Text>().text = LanguageManager.GetText(Singleton<MatchManager>.Instance.CurrentMatchInfo.spotId);
        }
    }

    private void OnDestroy()
    {
        LanguageManager.OnLanguageChanged -= this.OnLanguageChanged;
    }
}
