/*
 * Creates challenge managers for two modes. Online managers wrap the _gameSparksManager and are
 * created only while it reports the challenge running. Offline managers are rebuilt from the saved
 * game data and game spec, with a scorecard spec and scoring service derived from the spec's
 * scorecard definition.
 */
using System;
using System.Threading.Tasks;
using Yaht3D.GameSparksIntegration;
using Yaht3D.SharedGame.Services;

namespace Yaht3D.SharedGame.ChallengeManagers;

/// <summary>
/// Provides Instances of ChallengeManagers.
/// </summary>
public class ChallengeManagerFactory : IChallengeManagerFactory
{
    private readonly IGameSparksManager _gameSparksManager;
    private readonly IOfflineGamePersistenceService _offlineGamePersistenceService;
    public ChallengeManagerFactory(IGameSparksManager gameSparksManager, IOfflineGamePersistenceService offlineGamePersistenceService)
    {
        _gameSparksManager = gameSparksManager;
        _offlineGamePersistenceService = offlineGamePersistenceService;
    }
    /// <summary>
    /// Returns null rather than throwing when the challenge is not running, so callers must check
    /// the result.
    /// </summary>
    public async Task<IChallengeManager?> LoadOnlineChallenge(string challengeId)
    {
        IChallengeManager? challengeManager;
        if (await _gameSparksManager.IsChallengeRunning(challengeId))
        {
            challengeManager = new OnlineChallengeManager(_gameSparksManager, challengeId);
        }
        else
        {
            challengeManager = null;
        }

        return challengeManager;
    }

    /// <summary>
    /// Never returns null: either both loads succeed and a manager is built, or an Exception is
    /// thrown.
    /// </summary>
    public async Task<IChallengeManager> LoadOfflineChallenge(OfflineGameType offlineGameType, string challengeId)
    {
        IChallengeManager? challengeManager = null;

        var gameData = await _offlineGamePersistenceService.LoadGame(offlineGameType, challengeId);
        var gameSpec = await _offlineGamePersistenceService.LoadGameSpec(offlineGameType, challengeId);

        if(gameData != null && gameSpec != null)
        {
            // The single scorecard spec built here goes to both the scoring service and the
            // manager, so both work from the same entries.
            var scorecardSpec = ScoreSpecFactory.CreateScorecardSpec(gameSpec.ScorecardDefinition);
            var scoringService = new ScoringService(scorecardSpec);

            challengeManager = new OfflineChallengeManager(_offlineGamePersistenceService, scoringService, gameSpec, scorecardSpec, gameData, offlineGameType);
        }
        else
        {
            // The message records which load came back null, e.g. "gameData is null. gameSpec is
            // not null."
            string gameDataOk = "gameData is " + (gameData == null ? "null" : "not null");
            string gameSpecOk = "gameSpec is " + (gameSpec == null ? "null" : "not null");
            throw new Exception($"gameData and gameSpec must both be non-null. {gameDataOk}. {gameSpecOk}. OfflineGameType: {offlineGameType}");
        }

        return challengeManager;
    }
}
