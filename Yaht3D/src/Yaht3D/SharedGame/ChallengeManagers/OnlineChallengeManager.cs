/*
 * Passes a networked challenge's player actions to the GameSparks manager, tagged with this
 * challenge's id, and keeps no game rules of its own. State comes back through the manager's
 * events. Each handler ignores events for other challenges, stores the GameData it receives and
 * raises the matching event from this class. Start must run first to subscribe and load the
 * challenge, and CleanUp removes those subscriptions.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Yaht3D.GameSparksIntegration;
using Yaht3D.SharedGame.ChallengeManagers.Scorecards.JokerRules;
using Yaht3D.SharedGame.Models.GameSetup;
using Yaht3D.SharedGame.Models.InGame;

namespace Yaht3D.SharedGame.ChallengeManagers
{
    class OnlineChallengeManager : IChallengeManager
    {
        private readonly IGameSparksManager _gameSparksManager;
        private readonly string _challengeId;
        public GameData GameData { get; private set; }

        public GameSpec GameSpec { get; }

        public ScorecardSpec ScorecardSpec { get; }

        /// <summary>
        /// Becomes true only when a ChallengeStarted event for this challenge arrives; nothing here
        /// sets it back to false.
        /// </summary>
        public bool IsChallengeActive { get; private set; }

        public event EventHandler ChallengeStarted;
        public event EventHandler ChallengeTurnTaken;
        public event EventHandler<List<PlayerFinalScore>> ChallengeFinished;

        public OnlineChallengeManager(IGameSparksManager gameSparksManager, string challengeId)
        {
            _gameSparksManager = gameSparksManager;
            _challengeId = challengeId;
        }

        public void EndTurn()
        {
            _gameSparksManager.EndTurn(_challengeId);
        }

        public void HoldDie(string dieId)
        {
            _gameSparksManager.HoldDie(_challengeId, dieId);
        }

        public void UnholdDie(string dieId)
        {
            _gameSparksManager.UnholdDie(_challengeId, dieId);
        }

        public void RollDice()
        {
            _gameSparksManager.RollDice(_challengeId);
        }

        public void SelectScore(string scoreType)
        {
            _gameSparksManager.SelectScore(_challengeId, scoreType);
        }

        public async Task Start()
        {
            // Handlers are attached before the challenge is fetched, so events raised while
            // GetChallenge is pending still reach this instance.
            _gameSparksManager.ChallengeStarted += OnChallengeStarted;
            _gameSparksManager.ChallengeTurnTaken += OnChallengeTurnTaken;
            _gameSparksManager.ChallengeLost += OnChallengeLost;
            _gameSparksManager.ChallengeWon += OnChallengeWon;
            _gameSparksManager.ChallengeDrawn += OnChallengeDrawn;
            this.GameData = await _gameSparksManager.GetChallenge(_challengeId);
        }

        /// <summary>
        /// Call this when done with the challenge. Otherwise the GameSparks manager keeps
        /// references to these handlers, and this instance keeps reacting to its events.
        /// </summary>
        public void CleanUp()
        {
            _gameSparksManager.ChallengeStarted -= OnChallengeStarted;
            _gameSparksManager.ChallengeTurnTaken -= OnChallengeTurnTaken;
            _gameSparksManager.ChallengeLost -= OnChallengeLost;
            _gameSparksManager.ChallengeWon -= OnChallengeWon;
            _gameSparksManager.ChallengeDrawn -= OnChallengeDrawn;
        }

        private void OnChallengeStarted(object sender, GameData gameData)
        {
            // The GameSparks manager raises events for every challenge, so the id check stops
            // other games from replacing this one's GameData.
            if (_challengeId == gameData.ChallengeId)
            {
                GameData = gameData;
                IsChallengeActive = true;
                ChallengeStarted?.Invoke(this, EventArgs.Empty);
            }
        }

        private void OnChallengeTurnTaken(object sender, GameData gameData)
        {
            if (_challengeId == gameData.ChallengeId)
            {
                GameData = gameData;
                ChallengeTurnTaken?.Invoke(this, EventArgs.Empty);
            }
        }

        private void OnChallengeWon(object sender, GameData gameData)
        {
            if (_challengeId == gameData.ChallengeId)
            {
                GameData = gameData;
                // Won, lost and drawn results all raise the same ChallengeFinished event with an
                // empty score list, so listeners cannot tell the outcome from the arguments.
                ChallengeFinished?.Invoke(this, new List<PlayerFinalScore>());
            }
        }

        private void OnChallengeLost(object sender, GameData gameData)
        {
            if (_challengeId == gameData.ChallengeId)
            {
                GameData = gameData;
                ChallengeFinished?.Invoke(this, new List<PlayerFinalScore>());
            }
        }

        private void OnChallengeDrawn(object sender, GameData gameData)
        {
            if (_challengeId == gameData.ChallengeId)
            {
                GameData = gameData;
                ChallengeFinished?.Invoke(this, new List<PlayerFinalScore>());
            }
        }

        public void CreateNewGame(List<PlayerDetails> participants)
        {
        }
    }
}
