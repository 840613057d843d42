/*
 * Shows a play popup for a boat spot and, on click, requests that spot's tournament. Show titles
 * the popup by tournament type. For slots with a free spin available, it adds a notice and makes
 * the panel taller. OnClick copies the spot's id and level lock onto the tournament info before
 * requesting it.
 */
using UnityEngine;
using UnityEngine.UI;

public class BoatPlayPopup : InfoPopup
{
    [SerializeField]
    private Text _title;

    [SerializeField]
    private Text _message;

    [SerializeField]
    private RectTransform _popup;

    public override void Show(BoatSpot boatSpot)
    {
        TournamentInfo boatTournament = Singleton<TournamentManager>.Instance.GetBoatTournament(boatSpot.TournamentID);
        _title.text = LanguageManager.GetText(boatTournament.tournamentType).ToUpper();
        // Text and height are reset on every Show, so a notice from an earlier slots showing does
        // not linger. The panel is 160 high without a notice and 200 with one.
        _message.text = "";
        _popup.sizeDelta = new Vector2(_popup.rect.width, 160f);
        switch (boatTournament.tournamentType)
        {
            case TournamentType.SLOTS:
                if (Singleton<SlotsManager>.Instance.IsFreeSpinAvailable)
                {
                    _message.text = LanguageManager.GetText("FREE_SPIN_AVAILABLE");
                    _popup.sizeDelta = new Vector2(_popup.rect.width, 200f);
                }
                break;
            case TournamentType.POKER:
                break;
            case TournamentType.BLACKJACK:
                break;
        }
        base.Show(boatSpot);
    }

    public void OnClick()
    {
        TournamentInfo t = Singleton<TournamentManager>.Instance.GetBoatTournament(boatSpot.TournamentID);
        // The spot's id and level lock are written onto the tournament info so the request carries
        // them.
        t.spotId = boatSpot.SpotId;
        t.userLevelLock = boatSpot.UserLevelLock;
        MapEvents.RequestTournament(t);
    }
}
