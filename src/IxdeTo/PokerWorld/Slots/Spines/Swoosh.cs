/*
 * Plays a single Spine "active" animation on a SkeletonGraphic, with the skin chosen from a
 * SwooshColor. A positive amount also starts a WinAmountText in the same colour.
 */
using UnityEngine;
using Spine.Unity;

using IxdeTo.PokerWorld.Slots.Spines;

namespace IxdeTo.PokerWorld.Slots.Spines
{
    [RequireComponent(typeof(SkeletonGraphic))]
    public class Swoosh : MonoBehaviour
    {
        [SerializeField] private WinAmountText m_WinAmountText = null;

        private SkeletonGraphic m_SkeletonGraphic;

        private bool m_ShowWinAmount = true;

        private void Awake()
        {
            m_SkeletonGraphic = GetComponent<SkeletonGraphic>();
        }

        public void PlayAnimation(SwooshColor color, long amount = 0)
        {
            // The skin is looked up by the lower-cased enum name, so each SwooshColor needs a skin
            // of that exact name.
            m_SkeletonGraphic.Skeleton.SetSkin(m_SkeletonGraphic.SkeletonData.FindSkin(color.ToString().ToLower()));
            // Resets slot attachments so that nothing from the previous skin remains.
            m_SkeletonGraphic.Skeleton.SetSlotsToSetupPose();
            m_SkeletonGraphic.AnimationState.SetAnimation(0, "active", false);
            // Applying at once poses the skeleton before the next render, so the new skin does not
            // show in a stale pose.
            m_SkeletonGraphic.AnimationState.Apply(m_SkeletonGraphic.Skeleton);

            if (m_ShowWinAmount && amount > 0)
            {
                m_WinAmountText.Init(color, amount, 0.1f);
            }
        }
    }
}
