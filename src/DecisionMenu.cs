/*
 * Sets up a two-button confirmation dialog from the DecisionMenuType passed as the first argument
 * to Show. Each case sets the title and message, mostly from LanguageManager keys, and stores a
 * callback and a label for each button. In every case the left callback is Hide. The right
 * callback opens another menu or a URL, resets the save, buys an item, sends feedback email or
 * logs out. The callbacks stay on the instance until the next Show replaces them, so a type with
 * no case keeps the previous texts and actions.
 */
using DG.Tweening;
using System;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// This menu offers the player actions to confirm.
/// It can contain messages or settings to set.
/// </summary>
public class DecisionMenu : BaseMenu
{
	public Action leftButtonAction;
	public Text leftButtonText;
	public Action rightButtonAction;
	public Text rightButtonText;
	public Text titleText;
	public Text messageText;

	/// <summary>
	/// args[0] must be a boxed DecisionMenuType; an empty args array or a different type makes the
	/// code below throw. base.Show receives the full array.
	/// </summary>
	public override void Show(params object[] args)
	{
		base.Show(args);

		AnimateInFromCenter();

		DecisionMenuType type = (DecisionMenuType)args[0];

		switch (type)
		{
			case DecisionMenuType.NOT_ENOUGH_CHIPS_STATUS_SYMBOL:
				titleText.text = LanguageManager.GetText("NOT_ENOUGH_CHIPS_TITLE").ToUpper();
				messageText.text = LanguageManager.GetText("NOT_ENOUGH_CHIPS_STATUS_SYMBOL");

				leftButtonAction = Hide;
				leftButtonText.text = LanguageManager.GetText("NO").ToUpper();

				// The lambda runs only when the right button is clicked. Its string argument is
				// passed to ShopMenu along with the chips tab.
				rightButtonAction = () => MenuManager.Instance.Show<ShopMenu>(ShopMenu.ShopTab.CHIPS, "notEnoughChipsMenu");
				rightButtonText.text = LanguageManager.GetText("YES").ToUpper();

				break;

			case DecisionMenuType.NOT_ENOUGH_CHIPS_SLOTS:
				titleText.text = LanguageManager.GetText("NOT_ENOUGH_CHIPS_TITLE").ToUpper();
				messageText.text = LanguageManager.GetText("NOT_ENOUGH_CHIPS_SLOTS");

				leftButtonAction = Hide;
				leftButtonText.text = LanguageManager.GetText("NO").ToUpper();

				rightButtonAction = () => MenuManager.Instance.Show<ShopMenu>(ShopMenu.ShopTab.CHIPS, "notEnoughChipsMenu");
				rightButtonText.text = LanguageManager.GetText("YES").ToUpper();

				break;

			case DecisionMenuType.NOT_ENOUGH_TICKETS:
				titleText.text = LanguageManager.GetText("NOT_ENOUGH_TICKETS_TITLE").ToUpper();
				messageText.text = LanguageManager.GetText("NOT_ENOUGH_TICKETS_MESSAGE");

				leftButtonAction = Hide;
				leftButtonText.text = LanguageManager.GetText("NO").ToUpper();

				rightButtonAction = () => MenuManager.Instance.Show<ShopMenu>(ShopMenu.ShopTab.TICKETS, "notEnoughTicketsMenu");
				rightButtonText.text = LanguageManager.GetText("YES").ToUpper();

				break;

			case DecisionMenuType.TIP_NOT_ENOUGH_TICKETS:
				// The key is built from the enum member's name, so TIP_NOT_ENOUGH_TICKETS reads
				// "TIP_NOT_ENOUGH_TICKETS_TITLE"; renaming the member changes the keys it looks
				// up.
				titleText.text = LanguageManager.GetText(type + "_TITLE").ToUpper();
				messageText.text = LanguageManager.GetText(type + "_MESSAGE");

				leftButtonAction = Hide;
				leftButtonText.text = LanguageManager.GetText("NO").ToUpper();

				rightButtonAction = () => MenuManager.Instance.Show<NotoriousMenu>();
				rightButtonText.text = LanguageManager.GetText("YES").ToUpper();

				break;

			case DecisionMenuType.NOT_ENOUGH_REPUTATION:
				titleText.text = LanguageManager.GetText("NOT_HIGH_ENOUGH_LEVEL_TITLE").ToUpper();
				messageText.text = LanguageManager.GetText("NOT_HIGH_ENOUGH_LEVEL_MESSAGE");

				leftButtonAction = Hide;
				// Labelled OK, but it still only hides the dialog; the right button offers the way
				// to gain reputation.
				leftButtonText.text = LanguageManager.GetText("OK").ToUpper();

				rightButtonAction = () => MenuManager.Instance.Show<StatusSymbolMenu>();
				rightButtonText.text = LanguageManager.GetText("NOT_ENOUGH_REPUTATION_GET_ITEMS").ToUpper();

				break;

			case DecisionMenuType.TIP_NOT_ENOUGH_REPUTATION:
				titleText.text = LanguageManager.GetText(type + "_TITLE").ToUpper();
				messageText.text = LanguageManager.GetText(type + "_MESSAGE");

				leftButtonAction = Hide;
				leftButtonText.text = LanguageManager.GetText("NO").ToUpper();

				rightButtonAction = () => MenuManager.Instance.Show<StatusSymbolMenu>();
				rightButtonText.text = LanguageManager.GetText("YES").ToUpper();

				break;

			case DecisionMenuType.DO_SURVEY:
				// These texts are fixed English strings, not localized keys. The right button
				// opens GameConfig.SURVEY_URL in the browser through Application.OpenURL.
				titleText.text = "SURVEY";
				messageText.text = "Please help us to improve our game and give us some feedback about the game.";

				leftButtonAction = Hide;
				leftButtonText.text = LanguageManager.GetText("NO THANKS").ToUpper();

				rightButtonAction = () => Application.OpenURL(GameConfig.SURVEY_URL);
				rightButtonText.text = "DO SURVEY";

				break;

			case DecisionMenuType.RESET_PROGRESS:
				titleText.text = LanguageManager.GetText("RESET_PROGRESS").ToUpper();
				messageText.text = LanguageManager.GetText("RESET_PROGRESS_CONTENT");

				leftButtonAction = Hide;
				leftButtonText.text = LanguageManager.GetText("NO").ToUpper();

				// Confirming calls GameManager.ResetSave; the dialog is already hidden by then.
				rightButtonAction = () => GameManager.Instance.ResetSave();
				rightButtonText.text = LanguageManager.GetText("RESET").ToUpper();

				break;

			case DecisionMenuType.STATUS_SYMBOL_WARNING:
				titleText.text = LanguageManager.GetText("STATUS_SYMBOL_WARNING_TITLE").ToUpper();
				messageText.text = LanguageManager.GetText("STATUS_SYMBOL_WARNING_SUBTITLE");

				leftButtonAction = Hide;
				leftButtonText.text = LanguageManager.GetText("NO").ToUpper();

				// args[1] is captured and cast only when the button is clicked, so it must be a
				// StatusSymbolMenuItem whenever this type is shown.
				rightButtonAction = () => ((StatusSymbolMenuItem)args[1]).BuyStatusSymbol();
				rightButtonText.text = LanguageManager.GetText("YES").ToUpper();

				break;

			case DecisionMenuType.NEW_AVATARS_INFO:
				titleText.text = LanguageManager.GetText("NEW_AVATARS_INFO_TITLE").ToUpper();
				messageText.text = LanguageManager.GetText("NEW_AVATARS_INFO_SUBTITLE");

				leftButtonAction = Hide;
				leftButtonText.text = LanguageManager.GetText("NO").ToUpper();

				rightButtonAction = () => MenuManager.Instance.Show<SocialMenu>(SocialMenuTab.Profile);
				rightButtonText.text = LanguageManager.GetText("YES").ToUpper();

				break;

			case DecisionMenuType.FREE_CHIPS_DISABLED:
				titleText.text = LanguageManager.GetText("FREE_CHIPS_DISABLED_TITLE").ToUpper();
				messageText.text = LanguageManager.GetText("FREE_CHIPS_DISABLED_MESSAGE");

				leftButtonAction = Hide;
				leftButtonText.text = LanguageManager.GetText("NO_THANKS").ToUpper();

				rightButtonAction = () => MenuManager.Instance.Show<ShopMenu>(ShopMenu.ShopTab.CHIPS, "FreeChipsDisabled");
				rightButtonText.text = LanguageManager.GetText("NEW_STATUS_SYMBOL_AVAILABLE_BUTTON2").ToUpper();

				break;

			case DecisionMenuType.NOT_ENOUGH_CHIPS_BLACKJACK:
				// Opened by DoubleButton when the user's chips are below the current hand's bet.
				titleText.text = LanguageManager.GetText("NOT_ENOUGH_CHIPS_TITLE").ToUpper();
				messageText.text = LanguageManager.GetText("NOT_ENOUGH_CHIPS_BLACKJACK");

				leftButtonAction = Hide;
				leftButtonText.text = LanguageManager.GetText("OK").ToUpper();

				rightButtonAction = () => MenuManager.Instance.Show<ShopMenu>(ShopMenu.ShopTab.CHIPS, "notEnoughChipsBlackjack");
				rightButtonText.text = LanguageManager.GetText("BUY_MORE").ToUpper();

				break;

			case DecisionMenuType.NOT_ENOUGH_CHIPS_BLACKJACK_SPLIT:
				// Opened by SplitButton under the same chip check as DoubleButton; the shop source
				// string differs so the two cases can be told apart.
				titleText.text = LanguageManager.GetText("NOT_ENOUGH_CHIPS_TITLE").ToUpper();
				messageText.text = LanguageManager.GetText("NOT_ENOUGH_CHIPS_BLACKJACK_SPLIT");

				leftButtonAction = Hide;
				leftButtonText.text = LanguageManager.GetText("OK").ToUpper();

				rightButtonAction = () => MenuManager.Instance.Show<ShopMenu>(ShopMenu.ShopTab.CHIPS, "notEnoughChipsBlackjackSplit");
				rightButtonText.text = LanguageManager.GetText("BUY_MORE").ToUpper();

				break;

			case DecisionMenuType.GAME_FEEDBACK:
				titleText.text = LanguageManager.GetText("FEEDBACK").ToUpper();
				messageText.text = LanguageManager.GetText("FEEDBACK_IMPROVE_MESSAGE");

				leftButtonAction = Hide;
				leftButtonText.text = LanguageManager.GetText("NO_THANKS").ToUpper();

				// The feedback action is recorded through GameEvents first, and only then is the
				// email opened.
				rightButtonAction = () =>
				{
					GameEvents.GameActionDone("Feedback_SendEmail");
					GameManager.Instance.OpenFeedbackEmail();
				};
				rightButtonText.text = LanguageManager.GetText("SEND_EMAIL").ToUpper();
				break;

			case DecisionMenuType.BACKEND_LOGOUT:
				titleText.text = LanguageManager.GetText("LOGOUT").ToUpper();
				messageText.text = LanguageManager.GetText("BACKEND_LOGOUT_CONTENT");

				leftButtonAction = Hide;
				leftButtonText.text = LanguageManager.GetText("NO").ToUpper();

				// On confirm, in order: player deletion is requested, the GameSparks
				// authentication flags are changed, and the settings menu runs its Logout.
				rightButtonAction = () =>
				{
					SocialManager.Instance.RequestDeletePlayer();
					SocialManager.Instance.SetGameSparksAuthentication(false, true);
					MenuManager.Instance.GetBottomMenu<SettingsMenu>().GetComponent<SettingsMenu>().Logout();
				};
				rightButtonText.text = LanguageManager.GetText("LOGOUT").ToUpper();
				break;
		}
	}

	/// <summary>
	/// The dialog hides before the callback runs, so a callback that opens another menu such as the
	/// shop does so after this one has closed. With the default left callback, Hide runs twice. The
	/// null check covers a dialog whose Show assigned no action.
	/// </summary>
	public void LeftButtonClicked()
	{
		Hide();

		if (leftButtonAction != null)
		{
			leftButtonAction();
		}
	}

	/// <summary>
	/// Same order as the left button: hide first, then run the stored right action if there is one.
	/// </summary>
	public void RightButtonClicked()
	{
		Hide();

		if (rightButtonAction != null)
		{
			rightButtonAction();
		}
	}
}
