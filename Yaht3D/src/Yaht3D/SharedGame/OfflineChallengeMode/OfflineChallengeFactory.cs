/*
 * Turns a challenge spec into a new single-player game and stores it. It builds a GameSpec from
 * the challenge's dice and scorecard, names it after the challenge number and adds one human
 * player with id "1". GameDataFactory then creates the starting game data. The data and then the
 * spec are saved under the Challenge game type, with the spec keyed by the challenge id carried in
 * the data. That same id is returned to the caller.
 */
using System;
using System.Threading.Tasks;
using Yaht3D.SharedGame.Models.GameSetup;
using Yaht3D.SharedGame.Services;
using Yaht3D.SharedGame.ChallengeManagers;
using Yaht3D.SharedGame.Models.InGame;

namespace Yaht3D.SharedGame.OfflineChallengeMode
{
    public class OfflineChallengeFactory : IOfflineChallengeFactory
    {
        private readonly IOfflineGamePersistenceService _offlineGamePersistenceService;

        public OfflineChallengeFactory(IOfflineGamePersistenceService offlineGamePersistenceService)
        {
            _offlineGamePersistenceService = offlineGamePersistenceService;
        }

        public async Task<string> CreateGame(OfflineChallengeSpec challengeSpec)
        {
            var gameSpec = new GameSpec
            {
                DiceDefinition = challengeSpec.DiceDefinition,
                Name = challengeSpec.ChallengeNumber.ToString(),
                ScorecardDefinition = challengeSpec.ScorecardDefinition,
                PlayersDefinition = new PlayersDefinition
                {
                    new PlayerDetails
                    {
                        Id = "1",
                        ComputerDifficulty = string.Empty,
                        Name = string.Empty,
                        PlayerType = "Human"
                    }
                }
            };
            var gameData = GameDataFactory.CreateGameData(gameSpec);

            await _offlineGamePersistenceService.SaveGame(OfflineGameType.Challenge, gameData);
            await _offlineGamePersistenceService.SaveGameSpec(OfflineGameType.Challenge, gameSpec, gameData.ChallengeId);
            return gameData.ChallengeId;
        }

    }
}
