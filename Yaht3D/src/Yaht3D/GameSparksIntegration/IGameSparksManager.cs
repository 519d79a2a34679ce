/*
 * Contract for the online challenge backend. It covers device authentication, matchmaking,
 * per-challenge dice, hold, score and turn actions, and challenge queries. Availability, user and
 * challenge lifecycle changes are raised as events carrying GameData.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Yaht3D.SharedGame.Models.InGame;

namespace Yaht3D.GameSparksIntegration
{
    public interface IGameSparksManager
    {
        event EventHandler<bool> IsAvailableChanged;
        event EventHandler<string> AuthenticatedUserChanged;
        event EventHandler<GameData> ChallengeStarted;
        event EventHandler<GameData> ChallengeTurnTaken;
        event EventHandler<GameData> ChallengeWon;
        event EventHandler<GameData> ChallengeLost;
        event EventHandler<GameData> ChallengeDrawn;

        void Awake();
        Task AuthenticateDevice();
        void FindMatch(string matchShortCode);
        Task<GameData> GetChallenge(string challengeId);
        /// <summary>
        /// These actions return nothing, so callers see their effects only through the events or a
        /// later GetChallenge.
        /// </summary>
        void RollDice(string challengeId);
        void HoldDie(string challengeId, string dieId);
        void UnholdDie(string challengeId, string dieId);
        void SelectScore(string challengeId, string score);
        void EndTurn(string challengeId);
        Task SurrenderChallenge(string challengeId);
        Task<List<string>> ListChallenges();
        Task<bool> IsChallengeRunning(string challengeId);
    }
}
