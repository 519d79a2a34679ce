/*
 * Builds the starting GameData for a game from a GameSpec: one fresh scorecard per player, one die
 * per dice definition showing "1" and unheld, no rolls used, ChosenScore set to "none", and the
 * first listed player to move.
 */
using Yaht3D.SharedGame.Models.GameSetup;
using Yaht3D.SharedGame.Models.InGame;

namespace Yaht3D.SharedGame.ChallengeManagers;

/// <summary>
/// Helper methods to create all GameData.
/// </summary>
public static class GameDataFactory
{
    /// <summary>
    /// Create game data from the game spec.
    /// </summary>
    /// <param name="gameSpec">Game spec.</param>
    /// <returns>Game data.</returns>
    public static GameData CreateGameData(GameSpec gameSpec)
    {
        // Using a GUID as the challenge ID for offline mode.
        string challengeId = Guid.NewGuid().ToString();

        Dictionary<string, Scorecard> scorecardByPlayer = new Dictionary<string, Scorecard>();
        foreach (PlayerDetails playerDetails in gameSpec.PlayersDefinition)
        {
            // Each MakeScorecard call returns a new instance, so players never share a card; a
            // repeated player id overwrites the earlier entry.
            scorecardByPlayer[playerDetails.Id] = MakeScorecard(gameSpec.ScorecardDefinition);
        }

        Dictionary<string, Die> dice = MakeDice(gameSpec.DiceDefinition);
        // First() throws InvalidOperationException when PlayersDefinition is empty, so a spec
        // needs at least one player.
        GameData gameData = new GameData
        {
            ChallengeId = challengeId,
            ScorecardByPlayer = scorecardByPlayer,
            Dice = dice,
            RollsUsed = 0,
            ChosenScore = "none",
            Game = gameSpec.Name,
            Players = gameSpec.PlayersDefinition,
            NextPlayer = gameSpec.PlayersDefinition.First().Id
        };

        return gameData;
    }

    private static Scorecard MakeScorecard(ScorecardDefinition scorecardDefinition)
    {
        Scorecard scorecard = new Scorecard();
        // -1 marks an entry not yet scored, which keeps it distinct from a scored zero; entries
        // sharing a name collapse into one key.
        scorecardDefinition.UpperSection.ForEach(specEntry => scorecard[specEntry.Name] = -1);
        if (scorecardDefinition.UpperBonus != null)
        {
            // Bonus entries are added only when defined and start at 0 rather than -1.
            scorecard[scorecardDefinition.UpperBonus.Name] = 0;
        }
        scorecardDefinition.LowerSection.ForEach(specEntry => scorecard[specEntry.Name] = -1);
        if (scorecardDefinition.YahtzeeBonus != null)
        {
            scorecard[scorecardDefinition.YahtzeeBonus.Name] = 0;
        }
        return scorecard;
    }

    private static Dictionary<string, Die> MakeDice(DiceDefinition diceDefinition)
    {
        Dictionary<string, Die> dice = new Dictionary<string, Die>();
        foreach (DieDefinition dieDefinition in diceDefinition)
        {
            // Dice are keyed by definition name, and face values are stored as strings.
            dice[dieDefinition.Name] = new Die { Value = "1", IsHeld = false };
        }
        return dice;
    }
}
