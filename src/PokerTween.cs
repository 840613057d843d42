/*
 * Animates chip stacks and cards across the table UI by reusing a fixed pool of preassigned
 * objects. Each public Tween method starts a coroutine that waits for the delay, then takes the
 * first inactive pooled object, which GetElement also activates. The object is tweened and
 * deactivated at the end, which returns it to the pool, and the optional callback then gets
 * callbackParams. Because the pool is fixed, more overlapping tweens than pooled objects make
 * GetElement return null.
 */
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;
using System.Collections;
using System;

public class PokerTween : MonoBehaviour
{

	public List<GameObject> cards;
	public List<GameObject> chips; // UI Images that will be tweened on screen

	/// <summary>
	/// Every pooled object starts inactive, so GetElement sees the whole pool as free.
	/// </summary>
	private void Awake()
	{
		for (int i = 0; i < cards.Count; i++)
		{
			cards[i].SetActive(false);
		}

		for (int i = 0; i < chips.Count; i++)
			chips[i].SetActive(false);
	}
	public void TweenChips(long amount, Vector2 from, Vector2 to, float delay = 0, float duration = 0.5f, Action<object[]> callback = null, params object[] callbackParams)
	{
		StartCoroutine(StartChipsTween(amount, from, to, delay, duration, callback, callbackParams));
	}

	private IEnumerator StartChipsTween(long amount, Vector2 from, Vector2 to, float delay = 0, float duration = 0.5f, Action<object[]> callback = null, params object[] callbackParams)
	{
		yield return new WaitForSeconds(delay);

		RectTransform rt = GetChips().GetComponent<RectTransform>();
		rt.anchoredPosition = from;
		// A zero or negative amount still runs the move, and calls the callback, but with the
		// stack scaled to nothing.
		if (amount <= 0)
			rt.localScale = Vector3.zero;
		rt.DOAnchorPos(to, duration, false).OnStart(delegate
		{
			if (amount > 0)
			{
				PokerAction action = PokerAction.NONE;
				// By convention the third callback parameter, when present, is the PokerAction. An
				// all-in plays its own sound.
				if (callbackParams.Length > 2)
					action = (PokerAction)callbackParams[2];

				rt.gameObject.SetActive(true);
				rt.GetComponent<FicheStack>().SetStackValue(FichesCalculator.GetFichesStackData(amount));
				rt.localScale = new Vector3(0.6f, 0.6f, 1f);

				if (action == PokerAction.ALLIN)
					SoundManager.Instance.PlaySound("Allin");
				else
					SoundManager.Instance.PlaySound("Bet" + UnityEngine.Random.Range(1, 3), 0, -1, UnityEngine.Random.Range(0.8f, 1.1f));
			}
		}).SetEase(Ease.Linear).OnComplete(delegate
		{
			rt.gameObject.SetActive(false);

			if (callback != null)
				callback(callbackParams);
		});
	}

	public void TweenChipsOverPath(long amount, Vector3[] path, float delay = 0, float duration = 0.5f, Action<object[]> callback = null, params object[] callbackParams)
	{
		StartCoroutine(StartChipsTweenPath(amount, path, delay, duration, callback, callbackParams));
	}

	private IEnumerator StartChipsTweenPath(long amount, Vector3[] path, float delay = 0, float duration = 0.5f, Action<object[]> callback = null, params object[] callbackParams)
	{
		yield return new WaitForSeconds(delay);

		RectTransform rt = GetChips().GetComponent<RectTransform>();

		if (amount > 0)
		{
			rt.gameObject.SetActive(true);
			rt.GetComponent<FicheStack>().SetStackValue(FichesCalculator.GetFichesStackData(amount));
			rt.localScale = new Vector3(0.6f, 0.6f, 1f);
			// The stack grows from 0.6 to 0.8 over 0.25s, during the 0.75s delay before the path
			// move starts.
			rt.transform.DOScale(0.8f, 0.25f).SetEase(Ease.InOutSine);
		}
		else
			rt.localScale = Vector3.zero;

		// Follows a Catmull-Rom curve through the given points. When it ends, the stack shrinks to
		// zero before being freed and calling back, so the callback comes about 0.25s after
		// arrival.
		rt.DOPath(path, duration, PathType.CatmullRom, PathMode.Sidescroller2D, 10, Color.red).OnComplete(delegate
		{
			rt.transform.DOScale(0f, 0.25f).SetEase(Ease.OutSine).OnComplete(delegate
			{
				rt.gameObject.SetActive(false);

				if (callback != null)
					callback(callbackParams);
			});
		}).SetEase(Ease.InOutSine).SetDelay(0.75f);

	}

	public void TweenCard(Vector2 from, Vector2 to, float delay = 0, float duration = 0.3f, Action<object[]> callback = null, params object[] callbackParams)
	{
		StartCoroutine(StartTween(from, to, delay, duration, callback, callbackParams));
	}

	private IEnumerator StartTween(Vector2 from, Vector2 to, float delay = 0, float duration = 0.3f, Action<object[]> callback = null, params object[] callbackParams)
	{
		yield return new WaitForSeconds(delay);

		RectTransform rt = GetCard().GetComponent<RectTransform>();
		rt.anchoredPosition = from;

		rt.DOAnchorPos(to, duration, false).SetEase(Ease.Linear).OnComplete(delegate
		{
			rt.gameObject.SetActive(false);

			if (callback != null)
				callback(callbackParams);
		});
	}

	private GameObject GetCard()
	{
		return GetElement(cards);
	}

	private GameObject GetChips()
	{
		return GetElement(chips);
	}

	/// <summary>
	/// Activates the object before returning it, so a second call in the same frame cannot take the
	/// same one.
	/// </summary>
	private GameObject GetElement(List<GameObject> imageList)
	{
		for (int i = 0; i < imageList.Count; i++)
		{
			if (!imageList[i].activeSelf)
			{
				imageList[i].SetActive(true);
				return imageList[i];
			}
		}

		Debug.LogError("GetElement null?");
		return null;
	}
}
