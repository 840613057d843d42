/*
 * Shows and hides a win banner: Show toggles the object and, when shown, pops in the hand name and
 * either the main-pot or side-pot label with a scale tween. Hide shrinks them all, deactivating
 * them when the main label's shrink finishes.
 */
using UnityEngine;
using System;
using UnityEngine.UI;
using DG.Tweening;

public class WinIndicator : MonoBehaviour
{
	public Text wonText;
	public Text sidepotText;
	public Text HandResult;
	
	public void Show(bool show, PokerHandInfo handInfo = null, int potIndex = 0)
	{              	
		gameObject.SetActive(show);

		if(!show) return;

		if (HandResult != null && handInfo != null)
		{
			// The stored integer is cast to HandValue, whose name is the key for the localised
			// text.
			HandValue handValue = (HandValue)handInfo.HandValue;

			HandResult.color = new Color(0f, 0f, 0f, 0.7f);
			HandResult.text = LanguageManager.GetText(handValue.ToString()).ToUpper();
			HandResult.transform.DOScale(0f, 0f);
			HandResult.gameObject.SetActive(true);
			HandResult.transform.DOScale(1f, 0.5f).SetEase(Ease.OutBack);
		}

        // Pot index 0 shows the main win label; any other index shows the side-pot label instead.
        if(potIndex == 0)
		{
			wonText.transform.DOScale(0f, 0f);
			wonText.gameObject.SetActive(true);
			wonText.transform.DOScale(1f, 0.5f).SetEase(Ease.OutBack);
			sidepotText.gameObject.SetActive(false);
		}
		else
		{
			wonText.gameObject.SetActive(false);
			sidepotText.transform.DOScale(0f, 0f);
			sidepotText.gameObject.SetActive(true);
			sidepotText.transform.DOScale(1f, 0.5f).SetEase(Ease.OutBack);
		}
	}

	public void Hide()
	{
		if(!wonText.gameObject.activeSelf && !sidepotText.gameObject.activeSelf) return;

		// Only this tween deactivates the texts; the others share its duration, so all finish
		// together.
		wonText.transform.DOScale(0f, 0.33f).SetEase(Ease.InBack).OnComplete(delegate
		{
			sidepotText.gameObject.SetActive(false);
			wonText.gameObject.SetActive(false);

			if (HandResult != null)
				HandResult.gameObject.SetActive(false);
		});

		sidepotText.transform.DOScale(0f, 0.33f).SetEase(Ease.InBack);

		if (HandResult != null)
			HandResult.transform.DOScale(0f, 0.33f).SetEase(Ease.InBack);
	}
}
