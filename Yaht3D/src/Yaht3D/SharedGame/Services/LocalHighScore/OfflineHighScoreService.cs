using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Yaht3D.SharedGame.Models.GameSetup;
using Yaht3D.SharedGame.Models.Other;

namespace Yaht3D.SharedGame.Services.LocalHighScore;

public class OfflineHighScoreService : IOfflineHighScoreService
{
    private readonly IStorageService _storageService;

    private Dictionary<string, LocalHighScoreEntry> _localHighScoreEntries;
    public OfflineHighScoreService(IStorageService storageService)
    {
        _storageService = storageService;
    }

    public async Task Initialise()
    {
        _localHighScoreEntries = await _storageService
            .LoadFromLocalStorage<Dictionary<string, LocalHighScoreEntry>>(SavePath, true);
       
        // Initialise the high score entries to a fresh instance if no entries were loaded.
        if (_localHighScoreEntries == null)
        {
            _localHighScoreEntries = new Dictionary<string, LocalHighScoreEntry>();
        }
    }

    /// <summary>
    /// Get high score for given scenario.
    /// </summary>
    /// <param name="gameRules">The rules applied to the Game.</param>
    /// <param name="numOfSidesOnDice">The number of sides on the dice</param>
    /// <returns>A high score value.</returns>
    public int GetHighScore(GameRules gameRules, NumOfSidesOnDice numOfSidesOnDice)
    {
        var maxScore = 0;

        var key = MakeKey(gameRules, numOfSidesOnDice);

        if (_localHighScoreEntries.TryGetValue(key, out var localHighScoreEntry))
        {
            maxScore = localHighScoreEntry.Score;
        }

        return maxScore;
    }

    private string MakeKey(GameRules gameRules, NumOfSidesOnDice numOfSidesOnDice) => $"{gameRules} - {numOfSidesOnDice}";


    /// <summary>
    /// Add high score for given scenario.
    /// </summary>
    /// <param name="gameRules">The rules applied to the Game.</param>
    /// <param name="numOfSidesOnDice">The number of sides on the dice</param>
    /// <param name="scores">The set of score values to add</param>
    public void AddHighScores(GameRules gameRules, NumOfSidesOnDice numOfSidesOnDice, int[] scores)
    {
        var key = MakeKey(gameRules, numOfSidesOnDice);

        LocalHighScoreEntry localHighScoreEntry = null;

        // See if the entry already exists
        if (!_localHighScoreEntries.TryGetValue(key, out localHighScoreEntry))
        {
            // Create an initial high score entry if there wasn't one.
            localHighScoreEntry = new LocalHighScoreEntry()
            {
                Key = key,
                Score = 0
            };

            _localHighScoreEntries[key] = localHighScoreEntry;
        }

        var dataUpdated = false;
        
        // find max score value
        for (var i = 0; i < scores.Length; i++)
        {
            var score = scores[i];
            if (score > localHighScoreEntry.Score)
            {
                dataUpdated = true;
                localHighScoreEntry.Score = score;
            }
        }
        
        // Save the entries to local storage with encryption.
        if (dataUpdated)
        {
            _storageService.SaveToLocalStorage(SavePath, _localHighScoreEntries, true);
        }
    }
    
    private static readonly string[] SavePath =
    {
        "offlineHighScores",
    };
}
