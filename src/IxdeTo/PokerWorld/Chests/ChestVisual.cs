/*
 * Drives a Spine SkeletonGraphic on a UI chest by storing the wanted animation, skin and loop
 * flag, then applying them now or after a delay, and fades its alpha with DOTween. Awake caches
 * the component and applies the serialized defaults, so later calls rely on it having run.
 * Regaining focus re-applies the stored state.
 */
using DG.Tweening;
using IxdeTo.PokerWorld.Chests.Spines;
using Spine.Unity;
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace IxdeTo.PokerWorld.Chests
{
	[RequireComponent(typeof(SkeletonGraphic))]
	public class ChestVisual : MonoBehaviour
	{
		[SerializeField] private AnimationName m_DefaultAnimation = AnimationName.idle_closed;
		[SerializeField] private SkinName m_DefaultSkin;
		[SerializeField] private bool m_LoopOnAwake = true;
		[SerializeField] private Texture m_DefaultTexture;

		/// <summary>
		/// Seconds per animation, for callers to time follow-up steps; idle_closed and open_idle
		/// are listed as 0.
		/// </summary>
		public Dictionary<AnimationName, float> AnimationDurations = new Dictionary<AnimationName, float>() {
			{ AnimationName.close, 0.5f },
			{ AnimationName.close_glow, 0.5f },
			{ AnimationName.idle_closed, 0f },
			{ AnimationName.idle_closed_glow, 1.667f },
			{ AnimationName.idle_closed_wiggle, 1.667f },
			{ AnimationName.idle_closed_wiggle_glow, 1.667f },
			{ AnimationName.intro, 0.733f },
			{ AnimationName.open, 0.6f },
			{ AnimationName.open_glow, 0.833f },
			{ AnimationName.open_idle, 0f },
			{ AnimationName.open_idle_glow, 1.333f },
			{ AnimationName.open_short, 0.567f },
			{ AnimationName.ribbon_ornament_fade, 0.333f }
		};

		private SkeletonGraphic m_SkeletonGraphic;

		public AnimationName Animation { get; private set; }
		public SkinName Skin { get; private set; }
		public bool Loop { get; private set; }

		private void Awake()
		{
			m_SkeletonGraphic = GetComponent<SkeletonGraphic>();
			// SetMaterialDirty makes the UI graphic rebuild its material so the new texture shows.
			m_SkeletonGraphic.material.mainTexture = m_DefaultTexture;
			m_SkeletonGraphic.SetMaterialDirty();

			SetValues(m_DefaultAnimation, m_DefaultSkin, m_LoopOnAwake, 0f);
			SetAlpha(1f, 0f);
		}

		public void SetValues(AnimationName animationName, SkinName skinName, bool loop, float delay = 0f)
		{
			Animation = animationName;
			Skin = skinName;
			Loop = loop;

            if (delay > 0f)
            {
				// The properties change at once, but the skeleton keeps its old state until the
				// delay ends.
				Invoke(nameof(UpdateSkeletonGraphic), delay);
            }
            else
            {
				UpdateSkeletonGraphic();
			}
		}

		public void SetAlpha(float alpha, float time)
		{
			// Before Awake the cached reference is null, so a call at that point does nothing.
			if (m_SkeletonGraphic == null)
			{
				return;
			}

			alpha = Mathf.Clamp01(alpha);

			// For example, SetAlpha(0.5f, 0.3f) tweens alpha to 0.5 over 0.3 seconds, while a time
			// of 0 or less sets a white tint at once.
			if (time <= 0f)
			{
				m_SkeletonGraphic.color = new Color(1f, 1f, 1f, alpha);
			}
			else
			{
				m_SkeletonGraphic.DOFade(alpha, time);
			}
		}

		private void OnApplicationFocus(bool focus)
		{
			if (focus)
			{
				UpdateSkeletonGraphic();
			}
		}

		private void UpdateSkeletonGraphic()
		{
			if (m_SkeletonGraphic == null)
			{
				throw new NullReferenceException("Could not find a reference to the SkeletonGraphic");
			}

			Spine.Skin targetSkin = m_SkeletonGraphic.SkeletonData.FindSkin(Skin.ToString());

			if (targetSkin == null)
			{
				throw new NullReferenceException("Could not find a skin of type: " + Skin.ToString());
			}

			m_SkeletonGraphic.Skeleton.SetSkin(targetSkin);
			// Resetting slots to the setup pose clears attachments left by the previous skin
			// before the animation starts on track 0.
			m_SkeletonGraphic.Skeleton.SetSlotsToSetupPose();
			m_SkeletonGraphic.AnimationState.SetAnimation(0, Animation.ToString(), Loop);
			m_SkeletonGraphic.AnimationState.Apply(m_SkeletonGraphic.Skeleton);
		}
	}
}
