/*
 * Supplies the offline challenges: a fixed count of 40, the number of stars needed to unlock each
 * challenge, and each challenge's spec loaded from a JSON file in the app package. A loaded spec's
 * scorecard definition is passed through Disambiguate before the spec is returned.
 */
using System;
using System.Threading.Tasks;
using Yaht3D.SharedGame.Extensions;
using Yaht3D.SharedGame.Models.GameSetup;
using Yaht3D.SharedGame.Services;

namespace Yaht3D.SharedGame.OfflineChallengeMode
{
    public class OfflineChallengeSpecService : IOfflineChallengeSpecService
    {
        private readonly IStorageService _storageService;

        public OfflineChallengeSpecService(IStorageService storageService)
        {
            _storageService = storageService;
        }

        public int GetOfflineChallengeSpecCount()
        {
            return 40;
        }

        public int NumOfStarsToUnlockChallenge(int challengeNumber)
        {
            var starsToUnlock = 0;

            // The multiplier rises with the challenge number, and the product is truncated toward
            // zero. Examples: challenge 1 needs 0 stars, 4 needs (int)(3 × 1.7) = 5, 5 needs
            // (int)(4 × 1.8) = 7, 20 needs (int)(19 × 1.9) = 36, and 40 needs 78.
            if (challengeNumber < 5)
            {
                // Start off very easy
                starsToUnlock = (int)((challengeNumber - 1) * 1.7);
            }
            else if (challengeNumber < 20)
            {
                // A little tougher
                starsToUnlock = (int)((challengeNumber - 1) * 1.8);
            }
            else if (challengeNumber < 40)
            {
                // A whole lot tougher
                starsToUnlock = (int)((challengeNumber - 1) * 1.9);
            }
            else
            {
                // extra tough
                starsToUnlock = (int)((challengeNumber - 1) * 2.0);
            }

            return starsToUnlock;
        }

        public async Task<OfflineChallengeSpec> GetOfflineChallengeSpec(int challengeNumber)
        {
            var spec = await _storageService.LoadFromAppPackage<OfflineChallengeSpec>(
                $"Assets/OfflineChallengeSpecs/{challengeNumber}.json");

            // Runs on every load, so callers always receive the adjusted definition.
            spec.ScorecardDefinition.Disambiguate();

            return spec;
        }
    }
}
