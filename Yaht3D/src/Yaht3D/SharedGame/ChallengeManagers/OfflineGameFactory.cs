/*
 * Creates an offline pass-and-play game from a GameSpec. It builds the initial game data, saves
 * that data and then the spec under the data's ChallengeId, and returns the id.
 */
using Yaht3D.SharedGame.Models.GameSetup;
using Yaht3D.SharedGame.Services;

namespace Yaht3D.SharedGame.ChallengeManagers;

public class OfflineGameFactory : IOfflineGameFactory
{
    private readonly IOfflineGamePersistenceService _offlineGamePersistenceService;
    
    public OfflineGameFactory(IOfflineGamePersistenceService offlineGamePersistenceService)
    {
        _offlineGamePersistenceService = offlineGamePersistenceService;
    }

    public async Task<string> CreateGame(GameSpec gameSpec)
    {
        var gameData = GameDataFactory.CreateGameData(gameSpec);
        
        // The saves run one after the other, so if SaveGame throws, the spec is never saved.
        await _offlineGamePersistenceService.SaveGame(OfflineGameType.PassNPlay, gameData);
        await _offlineGamePersistenceService.SaveGameSpec(OfflineGameType.PassNPlay, gameSpec, gameData.ChallengeId);
        
        return gameData.ChallengeId;
    }
}
