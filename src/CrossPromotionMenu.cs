using UnityEngine;

/// <summary>
/// Shows the promoted game. At the end of the game (args[0] true) it opens in place of the
/// EndAnimationPopup, so closing it goes on with the end animation as that popup does.
/// </summary>
public class CrossPromotionMenu : BaseMenu
{
    [SerializeField] private string m_PromotionURL;

    private bool _endGame;

    public override void Show(params object[] args)
    {
        base.Show(args);
        _endGame = args.Length > 0 && (bool)args[0];
        AnimateInFromCenter();
    }

    public override void Hide()
    {
        base.Hide();
        if (_endGame)
        {
            _endGame = false;
            MapEvents.ClickedEndAnimationPopup();
        }
    }

    public void OnClickPlay()
    {
        Application.OpenURL(m_PromotionURL);
        CrossPromotionManager.Instance.StopShowing();
        Hide();
    }
}
