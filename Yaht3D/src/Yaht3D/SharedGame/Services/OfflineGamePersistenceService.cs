/*
 * Saves, loads and deletes games played offline, storing each game in its own folder under a root
 * folder chosen by game type. Inside a game's folder, GameData is stored in file "1" and its
 * GameSpec in file "2", both through the storage service. Listing methods catch storage errors and
 * return empty or partial lists, while deleting everything retries on IO errors.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Threading.Tasks;
using Polly;
using Yaht3D.SharedGame.Models.GameSetup;
using Yaht3D.SharedGame.Models.InGame;

namespace Yaht3D.SharedGame.Services
{
    public class OfflineGamePersistenceService : IOfflineGamePersistenceService
    {
        private const string OfflineGamesFolder = "OfflineGames";
        private const string OfflineChallengeFolder = "OfflineChallenges";

        private const string GameDataFilename = "1";
        private const string GameSpecFilename = "2";

        private readonly IStorageService _storageService;

        public OfflineGamePersistenceService(IStorageService storageService)
        {
            _storageService = storageService;
        }

        /// <summary>
        /// Unknown enum values throw, so every public method fails before it touches storage when
        /// given an unhandled type.
        /// </summary>
        private string FolderForGameType(OfflineGameType offlineGameType)
        {
            return offlineGameType switch
            {
                OfflineGameType.PassNPlay => OfflineGamesFolder,
                OfflineGameType.Challenge => OfflineChallengeFolder,
                _ => throw new ArgumentOutOfRangeException(nameof(offlineGameType), offlineGameType, null)
            };
        }

        /// <summary>
        /// The ids come from StorageService.ListFoldersInFolder, which returns full directory
        /// paths; Path.Combine drops earlier segments when a later one is rooted, so passing these
        /// ids back to LoadGame or DeleteGame still resolves to the same folder.
        /// </summary>
        public async Task<List<string>> GetAllGameIds(OfflineGameType offlineGameType)
        {
            List<string> gameIds = null;
            try
            {
                gameIds = await _storageService.ListFoldersInFolder(new[] { FolderForGameType(offlineGameType) });
            }
            catch {}

            // A missing folder or any error gives an empty list rather than null.
            return gameIds ?? new List<string>();
        }

        /// <summary>
        /// An error part way through ends the loop and returns the games loaded before it.
        /// </summary>
        public async Task<List<GameData>> GetAllGames(OfflineGameType offlineGameType)
        {
            var games = new List<GameData>();
            try
            {
                var gameIds = await _storageService.ListFoldersInFolder(new[] { FolderForGameType(offlineGameType) });
                foreach (var gameId in gameIds)
                {
                    var game = await LoadGame(offlineGameType, gameId);
                    
                    // LoadFromLocalStorage returns null for a missing or unreadable file, so those
                    // games are skipped rather than failing the listing.
                    if (game != null)
                    {
                        games.Add(game);
                    }
                }
            }
            catch {}

            return games;
        }

        public async Task<GameSpec> LoadGameSpec(OfflineGameType offlineGameType, string challengeId)
        {
            return await _storageService.LoadFromLocalStorage<GameSpec>(new[] {  FolderForGameType(offlineGameType), challengeId, GameSpecFilename });
        }

        public async Task SaveGameSpec(OfflineGameType offlineGameType, GameSpec gameSpec, string challengeId)
        {
            await _storageService.SaveToLocalStorage(new[] {  FolderForGameType(offlineGameType), challengeId, GameSpecFilename }, gameSpec);
        }

        public async Task<GameData> LoadGame(OfflineGameType offlineGameType, string challengeId)
        {
            return await _storageService.LoadFromLocalStorage<GameData>(new[] { FolderForGameType(offlineGameType), challengeId, GameDataFilename });
         }

        public async Task SaveGame(OfflineGameType offlineGameType, GameData gameData)
        {
            // The game's ChallengeId names its folder, so saving two games with the same id
            // overwrites the earlier one.
            await _storageService.SaveToLocalStorage(new[] { FolderForGameType(offlineGameType), gameData.ChallengeId, GameDataFilename }, gameData);
        }

        public async Task DeleteGame(OfflineGameType offlineGameType, string challengeId)
        {
            await _storageService.DeleteFolderFromLocalStorage(new[]{ FolderForGameType(offlineGameType), challengeId });
        }

        /// <summary>
        /// Up to four attempts in all: the first plus three retries, each 500 ms apart, and only
        /// IOException is retried.
        /// </summary>
        public async Task DeleteAllGames(OfflineGameType offlineGameType)
        {
            var policy = Policy
                .Handle<IOException>()
                .WaitAndRetryAsync(
                    new[]
                    {
                        TimeSpan.FromMilliseconds(500),
                        TimeSpan.FromMilliseconds(500),
                        TimeSpan.FromMilliseconds(500),
                    },
                    (exception, timeSpan) =>
                    {
                    });

            await policy.ExecuteAsync(async () =>
            {
                // The folder list is taken again on every attempt, so folders removed by an
                // earlier attempt are not deleted twice; if the last attempt still fails, the
                // IOException reaches the caller.
                var existingOfflineChallengesFolders = await _storageService.ListFoldersInFolder(new[] { FolderForGameType(offlineGameType) });
            
                foreach (var existingOfflineChallengeFolder in existingOfflineChallengesFolders)
                {
                    await _storageService.DeleteFolderFromLocalStorage(new[] { FolderForGameType(offlineGameType), existingOfflineChallengeFolder });
                }
            });
        }
    }
}
