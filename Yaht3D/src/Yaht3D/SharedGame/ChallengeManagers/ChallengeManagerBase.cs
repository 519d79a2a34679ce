/*
 * Abstract base for challenge managers. Subclasses implement the game actions (start, roll, hold,
 * unhold, select score, end turn) and call the protected Raise methods to notify subscribers of
 * the three events. Totals come from ScoringService applied to each player's scorecard in
 * GameData, so a subclass must set both before any score lookup or finish event.
 */
using Yaht3D.SharedGame.Models.GameSetup;
using Yaht3D.SharedGame.Models.InGame;
using Yaht3D.SharedGame.Services;

namespace Yaht3D.SharedGame.ChallengeManagers;

public abstract class ChallengeManagerBase : IChallengeManager
{
    public event EventHandler ChallengeStarted;
    public event EventHandler ChallengeTurnTaken;
    public event EventHandler<List<PlayerFinalScore>> ChallengeFinished;

    protected IScoringService ScoringService { get; set; }
    public GameData GameData { get; protected set; }
    public GameSpec GameSpec { get; protected set; }
    public ScorecardSpec ScorecardSpec { get; protected set; }
    public bool IsChallengeActive => true;

    protected void RaiseChallengeStartedEvent()
    {
        ChallengeStarted?.Invoke(this, EventArgs.Empty);
    }

    protected void RaiseChallengeTurnTakenEvent()
    {
        ChallengeTurnTaken?.Invoke(this, EventArgs.Empty);
    }

    protected void RaiseChallengeFinishedEvent()
    {
        List<PlayerFinalScore> playerFinalScores = new List<PlayerFinalScore>();
        foreach (PlayerDetails player in GameData.Players)
        {
            // Builds one final score per player in GameData.Players order, totalling each
            // scorecard through GetTotalScore; the list is built even when no handler is attached.
            playerFinalScores.Add(new PlayerFinalScore{Id = player.Id, Name = player.Name, Score = GetTotalScore(player.Id), PlayerType = player.PlayerType});
        }
        ChallengeFinished?.Invoke(this, playerFinalScores);
    }

    public abstract Task Start();
    public abstract void EndTurn();
    public abstract void HoldDie(string dieId);
    public abstract void RollDice();
    public abstract void SelectScore(string scoreType);
    public abstract void UnholdDie(string dieId);

    public int GetTotalScore(string playerId)
    {
        Scorecard scorecard = GameData.ScorecardByPlayer[playerId];
        return ScoringService.GetTotalScore(scorecard);
    }
}
