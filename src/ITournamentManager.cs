/// <summary>
/// Contract to set up, start, end or resume a saved tournament.
/// </summary>
public interface ITournamentManager
{
    void Init();
    bool StartTournament(TournamentInfo tournamentInfo);
    void EndTournament();
    bool StartSavedTournament();
}
