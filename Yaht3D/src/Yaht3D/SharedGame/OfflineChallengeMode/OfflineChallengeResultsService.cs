/*
 * Keeps the best result for each offline challenge in one stored dictionary keyed by challenge
 * number. Loading yields an empty dictionary when storage returns nothing. Saving reads the whole
 * dictionary, replaces one entry only when the new score is strictly higher, and writes the
 * dictionary back.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using Yaht3D.SharedGame.Models.GameSetup;
using Yaht3D.SharedGame.Services;

namespace Yaht3D.SharedGame.OfflineChallengeMode
{
    public class OfflineChallengeResultsService : IOfflineChallengeResultsService
    {
        private const string OfflineChallengeFolder = "OfflineChallenges";
        private const string OfflineChallengeResultsFilename = "1";

        private readonly IStorageService _storageService;

        public OfflineChallengeResultsService(IStorageService storageService)
        {
            _storageService = storageService;
        }


        public async Task<Dictionary<int, OfflineChallengeResult>> LoadAllOfflineChallengeResultModels()
        {
            // A null from storage becomes an empty dictionary, so callers can always look entries
            // up.
            return await _storageService.LoadFromLocalStorage<Dictionary<int, OfflineChallengeResult>>(
                new string[] {OfflineChallengeFolder, OfflineChallengeResultsFilename})
                ?? new Dictionary<int, OfflineChallengeResult>();
        }

        public async Task SaveOfflineChallengeResult(OfflineChallengeResult result)
        {
            var results = await LoadAllOfflineChallengeResultModels();

            results.TryGetValue(result.ChallengeNumber, out var currentResult);

            // Example: with 120 stored, a new 120 changes nothing and a new 121 replaces the whole
            // result, stars included. A lower score never overwrites a better result, and nothing
            // is written when no entry changes.
            if (currentResult == null || result.Score > currentResult.Score)
            {
                results[result.ChallengeNumber] = result;
                await _storageService.SaveToLocalStorage(
                    new string[] { OfflineChallengeFolder, OfflineChallengeResultsFilename }, results);
            }
        }
    }
}
