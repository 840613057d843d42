/*
 * Drives a world-scene HUD button that scrolls the camera to the cheapest active spot when clicked
 * and slides vertically in or out as camera focus changes cluster. Visibility follows the active
 * scene and bottom menus, while cluster events only move it between two serialized Y positions.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.SceneManagement;

namespace IxdeTo.PokerWorld.Buttons
{
    public class HomeHUDButton : BaseHUDButton
    {
        [SerializeField] private float m_ShowPositionY;
        [SerializeField] private float m_HidePositionY;

        public override void Show()
        {
            base.Show();
        }


        public override void Hide()
        {
            base.Hide();
        }


        public override void OnClick()
        {
            Spot spot = WorldManager.Instance.GetCheapestActiveSpot();
            // The scroll lasts 0.75 s with InOutSine easing.
            CameraControl.Instance.ScrollTo(spot.transform, 0.75f, Ease.InOutSine);
        }


        private void Animate(bool animateIn)
        {
            RectTransform rect = (RectTransform)transform;
            // Killing the running slide first lets a later cluster event reverse an unfinished
            // one.
            rect.DOKill();

            float endY = animateIn ? m_ShowPositionY : m_HidePositionY;
            Ease ease = animateIn ? Ease.OutBack : Ease.InBack;

            rect.DOAnchorPosY(endY, 0.25f).SetEase(ease);
        }


        public override void OnClusterDetected(ClusterID cluster)
        {
            // The button slides out while the detected cluster is the one in GameProgressInfo, and
            // slides in for any other cluster.
            if (GameProgressInfo.Instance.ClusterID == cluster)
            {
                Animate(false);
            }
            else
            {
                Animate(true);
            }
        }


        public override void OnClusterLostFocus()
        {
            Animate(true);
        }


        public override void OnSceneLoaded(Scene scene, LoadSceneMode mode)
        {
            ShowIfWorldScene();
        }


        public override void OnMenuActiveStateChanged(BaseMenu menu, bool active)
        {
            // Hides while a bottom menu is open and rechecks the scene when it closes.
            if (menu.MenuType == MenuType.BOTTOM)
            {
                if (active)
                {
                    Hide();
                }
                else
                {
                    ShowIfWorldScene();
                }
            }
        }


        private void ShowIfWorldScene()
        {
            Scene activeScene = SceneManager.GetActiveScene();
            switch (activeScene.name)
            {
                case "WorldSceneNewV3": Show(); break;
                default: Hide(); break;
            }
        }


        public override void OnShownAnimatedTrophy(Spot spot)
        {
            Hide();
            Hold = true;
        }
    }
}
