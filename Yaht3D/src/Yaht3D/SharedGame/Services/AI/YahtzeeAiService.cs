/*
 * Decides, for a computer player, which of five dice to keep before the next roll and which
 * scorecard entry to fill afterwards, on dice with faces up to 12 and a scorecard that marks
 * unfilled entries with -1. GetDiceToHold parses the die results into per-position values and
 * per-face counts, picks a Plan by the next player's difficulty, turns that plan into five hold
 * flags by die position and pairs each flag with its DieResult. SelectScore walks a fixed priority
 * list of entries, asking IScoringService what the current dice would score, and falls back to the
 * first open entry in ScorecardSpec order. Scoring-service checks read gameData.Dice while the
 * hold logic reads the dieResults list, so both must describe the same roll.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Galmeren.DiceRoller.DataModels;
using Yaht3D.SharedGame.Models.GameSetup;
using Yaht3D.SharedGame.Models.InGame;

namespace Yaht3D.SharedGame.Services.AI
{
    public class YahtzeeAiService : IAiService
    {
        /// <summary>
        /// Computes what gameData.Dice would score on a named entry; it drives SelectScore, the
        /// hold-all test and the yahtzee guard.
        /// </summary>
        private readonly IScoringService _scoringService;
        /// <summary>
        /// Supplies the upper and lower entry order that SelectScore falls back on when no priority
        /// rule matches.
        /// </summary>
        private readonly ScorecardSpec _scorecardSpec;

        public YahtzeeAiService(IScoringService scoringService, ScorecardSpec scorecardSpec)
        {
            _scoringService = scoringService;
            _scorecardSpec = scorecardSpec;
        }

        /// <summary>
        /// Parses, plans and applies in that order. The result has one tuple per position 0 to 4,
        /// pairing the DieResult at that index of dieResults with whether to keep it, so dieResults
        /// needs at least five entries.
        /// </summary>
        public List<Tuple<DieResult, bool>> GetDiceToHold(GameData gameData, List<DieResult> dieResults, Scorecard scorecard, int round, int rollsUsed)
        {
            var dieResultsComponent = this.MakeDieResultsComponent(dieResults);

            var plan = this.DecidePlan(gameData, dieResultsComponent, scorecard, round, rollsUsed);
            // The plan is applied to values in original die order, not the sorted copy, so each
            // flag lines up with the same index in dieResults.
            var diceToHold = this.DoPlan(plan, dieResultsComponent.OrderedDiceValues, dieResultsComponent.Tallies, scorecard);

            // Positions that no plan marked stay false and are rerolled.
            return GetDieRefsToHold(dieResultsComponent.DieResults, diceToHold);
        }

        private Plan DecidePlan(GameData gameData, DieResultsComponent dieResultsComponent, Scorecard scorecard, int round, int rollsUsed)
        {
            // First throws InvalidOperationException when no player's Id equals
            // gameData.NextPlayer.
            var player = gameData.Players.First(p => string.Equals(p.Id, gameData.NextPlayer));

            // Enum.Parse here is case-sensitive and throws for a name that is not a Difficulty
            // member; a numeric string parses even when it matches no member.
            var difficulty = Enum.Parse(typeof(Difficulty), player.ComputerDifficulty);
            if (difficulty is Difficulty)
            {
                switch ((Difficulty)difficulty)
                {
                    case Difficulty.Easy:
                        return DecidePlanEasy(gameData, dieResultsComponent, scorecard, round, rollsUsed);
                    case Difficulty.Medium:
                        return DecidePlanMedium(gameData, dieResultsComponent, scorecard, round, rollsUsed);
                    case Difficulty.Hard:
                        return DecidePlanHard(gameData, dieResultsComponent, scorecard, round, rollsUsed);
                }
            }

            // Reached for a parsed value other than Easy, Medium or Hard, such as an undefined
            // numeric string.
            throw new NotSupportedException("Difficult level not supported: " + difficulty);
        }

        /// <summary>
        /// Returns the entry name to record the current dice under. Entries holding -1 are
        /// unfilled; any other value means the entry is already used.
        /// </summary>
        public string SelectScore(GameData gameData, Scorecard scorecard, int round)
        {
            string decision = null;
            // The first matching step wins, in this order: yahtzee, large straight, small
            // straight, full house, the upper entries from twelves down to ones, 4ofAKind,
            // 3ofAKind, then choice. A step needs its entry at -1 and a score from the scoring
            // service; sevens to twelves are also checked with ContainsKey, so scorecards without
            // them skip those steps.
            if (scorecard["yahtzee"] == -1 && _scoringService.CalculateScoreForEntry("yahtzee", scorecard, gameData.Dice, null) != 0)
            {
                decision = "yahtzee";
            }
            else if (scorecard["largeStraight"] == -1 && _scoringService.CalculateScoreForEntry("largeStraight", scorecard, gameData.Dice, null) != 0 && !this.IsYahtzeeAndReleventUpperSectionShouldBeUsed(gameData, scorecard))
            {
                // The IsYahtzeeAndReleventUpperSectionShouldBeUsed guard, repeated on the
                // straight, full house and of-a-kind steps, passes over these entries when the
                // dice score as a yahtzee whose matching upper entry is still open, so the roll
                // can fall through to the upper-section steps.
                decision = "largeStraight";
            }
            else if (scorecard["smallStraight"] == -1 && _scoringService.CalculateScoreForEntry("smallStraight", scorecard, gameData.Dice, null) != 0 && !this.IsYahtzeeAndReleventUpperSectionShouldBeUsed(gameData, scorecard))
            {
                decision = "smallStraight";
            }
            else if (scorecard["fullHouse"] == -1 && _scoringService.CalculateScoreForEntry("fullHouse", scorecard, gameData.Dice, null) != 0 && !this.IsYahtzeeAndReleventUpperSectionShouldBeUsed(gameData, scorecard))
            {
                decision = "fullHouse";
            }
            else if (scorecard.ContainsKey("twelves") && scorecard["twelves"] == -1 && _scoringService.CalculateScoreForEntry("twelves", scorecard, gameData.Dice, null) > 24)
            {
                // Each upper step requires more than twice its face value, e.g. twelves above 24
                // and ones above 2; if the entry sums matching dice, a single pair lands exactly
                // on the bar and does not qualify.
                decision = "twelves";
            }
            else if (scorecard.ContainsKey("elevens") && scorecard["elevens"] == -1 && _scoringService.CalculateScoreForEntry("elevens", scorecard, gameData.Dice, null) > 22)
            {
                decision = "elevens";
            }
            else if (scorecard.ContainsKey("tens") && scorecard["tens"] == -1 && _scoringService.CalculateScoreForEntry("tens", scorecard, gameData.Dice, null) > 20)
            {
                decision = "tens";
            }
            else if (scorecard.ContainsKey("nines") && scorecard["nines"] == -1 && _scoringService.CalculateScoreForEntry("nines", scorecard, gameData.Dice, null) > 18)
            {
                decision = "nines";
            }
            else if (scorecard.ContainsKey("eights") && scorecard["eights"] == -1 && _scoringService.CalculateScoreForEntry("eights", scorecard, gameData.Dice, null) > 16)
            {
                decision = "eights";
            }
            else if (scorecard.ContainsKey("sevens") && scorecard["sevens"] == -1 && _scoringService.CalculateScoreForEntry("sevens", scorecard, gameData.Dice, null) > 14)
            {
                decision = "sevens";
            }
            else if (scorecard["sixes"] == -1 && _scoringService.CalculateScoreForEntry("sixes", scorecard, gameData.Dice, null) > 12)
            {
                decision = "sixes";
            }
            else if (scorecard["fives"] == -1 && _scoringService.CalculateScoreForEntry("fives", scorecard, gameData.Dice, null) > 10)
            {
                decision = "fives";
            }
            else if (scorecard["fours"] == -1 && _scoringService.CalculateScoreForEntry("fours", scorecard, gameData.Dice, null) > 8)
            {
                decision = "fours";
            }
            else if (scorecard["threes"] == -1 && _scoringService.CalculateScoreForEntry("threes", scorecard, gameData.Dice, null) > 6)
            {
                decision = "threes";
            }
            else if (scorecard["twos"] == -1 && _scoringService.CalculateScoreForEntry("twos", scorecard, gameData.Dice, null) > 4)
            {
                decision = "twos";
            }
            else if (scorecard["ones"] == -1 && _scoringService.CalculateScoreForEntry("ones", scorecard, gameData.Dice, null) > 2)
            {
                decision = "ones";
            }
            else if (scorecard["4ofAKind"] == -1 && _scoringService.CalculateScoreForEntry("4ofAKind", scorecard, gameData.Dice, null) != 0 && !this.IsYahtzeeAndReleventUpperSectionShouldBeUsed(gameData, scorecard))
            {
                // The of-a-kind entries come after the whole upper section, so a roll that clears
                // an upper bar goes there first.
                decision = "4ofAKind";
            }
            else if (scorecard["3ofAKind"] == -1 && _scoringService.CalculateScoreForEntry("3ofAKind", scorecard, gameData.Dice, null) != 0 && !this.IsYahtzeeAndReleventUpperSectionShouldBeUsed(gameData, scorecard))
            {
                decision = "3ofAKind";
            }
            else if (scorecard["choice"] == -1)
            {
                // Whenever choice is still open and nothing earlier matched it is picked, so the
                // fallback below runs only after choice has been filled.
                decision = "choice";
            }

            // Fallback when no priority step matched: the first open entry, scanning the upper
            // section in spec order and then the lower section.
            if (decision == null)
            {
                var potentialDecision = string.Empty;
                // Stops at the first upper entry still at -1; later ones are not considered.
                for (var row = 0; row < _scorecardSpec.UpperSection.Count; row++)
                {
                    if (scorecard[_scorecardSpec.UpperSection[row].Name] == -1)
                    {
                        potentialDecision = _scorecardSpec.UpperSection[row].Name;
                        break;
                    }
                }

                // The lower section is searched only when every upper entry is already filled.
                if (potentialDecision == string.Empty)
                {
                    for (var row = 0; row < _scorecardSpec.LowerSection.Count; row++)
                    {
                        if (scorecard[_scorecardSpec.LowerSection[row].Name] == -1)
                        {
                            potentialDecision = _scorecardSpec.LowerSection[row].Name;
                            break;
                        }
                    }
                }

                // When the first open lower entry is 3ofAKind and 4ofAKind is also open, 4ofAKind
                // is used instead.
                if (potentialDecision == "3ofAKind")
                {
                    if (scorecard["4ofAKind"] == -1)
                    {
                        potentialDecision = "4ofAKind";
                    }
                }

                decision = potentialDecision;
            }

            // Returns string.Empty when the fallback finds no entry at -1 in either section.
            return decision;
        }

        /// <summary>
        /// True when the dice score as a yahtzee and the upper entry for their face is still open;
        /// SelectScore uses it to hold the roll back from the straight, full house and of-a-kind
        /// entries.
        /// </summary>
        private bool IsYahtzeeAndReleventUpperSectionShouldBeUsed(GameData gameData, Scorecard scorecard)
        {
            var result = false;
            // When the dice do not score on yahtzee the method returns false without reading any
            // die value.
            if (this._scoringService.CalculateScoreForEntry("yahtzee", scorecard, gameData.Dice, null) > 0)
            {
                // The first die's value string is parsed and mapped to its upper entry; int.Parse
                // throws on a non-numeric value and a face outside 1 to 12 throws
                // NotSupportedException.
                var dieValue = int.Parse(gameData.Dice.First().Value.Value);

                string scorecardName;
                switch (dieValue)
                {
                    case 1:
                        scorecardName = "ones";
                        break;
                    case 2:
                        scorecardName = "twos";
                        break;
                    case 3:
                        scorecardName = "threes";
                        break;
                    case 4:
                        scorecardName = "fours";
                        break;
                    case 5:
                        scorecardName = "fives";
                        break;
                    case 6:
                        scorecardName = "sixes";
                        break;
                    case 7:
                        scorecardName = "sevens";
                        break;
                    case 8:
                        scorecardName = "eights";
                        break;
                    case 9:
                        scorecardName = "nines";
                        break;
                    case 10:
                        scorecardName = "tens";
                        break;
                    case 11:
                        scorecardName = "elevens";
                        break;
                    case 12:
                        scorecardName = "twelves";
                        break;
                    default:
                        throw new NotSupportedException();
                }

                // For faces 7 to 12 the entry is read without a ContainsKey check, unlike
                // SelectScore's upper steps.
                result = scorecard[scorecardName] == -1;
            }

            return result;
        }

        /// <summary>
        /// Fills the upper section from ones upward. After the hold-all and open-straight checks it
        /// takes the first open entry from ones to twelves and holds dice of that face even when
        /// none show it, so every die may be rerolled; the later plans apply only once every upper
        /// entry is filled.
        /// </summary>
        private Plan DecidePlanEasy(GameData gameData, DieResultsComponent dieResultsComponent, Scorecard scorecard, int round, int rollsUsed)
        {
            Plan result;
            if (this.IsPlanHoldAllOk(gameData, dieResultsComponent, scorecard, round, rollsUsed))
            {
                result = Plan.HoldAll;
            }
            else if (this.IsPlanHoldOpenEndedStraightOk(dieResultsComponent, scorecard, round, rollsUsed))
            {
                result = Plan.HoldOpenEndedStraight;
            }
            else if (scorecard["ones"] == -1)
            {
                result = Plan.HoldOnes;
            }
            else if (scorecard["twos"] == -1)
            {
                result = Plan.HoldTwos;
            }
            else if (scorecard["threes"] == -1)
            {
                result = Plan.HoldThrees;
            }
            else if (scorecard["fours"] == -1)
            {
                result = Plan.HoldFours;
            }
            else if (scorecard["fives"] == -1)
            {
                result = Plan.HoldFives;
            }
            else if (scorecard["sixes"] == -1)
            {
                result = Plan.HoldSixes;
            }
            else if (scorecard.ContainsKey("sevens") && scorecard["sevens"] == -1)
            {
                result = Plan.HoldSevens;
            }
            else if (scorecard.ContainsKey("eights") && scorecard["eights"] == -1)
            {
                result = Plan.HoldEights;
            }
            else if (scorecard.ContainsKey("nines") && scorecard["nines"] == -1)
            {
                result = Plan.HoldNines;
            }
            else if (scorecard.ContainsKey("tens") && scorecard["tens"] == -1)
            {
                result = Plan.HoldTens;
            }
            else if (scorecard.ContainsKey("elevens") && scorecard["elevens"] == -1)
            {
                result = Plan.HoldElevens;
            }
            else if (scorecard.ContainsKey("twelves") && scorecard["twelves"] == -1)
            {
                result = Plan.HoldTwelves;
            }
            else if (this.IsPlanHoldMaxTallyOk(dieResultsComponent, scorecard, round, rollsUsed))
            {
                result = Plan.HoldMaxTally;
            }
            else if (this.IsPlanHoldLargeStraightOk(dieResultsComponent, scorecard, round, rollsUsed))
            {
                result = Plan.HoldLargeStraight;
            }
            else if (this.IsPlanHoldSmallStraightOk(dieResultsComponent, scorecard, round, rollsUsed))
            {
                result = Plan.HoldSmallStraight;
            }
            else if (this.IsPlanHoldFullHouseOk(dieResultsComponent, scorecard, round, rollsUsed))
            {
                result = Plan.HoldFullHouse;
            }
            else if (this.IsPlanHoldYachtOk(dieResultsComponent, scorecard, round, rollsUsed))
            {
                result = Plan.HoldYacht;
            }
            else
            {
                // HoldNone has no case in DoPlan, so all five dice are rerolled.
                result = Plan.HoldNone;
            }

            return result;
        }

        /// <summary>
        /// Same order as the easy plan, but an upper face is chosen only when at least one die
        /// shows it. Tallies is indexed by face value, e.g. Tallies[3] counts the dice showing 3,
        /// so a face with no dice moves on to the next face.
        /// </summary>
        private Plan DecidePlanMedium(GameData gameData, DieResultsComponent dieResultsComponent, Scorecard scorecard, int round, int rollsUsed)
        {
            Plan result;
            if (this.IsPlanHoldAllOk(gameData, dieResultsComponent, scorecard, round, rollsUsed))
            {
                result = Plan.HoldAll;
            }
            else if (this.IsPlanHoldOpenEndedStraightOk(dieResultsComponent, scorecard, round, rollsUsed))
            {
                result = Plan.HoldOpenEndedStraight;
            }
            else if (scorecard["ones"] == -1 && dieResultsComponent.Tallies[1] > 0)
            {
                result = Plan.HoldOnes;
            }
            else if (scorecard["twos"] == -1 && dieResultsComponent.Tallies[2] > 0)
            {
                result = Plan.HoldTwos;
            }
            else if (scorecard["threes"] == -1 && dieResultsComponent.Tallies[3] > 0)
            {
                result = Plan.HoldThrees;
            }
            else if (scorecard["fours"] == -1 && dieResultsComponent.Tallies[4] > 0)
            {
                result = Plan.HoldFours;
            }
            else if (scorecard["fives"] == -1 && dieResultsComponent.Tallies[5] > 0)
            {
                result = Plan.HoldFives;
            }
            else if (scorecard["sixes"] == -1 && dieResultsComponent.Tallies[6] > 0)
            {
                result = Plan.HoldSixes;
            }
            else if (scorecard.ContainsKey("sevens") && scorecard["sevens"] == -1 && dieResultsComponent.Tallies[7] > 0)
            {
                result = Plan.HoldSevens;
            }
            else if (scorecard.ContainsKey("eights") && scorecard["eights"] == -1 && dieResultsComponent.Tallies[8] > 0)
            {
                result = Plan.HoldEights;
            }
            else if (scorecard.ContainsKey("nines") && scorecard["nines"] == -1 && dieResultsComponent.Tallies[9] > 0)
            {
                result = Plan.HoldNines;
            }
            else if (scorecard.ContainsKey("tens") && scorecard["tens"] == -1 && dieResultsComponent.Tallies[10] > 0)
            {
                result = Plan.HoldTens;
            }
            else if (scorecard.ContainsKey("elevens") && scorecard["elevens"] == -1 && dieResultsComponent.Tallies[11] > 0)
            {
                result = Plan.HoldElevens;
            }
            else if (scorecard.ContainsKey("twelves") && scorecard["twelves"] == -1 && dieResultsComponent.Tallies[12] > 0)
            {
                result = Plan.HoldTwelves;
            }
            else if (this.IsPlanHoldMaxTallyOk(dieResultsComponent, scorecard, round, rollsUsed))
            {
                result = Plan.HoldMaxTally;
            }
            else if (this.IsPlanHoldLargeStraightOk(dieResultsComponent, scorecard, round, rollsUsed))
            {
                result = Plan.HoldLargeStraight;
            }
            else if (this.IsPlanHoldSmallStraightOk(dieResultsComponent, scorecard, round, rollsUsed))
            {
                result = Plan.HoldSmallStraight;
            }
            else if (this.IsPlanHoldFullHouseOk(dieResultsComponent, scorecard, round, rollsUsed))
            {
                result = Plan.HoldFullHouse;
            }
            else if (this.IsPlanHoldYachtOk(dieResultsComponent, scorecard, round, rollsUsed))
            {
                result = Plan.HoldYacht;
            }
            else
            {
                result = Plan.HoldNone;
            }

            return result;
        }

        /// <summary>
        /// Skips the fixed per-face steps and goes straight to the highest-count face still worth
        /// scoring, then to the straight, full house and yacht plans in that order, rerolling
        /// everything if none applies.
        /// </summary>
        private Plan DecidePlanHard(GameData gameData, DieResultsComponent dieResultsComponent, Scorecard scorecard, int round, int rollsUsed)
        {
            Plan result;
            if (this.IsPlanHoldAllOk(gameData, dieResultsComponent, scorecard, round, rollsUsed))
            {
                result = Plan.HoldAll;
            }
            else if (this.IsPlanHoldOpenEndedStraightOk(dieResultsComponent, scorecard, round, rollsUsed))
            {
                result = Plan.HoldOpenEndedStraight;
            }
            else if (this.IsPlanHoldMaxTallyOk(dieResultsComponent, scorecard, round, rollsUsed))
            {
                result = Plan.HoldMaxTally;
            }
            else if (this.IsPlanHoldLargeStraightOk(dieResultsComponent, scorecard, round, rollsUsed))
            {
                result = Plan.HoldLargeStraight;
            }
            else if (this.IsPlanHoldSmallStraightOk(dieResultsComponent, scorecard, round, rollsUsed))
            {
                result = Plan.HoldSmallStraight;
            }
            else if (this.IsPlanHoldFullHouseOk(dieResultsComponent, scorecard, round, rollsUsed))
            {
                result = Plan.HoldFullHouse;
            }
            else if (this.IsPlanHoldYachtOk(dieResultsComponent, scorecard, round, rollsUsed))
            {
                result = Plan.HoldYacht;
            }
            else
            {
                result = Plan.HoldNone;
            }

            return result;
        }

        /// <summary>
        /// Turns a Plan into five hold flags. dice holds the values in original die order and tally
        /// holds counts per face; the scorecard is read only by the max-tally case.
        /// </summary>
        private bool[] DoPlan(Plan plan, byte[] dice, int[] tally, Scorecard scorecard)
        {
            // Flags are indexed by die position and all start false, so any plan without a case,
            // such as HoldNone, keeps nothing.
            var diceToHold = new bool[5];

            switch (plan)
            {
                case Plan.HoldAll:
                    {
                        diceToHold[0] = true;
                        diceToHold[1] = true;
                        diceToHold[2] = true;
                        diceToHold[3] = true;
                        diceToHold[4] = true;
                    }
                    break;
                case Plan.HoldOpenEndedStraight:
                    // Starts are tried from 2 upward and the first open run wins, the same starts
                    // IsPlanHoldOpenEndedStraightOk accepts; if none matches, no die is held. One
                    // position per value is marked through AiHelper.GetIndexOfFirst, so if two
                    // dice show the same value in the run, only one of them is held.
                    if (this.IsOpenStraight(tally, 2))
                    {
                        diceToHold[AiHelper.GetIndexOfFirst(dice, 2)] = true;
                        diceToHold[AiHelper.GetIndexOfFirst(dice, 3)] = true;
                        diceToHold[AiHelper.GetIndexOfFirst(dice, 4)] = true;
                        diceToHold[AiHelper.GetIndexOfFirst(dice, 5)] = true;
                    }
                    else if (this.IsOpenStraight(tally, 3))
                    {
                        diceToHold[AiHelper.GetIndexOfFirst(dice, 3)] = true;
                        diceToHold[AiHelper.GetIndexOfFirst(dice, 4)] = true;
                        diceToHold[AiHelper.GetIndexOfFirst(dice, 5)] = true;
                        diceToHold[AiHelper.GetIndexOfFirst(dice, 6)] = true;
                    }
                    else if (this.IsOpenStraight(tally, 4))
                    {
                        diceToHold[AiHelper.GetIndexOfFirst(dice, 4)] = true;
                        diceToHold[AiHelper.GetIndexOfFirst(dice, 5)] = true;
                        diceToHold[AiHelper.GetIndexOfFirst(dice, 6)] = true;
                        diceToHold[AiHelper.GetIndexOfFirst(dice, 7)] = true;
                    }
                    else if (this.IsOpenStraight(tally, 5))
                    {
                        diceToHold[AiHelper.GetIndexOfFirst(dice, 5)] = true;
                        diceToHold[AiHelper.GetIndexOfFirst(dice, 6)] = true;
                        diceToHold[AiHelper.GetIndexOfFirst(dice, 7)] = true;
                        diceToHold[AiHelper.GetIndexOfFirst(dice, 8)] = true;
                    }
                    else if (this.IsOpenStraight(tally, 6))
                    {
                        diceToHold[AiHelper.GetIndexOfFirst(dice, 6)] = true;
                        diceToHold[AiHelper.GetIndexOfFirst(dice, 7)] = true;
                        diceToHold[AiHelper.GetIndexOfFirst(dice, 8)] = true;
                        diceToHold[AiHelper.GetIndexOfFirst(dice, 9)] = true;
                    }
                    else if (this.IsOpenStraight(tally, 7))
                    {
                        diceToHold[AiHelper.GetIndexOfFirst(dice, 7)] = true;
                        diceToHold[AiHelper.GetIndexOfFirst(dice, 8)] = true;
                        diceToHold[AiHelper.GetIndexOfFirst(dice, 9)] = true;
                        diceToHold[AiHelper.GetIndexOfFirst(dice, 10)] = true;
                    }
                    else if (this.IsOpenStraight(tally, 8))
                    {
                        diceToHold[AiHelper.GetIndexOfFirst(dice, 8)] = true;
                        diceToHold[AiHelper.GetIndexOfFirst(dice, 9)] = true;
                        diceToHold[AiHelper.GetIndexOfFirst(dice, 10)] = true;
                        diceToHold[AiHelper.GetIndexOfFirst(dice, 11)] = true;
                    }

                    break;
                case Plan.HoldMaxTally:
                    // The chosen face comes from GetGreatestMaxTallyNotAlreadyScored, which
                    // returns 0 when no face qualifies; in that case only dice whose value is 0
                    // would be held.
                    var maxTalliedDieValue = this.GetGreatestMaxTallyNotAlreadyScored(tally, scorecard);

                    diceToHold[0] = dice[0] == maxTalliedDieValue;
                    diceToHold[1] = dice[1] == maxTalliedDieValue;
                    diceToHold[2] = dice[2] == maxTalliedDieValue;
                    diceToHold[3] = dice[3] == maxTalliedDieValue;
                    diceToHold[4] = dice[4] == maxTalliedDieValue;
                    break;
                case Plan.HoldSmallStraight:
                case Plan.HoldLargeStraight:
                    int start;
                    int length;

                    // AiHelper.FindBestConsecutiveSequence returns a start value and a run length;
                    // one die per value from start to start + length - 1 is held, e.g. start 3 and
                    // length 3 hold one 3, one 4 and one 5. Both straight plans share this code,
                    // so they differ only in when they are chosen.
                    AiHelper.FindBestConsecutiveSequence(dice, out start, out length);
                    for (var i = start; i < (start + length); i++)
                    {
                        diceToHold[AiHelper.GetIndexOfFirst(dice, i)] = true;
                    }

                    break;
                case Plan.HoldFullHouse:
                    // -1 stands for no value found; a byte never equals -1, so an unset value
                    // holds no die.
                    var firstValue = -1;
                    var secondValue = -1;
                    // Index 0 is skipped because faces start at 1. With five dice at most two
                    // faces can appear twice or more (3+2 or 2+2+1), so firstValue ends as the
                    // lower such face and secondValue as the higher one.
                    for (var i = 1; i < tally.Length; i++)
                    {
                        if (tally[i] > 1)
                        {
                            if (firstValue == -1)
                            {
                                firstValue = i;
                            }
                            else
                            {
                                secondValue = i;
                            }
                        }
                    }

                    // E.g. 3,3,5,5,6 holds both 3s and both 5s, 4,4,4,4,2 holds only the four 4s,
                    // and five different faces hold nothing.
                    for (var i = 0; i < 5; i++)
                    {
                        diceToHold[i] = firstValue == dice[i] || secondValue == dice[i];
                    }

                    break;
                case Plan.HoldYacht:
                    // Holds every die showing the face AiHelper.GetMostTalliedValue picks from the
                    // counts.
                    var mostTalliedValue = AiHelper.GetMostTalliedValue(tally);
                    diceToHold[0] = dice[0] == mostTalliedValue;
                    diceToHold[1] = dice[1] == mostTalliedValue;
                    diceToHold[2] = dice[2] == mostTalliedValue;
                    diceToHold[3] = dice[3] == mostTalliedValue;
                    diceToHold[4] = dice[4] == mostTalliedValue;
                    break;
                case Plan.HoldOnes:
                    // Each per-face plan holds exactly the dice showing that face, which may be
                    // none of them.
                    diceToHold[0] = dice[0] == 1;
                    diceToHold[1] = dice[1] == 1;
                    diceToHold[2] = dice[2] == 1;
                    diceToHold[3] = dice[3] == 1;
                    diceToHold[4] = dice[4] == 1;
                    break;
                case Plan.HoldTwos:
                    diceToHold[0] = dice[0] == 2;
                    diceToHold[1] = dice[1] == 2;
                    diceToHold[2] = dice[2] == 2;
                    diceToHold[3] = dice[3] == 2;
                    diceToHold[4] = dice[4] == 2;
                    break;
                case Plan.HoldThrees:
                    diceToHold[0] = dice[0] == 3;
                    diceToHold[1] = dice[1] == 3;
                    diceToHold[2] = dice[2] == 3;
                    diceToHold[3] = dice[3] == 3;
                    diceToHold[4] = dice[4] == 3;
                    break;
                case Plan.HoldFours:
                    diceToHold[0] = dice[0] == 4;
                    diceToHold[1] = dice[1] == 4;
                    diceToHold[2] = dice[2] == 4;
                    diceToHold[3] = dice[3] == 4;
                    diceToHold[4] = dice[4] == 4;
                    break;
                case Plan.HoldFives:
                    diceToHold[0] = dice[0] == 5;
                    diceToHold[1] = dice[1] == 5;
                    diceToHold[2] = dice[2] == 5;
                    diceToHold[3] = dice[3] == 5;
                    diceToHold[4] = dice[4] == 5;
                    break;
                case Plan.HoldSixes:
                    diceToHold[0] = dice[0] == 6;
                    diceToHold[1] = dice[1] == 6;
                    diceToHold[2] = dice[2] == 6;
                    diceToHold[3] = dice[3] == 6;
                    diceToHold[4] = dice[4] == 6;
                    break;
                case Plan.HoldSevens:
                    diceToHold[0] = dice[0] == 7;
                    diceToHold[1] = dice[1] == 7;
                    diceToHold[2] = dice[2] == 7;
                    diceToHold[3] = dice[3] == 7;
                    diceToHold[4] = dice[4] == 7;
                    break;
                case Plan.HoldEights:
                    diceToHold[0] = dice[0] == 8;
                    diceToHold[1] = dice[1] == 8;
                    diceToHold[2] = dice[2] == 8;
                    diceToHold[3] = dice[3] == 8;
                    diceToHold[4] = dice[4] == 8;
                    break;
                case Plan.HoldNines:
                    diceToHold[0] = dice[0] == 9;
                    diceToHold[1] = dice[1] == 9;
                    diceToHold[2] = dice[2] == 9;
                    diceToHold[3] = dice[3] == 9;
                    diceToHold[4] = dice[4] == 9;
                    break;
                case Plan.HoldTens:
                    diceToHold[0] = dice[0] == 10;
                    diceToHold[1] = dice[1] == 10;
                    diceToHold[2] = dice[2] == 10;
                    diceToHold[3] = dice[3] == 10;
                    diceToHold[4] = dice[4] == 10;
                    break;
                case Plan.HoldElevens:
                    diceToHold[0] = dice[0] == 11;
                    diceToHold[1] = dice[1] == 11;
                    diceToHold[2] = dice[2] == 11;
                    diceToHold[3] = dice[3] == 11;
                    diceToHold[4] = dice[4] == 11;
                    break;
                case Plan.HoldTwelves:
                    diceToHold[0] = dice[0] == 12;
                    diceToHold[1] = dice[1] == 12;
                    diceToHold[2] = dice[2] == 12;
                    diceToHold[3] = dice[3] == 12;
                    diceToHold[4] = dice[4] == 12;
                    break;
            }

            return diceToHold;
        }

        /// <summary>
        /// Builds the snapshot the planners read: values in original order, a sorted copy, per-face
        /// counts, and the same sorted values and counts limited to dice in the tray.
        /// </summary>
        private DieResultsComponent MakeDieResultsComponent(List<DieResult> dieResults)
        {
            // Count arrays have faces + 1 slots so a face value can index its own count directly;
            // index 0 is not a face.
            const int faces = 12;
            const int arraySize = faces + 1;

            var dieResultsComponent = new DieResultsComponent()
            {
                IsDiceRolling = false,
                OrderedDiceValues = new byte[5],
                SortedDiceValues = new byte[5],
                Tallies = new int[arraySize],
                TalliesInTray = new int[arraySize],
                DieResults = dieResults
            };

            for (var i = 0; i < dieResults.Count; i++)
            {
                // byte.Parse throws on a non-numeric Score. The array has five slots, so more than
                // five results throws IndexOutOfRangeException and fewer leave trailing zeros.
                dieResultsComponent.OrderedDiceValues[i] = byte.Parse(dieResults[i].Score);
            }

            dieResultsComponent.SortedDiceValues = dieResultsComponent.OrderedDiceValues.OrderBy(x => x).ToArray();
            // Only results with IsInTray set feed the tray values, which are then sorted and
            // counted like the full set.
            dieResultsComponent.SortedDiceValuesInTray = dieResultsComponent.DieResults.Where(x => x.IsInTray).Select(y => byte.Parse(y.Score)).OrderBy(x => x).ToArray();
            // These counts replace the arrays set in the initializer and are what the planners
            // index by face value.
            dieResultsComponent.Tallies = AiHelper.GetTallies(dieResultsComponent.OrderedDiceValues, faces);
            dieResultsComponent.TalliesInTray = AiHelper.GetTallies(dieResultsComponent.SortedDiceValuesInTray, faces);

            return dieResultsComponent;
        }

        /// <summary>
        /// Keeps every die when the roll already scores on an open large straight, full house or
        /// yahtzee, when a yahtzee entry already holds a positive score and all dice match again,
        /// or when rollsUsed is 3 or more so no roll remains.
        /// </summary>
        private bool IsPlanHoldAllOk(GameData gameData, DieResultsComponent dieResultsComponent, Scorecard scorecard, int round, int rollsUsed)
        {
            // The straight and full-house tests read the scorecard stored for gameData.NextPlayer,
            // while the IsOpen tests use the scorecard passed in.
            return (this.IsLargeStraightRolled(gameData) && this.IsOpen("largeStraight", scorecard))
                    || (this.IsFullHouseRolled(gameData) && this.IsOpen("fullHouse", scorecard))
                    || (this._scoringService.CalculateScoreForEntry("yahtzee", scorecard, gameData.Dice, null) > 0 && this.IsOpen("yahtzee", scorecard))
                    || (this._scoringService.GetScoreForEntry("yahtzee", scorecard) > 0 && this.IsYahtzeeRolled(gameData))
                    || rollsUsed >= 3;
        }

        /// <summary>
        /// True when any upper entry from ones to twelves is still at -1; IsOpen treats entries
        /// missing from the scorecard as not open.
        /// </summary>
        private bool IsPlanHoldMaxTallyOk(DieResultsComponent dieResultsComponent, Scorecard scorecard, int round, int rollsUsed)
        {
            return this.IsOpen("ones", scorecard) || this.IsOpen("twos", scorecard) || this.IsOpen("threes", scorecard) || this.IsOpen("fours", scorecard) || this.IsOpen("fives", scorecard) || this.IsOpen("sixes", scorecard) ||
                this.IsOpen("sevens", scorecard) || this.IsOpen("eights", scorecard) || this.IsOpen("nines", scorecard) || this.IsOpen("tens", scorecard) || this.IsOpen("elevens", scorecard) || this.IsOpen("twelves", scorecard);
        }

        /// <summary>
        /// The same as: fullHouse open and either yahtzee filled or the most common face on fewer
        /// than four dice. E.g. 4,4,4,4,2 with yahtzee open fails, leaving the later yacht plan to
        /// keep the four 4s.
        /// </summary>
        private bool IsPlanHoldFullHouseOk(DieResultsComponent dieResultsComponent, Scorecard scorecard, int round, int rollsUsed)
        {
            return (this.IsOpen("fullHouse", scorecard) && !this.IsOpen("yahtzee", scorecard)) ||
                   (this.IsOpen("fullHouse", scorecard) && this.IsOpen("yahtzee", scorecard) && dieResultsComponent.Tallies[AiHelper.GetMostTalliedValue(dieResultsComponent.Tallies)] < 4);
        }

        /// <summary>
        /// Any of yahtzee, 3ofAKind or 4ofAKind still at -1 is enough.
        /// </summary>
        private bool IsPlanHoldYachtOk(DieResultsComponent dieResultsComponent, Scorecard scorecard, int round, int rollsUsed)
        {
            return this.IsOpen("yahtzee", scorecard) || scorecard["3ofAKind"] == -1 || scorecard["4ofAKind"] == -1;
        }

        /// <summary>
        /// Requires an open four-value run starting at 2 to 8 (runs 2-5 up to 8-11), an open large
        /// straight, and at least one roll left.
        /// </summary>
        private bool IsPlanHoldOpenEndedStraightOk(DieResultsComponent dieResultsComponent, Scorecard scorecard, int round, int rollsUsed)
        {
            return (this.IsOpenStraight(dieResultsComponent.Tallies, 2) || this.IsOpenStraight(dieResultsComponent.Tallies, 3) || this.IsOpenStraight(dieResultsComponent.Tallies, 4) ||
                    this.IsOpenStraight(dieResultsComponent.Tallies, 5) || this.IsOpenStraight(dieResultsComponent.Tallies, 6) || this.IsOpenStraight(dieResultsComponent.Tallies, 7) || this.IsOpenStraight(dieResultsComponent.Tallies, 8))
                && (this.IsOpen("largeStraight", scorecard)) && rollsUsed < 3;
        }

        /// <summary>
        /// True when startNum to startNum + 3 each appear at least once and the values just below
        /// and just above the run do not appear. E.g. dice 2,3,4,5,5 give true for start 2, but
        /// 2,3,4,5,6 give false for start 2 (a 6 is present) and for start 3 (a 2 is present).
        /// </summary>
        private bool IsOpenStraight(int[] tally, int startNum)
        {
            var result = true;
            // There is no value 0 to check below a run starting at 1.
            if (startNum > 1)
            {
                result &= tally[startNum - 1] == 0;
            }

            for (var i = startNum; i < (startNum + 4); i++)
            {
                result &= tally[i] >= 1;
            }

            // For a run ending at the top face the value above would fall outside the array, so
            // that check is skipped.
            if ((startNum + 4) < tally.Length)
            {
                result &= tally[startNum + 4] == 0;
            }

            return result;
        }

        /// <summary>
        /// Requires an open large straight and either more than two consecutive dice, as counted by
        /// AiHelper.CountConsecutiveDice, or a filled yahtzee entry.
        /// </summary>
        private bool IsPlanHoldLargeStraightOk(DieResultsComponent dieResultsComponent, Scorecard scorecard, int round, int rollsUsed)
        {
            return (this.IsOpen("largeStraight", scorecard) && AiHelper.CountConsecutiveDice(dieResultsComponent.OrderedDiceValues) > 2) ||
                   (this.IsOpen("largeStraight", scorecard) && !this.IsOpen("yahtzee", scorecard));
        }

        /// <summary>
        /// Requires an open small straight and more than two consecutive dice by
        /// AiHelper.CountConsecutiveDice.
        /// </summary>
        private bool IsPlanHoldSmallStraightOk(DieResultsComponent dieResultsComponent, Scorecard scorecard, int round, int rollsUsed)
        {
            return this.IsOpen("smallStraight", scorecard) && AiHelper.CountConsecutiveDice(dieResultsComponent.OrderedDiceValues) > 2;
        }

        /// <summary>
        /// Compares value strings, not parsed numbers. On an empty Dice list All returns true
        /// without evaluating its predicate.
        /// </summary>
        private bool IsYahtzeeRolled(GameData gameData)
        {
            return gameData.Dice.All(d => d.Value.Value == gameData.Dice.First().Value.Value);
        }

        /// <summary>
        /// Reads the scorecard stored for the next player, so the result does not depend on the
        /// scorecard passed to the calling method.
        /// </summary>
        private bool IsLargeStraightRolled(GameData gameData)
        {
            var scorecard = gameData.ScorecardByPlayer[gameData.NextPlayer];
            return this._scoringService.CalculateScoreForEntry("largeStraight", scorecard, gameData.Dice, null) > 0;
        }

        private bool IsFullHouseRolled(GameData gameData)
        {
            var scorecard = gameData.ScorecardByPlayer[gameData.NextPlayer];
            return this._scoringService.CalculateScoreForEntry("fullHouse", scorecard, gameData.Dice, null) > 0;
        }

        private bool IsOpen(string scorecardEntry, Scorecard scorecard)
        {
            // An entry counts as open only when it exists and holds -1; a missing entry such as
            // sevens on a scorecard without it is not open.
            return scorecard.TryGetValue(scorecardEntry, out int result) && result == -1;
        }

        /// <summary>
        /// Finds the face with the highest count whose upper entry can still take it, working on a
        /// clone so the caller's counts are unchanged. E.g. counts of 2 for sixes and threes and 1
        /// for ones, with sixes filled, threes open and 4ofAKind filled: 6 is the first maximum and
        /// is set to -1, then 3 is now a maximum and is chosen.
        /// </summary>
        private int GetGreatestMaxTallyNotAlreadyScored(int[] tally, Scorecard scorecard)
        {
            var diceTally = (int[])tally.Clone();
            var chosenValue = 0;
            // Intersect and Union both yield distinct values, so their counts match only when the
            // clone's distinct values are exactly 0 and -1; the loop runs until a face is chosen
            // or every count has been reduced to that state.
            while (chosenValue == 0 && (diceTally.Intersect(new[] { 0, -1, -1, -1, -1, -1, -1, -1, -1, -1, -1, -1, -1 }).Count() != diceTally.Union(new[] { 0, -1, -1, -1, -1, -1, -1, -1, -1, -1, -1, -1, -1 }).Count()))
            {
                // Scanning from 12 down gives ties to the higher face. After a face is set to -1
                // the same pass goes on to lower faces, and a smaller count on a higher face is
                // found on the next pass.
                for (var i = 12; i > 0; i--)
                {
                    if (diceTally[i] >= diceTally[1] && diceTally[i] >= diceTally[2] && diceTally[i] >= diceTally[3] && diceTally[i] >= diceTally[4] && diceTally[i] >= diceTally[5] && diceTally[i] >= diceTally[6] &&
                        diceTally[i] >= diceTally[7] && diceTally[i] >= diceTally[8] && diceTally[i] >= diceTally[9] && diceTally[i] >= diceTally[10] && diceTally[i] >= diceTally[11] && diceTally[i] >= diceTally[12])
                    {
                        // A face is accepted when its upper entry exists and is -1, or whenever
                        // 4ofAKind is -1, so with 4ofAKind open the first maximum is taken even if
                        // its own entry is filled.
                        if ((scorecard.ContainsKey(this.GetScorecardEntryNameForNumber(i)) && scorecard[this.GetScorecardEntryNameForNumber(i)] == -1) || scorecard["4ofAKind"] == -1)
                        {
                            chosenValue = i;
                            break;
                        }
                        else
                        {
                            // Setting the count to -1 drops it below every real count, so this
                            // face is never a maximum again.
                            diceTally[i] = -1;
                        }
                    }
                }
            }

            // Returns 0 when the loop ends without accepting a face.
            return chosenValue;
        }

        /// <summary>
        /// Maps a face value 1 to 12 to its upper entry name; any other value throws.
        /// </summary>
        private string GetScorecardEntryNameForNumber(int i)
        {
            string scorecardName;
            switch (i)
            {
                case 1:
                    scorecardName = "ones";
                    break;
                case 2:
                    scorecardName = "twos";
                    break;
                case 3:
                    scorecardName = "threes";
                    break;
                case 4:
                    scorecardName = "fours";
                    break;
                case 5:
                    scorecardName = "fives";
                    break;
                case 6:
                    scorecardName = "sixes";
                    break;
                case 7:
                    scorecardName = "sevens";
                    break;
                case 8:
                    scorecardName = "eights";
                    break;
                case 9:
                    scorecardName = "nines";
                    break;
                case 10:
                    scorecardName = "tens";
                    break;
                case 11:
                    scorecardName = "elevens";
                    break;
                case 12:
                    scorecardName = "twelves";
                    break;
                default:
                    throw new Exception("WTF?");
            }

            return scorecardName;
        }

        /// <summary>
        /// Pairs each hold flag with the DieResult at the same index; the loop runs over the five
        /// flags, so diceRefs needs at least five entries and any extra ones are left out.
        /// </summary>
        private List<Tuple<DieResult, bool>> GetDieRefsToHold(IList<DieResult> diceRefs, bool[] diceToHold)
        {
            var result = new List<Tuple<DieResult, bool>>();
            for (var i = 0; i < diceToHold.Length; i++)
            {
                result.Add(new Tuple<DieResult, bool>(diceRefs[i], diceToHold[i]));
            }

            return result;
        }
    }
}
