/*
 * Drives a region banner made of Spine SkeletonGraphic animations, plus a title and subtitle that
 * slide and fade with them. PlayIntro and PlayWorldSpine set localized texts from regionNumber and
 * start the in animations on every spine, with the active flag preventing a repeat call from
 * restarting the spines. Hide slides the texts out, plays anim_out and queues empty through Clear,
 * which also resets active. Text timing comes from the longest first animation among the spines,
 * cached in spineDuration by GetDuration. SlideInText reads that cached value, so it relies on
 * Start or an earlier GetDuration call.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using Spine.Unity;
using DG.Tweening;

public class ClusterSpine : MonoBehaviour
{
	/// <summary>
	/// Each spine needs at least one animation, because GetDuration reads Animations.Items[0].
	/// </summary>
	public SkeletonGraphic[] spines;
	/// <summary>
	/// Scaled by ScaleSpines, independently of the spines array.
	/// </summary>
	public SkeletonGraphic[] spinesToScale;

	/// <summary>
	/// PlayWorldSpine sends this spine to anim_out after one spine duration, and MoveIgnoreSpineOut
	/// sends it out earlier once a scale tween completes.
	/// </summary>
	public SkeletonGraphic ignoreSpine;

	public ClusterID clusterId;

	public int regionNumber;

	public RectTransform textContainer;
	public Text clusterDisplayText;

	public Text subText;

	/// <summary>
	/// Anchored rest positions captured in Start; both slides offset the texts by xAmount from
	/// these.
	/// </summary>
	Vector3 startDisplayPos;
	Vector3 startSubPos;

	/// <summary>
	/// Chooses the side the title enters from; the subtitle always moves the opposite way.
	/// </summary>
	public TextMoveDirection direction;
	public float xAmount;

	float spineDuration;
	
	bool active = false;

	/// <summary>
	/// Pending delayed anim_out for ignoreSpine; Hide stops it so that it cannot fire after hiding.
	/// </summary>
	Coroutine chipsHideAnim;

	void Awake()
	{
		LanguageManager.OnLanguageChanged += LanguageChanged;
	}
	
	void OnDestroy()
	{
		LanguageManager.OnLanguageChanged -= LanguageChanged;
	}
	
	void LanguageChanged()
	{
		// Refreshes only in the WorldSceneNewV3 scene and only when a title is assigned; for
		// example, region 3 reads key REGION_3, uppercased, and the subtitle is the REGION text
		// followed by 3.
		if(SceneManager.GetActiveScene().name == "WorldSceneNewV3" && clusterDisplayText != null)
		{
			clusterDisplayText.text = LanguageManager.GetText("REGION_" + regionNumber).ToUpper();
			subText.text = LanguageManager.GetText("REGION") + " " + regionNumber;
		}
	}

	void Start()
	{
		// Captured before Clear or any slide has moved the texts.
		startSubPos = subText.rectTransform.anchoredPosition;

		startDisplayPos = clusterDisplayText.rectTransform.anchoredPosition;

		GetDuration();
		Clear();
	}

	/// <summary>
	/// Keeps the longest first-animation length across all spines; for example, lengths 1.2 and 2.0
	/// give 2.0, and an empty array gives 0.
	/// </summary>
	public float GetDuration()
	{
		float longestAnimation = 0f;

		for(int i = 0; i < spines.Length; i++)
		{
			float spineAnimLength = spines[i].AnimationState.Data.SkeletonData.Animations.Items[0].duration;

			if(spineAnimLength > longestAnimation)
			{
				longestAnimation = spineAnimLength;
			}
		}

		spineDuration = longestAnimation;
		return longestAnimation;
	}

	public void Clear()
	{
		foreach (SkeletonGraphic spine in spines)
		{
			// AddAnimation queues empty behind whatever is playing, so a running clip finishes
			// first.
			spine.AnimationState.AddAnimation(0, "empty", false, 0f);
		}

		active = false;
	}

	public void Hide()
	{
		if(chipsHideAnim != null)
		{
			StopCoroutine(chipsHideAnim);
		}

		SlideOutText();

		foreach (SkeletonGraphic spine in spines)
		{
			// The state string is compared to animation names, so spines already empty, leaving,
			// playing the one-shot clip, or idle get no anim_out.
			string state = spine.AnimationState.ToString();

			if(state == "empty"
				|| state == "anim_out"
				|| state == "animation"
				|| state == "<none>")
			{
				continue;
			}

			spine.AnimationState.SetAnimation(0, "anim_out", false);
		}

		Clear();
	}

	public void PlayIntro(string clusterDisplayName, bool alternate = false)
	{
		if (active)
		{
			return;
		}

		active = true;

		SlideInText();
		
		clusterDisplayText.text = LanguageManager.GetText("REGION_" + regionNumber).ToUpper();
		subText.text = LanguageManager.GetText("REGION") + " " + regionNumber;

		SoundManager.Instance.PlaySound("Region" + regionNumber);

		// Kickstart the spine animation
		for (int i = 0; i < spines.Length; i++)
		{
			// ClearTrack drops the empty queued by Clear before the new clip starts.
			spines[i].AnimationState.ClearTrack(0);
			if (alternate == false)
			{
				spines[i].AnimationState.SetAnimation(0, "animation", false);
			}
			else
			{
				spines[i].AnimationState.SetAnimation(0, "anim_in", false);
				spines[i].AnimationState.AddAnimation(0, "anim_static", true, 0f);
			}
		}

		// Only the one-shot path resets itself, with DisableAfter calling Clear after the longest
		// clip plus 0.1 s; the alternate path loops anim_static until Hide.
		if (alternate == false)
		{
			StartCoroutine(DisableAfter());
		}
	}

	public void PlayWorldSpine()
	{
		// Texts and the slide are applied even when already active, so a repeat call re-slides the
		// text without restarting the spines.
		clusterDisplayText.text = LanguageManager.GetText("REGION_" + regionNumber).ToUpper();
		subText.text = LanguageManager.GetText("REGION") + " " + regionNumber;

		SlideInText();

		if (active)
		{
			return;
		}

		active = true;

		// Kickstart the spine animation
		for (int i = 0; i < spines.Length; i++)
		{
			SkeletonGraphic item = spines[i];
			item.AnimationState.ClearTrack(0);
			item.AnimationState.SetAnimation(0, "anim_in", false);

			if(item == ignoreSpine)
			{
				// GetDuration here also refreshes spineDuration, and the handle is kept so that
				// Hide can cancel it.
				chipsHideAnim = StartCoroutine(SetAnimationDelayed(item, 0, "anim_out", false, GetDuration()));
			}
		}
	}
	
	IEnumerator SetAnimationDelayed(SkeletonGraphic spine, int trackIndex, string animationName, bool loop, float delay)
	{
		yield return new WaitForSeconds(delay);

		spine.AnimationState.SetAnimation(trackIndex, animationName, loop);
	}

	IEnumerator DisableAfter()
	{
		yield return new WaitForSeconds(GetDuration() + 0.1f);
		Clear();
	}

	public void SlideInText()
	{
		// The slide lasts 92.8 percent of the spine duration minus 0.1 s, so 2 s gives 1.756 s;
		// SlideOutText uses the remaining 7.2 percent, which is 0.144 s.
		float spineApproxTimeToMove = (spineDuration * 0.928f) - 0.1f;

		clusterDisplayText.DOFade(1f, 1f);
		subText.DOFade(1f, 1f);

		switch(direction)
		{
			case TextMoveDirection.LeftInRightOut:
				// Zero-duration tweens snap the texts to the offset start before the eased move
				// back to rest.
				clusterDisplayText.rectTransform.DOAnchorPosX(startDisplayPos.x + xAmount, 0f);
				subText.rectTransform.DOAnchorPosX(startSubPos.x - xAmount, 0f);

				clusterDisplayText.rectTransform.DOAnchorPosX(startDisplayPos.x, spineApproxTimeToMove).SetEase(Ease.OutSine);
				subText.rectTransform.DOAnchorPosX(startSubPos.x, spineApproxTimeToMove).SetEase(Ease.OutSine);
				break;
			case TextMoveDirection.RightInLeftOut:
				clusterDisplayText.rectTransform.DOAnchorPosX(startDisplayPos.x - xAmount, 0f);
				subText.rectTransform.DOAnchorPosX(startSubPos.x + xAmount, 0f);

				clusterDisplayText.rectTransform.DOAnchorPosX(startDisplayPos.x, spineApproxTimeToMove).SetEase(Ease.OutSine);
				subText.rectTransform.DOAnchorPosX(startSubPos.x, spineApproxTimeToMove).SetEase(Ease.OutSine);
				break;
		}
	}

	public void SlideOutText()
	{
		// Refreshes spineDuration and stops tweens targeting the Text components, such as the
		// SlideInText fades, before the exit tweens start.
		GetDuration();

		clusterDisplayText.DOKill();

		subText.DOKill();

		float clusterTime = spineDuration * 0.072f;
		clusterDisplayText.DOFade(0f, clusterTime);
		subText.DOFade(0f, clusterTime);

		switch(direction)
		{
			case TextMoveDirection.LeftInRightOut:
				// The exit goes to the side opposite the entry; for LeftInRightOut the title
				// enters from plus xAmount and leaves toward minus xAmount.
				clusterDisplayText.rectTransform.DOAnchorPosX(startDisplayPos.x - xAmount, clusterTime).SetEase(Ease.OutSine);
				subText.rectTransform.DOAnchorPosX(startSubPos.x + xAmount, clusterTime).SetEase(Ease.OutSine);
				break;
			case TextMoveDirection.RightInLeftOut:
				clusterDisplayText.rectTransform.DOAnchorPosX(startDisplayPos.x + xAmount, clusterTime).SetEase(Ease.OutSine);
				subText.rectTransform.DOAnchorPosX(startSubPos.x - xAmount, clusterTime).SetEase(Ease.OutSine);
				break;
		}
	}

	public void ChangeDisplayText(string newText)
	{
		StartCoroutine(ChangeDisplayTextRoutine(newText));
	}
	
	IEnumerator ChangeDisplayTextRoutine(string newText)
	{
		float duration = 1f;
		
		// Fades out over a third of a second, swaps the text, then fades back in over another
		// third.
		clusterDisplayText.DOFade(0f, duration / 3);
		yield return new WaitForSeconds(duration / 3);

		clusterDisplayText.text = newText;

		clusterDisplayText.DOFade(1f, duration / 3);
	}

	void ResetText()
	{
		clusterDisplayText.transform.localPosition = startDisplayPos;
		subText.transform.localPosition = startSubPos;
	}

	/// <summary>
	/// Scales each listed spine to 0.7 and moves its anchored position to 70 percent, so (100, 50)
	/// becomes (70, 35); each position tween calls MoveIgnoreSpineOut when it finishes.
	/// </summary>
	public void ScaleSpines(float duration)
	{
		for(int i = 0; i < spinesToScale.Length; i++)
		{
			RectTransform rt = spinesToScale[i].GetComponent<RectTransform>();

			rt.DOScale(0.7f, duration);
			rt.DOAnchorPos(new Vector2(rt.anchoredPosition.x * 0.7f, rt.anchoredPosition.y * 0.7f), duration).OnComplete(MoveIgnoreSpineOut);
		}

		// Zero duration sets the container directly. An aspect of at least 1.7, such as 16:9 at
		// about 1.78, drops it 110 units, and narrower screens drop it 160.
		if(duration == 0f)
		{
			textContainer.localScale = new Vector3(0.7f, 0.7f, 0.7f);

			if(Camera.main.aspect >= 1.7f)
			{
				textContainer.anchoredPosition = new Vector3(textContainer.anchoredPosition.x, textContainer.anchoredPosition.y - 110f);	
			}
			else
			{
				textContainer.anchoredPosition = new Vector3(textContainer.anchoredPosition.x, textContainer.anchoredPosition.y - 160f);
			}
		}
		else
		{
			textContainer.DOScale(0.7f, duration);

			if(Camera.main.aspect >= 1.7f)
			{
				textContainer.DOAnchorPosY(textContainer.anchoredPosition.y - 110f, duration);	
			}
			else
			{
				textContainer.DOAnchorPosY(textContainer.anchoredPosition.y - 160f, duration);	
			}
		}
	}

	void MoveIgnoreSpineOut()
	{
		if(ignoreSpine != null && active)
		{
			// Skipping a spine that is already empty or leaving keeps later scale completions from
			// restarting its anim_out.
			if(ignoreSpine.AnimationState.ToString() != "empty" && ignoreSpine.AnimationState.ToString() != "anim_out")
			{
				ignoreSpine.AnimationState.SetAnimation(0, "anim_out", false);
			}
		}
	}
}
