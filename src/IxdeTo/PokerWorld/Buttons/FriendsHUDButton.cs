/*
 * Drives the HUD friends button, visible in the slots, blackjack and world scenes but not on the
 * Steam build. It hides while a bottom menu is open or after an animated trophy is shown. A click
 * checks the connection first. It opens the social menu's friends tab only when the refer-friend
 * save key exists and the social manager is authenticated; otherwise it opens the upsell popup.
 * Friend-request updates toggle an alert badge, and invite messages are passed to the attached
 * message view.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

namespace IxdeTo.PokerWorld.Buttons
{
    public class FriendsHUDButton : BaseHUDButton
    {
        [SerializeField]
        private GameObject m_FriendInviteAlert;
        [SerializeField]
        private FriendInviteMessage m_FriendInviteMessage;

        public override void Show()
        {
            // On Steam builds Show falls through to Hide, so every path that shows the button
            // keeps it hidden there.
            if (GameManager.Instance.buildPlatform != BuildPlatform.Steam)
            {
                base.Show();
            } else
            {
                Hide();
            }
        }

        public override void Hide()
        {
            base.Hide();
        }

        public override void OnClick()
        {
            Singleton<InternetConnection>.Instance.CheckConnection(() =>
            {
                Singleton<InternetConnection>.Instance.ShowNoInternetConnectionMessage();
            }, () =>
            {
                if (Singleton<SaveAndLoadProxy>.Instance.HasKey("saveKeyReferFriend") && Singleton<SocialManager>.Instance.HasAuthentication())
                {
                    MenuManager.Instance.Show<SocialMenu>(SocialMenuTab.Friends);
                }
                else MenuManager.Instance.Show<FacebookUpsellPopupMenu>();
            });
        }

        public override void OnSceneLoaded(Scene scene, LoadSceneMode mode)
        {
            ShowForScene();
        }

        private void ShowForScene()
        {
            Scene currentScene = SceneManager.GetActiveScene();

            switch (currentScene.name)
            {
                case SceneNames.SLOTS_SCENE:
                case SceneNames.BLACKJACK_SCENE:
                case SceneNames.WORLD_SCENE:
                    Show();
                    break;

                default:
                    Hide();
                    break;
            }
        }

        public override void OnMenuActiveStateChanged(BaseMenu menu, bool active)
        {
            if (menu.MenuType != MenuType.BOTTOM) return;
            // Closing a bottom menu re-runs the scene check instead of showing the button
            // unconditionally.
            switch (active)
            {
                case true:
                    Hide();
                    break;

                default:
                    ShowForScene();
                    break;
            }
        }

        public override void OnShownAnimatedTrophy(Spot spot)
        {
            Hide();
            Hold = true;
        }

        public override void OnShowFriendsMessage(FriendInviteMessageType friendInviteMessageType, int friendRequests, string friendName)
        {
            m_FriendInviteMessage.Show(friendInviteMessageType, friendRequests, friendName);
        }

        public override void OnFriendRequestsUpdated(bool gotFriendRequests)
        {
            m_FriendInviteAlert.SetActive(gotFriendRequests);
        }
    }
}
