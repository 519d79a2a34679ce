/*
 * Contracts for running one loaded challenge, for loading offline or online challenges by id, and
 * for creating an offline game from a GameSpec.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Yaht3D.SharedGame.Models.GameSetup;
using Yaht3D.SharedGame.Models.InGame;
using Yaht3D.SharedGame.Services;

namespace Yaht3D.SharedGame.ChallengeManagers
{
    /// <summary>
    /// Actions take no challenge id because each manager is bound to the challenge it was loaded
    /// for.
    /// </summary>
    public interface IChallengeManager
    {
        event EventHandler ChallengeStarted;
        event EventHandler ChallengeTurnTaken;
        /// <summary>
        /// Carries the final score of each player when the challenge ends.
        /// </summary>
        event EventHandler<List<PlayerFinalScore>> ChallengeFinished;

        GameData GameData { get; }

        GameSpec GameSpec { get; }

        ScorecardSpec ScorecardSpec { get; }

        bool IsChallengeActive { get; }

        void RollDice();
        void HoldDie(string dieId);
        void UnholdDie(string dieId);
        void SelectScore(string scoreType);
        void EndTurn();
        Task Start();
    }

    public interface IChallengeManagerFactory
    {
        Task<IChallengeManager> LoadOfflineChallenge(OfflineGameType offlineGameType, string challengeId);
        Task<IChallengeManager> LoadOnlineChallenge(string challengeId);
    }

    public interface IOfflineGameFactory
    {
        Task<string> CreateGame(GameSpec gameSpec);
    }
}
