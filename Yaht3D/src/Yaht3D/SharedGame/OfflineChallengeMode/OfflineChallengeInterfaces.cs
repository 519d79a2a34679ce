/*
 * Contracts for offline challenges: creating a game from a spec, saving and loading results,
 * reading specs and star unlock thresholds, and checking lock status.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using Yaht3D.SharedGame.Models.GameSetup;
using Yaht3D.SharedGame.Screens.ChallengeSelector;

namespace Yaht3D.SharedGame.OfflineChallengeMode
{
    public interface IOfflineChallengeFactory
    {
        Task<string> CreateGame(OfflineChallengeSpec challengeSpec);
    }

    public interface IOfflineChallengeResultsService
    {
        Task SaveOfflineChallengeResult(OfflineChallengeResult result);
        /// <summary>
        /// Returns every saved result keyed by an int.
        /// </summary>
        Task<Dictionary<int, OfflineChallengeResult>> LoadAllOfflineChallengeResultModels();
    }

    public interface IOfflineChallengeSpecService
    {
        int GetOfflineChallengeSpecCount();
        /// <summary>
        /// Star count needed to unlock the given challenge number.
        /// </summary>
        int NumOfStarsToUnlockChallenge(int challengeNumber);
        Task<OfflineChallengeSpec> GetOfflineChallengeSpec(int challengeNumber);
    }

    public interface IOfflineChallengeStatusService
    {
        Task<bool> IsChallengeUnlocked(int challengeNumber);
        Task<string> ReasonChallengeLocked(int challengeNumber);
        Task<List<ChallengeSelectorModel>> GetStateOfChallenges();
    }
}
