/*
 * Drives a HUD leave button that opens the leave menu matching the current game scene. Visibility
 * is decided by its own Show, which checks the scene name, so scene loads and closing bottom menus
 * both go through Show.
 */
using UnityEngine.SceneManagement;

namespace IxdeTo.PokerWorld.Buttons
{
    public class LeaveHUDButton : BaseHUDButton
    {
        public override void OnClick()
        {
            Scene activeScene = SceneManager.GetActiveScene();
            // Poker, Blackjack and Slots each open their own leave menu, and any other scene name
            // does nothing.
            switch (activeScene.name)
            {
                case "Poker":
                {
                    MenuManager.Instance.Show<LeavePokerMenu>();
                    break;
                }
                case "Blackjack":
                {
                    MenuManager.Instance.Show<LeaveBlackjackMenu>();
                    break;
                }
                case "Slots":
                {
                    MenuManager.Instance.Show<LeaveSlotsMenu>();
                    break;
                }
            }
        }


        public override void Show()
        {
            Scene scene = SceneLoader.Instance.GetActiveScene();
            
            // The button shows only in Slots or Blackjack, and every other scene name hides it.
            switch (scene.name)
            {
                case "Slots":
                case "Blackjack": base.Show(); break;
                default: Hide(); break;
            }
        }


        public override void OnMenuActiveStateChanged(BaseMenu menu, bool active)
        {
            if (menu.MenuType == MenuType.BOTTOM)
            {
                if (active)
                {
                    Hide();
                }
                else
                {
                    // Calls Show, which repeats the scene check.
                    Show();
                }
            }
        }


        public override void Hide()
        {
            base.Hide();
        }


        public override void OnSceneLoaded(Scene scene, LoadSceneMode mode)
        {
            Show();
        }
    }
}
