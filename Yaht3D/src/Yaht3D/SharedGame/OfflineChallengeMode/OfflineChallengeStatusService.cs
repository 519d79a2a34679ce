/*
 * Works out the lock state and star count of each numbered offline challenge from the saved
 * results and the spec service's star thresholds. GetStateOfChallenges holds that logic.
 * IsChallengeUnlocked and ReasonChallengeLocked recompute it on every call, reloading the results
 * each time instead of caching them.
 */
using Yaht3D.SharedGame.Models.GameSetup;
using Yaht3D.SharedGame.Screens.ChallengeSelector;

namespace Yaht3D.SharedGame.OfflineChallengeMode;

public class OfflineChallengeStatusService : IOfflineChallengeStatusService
{

    private readonly IOfflineChallengeSpecService _offlineChallengeSpecService;
    private readonly IOfflineChallengeResultsService _offlineChallengeResultsService;

    public OfflineChallengeStatusService(IOfflineChallengeSpecService offlineChallengeSpecService,
                                         IOfflineChallengeResultsService offlineChallengeResultsService)
    {
        _offlineChallengeSpecService = offlineChallengeSpecService;
        _offlineChallengeResultsService = offlineChallengeResultsService;
    }

    /// <summary>
    /// Get the state of the challenges (locked/unlocked/number of stars).
    /// </summary>
    /// <returns>A list of length equal to the number of challenges. The list contains the locked state and number of
    /// stars in order of the challenge number.</returns>
    public async Task<List<ChallengeSelectorModel>> GetStateOfChallenges()
    {
        Dictionary<int, OfflineChallengeResult> challengeResults = await _offlineChallengeResultsService.LoadAllOfflineChallengeResultModels();
        int numOfChallenges = _offlineChallengeSpecService.GetOfflineChallengeSpecCount();
        // Stars are summed over every saved result, including any keyed outside the range of
        // challenge numbers.
        int totalStars = challengeResults.Values.Sum(s => s.NumOfStars);

        List<ChallengeSelectorModel> challengeSelectorModels = new List<ChallengeSelectorModel>();
        // Challenges are numbered from 1, so list index i-1 holds challenge i.
        for (int i = 1; i <= numOfChallenges; i++)
        {
            challengeResults.TryGetValue(i, out OfflineChallengeResult? result);
            ChallengeSelectorModel challengeSelectorModel = new ChallengeSelectorModel { ChallengeNumber = i, NumOfStars = result?.NumOfStars ??  0};
            // A challenge is locked when total stars fall short of its threshold. A challenge
            // after the first is also locked when the previous one has no result or fewer than one
            // star. For example, with 4 stars in total, challenge 3 needing 5 is locked even if
            // challenge 2 has 3 stars.
            challengeSelectorModel.IsLocked = _offlineChallengeSpecService.NumOfStarsToUnlockChallenge(i) > totalStars
                                              || i > 1 && !challengeResults.ContainsKey(i - 1)
                                              || i > 1 && challengeResults.ContainsKey(i - 1) && challengeResults[i - 1].NumOfStars < 1;
            challengeSelectorModels.Add(challengeSelectorModel);
        }
        return challengeSelectorModels;
    }

    public async Task<bool> IsChallengeUnlocked(int challengeNumber)
    {
        bool isLocked = true;
        List<ChallengeSelectorModel> challengeSelectorModels = await GetStateOfChallenges();
        // A number outside 1..count stays locked, so the method returns false instead of throwing.
        if(challengeNumber > 0 && challengeNumber <= challengeSelectorModels.Count)
        {
            isLocked = challengeSelectorModels[challengeNumber - 1].IsLocked;
        }
        return !isLocked;
    }

    /// <summary>
    /// Returns a message explaining why the given challenge is locked. String will be empty if the challenge is unlocked.
    /// </summary>
    /// <param name="challengeNumber">The challenge number </param>
    /// <returns>Message explaining why the given challenge is locked.</returns>
    public async Task<string> ReasonChallengeLocked(int challengeNumber)
    {
        string reasonLocked = string.Empty;
        List<ChallengeSelectorModel> challengeSelectorModels = await GetStateOfChallenges();
        // Requires challengeNumber to be within 1..count; otherwise the list indexer throws
        // ArgumentOutOfRangeException.
        if (challengeSelectorModels[challengeNumber - 1].IsLocked)
        {
            Dictionary<int, OfflineChallengeResult> challengeResults = await _offlineChallengeResultsService.LoadAllOfflineChallengeResultModels();
            // The previous-challenge rule is checked first, so a challenge that fails both rules
            // reports only this message.
            if (challengeNumber > 1 && (!challengeResults.ContainsKey(challengeNumber - 1)
                                        || challengeResults[challengeNumber - 1].NumOfStars < 1))
            {
                reasonLocked = "YOU MUST COMPLETE THE PREVIOUS CHALLENGE.";
            }
            else
            {
                int totalStars = challengeResults.Values.Sum(r => r.NumOfStars);
                // A threshold of 10 with 7 stars earned gives 3, producing "YOU NEED 3 MORE
                // STARS."; exactly 1 uses the singular.
                int starsRequired = _offlineChallengeSpecService.NumOfStarsToUnlockChallenge(challengeNumber) - totalStars;
                reasonLocked =  starsRequired == 1
                               ? $"YOU NEED {starsRequired} MORE STAR."
                               : $"YOU NEED {starsRequired} MORE STARS.";
            }
        }
        
        return reasonLocked;
    }
}
