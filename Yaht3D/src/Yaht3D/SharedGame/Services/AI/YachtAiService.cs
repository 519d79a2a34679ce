/*
 * Chooses, for a computer-controlled player, which dice to keep between rolls and which scorecard
 * entry to fill afterwards. GetDiceToHold parses the dice into face values and tallies. It then
 * picks one YachtPlan through a fixed priority chain set by the player's difficulty, turns that
 * plan into a five-slot hold mask in DoPlan, and pairs each mask slot with the die at the same
 * index. SelectScore is a separate entry point: it walks a fixed priority list of entries, asks
 * the scoring service what the current dice would earn, and falls back to the first open entry of
 * the scorecard spec. Throughout, a scorecard value of -1 marks an entry not yet scored, and
 * entries such as sevens to twelves or the various straights may be missing from a given
 * scorecard.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Galmeren.DiceRoller.DataModels;
using Yaht3D.SharedGame.Models.GameSetup;
using Yaht3D.SharedGame.Models.InGame;

namespace Yaht3D.SharedGame.Services.AI
{
    /// <summary>
    /// The only fields are the two injected services, and every call rebuilds its view of the dice
    /// from its arguments, so no state carries from one turn to the next. Checks that index the
    /// scorecard directly depend on those keys being present: ones to sixes, yacht, 4ofAKind,
    /// yachtFullHouse and choice. Other entries go through IsOpen or ContainsKey, so a scorecard
    /// that lacks them is handled.
    /// </summary>
    public class YachtAiService : IAiService
    {
        /// <summary>
        /// Used only by SelectScore, to ask what the current dice would earn in a given entry; plan
        /// selection never consults it and relies on its own tallies instead.
        /// </summary>
        private readonly IScoringService _scoringService;
        /// <summary>
        /// Supplies the ordered upper and lower section entry lists that SelectScore falls back to
        /// when no priority rule matches.
        /// </summary>
        private readonly ScorecardSpec _scorecardSpec;
        
        /// <summary>
        /// Stores both dependencies as given; nothing is computed until GetDiceToHold or
        /// SelectScore is called.
        /// </summary>
        public YachtAiService(IScoringService scoringService, ScorecardSpec scorecardSpec)
        {
            _scoringService = scoringService;
            _scorecardSpec = scorecardSpec;
        }

        /// <summary>
        /// Returns one (die, hold) pair per die, in dieResults' order. rollsUsed feeds the hold-all
        /// rule, where three or more rolls used means every die is kept, and the open-ended
        /// straight rule; round is only passed through to the plan checks. The difficulty comes
        /// from gameData, for the player whose Id matches NextPlayer, not from any argument.
        /// </summary>
        public List<Tuple<DieResult, bool>> GetDiceToHold(GameData gameData, List<DieResult> dieResults, Scorecard scorecard, int round, int rollsUsed)
        {
            // Parsing happens once here, so every plan check below reads the same tallies; a
            // non-numeric die score makes byte.Parse throw before any decision is made.
            var dieResultsComponent = MakeDieResultsComponent(dieResults);
            var yachtPlan = DecidePlan(gameData, dieResultsComponent, scorecard, round, rollsUsed);
            // OrderedDiceValues keeps dieResults' order rather than sorted order, so index i of
            // the returned mask refers to dieResults[i]; passing SortedDiceValues instead would
            // hold the wrong physical dice.
            var diceToHold = DoPlan(yachtPlan, dieResultsComponent.OrderedDiceValues, dieResultsComponent.Tallies, scorecard);
            // Pairs mask slots with the same DieResult objects the caller passed in, so the caller
            // can act on them directly.
            return GetDieRefsToHold(dieResultsComponent.DieResults, diceToHold);
        }
        
        /// <summary>
        /// Dispatches to one of three plan chains by the AI player's difficulty. All three share
        /// the same first two checks and the same final fallback to HoldNone; they differ in
        /// whether and how the single-face upper entries are targeted.
        /// </summary>
        private YachtPlan DecidePlan(GameData gameData, DieResultsComponent dieResultsComponent, Scorecard scorecard,
            int round, int rollsUsed)
        {
            // First throws if no player's Id equals NextPlayer, so this must only run while the AI
            // player is the one to move; the static string.Equals comparison is ordinal and
            // case-sensitive.
            var aiPlayer = gameData.Players.First(p => string.Equals(p.Id, gameData.NextPlayer));

            // Enum.Parse matches the stored string against Difficulty member names
            // case-sensitively and throws if the text names no member; a numeric string parses
            // even when it matches no named member.
            var difficulty = Enum.Parse(typeof(Difficulty), aiPlayer.ComputerDifficulty);

            // Enum.Parse returns an object, so this pattern test only unboxes it; any value that
            // parsed successfully is a Difficulty.
            if (difficulty is Difficulty)
            {
                switch ((Difficulty) difficulty)
                {
                    case Difficulty.Easy:
                        return DecidePlanEasy(gameData, dieResultsComponent, scorecard, round, rollsUsed);
                    case Difficulty.Medium:
                        return DecidePlanMedium(gameData, dieResultsComponent, scorecard, round, rollsUsed);
                    case Difficulty.Hard:
                        return DecidePlanHard(gameData, dieResultsComponent, scorecard, round, rollsUsed);
                }
            }

            // Reached for any parsed value other than Easy, Medium or Hard, for example a numeric
            // string that maps to an undefined enum value.
            throw new NotSupportedException("Difficult level not supported: " + difficulty.ToString());
        }

        /// <summary>
        /// Easy play targets the upper section in fixed order. While ones is unscored it returns
        /// HoldOnes even if no die shows a one, which holds nothing and rerolls all five. Then come
        /// twos, and so on up to whichever of sevens to twelves the scorecard has. Only when every
        /// upper entry present is scored does it reach the pattern plans, and by then HoldMaxTally
        /// can still succeed through an open 4ofAKind.
        /// </summary>
        private YachtPlan DecidePlanEasy(GameData gameData, DieResultsComponent dieResultsComponent, Scorecard scorecard,
            int round, int rollsUsed)
        {
            // HoldAll comes first in every chain, so a later rule never breaks up a turn with no
            // rolls left, or a completed straight, full house or yacht whose entry is still open.
            if (IsPlanHoldAllOk(dieResultsComponent, scorecard, round, rollsUsed))
            { return YachtPlan.HoldAll; }

            // A 2-3-4-5 with neither a 1 nor a 6 outranks the upper entries because one reroll can
            // complete either the small or the large straight.
            if (IsPlanHoldOpenEndedStraightOk(dieResultsComponent, scorecard, round, rollsUsed))
            { return YachtPlan.HoldOpenEndedStraight; }

            if (scorecard[ScoringConstants.SCORECARD_ONES] == -1)
            { return YachtPlan.HoldOnes; }

            if (scorecard[ScoringConstants.SCORECARD_TWOS] == -1)
            { return YachtPlan.HoldTwos; }

            if (scorecard[ScoringConstants.SCORECARD_THREES] == -1)
            { return YachtPlan.HoldThrees; }

            if (scorecard[ScoringConstants.SCORECARD_FOURS] == -1)
            { return YachtPlan.HoldFours; }

            if (scorecard[ScoringConstants.SCORECARD_FIVES] == -1)
            { return YachtPlan.HoldFives; }

            if (scorecard[ScoringConstants.SCORECARD_SIXES] == -1)
            { return YachtPlan.HoldSixes; }

            // Sevens to twelves exist only on some scorecards, so presence is checked before the
            // indexer is used.
            if (scorecard.ContainsKey(ScoringConstants.SCORECARD_SEVENS)
                && scorecard[ScoringConstants.SCORECARD_SEVENS] == -1)
            { return YachtPlan.HoldSevens; }

            if (scorecard.ContainsKey(ScoringConstants.SCORECARD_EIGHTS)
                && scorecard[ScoringConstants.SCORECARD_EIGHTS] == -1)
            { return YachtPlan.HoldEights; }

            if (scorecard.ContainsKey(ScoringConstants.SCORECARD_NINES)
                && scorecard[ScoringConstants.SCORECARD_NINES] == -1)
            { return YachtPlan.HoldNines; }

            if (scorecard.ContainsKey(ScoringConstants.SCORECARD_TENS)
                && scorecard[ScoringConstants.SCORECARD_TENS] == -1)
            { return YachtPlan.HoldTens; }

            if (scorecard.ContainsKey(ScoringConstants.SCORECARD_ELEVENS)
                && scorecard[ScoringConstants.SCORECARD_ELEVENS] == -1)
            { return YachtPlan.HoldElevens; }

            if (scorecard.ContainsKey(ScoringConstants.SCORECARD_TWELVES)
                && scorecard[ScoringConstants.SCORECARD_TWELVES] == -1)
            { return YachtPlan.HoldTwelves; }

            // From here on every upper entry on this scorecard is already scored.
            if (IsPlanHoldMaxTallyOk(dieResultsComponent, scorecard, round, rollsUsed))
            { return YachtPlan.HoldMaxTally; }

            if (IsPlanHoldSmallStraightOk(dieResultsComponent, scorecard, round, rollsUsed))
            { return YachtPlan.HoldSmallStraight; }

            if (IsPlanHoldLargeStraightOk(dieResultsComponent, scorecard, round, rollsUsed))
            { return YachtPlan.HoldLargeStraight; }

            if (IsPlanHoldFullHouseOk(dieResultsComponent, scorecard, round, rollsUsed))
            { return YachtPlan.HoldFullHouse; }

            if (IsPlanHoldYachtOk(dieResultsComponent, scorecard, round, rollsUsed))
            { return YachtPlan.HoldYacht; }

            {//else
                { return YachtPlan.HoldNone; }
            }
        }

        /// <summary>
        /// Like Easy, but an upper entry is targeted only when at least one die already shows that
        /// face, so at least one die is held when a single-face plan is chosen. Otherwise it moves
        /// on to the next face and then to the pattern plans.
        /// </summary>
        private YachtPlan DecidePlanMedium(GameData gameData, DieResultsComponent dieResultsComponent, Scorecard scorecard, 
            int round, int rollsUsed)
        {
            if (IsPlanHoldAllOk(dieResultsComponent, scorecard, round, rollsUsed))
            { return YachtPlan.HoldAll; }

            if (IsPlanHoldOpenEndedStraightOk(dieResultsComponent, scorecard, round, rollsUsed))
            { return YachtPlan.HoldOpenEndedStraight; }

            // Example: dice 2,2,5,6,6 with ones and twos unscored skip ones, because the tally for
            // 1 is 0, and return HoldTwos, keeping the two 2s.
            if (scorecard[ScoringConstants.SCORECARD_ONES] == -1 && dieResultsComponent.Tallies[ScoringConstants.FACEVALUE_1] > 0)
            { return YachtPlan.HoldOnes; }

            if (scorecard[ScoringConstants.SCORECARD_TWOS] == -1 && dieResultsComponent.Tallies[ScoringConstants.FACEVALUE_2] > 0)
            { return YachtPlan.HoldTwos; }

            if (scorecard[ScoringConstants.SCORECARD_THREES] == -1 && dieResultsComponent.Tallies[ScoringConstants.FACEVALUE_3] > 0)
            { return YachtPlan.HoldThrees; }

            if (scorecard[ScoringConstants.SCORECARD_FOURS] == -1 && dieResultsComponent.Tallies[ScoringConstants.FACEVALUE_4] > 0)
            { return YachtPlan.HoldFours; }

            if (scorecard[ScoringConstants.SCORECARD_FIVES] == -1 && dieResultsComponent.Tallies[ScoringConstants.FACEVALUE_5] > 0)
            { return YachtPlan.HoldFives; }

            if (scorecard[ScoringConstants.SCORECARD_SIXES] == -1 && dieResultsComponent.Tallies[ScoringConstants.FACEVALUE_6] > 0)
            { return YachtPlan.HoldSixes; }

            // Tallies is indexed directly by face value, so Tallies[7] is the count of sevens;
            // these literal indices rely on Tallies having a slot for every face up to 12.
            if (scorecard.ContainsKey(ScoringConstants.SCORECARD_SEVENS)
                && scorecard[ScoringConstants.SCORECARD_SEVENS] == -1 && dieResultsComponent.Tallies[7] > 0)
            { return YachtPlan.HoldSevens; }

            if (scorecard.ContainsKey(ScoringConstants.SCORECARD_EIGHTS)
                && scorecard[ScoringConstants.SCORECARD_EIGHTS] == -1 && dieResultsComponent.Tallies[8] > 0)
            { return YachtPlan.HoldEights; }

            if (scorecard.ContainsKey(ScoringConstants.SCORECARD_NINES)
                && scorecard[ScoringConstants.SCORECARD_NINES] == -1 && dieResultsComponent.Tallies[9] > 0)
            { return YachtPlan.HoldNines; }

            if (scorecard.ContainsKey(ScoringConstants.SCORECARD_TENS)
                && scorecard[ScoringConstants.SCORECARD_TENS] == -1 && dieResultsComponent.Tallies[10] > 0)
            { return YachtPlan.HoldTens; }

            if (scorecard.ContainsKey(ScoringConstants.SCORECARD_ELEVENS)
                && scorecard[ScoringConstants.SCORECARD_ELEVENS] == -1 && dieResultsComponent.Tallies[11] > 0)
            { return YachtPlan.HoldElevens; }

            if (scorecard.ContainsKey(ScoringConstants.SCORECARD_TWELVES)
                && scorecard[ScoringConstants.SCORECARD_TWELVES] == -1 && dieResultsComponent.Tallies[12] > 0)
            { return YachtPlan.HoldTwelves; }

            if (IsPlanHoldMaxTallyOk(dieResultsComponent, scorecard, round, rollsUsed))
            { return YachtPlan.HoldMaxTally; }

            if (IsPlanHoldSmallStraightOk(dieResultsComponent, scorecard, round, rollsUsed))
            { return YachtPlan.HoldSmallStraight; }

            if (IsPlanHoldLargeStraightOk(dieResultsComponent, scorecard, round, rollsUsed))
            { return YachtPlan.HoldLargeStraight; }

            if (IsPlanHoldFullHouseOk(dieResultsComponent, scorecard, round, rollsUsed))
            { return YachtPlan.HoldFullHouse; }

            if (IsPlanHoldYachtOk(dieResultsComponent, scorecard, round, rollsUsed))
            { return YachtPlan.HoldYacht; }

            {//else
                { return YachtPlan.HoldNone; }
            }
        }

        /// <summary>
        /// Hard play never targets a single upper face directly. After the shared first two checks
        /// it prefers the most frequent face whose upper entry or 4ofAKind is still open. Then it
        /// tries the small and large straights, then a numbered straight with at least three faces
        /// showing, and only then full house and yacht.
        /// </summary>
        private YachtPlan DecidePlanHard(GameData gameData, DieResultsComponent dieResultsComponent, Scorecard scorecard, int round, int rollsUsed)
        {
            if (IsPlanHoldAllOk(dieResultsComponent, scorecard, round, rollsUsed))
            { return YachtPlan.HoldAll; }

            if (IsPlanHoldOpenEndedStraightOk(dieResultsComponent, scorecard, round, rollsUsed))
            { return YachtPlan.HoldOpenEndedStraight; }

            // IsPlanHoldMaxTallyOk ignores the dice and is true whenever any upper entry or
            // 4ofAKind is open. The straight and full-house plans below are therefore reached only
            // once all of those are scored.
            if (IsPlanHoldMaxTallyOk(dieResultsComponent, scorecard, round, rollsUsed))
            { return YachtPlan.HoldMaxTally; }

            if (IsPlanHoldSmallStraightOk(dieResultsComponent, scorecard, round, rollsUsed))
            { return YachtPlan.HoldSmallStraight; }

            if (IsPlanHoldLargeStraightOk(dieResultsComponent, scorecard, round, rollsUsed))
            { return YachtPlan.HoldLargeStraight; }

            // The numbered straights are tried from 1To5 upward. Each one accepts a tie with the
            // best other open straight, so the lowest-starting straight wins a tie.
            if (IsPlanHoldStraight1To5Ok(dieResultsComponent, scorecard, round, rollsUsed))
            { return YachtPlan.HoldStraight1To5; }

            if (IsPlanHoldStraight2To6Ok(dieResultsComponent, scorecard, round, rollsUsed))
            { return YachtPlan.HoldStraight2To6; }

            if (IsPlanHoldStraight3To7Ok(dieResultsComponent, scorecard, round, rollsUsed))
            { return YachtPlan.HoldStraight3To7; }

            if (IsPlanHoldStraight4To8Ok(dieResultsComponent, scorecard, round, rollsUsed))
            { return YachtPlan.HoldStraight4To8; }

            if (IsPlanHoldStraight5To9Ok(dieResultsComponent, scorecard, round, rollsUsed))
            { return YachtPlan.HoldStraight5To9; }

            if (IsPlanHoldStraight6To10Ok(dieResultsComponent, scorecard, round, rollsUsed))
            { return YachtPlan.HoldStraight6To10; }

            if (IsPlanHoldStraight7To11Ok(dieResultsComponent, scorecard, round, rollsUsed))
            { return YachtPlan.HoldStraight7To11; }

            if (IsPlanHoldStraight8To12Ok(dieResultsComponent, scorecard, round, rollsUsed))
            { return YachtPlan.HoldStraight8To12; }

            // Full house is tried before yacht. IsPlanHoldFullHouseOk itself declines when the
            // yacht is still open and four or five dice already match, so such a roll falls
            // through to HoldYacht.
            if (IsPlanHoldFullHouseOk(dieResultsComponent, scorecard, round, rollsUsed))
            { return YachtPlan.HoldFullHouse; }

            // HoldYacht is chosen whenever the yacht entry is open, regardless of the dice, so
            // HoldNone is reached only after the yacht is scored.
            if (IsPlanHoldYachtOk(dieResultsComponent, scorecard, round, rollsUsed))
            { return YachtPlan.HoldYacht; }

            {//else
                { return YachtPlan.HoldNone; }
            }
        }

        /// <summary>
        /// Returns the name of the entry in which to score the current gameData.Dice. Rules are
        /// tried in a fixed order and the first match wins. Yacht, the small and large straights,
        /// the numbered straights, 4ofAKind and full house are taken whenever they would score
        /// anything. Upper faces from twelves down to ones are taken only above a threshold, and
        /// then choice whenever it is open.
        /// </summary>
        public string SelectScore(GameData gameData, Scorecard scorecard, int round)
        {
            // Stays null until a rule matches; if the chain matches nothing, the fallback below
            // takes over.
            string selectedScoreCardEntry = null;

            // Upper-face thresholds are 12 for twelves down to sixes, then 10, 8, 6, 4 and 2 for
            // fives to ones. If an upper entry scores the sum of its matching dice, fives to ones
            // need at least three matching dice: three fives give 15 > 10, two give only 10. Sixes
            // also need three, since two give exactly 12. Sevens to twelves pass with two, since
            // two sevens give 14 > 12.
            if (scorecard["yacht"] == -1 && _scoringService.CalculateScoreForEntry("yacht", scorecard, gameData.Dice) != 0)
            { selectedScoreCardEntry = "yacht"; }
            else if (IsOpen("large2To6", scorecard) && _scoringService.CalculateScoreForEntry("large2To6", scorecard, gameData.Dice) != 0)
            { selectedScoreCardEntry = "large2To6"; }
            else if (IsOpen("small1To5", scorecard) && _scoringService.CalculateScoreForEntry("small1To5", scorecard, gameData.Dice) != 0)
            { selectedScoreCardEntry = "small1To5"; }
            else if (IsOpen("straight1To5", scorecard) && _scoringService.CalculateScoreForEntry("straight1To5", scorecard, gameData.Dice) != 0)
            { selectedScoreCardEntry = "straight1To5"; }
            else if (IsOpen("straight2To6", scorecard) && _scoringService.CalculateScoreForEntry("straight2To6", scorecard, gameData.Dice) != 0)
            { selectedScoreCardEntry = "straight2To6"; }
            else if (IsOpen("straight3To7", scorecard) && _scoringService.CalculateScoreForEntry("straight3To7", scorecard, gameData.Dice) != 0)
            { selectedScoreCardEntry = "straight3To7"; }
            else if (IsOpen("straight4To8", scorecard) && _scoringService.CalculateScoreForEntry("straight4To8", scorecard, gameData.Dice) != 0)
            { selectedScoreCardEntry = "straight4To8"; }
            else if (IsOpen("straight5To9", scorecard) && _scoringService.CalculateScoreForEntry("straight5To9", scorecard, gameData.Dice) != 0)
            { selectedScoreCardEntry = "straight5To9"; }
            else if (IsOpen("straight6To10", scorecard) && _scoringService.CalculateScoreForEntry("straight6To10", scorecard, gameData.Dice) != 0)
            { selectedScoreCardEntry = "straight6To10"; }
            else if (IsOpen("straight7To11", scorecard) && _scoringService.CalculateScoreForEntry("straight7To11", scorecard, gameData.Dice) != 0)
            { selectedScoreCardEntry = "straight7To11"; }
            else if (IsOpen("straight8To12", scorecard) && _scoringService.CalculateScoreForEntry("straight8To12", scorecard, gameData.Dice) != 0)
            { selectedScoreCardEntry = "straight8To12"; }
            else if (scorecard["4ofAKind"] == -1 && _scoringService.CalculateScoreForEntry("4ofAKind", scorecard, gameData.Dice) != 0)
            { selectedScoreCardEntry = "4ofAKind"; }
            else if (scorecard["yachtFullHouse"] == -1 && _scoringService.CalculateScoreForEntry("yachtFullHouse", scorecard, gameData.Dice) != 0)
            { selectedScoreCardEntry = "yachtFullHouse"; }
            else if (scorecard.ContainsKey(ScoringConstants.SCORECARD_TWELVES) && scorecard["twelves"] == -1 && _scoringService.CalculateScoreForEntry("twelves", scorecard, gameData.Dice) > 12)
            { selectedScoreCardEntry = "twelves"; }
            else if (scorecard.ContainsKey(ScoringConstants.SCORECARD_ELEVENS) && scorecard["elevens"] == -1 && _scoringService.CalculateScoreForEntry("elevens", scorecard, gameData.Dice) > 12)
            { selectedScoreCardEntry = "elevens"; }
            else if (scorecard.ContainsKey(ScoringConstants.SCORECARD_TENS) && scorecard["tens"] == -1 && _scoringService.CalculateScoreForEntry("tens", scorecard, gameData.Dice) > 12)
            { selectedScoreCardEntry = "tens"; }
            else if (scorecard.ContainsKey(ScoringConstants.SCORECARD_NINES) && scorecard["nines"] == -1 && _scoringService.CalculateScoreForEntry("nines", scorecard, gameData.Dice) > 12)
            { selectedScoreCardEntry = "nines"; }
            else if (scorecard.ContainsKey(ScoringConstants.SCORECARD_EIGHTS) && scorecard["eights"] == -1 && _scoringService.CalculateScoreForEntry("eights", scorecard, gameData.Dice) > 12)
            { selectedScoreCardEntry = "eights"; }
            else if (scorecard.ContainsKey(ScoringConstants.SCORECARD_SEVENS) && scorecard["sevens"] == -1 && _scoringService.CalculateScoreForEntry("sevens", scorecard, gameData.Dice) > 12)
            { selectedScoreCardEntry = "sevens"; }
            else if (scorecard["sixes"] == -1 && _scoringService.CalculateScoreForEntry("sixes", scorecard, gameData.Dice) > 12)
            { selectedScoreCardEntry = "sixes"; }
            else if (scorecard["fives"] == -1 && _scoringService.CalculateScoreForEntry("fives", scorecard, gameData.Dice) > 10)
            { selectedScoreCardEntry = "fives"; }
            else if (scorecard["fours"] == -1 && _scoringService.CalculateScoreForEntry("fours", scorecard, gameData.Dice) > 8)
            { selectedScoreCardEntry = "fours"; }
            else if (scorecard["threes"] == -1 && _scoringService.CalculateScoreForEntry("threes", scorecard, gameData.Dice) > 6)
            { selectedScoreCardEntry = "threes"; }
            else if (scorecard["twos"] == -1 && _scoringService.CalculateScoreForEntry("twos", scorecard, gameData.Dice) > 4)
            { selectedScoreCardEntry = "twos"; }
            else if (scorecard["ones"] == -1 && _scoringService.CalculateScoreForEntry("ones", scorecard, gameData.Dice) > 2)
            { selectedScoreCardEntry = "ones"; }
            else if (scorecard["choice"] == -1)
            { selectedScoreCardEntry = "choice"; }

            // Reached when no rule matched, which includes choice already being scored. The first
            // unscored entry is then taken without asking the scoring service what it would earn.
            if (string.IsNullOrEmpty(selectedScoreCardEntry))
            {
                string emergencyEntry = string.Empty;
                // The upper section is searched in spec order before the lower one, so a roll that
                // no rule wanted goes into the first open upper entry before any lower entry is
                // considered.
                for(int i=0;i<_scorecardSpec.UpperSection.Count;i++)
                {
                    // Uses the indexer, so every entry the spec lists is expected to be a key of
                    // this scorecard.
                    if (scorecard[_scorecardSpec.UpperSection[i].Name] == -1)
                    {
                        emergencyEntry = _scorecardSpec.UpperSection[i].Name;
                        break;
                    }
                }
                
                // The lower section is searched only when every upper entry is scored.
                if(emergencyEntry == string.Empty)
                {
                    for (int i = 0; i < _scorecardSpec.LowerSection.Count; i++)
                    {
                        if (scorecard[_scorecardSpec.LowerSection[i].Name] == -1)
                        {
                            emergencyEntry = _scorecardSpec.LowerSection[i].Name;
                            break;
                        }
                    }
                }
                
                // If every entry in both sections is scored, this is string.Empty rather than
                // null.
                selectedScoreCardEntry = emergencyEntry;
            }

            return selectedScoreCardEntry;
        }

        /// <summary>
        /// Pairs each hold flag with the DieResult at the same index. The loop runs over the mask,
        /// which DoPlan always builds with five slots, so diceRefs must contain at least five
        /// entries.
        /// </summary>
        private List<Tuple<DieResult, bool>> GetDieRefsToHold(IList<DieResult> diceRefs, bool[] diceToHold)
        {
            var tupleList = new List<Tuple<DieResult, bool>>();
            for (int i = 0; i < diceToHold.Length; i++)
            {
                tupleList.Add(new Tuple<DieResult, bool>(diceRefs[i], diceToHold[i]));
            }

            return tupleList;
        }

        /// <summary>
        /// Turns a plan into a five-slot hold mask over dice in roll order. Each case writes only
        /// the slots it decides, and any plan without a case here, such as HoldNone, returns the
        /// all-false mask, so every die is rerolled. tally is indexed by face value, and scorecard
        /// is used only by HoldMaxTally to skip faces whose entries are closed.
        /// </summary>
        private bool[] DoPlan(YachtPlan plan, byte[] dice, int[] tally, Scorecard scorecard)
        {
            // Fixed at five slots, matching the five-entry OrderedDiceValues built in
            // MakeDieResultsComponent.
            var holdDice = new bool[5] {false, false, false, false, false};

            switch (plan)
            {
                case YachtPlan.HoldAll:
                    // A fresh array replaces the default so all five dice stay put.
                    holdDice = new bool[5] {true, true, true, true, true};
                    break;
                case YachtPlan.HoldOpenEndedStraight:
                    // Holds one die of each face from 2 to 5 and leaves the fifth die free for
                    // rerolling. IsPlanHoldOpenEndedStraightOk has already required each of these
                    // faces to be showing, so each lookup has a die to find.
                    holdDice[AiHelper.GetIndexOfFirst(dice, ScoringConstants.FACEVALUE_2)] = true;
                    holdDice[AiHelper.GetIndexOfFirst(dice, ScoringConstants.FACEVALUE_3)] = true;
                    holdDice[AiHelper.GetIndexOfFirst(dice, ScoringConstants.FACEVALUE_4)] = true;
                    holdDice[AiHelper.GetIndexOfFirst(dice, ScoringConstants.FACEVALUE_5)] = true;
                    break;
                case YachtPlan.HoldMaxTally:
                {
                    // If this returns 0, the comparisons below hold no die unless a die shows 0.
                    int greatestMaxTallyNum = GetGreatestMaxTallyNotAlreadyScored(tally, scorecard);
                    holdDice[0] = dice[0] == greatestMaxTallyNum;
                    holdDice[1] = dice[1] == greatestMaxTallyNum;
                    holdDice[2] = dice[2] == greatestMaxTallyNum;
                    holdDice[3] = dice[3] == greatestMaxTallyNum;
                    holdDice[4] = dice[4] == greatestMaxTallyNum;
                }
                    break;
                // The small straight is the 1-to-5 run and the large one the 2-to-6 run, so each
                // shares its hold logic with the matching numbered straight.
                case YachtPlan.HoldSmallStraight:
                case YachtPlan.HoldStraight1To5:
                    HoldNumbersInStraight(holdDice, dice, ScoringConstants.FACEVALUE_1);
                    break;
                case YachtPlan.HoldLargeStraight:
                case YachtPlan.HoldStraight2To6:
                    HoldNumbersInStraight(holdDice, dice, ScoringConstants.FACEVALUE_2);
                    break;
                case YachtPlan.HoldStraight3To7:
                    HoldNumbersInStraight(holdDice, dice, ScoringConstants.FACEVALUE_3);
                    break;
                case YachtPlan.HoldStraight4To8:
                    HoldNumbersInStraight(holdDice, dice, ScoringConstants.FACEVALUE_4);
                    break;
                case YachtPlan.HoldStraight5To9:
                    HoldNumbersInStraight(holdDice, dice, ScoringConstants.FACEVALUE_5);
                    break;
                case YachtPlan.HoldStraight6To10:
                    HoldNumbersInStraight(holdDice, dice, ScoringConstants.FACEVALUE_6);
                    break;
                case YachtPlan.HoldStraight7To11:
                    HoldNumbersInStraight(holdDice, dice, ScoringConstants.FACEVALUE_7);
                    break;
                case YachtPlan.HoldStraight8To12:
                    HoldNumbersInStraight(holdDice, dice, ScoringConstants.FACEVALUE_8);
                    break;
                // Keeps every die of the one or two faces that appear at least twice. Example: two
                // 3s, two 5s and a 6 give firstValue 3 and secondValue 5, holding four dice. With
                // 2,2,2,4,6, secondValue stays -1, which no byte die value can equal, so just the
                // three 2s are held.
                case YachtPlan.HoldFullHouse:
                {
                    int firstValue = -1;
                    int secondValue = -1;
                    // Starts at 1 because slot 0 of the tally has no face. With five dice at most
                    // two faces can reach a count of 2, so secondValue is never overwritten by a
                    // third face.
                    for (int i = 1; i < tally.Length; i++)
                    {
                        if (tally[i] > 1)
                        {
                            if (firstValue == -1)
                                firstValue = i;
                            else
                                secondValue = i;
                        }
                    }

                    // If no face repeats, both values stay -1 and nothing is held.
                    for (int i = 0; i < 5; i++)
                    {
                        holdDice[i] = firstValue == dice[i] || secondValue == dice[i];
                    }
                }
                    break;
                case YachtPlan.HoldYacht:
                {
                    // The yacht is built on the face AiHelper reports as most tallied.
                    int yachtFaceValue = AiHelper.GetMostTalliedValue(tally);
                    HoldDiceOfSpecifiedNumber(holdDice, dice, yachtFaceValue);
                    break;
                }
                // Each single-face plan holds exactly the dice showing that face and releases all
                // others.
                case YachtPlan.HoldOnes:
                    HoldDiceOfSpecifiedNumber(holdDice, dice, ScoringConstants.FACEVALUE_1);
                    break;
                case YachtPlan.HoldTwos:
                    HoldDiceOfSpecifiedNumber(holdDice, dice, ScoringConstants.FACEVALUE_2);
                    break;
                case YachtPlan.HoldThrees:
                    HoldDiceOfSpecifiedNumber(holdDice, dice, ScoringConstants.FACEVALUE_3);
                    break;
                case YachtPlan.HoldFours:
                    HoldDiceOfSpecifiedNumber(holdDice, dice, ScoringConstants.FACEVALUE_4);
                    break;
                case YachtPlan.HoldFives:
                    HoldDiceOfSpecifiedNumber(holdDice, dice, ScoringConstants.FACEVALUE_5);
                    break;
                case YachtPlan.HoldSixes:
                    HoldDiceOfSpecifiedNumber(holdDice, dice, ScoringConstants.FACEVALUE_6);
                    break;
                case YachtPlan.HoldSevens:
                    HoldDiceOfSpecifiedNumber(holdDice, dice, ScoringConstants.FACEVALUE_7);
                    break;
                case YachtPlan.HoldEights:
                    HoldDiceOfSpecifiedNumber(holdDice, dice, ScoringConstants.FACEVALUE_8);
                    break;
                case YachtPlan.HoldNines:
                    HoldDiceOfSpecifiedNumber(holdDice, dice, ScoringConstants.FACEVALUE_9);
                    break;
                case YachtPlan.HoldTens:
                    HoldDiceOfSpecifiedNumber(holdDice, dice, ScoringConstants.FACEVALUE_10);
                    break;
                case YachtPlan.HoldElevens:
                    HoldDiceOfSpecifiedNumber(holdDice, dice, ScoringConstants.FACEVALUE_11);
                    break;
                case YachtPlan.HoldTwelves:
                    HoldDiceOfSpecifiedNumber(holdDice, dice, ScoringConstants.FACEVALUE_12);
                    break;
            }

            return holdDice;
        }

        /// <summary>
        /// Overwrites every slot, setting true exactly where dice[i] equals numToHold, so any
        /// earlier true in the mask is cleared. The loop follows the mask's length, so dice must
        /// have at least as many entries.
        /// </summary>
        private void HoldDiceOfSpecifiedNumber(bool[] diceToHold, byte[] dice, int numToHold)
        {
            for (int i = 0; i < diceToHold.Length; i++)
            {
                diceToHold[i] = dice[i] == numToHold;
            }
        }

        /// <summary>
        /// Adds holds for the five-face run from startNum to startNum+4, keeping only the first die
        /// found for each face, so duplicates are rerolled. Unlike HoldDiceOfSpecifiedNumber, it
        /// only ever sets slots to true. Example: dice 1,3,3,4,6 with startNum 1 hold slots 0, 1
        /// and 3 (the 1, the first 3 and the 4); faces 2 and 5 are not showing and are skipped.
        /// </summary>
        private void HoldNumbersInStraight(bool[] diceToHold, byte[] dice, int startNum)
        {
            for (int i = startNum; i < startNum+5; i++)
            {
                int diceIndex = AiHelper.GetIndexOfFirst(dice, i);
                // Faces for which GetIndexOfFirst reports -1 are skipped, since -1 is not a valid
                // mask index.
                if (diceIndex != -1)
                {
                    diceToHold[diceIndex] = true;
                }
            }
        }

        /// <summary>
        /// Builds the per-decision view of the dice: values in roll order and sorted, tallies by
        /// face for all dice, and a separate sorted list and tally for only the dice marked
        /// IsInTray. Tally arrays are indexed by face value, sized for faces up to twelve.
        /// </summary>
        private DieResultsComponent MakeDieResultsComponent(List<DieResult> dieResults)
        {
            // Tallies are always sized for twelve-sided dice, so the same code serves scorecards
            // with and without the sevens to twelves entries.
            int maxNumSides = ScoringConstants.FACEVALUE_12;
            int maxNumSidesPlusOne = maxNumSides + 1;
            var dieResultsComponent = new DieResultsComponent();
            dieResultsComponent.IsDiceRolling = false;
            // Exactly five slots: more than five dieResults would run past the end in the loop
            // below, and with fewer the trailing slots stay 0.
            dieResultsComponent.OrderedDiceValues = new byte[5];
            dieResultsComponent.SortedDiceValues = new byte[5];
            dieResultsComponent.Tallies = new int[maxNumSidesPlusOne];
            dieResultsComponent.TalliesInTray = new int[maxNumSidesPlusOne];
            dieResultsComponent.DieResults = dieResults;

            for (int i = 0; i < dieResults.Count; i++)
            {
                // Score holds the face as text, and byte.Parse throws on anything that is not a
                // whole number from 0 to 255.
                dieResultsComponent.OrderedDiceValues[i] = byte.Parse(dieResults[i].Score);
            }

            // Replaces the empty array created above with a sorted copy, leaving OrderedDiceValues
            // in roll order.
            dieResultsComponent.SortedDiceValues = dieResultsComponent.OrderedDiceValues.OrderBy(x => x).ToArray();

            // Only dice with IsInTray set contribute here, so this array can be shorter than five.
            dieResultsComponent.SortedDiceValuesInTray = dieResultsComponent.DieResults.Where(x => x.IsInTray).Select(y => byte.Parse(y.Score)).OrderBy(x => x).ToArray();

            // Replaces the zeroed array allocated above; these tallies count all five ordered
            // values, whether in the tray or not.
            dieResultsComponent.Tallies = AiHelper.GetTallies(dieResultsComponent.OrderedDiceValues, maxNumSides);

            dieResultsComponent.TalliesInTray = AiHelper.GetTallies(dieResultsComponent.SortedDiceValuesInTray, maxNumSides);
            return dieResultsComponent;
        }

        /// <summary>
        /// True when three or more rolls are used, or when a straight, full house or yacht is
        /// already complete and its entry is still open; DoPlan then holds every die.
        /// IsStraightRolled demands exactly one die on each of five consecutive faces, which with
        /// five dice means every die belongs to the run. For example, 2,3,4,5,6 qualifies while
        /// large2To6 or straight2To6 is open.
        /// </summary>
        private bool IsPlanHoldAllOk(DieResultsComponent dieResultsComponent, Scorecard scorecard, int round, int rollsUsed)
        {
            if ((IsOpen(ScoringConstants.SCORECARD_LARGE2TO6, scorecard) && IsStraightRolled(dieResultsComponent.Tallies, ScoringConstants.FACEVALUE_2))
                || (IsOpen(ScoringConstants.SCORECARD_SMALL1TO5, scorecard) && IsStraightRolled(dieResultsComponent.Tallies, ScoringConstants.FACEVALUE_1))
                || (IsOpen(ScoringConstants.SCORECARD_STRAIGHT1TO5, scorecard) && IsStraightRolled(dieResultsComponent.Tallies, ScoringConstants.FACEVALUE_1))
                || (IsOpen(ScoringConstants.SCORECARD_STRAIGHT2TO6, scorecard) && IsStraightRolled(dieResultsComponent.Tallies, ScoringConstants.FACEVALUE_2))
                || (IsOpen(ScoringConstants.SCORECARD_STRAIGHT3TO7, scorecard) && IsStraightRolled(dieResultsComponent.Tallies, ScoringConstants.FACEVALUE_3))
                || (IsOpen(ScoringConstants.SCORECARD_STRAIGHT4TO8, scorecard) && IsStraightRolled(dieResultsComponent.Tallies, ScoringConstants.FACEVALUE_4))
                || (IsOpen(ScoringConstants.SCORECARD_STRAIGHT5TO9, scorecard) && IsStraightRolled(dieResultsComponent.Tallies, ScoringConstants.FACEVALUE_5))
                || (IsOpen(ScoringConstants.SCORECARD_STRAIGHT6TO10, scorecard) && IsStraightRolled(dieResultsComponent.Tallies, ScoringConstants.FACEVALUE_6))
                || (IsOpen(ScoringConstants.SCORECARD_STRAIGHT7TO11, scorecard) && IsStraightRolled(dieResultsComponent.Tallies, ScoringConstants.FACEVALUE_7))
                || (IsOpen(ScoringConstants.SCORECARD_STRAIGHT8TO12, scorecard) && IsStraightRolled(dieResultsComponent.Tallies, ScoringConstants.FACEVALUE_8))
                || (IsOpen(ScoringConstants.SCORECARD_YACHTFULLHOUSE, scorecard) && IsFullHouseRolled(dieResultsComponent.Tallies))
                || (IsOpen(ScoringConstants.SCORECARD_YACHT, scorecard) && IsYachtRolled(dieResultsComponent.Tallies))
                || rollsUsed >= 3)
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Accepts the small (1-to-5) straight when its entry is open and at least three of faces 1
        /// to 5 are showing. The large straight entry must also be closed, or the small run must be
        /// at least as far along as the large one. Example: 1,2,3,5,5 shows four small faces
        /// against three large ones (2,3,5) and returns true. 2,3,4,6,6 shows three small against
        /// four large and returns false while large2To6 is open.
        /// </summary>
        private bool IsPlanHoldSmallStraightOk(DieResultsComponent dieResultsComponent, Scorecard scorecard, int round, int rollsUsed)
        {
            return (IsOpen(ScoringConstants.SCORECARD_SMALL1TO5, scorecard)
                && NumOfSmallStraightDiceAchieved(dieResultsComponent.Tallies) > 2
                && (IsOpen(ScoringConstants.SCORECARD_LARGE2TO6, scorecard)
                    && NumOfSmallStraightDiceAchieved(dieResultsComponent.Tallies) >= NumOfLargeStraightDiceAchieved(dieResultsComponent.Tallies)
                    || !IsOpen(ScoringConstants.SCORECARD_LARGE2TO6, scorecard)));
        }

        /// <summary>
        /// Needs only an open large-straight entry and at least three of faces 2 to 6. It is tried
        /// after the small straight, so a tie between the two goes to the small one while both
        /// entries are open.
        /// </summary>
        private bool IsPlanHoldLargeStraightOk(DieResultsComponent dieResultsComponent, Scorecard scorecard, int round, int rollsUsed)
        {
            return (IsOpen(ScoringConstants.SCORECARD_LARGE2TO6, scorecard)
                && NumOfLargeStraightDiceAchieved(dieResultsComponent.Tallies) > 2);
        }

        /// <summary>
        /// Accepts the 1-to-5 numbered straight when at least three of its faces are showing and no
        /// other open numbered straight has more; closed or absent entries count as zero. The small
        /// and large straight entries are not part of this comparison. Example with all numbered
        /// straights open: 1,2,3,9,10 gives 3 here and at most 2 for any other run, so it returns
        /// true.
        /// </summary>
        private bool IsPlanHoldStraight1To5Ok(DieResultsComponent dieResultsComponent, Scorecard scorecard, int round, int rollsUsed)
        {
            int thisStraightDice = NumOfStraightDiceAcheievedIfScoreNotUsed(scorecard, ScoringConstants.SCORECARD_STRAIGHT1TO5,
                dieResultsComponent.Tallies);
            int bestOtherStraightDice = NumOfStraightDiceAcheievedIfScoreNotUsed(scorecard, ScoringConstants.SCORECARD_STRAIGHT2TO6,
                dieResultsComponent.Tallies);
            bestOtherStraightDice = Math.Max(bestOtherStraightDice,
                NumOfStraightDiceAcheievedIfScoreNotUsed(scorecard, ScoringConstants.SCORECARD_STRAIGHT3TO7,
                    dieResultsComponent.Tallies));
            bestOtherStraightDice = Math.Max(bestOtherStraightDice,
                NumOfStraightDiceAcheievedIfScoreNotUsed(scorecard, ScoringConstants.SCORECARD_STRAIGHT4TO8,
                    dieResultsComponent.Tallies));
            bestOtherStraightDice = Math.Max(bestOtherStraightDice,
                NumOfStraightDiceAcheievedIfScoreNotUsed(scorecard, ScoringConstants.SCORECARD_STRAIGHT5TO9,
                    dieResultsComponent.Tallies));
            bestOtherStraightDice = Math.Max(bestOtherStraightDice,
                NumOfStraightDiceAcheievedIfScoreNotUsed(scorecard, ScoringConstants.SCORECARD_STRAIGHT6TO10,
                    dieResultsComponent.Tallies));
            bestOtherStraightDice = Math.Max(bestOtherStraightDice,
                NumOfStraightDiceAcheievedIfScoreNotUsed(scorecard, ScoringConstants.SCORECARD_STRAIGHT7TO11,
                    dieResultsComponent.Tallies));
            bestOtherStraightDice = Math.Max(bestOtherStraightDice,
                NumOfStraightDiceAcheievedIfScoreNotUsed(scorecard, ScoringConstants.SCORECARD_STRAIGHT8TO12,
                    dieResultsComponent.Tallies));

            // Needs strictly more than two faces, and a tie with another open straight still
            // counts as a win here.
            return thisStraightDice > 2 && thisStraightDice >= bestOtherStraightDice;
        }

        /// <summary>
        /// Same rule for the 2-to-6 run. 1To5 is evaluated first in DecidePlanHard, so on a tie
        /// between the two, 1To5 is taken before this is reached.
        /// </summary>
        private bool IsPlanHoldStraight2To6Ok(DieResultsComponent dieResultsComponent, Scorecard scorecard, int round, int rollsUsed)
        {
            int bestOtherStraightDice = NumOfStraightDiceAcheievedIfScoreNotUsed(scorecard, ScoringConstants.SCORECARD_STRAIGHT1TO5,
                dieResultsComponent.Tallies);
            int thisStraightDice = NumOfStraightDiceAcheievedIfScoreNotUsed(scorecard, ScoringConstants.SCORECARD_STRAIGHT2TO6,
                dieResultsComponent.Tallies);
            bestOtherStraightDice = Math.Max(bestOtherStraightDice,
                NumOfStraightDiceAcheievedIfScoreNotUsed(scorecard, ScoringConstants.SCORECARD_STRAIGHT3TO7,
                    dieResultsComponent.Tallies));
            bestOtherStraightDice = Math.Max(bestOtherStraightDice,
                NumOfStraightDiceAcheievedIfScoreNotUsed(scorecard, ScoringConstants.SCORECARD_STRAIGHT4TO8,
                    dieResultsComponent.Tallies));
            bestOtherStraightDice = Math.Max(bestOtherStraightDice,
                NumOfStraightDiceAcheievedIfScoreNotUsed(scorecard, ScoringConstants.SCORECARD_STRAIGHT5TO9,
                    dieResultsComponent.Tallies));
            bestOtherStraightDice = Math.Max(bestOtherStraightDice,
                NumOfStraightDiceAcheievedIfScoreNotUsed(scorecard, ScoringConstants.SCORECARD_STRAIGHT6TO10,
                    dieResultsComponent.Tallies));
            bestOtherStraightDice = Math.Max(bestOtherStraightDice,
                NumOfStraightDiceAcheievedIfScoreNotUsed(scorecard, ScoringConstants.SCORECARD_STRAIGHT7TO11,
                    dieResultsComponent.Tallies));
            bestOtherStraightDice = Math.Max(bestOtherStraightDice,
                NumOfStraightDiceAcheievedIfScoreNotUsed(scorecard, ScoringConstants.SCORECARD_STRAIGHT8TO12,
                    dieResultsComponent.Tallies));

            return thisStraightDice > 2 && thisStraightDice >= bestOtherStraightDice;
        }

        /// <summary>
        /// Same comparison for the 3-to-7 run; the order in which the other counts are gathered
        /// does not matter, only their maximum.
        /// </summary>
        private bool IsPlanHoldStraight3To7Ok(DieResultsComponent dieResultsComponent, Scorecard scorecard, int round, int rollsUsed)
        {
            int bestOtherStraightDice = NumOfStraightDiceAcheievedIfScoreNotUsed(scorecard, ScoringConstants.SCORECARD_STRAIGHT1TO5,
                dieResultsComponent.Tallies);
            bestOtherStraightDice = Math.Max(bestOtherStraightDice,
                NumOfStraightDiceAcheievedIfScoreNotUsed(scorecard, ScoringConstants.SCORECARD_STRAIGHT2TO6,
                    dieResultsComponent.Tallies));
            int thisStraightDice = NumOfStraightDiceAcheievedIfScoreNotUsed(scorecard, ScoringConstants.SCORECARD_STRAIGHT3TO7,
                dieResultsComponent.Tallies);
            bestOtherStraightDice = Math.Max(bestOtherStraightDice,
                NumOfStraightDiceAcheievedIfScoreNotUsed(scorecard, ScoringConstants.SCORECARD_STRAIGHT4TO8,
                    dieResultsComponent.Tallies));
            bestOtherStraightDice = Math.Max(bestOtherStraightDice,
                NumOfStraightDiceAcheievedIfScoreNotUsed(scorecard, ScoringConstants.SCORECARD_STRAIGHT5TO9,
                    dieResultsComponent.Tallies));
            bestOtherStraightDice = Math.Max(bestOtherStraightDice,
                NumOfStraightDiceAcheievedIfScoreNotUsed(scorecard, ScoringConstants.SCORECARD_STRAIGHT6TO10,
                    dieResultsComponent.Tallies));
            bestOtherStraightDice = Math.Max(bestOtherStraightDice,
                NumOfStraightDiceAcheievedIfScoreNotUsed(scorecard, ScoringConstants.SCORECARD_STRAIGHT7TO11,
                    dieResultsComponent.Tallies));
            bestOtherStraightDice = Math.Max(bestOtherStraightDice,
                NumOfStraightDiceAcheievedIfScoreNotUsed(scorecard, ScoringConstants.SCORECARD_STRAIGHT8TO12,
                    dieResultsComponent.Tallies));

            return thisStraightDice > 2 && thisStraightDice >= bestOtherStraightDice;
        }

        /// <summary>
        /// Same rule for 4-to-8. Example with all numbered straights open: 4,5,6,8,12 counts 4 here
        /// against at most 3 for any other run, so it returns true unless an earlier plan in
        /// DecidePlanHard already matched.
        /// </summary>
        private bool IsPlanHoldStraight4To8Ok(DieResultsComponent dieResultsComponent, Scorecard scorecard, int round, int rollsUsed)
        {
            int bestOtherStraightDice = NumOfStraightDiceAcheievedIfScoreNotUsed(scorecard, ScoringConstants.SCORECARD_STRAIGHT1TO5,
                dieResultsComponent.Tallies);
            bestOtherStraightDice = Math.Max(bestOtherStraightDice,
                NumOfStraightDiceAcheievedIfScoreNotUsed(scorecard, ScoringConstants.SCORECARD_STRAIGHT2TO6,
                    dieResultsComponent.Tallies));
            bestOtherStraightDice = Math.Max(bestOtherStraightDice,
                NumOfStraightDiceAcheievedIfScoreNotUsed(scorecard, ScoringConstants.SCORECARD_STRAIGHT3TO7,
                    dieResultsComponent.Tallies));
            int thisStraightDice = NumOfStraightDiceAcheievedIfScoreNotUsed(scorecard,
                ScoringConstants.SCORECARD_STRAIGHT4TO8,
                dieResultsComponent.Tallies);

            bestOtherStraightDice = Math.Max(bestOtherStraightDice,
                NumOfStraightDiceAcheievedIfScoreNotUsed(scorecard, ScoringConstants.SCORECARD_STRAIGHT5TO9,
                    dieResultsComponent.Tallies));
            bestOtherStraightDice = Math.Max(bestOtherStraightDice,
                NumOfStraightDiceAcheievedIfScoreNotUsed(scorecard, ScoringConstants.SCORECARD_STRAIGHT6TO10,
                    dieResultsComponent.Tallies));
            bestOtherStraightDice = Math.Max(bestOtherStraightDice,
                NumOfStraightDiceAcheievedIfScoreNotUsed(scorecard, ScoringConstants.SCORECARD_STRAIGHT7TO11,
                    dieResultsComponent.Tallies));
            bestOtherStraightDice = Math.Max(bestOtherStraightDice,
                NumOfStraightDiceAcheievedIfScoreNotUsed(scorecard, ScoringConstants.SCORECARD_STRAIGHT8TO12,
                    dieResultsComponent.Tallies));

            return thisStraightDice > 2 && thisStraightDice >= bestOtherStraightDice;
        }

        /// <summary>
        /// Same rule for the 5-to-9 run.
        /// </summary>
        private bool IsPlanHoldStraight5To9Ok(DieResultsComponent dieResultsComponent, Scorecard scorecard, int round, int rollsUsed)
        {
            int bestOtherStraightDice = NumOfStraightDiceAcheievedIfScoreNotUsed(scorecard, ScoringConstants.SCORECARD_STRAIGHT1TO5,
                dieResultsComponent.Tallies);
            bestOtherStraightDice = Math.Max(bestOtherStraightDice,
                NumOfStraightDiceAcheievedIfScoreNotUsed(scorecard, ScoringConstants.SCORECARD_STRAIGHT2TO6,
                    dieResultsComponent.Tallies));
            bestOtherStraightDice = Math.Max(bestOtherStraightDice,
                NumOfStraightDiceAcheievedIfScoreNotUsed(scorecard, ScoringConstants.SCORECARD_STRAIGHT3TO7,
                    dieResultsComponent.Tallies));
            bestOtherStraightDice = Math.Max(bestOtherStraightDice,
                NumOfStraightDiceAcheievedIfScoreNotUsed(scorecard, ScoringConstants.SCORECARD_STRAIGHT4TO8,
                    dieResultsComponent.Tallies));

            int thisStraightDice = NumOfStraightDiceAcheievedIfScoreNotUsed(scorecard,
                ScoringConstants.SCORECARD_STRAIGHT5TO9,
                dieResultsComponent.Tallies);

            bestOtherStraightDice = Math.Max(bestOtherStraightDice,
                NumOfStraightDiceAcheievedIfScoreNotUsed(scorecard, ScoringConstants.SCORECARD_STRAIGHT6TO10,
                    dieResultsComponent.Tallies));
            bestOtherStraightDice = Math.Max(bestOtherStraightDice,
                NumOfStraightDiceAcheievedIfScoreNotUsed(scorecard, ScoringConstants.SCORECARD_STRAIGHT7TO11,
                    dieResultsComponent.Tallies));
            bestOtherStraightDice = Math.Max(bestOtherStraightDice,
                NumOfStraightDiceAcheievedIfScoreNotUsed(scorecard, ScoringConstants.SCORECARD_STRAIGHT8TO12,
                    dieResultsComponent.Tallies));

            return thisStraightDice > 2 && thisStraightDice >= bestOtherStraightDice;
        }

        /// <summary>
        /// Same rule for the 6-to-10 run.
        /// </summary>
        private bool IsPlanHoldStraight6To10Ok(DieResultsComponent dieResultsComponent, Scorecard scorecard, int round, int rollsUsed)
        {
            int bestOtherStraightDice = NumOfStraightDiceAcheievedIfScoreNotUsed(scorecard, ScoringConstants.SCORECARD_STRAIGHT1TO5,
                dieResultsComponent.Tallies);
            bestOtherStraightDice = Math.Max(bestOtherStraightDice,
                NumOfStraightDiceAcheievedIfScoreNotUsed(scorecard, ScoringConstants.SCORECARD_STRAIGHT2TO6,
                    dieResultsComponent.Tallies));
            bestOtherStraightDice = Math.Max(bestOtherStraightDice,
                NumOfStraightDiceAcheievedIfScoreNotUsed(scorecard, ScoringConstants.SCORECARD_STRAIGHT3TO7,
                    dieResultsComponent.Tallies));
            bestOtherStraightDice = Math.Max(bestOtherStraightDice,
                NumOfStraightDiceAcheievedIfScoreNotUsed(scorecard, ScoringConstants.SCORECARD_STRAIGHT4TO8,
                    dieResultsComponent.Tallies));
            bestOtherStraightDice = Math.Max(bestOtherStraightDice,
                NumOfStraightDiceAcheievedIfScoreNotUsed(scorecard, ScoringConstants.SCORECARD_STRAIGHT5TO9,
                    dieResultsComponent.Tallies));

            int thisStraightDice = NumOfStraightDiceAcheievedIfScoreNotUsed(scorecard,
                ScoringConstants.SCORECARD_STRAIGHT6TO10,
                dieResultsComponent.Tallies);

            bestOtherStraightDice = Math.Max(bestOtherStraightDice,
                NumOfStraightDiceAcheievedIfScoreNotUsed(scorecard, ScoringConstants.SCORECARD_STRAIGHT7TO11,
                    dieResultsComponent.Tallies));
            bestOtherStraightDice = Math.Max(bestOtherStraightDice,
                NumOfStraightDiceAcheievedIfScoreNotUsed(scorecard, ScoringConstants.SCORECARD_STRAIGHT8TO12,
                    dieResultsComponent.Tallies));

            return thisStraightDice > 2 && thisStraightDice >= bestOtherStraightDice;
        }

        /// <summary>
        /// Same rule for the 7-to-11 run.
        /// </summary>
        private bool IsPlanHoldStraight7To11Ok(DieResultsComponent dieResultsComponent, Scorecard scorecard, int round, int rollsUsed)
        {
            int bestOtherStraightDice = NumOfStraightDiceAcheievedIfScoreNotUsed(scorecard, ScoringConstants.SCORECARD_STRAIGHT1TO5,
                dieResultsComponent.Tallies);
            bestOtherStraightDice = Math.Max(bestOtherStraightDice,
                NumOfStraightDiceAcheievedIfScoreNotUsed(scorecard, ScoringConstants.SCORECARD_STRAIGHT2TO6,
                    dieResultsComponent.Tallies));
            bestOtherStraightDice = Math.Max(bestOtherStraightDice,
                NumOfStraightDiceAcheievedIfScoreNotUsed(scorecard, ScoringConstants.SCORECARD_STRAIGHT3TO7,
                    dieResultsComponent.Tallies));
            bestOtherStraightDice = Math.Max(bestOtherStraightDice,
                NumOfStraightDiceAcheievedIfScoreNotUsed(scorecard, ScoringConstants.SCORECARD_STRAIGHT4TO8,
                    dieResultsComponent.Tallies));
            bestOtherStraightDice = Math.Max(bestOtherStraightDice,
                NumOfStraightDiceAcheievedIfScoreNotUsed(scorecard, ScoringConstants.SCORECARD_STRAIGHT5TO9,
                    dieResultsComponent.Tallies));
            bestOtherStraightDice = Math.Max(bestOtherStraightDice,
                NumOfStraightDiceAcheievedIfScoreNotUsed(scorecard, ScoringConstants.SCORECARD_STRAIGHT6TO10,
                    dieResultsComponent.Tallies));

            int thisStraightDice = NumOfStraightDiceAcheievedIfScoreNotUsed(scorecard,
                ScoringConstants.SCORECARD_STRAIGHT7TO11,
                dieResultsComponent.Tallies);

            bestOtherStraightDice = Math.Max(bestOtherStraightDice,
                NumOfStraightDiceAcheievedIfScoreNotUsed(scorecard, ScoringConstants.SCORECARD_STRAIGHT8TO12,
                    dieResultsComponent.Tallies));

            return thisStraightDice > 2 && thisStraightDice >= bestOtherStraightDice;
        }

        /// <summary>
        /// Same rule for 8-to-12, the highest run, whose window reaches face 12, the last tally
        /// slot.
        /// </summary>
        private bool IsPlanHoldStraight8To12Ok(DieResultsComponent dieResultsComponent, Scorecard scorecard, int round, int rollsUsed)
        {
            int bestOtherStraightDice = NumOfStraightDiceAcheievedIfScoreNotUsed(scorecard, ScoringConstants.SCORECARD_STRAIGHT1TO5,
                dieResultsComponent.Tallies);
            bestOtherStraightDice = Math.Max(bestOtherStraightDice,
                NumOfStraightDiceAcheievedIfScoreNotUsed(scorecard, ScoringConstants.SCORECARD_STRAIGHT2TO6,
                    dieResultsComponent.Tallies));
            bestOtherStraightDice = Math.Max(bestOtherStraightDice,
                NumOfStraightDiceAcheievedIfScoreNotUsed(scorecard, ScoringConstants.SCORECARD_STRAIGHT3TO7,
                    dieResultsComponent.Tallies));
            bestOtherStraightDice = Math.Max(bestOtherStraightDice,
                NumOfStraightDiceAcheievedIfScoreNotUsed(scorecard, ScoringConstants.SCORECARD_STRAIGHT4TO8,
                    dieResultsComponent.Tallies));
            bestOtherStraightDice = Math.Max(bestOtherStraightDice,
                NumOfStraightDiceAcheievedIfScoreNotUsed(scorecard, ScoringConstants.SCORECARD_STRAIGHT5TO9,
                    dieResultsComponent.Tallies));
            bestOtherStraightDice = Math.Max(bestOtherStraightDice,
                NumOfStraightDiceAcheievedIfScoreNotUsed(scorecard, ScoringConstants.SCORECARD_STRAIGHT6TO10,
                    dieResultsComponent.Tallies));
            bestOtherStraightDice = Math.Max(bestOtherStraightDice,
                NumOfStraightDiceAcheievedIfScoreNotUsed(scorecard, ScoringConstants.SCORECARD_STRAIGHT7TO11,
                    dieResultsComponent.Tallies));

            int thisStraightDice = NumOfStraightDiceAcheievedIfScoreNotUsed(scorecard,
                ScoringConstants.SCORECARD_STRAIGHT8TO12,
                dieResultsComponent.Tallies);

            return thisStraightDice > 2 && thisStraightDice >= bestOtherStraightDice;
        }

        /// <summary>
        /// Counts how many distinct faces of the given entry's five-face run are showing, or
        /// returns 0 when the entry is scored or missing from this scorecard. A closed straight
        /// therefore drops out of the comparisons above without a separate check.
        /// </summary>
        private int NumOfStraightDiceAcheievedIfScoreNotUsed(Scorecard scorecard, string scorecardEntry, int[] tally)
        {
            int numDice = 0;
            if (IsOpen(scorecardEntry, scorecard))
            {
                int startNum = ScoringConstants.FACEVALUE_1;
                // Maps each straight entry to the lowest face of its run; the small and large
                // straights share their runs with straight1To5 and straight2To6.
                switch (scorecardEntry)
                {
                    case ScoringConstants.SCORECARD_SMALL1TO5:
                    case ScoringConstants.SCORECARD_STRAIGHT1TO5:
                        startNum = ScoringConstants.FACEVALUE_1;
                        break;
                    case ScoringConstants.SCORECARD_LARGE2TO6:
                    case ScoringConstants.SCORECARD_STRAIGHT2TO6:
                        startNum = ScoringConstants.FACEVALUE_2;
                        break;
                    case ScoringConstants.SCORECARD_STRAIGHT3TO7:
                        startNum = ScoringConstants.FACEVALUE_3;
                        break;
                    case ScoringConstants.SCORECARD_STRAIGHT4TO8:
                        startNum = ScoringConstants.FACEVALUE_4;
                        break;
                    case ScoringConstants.SCORECARD_STRAIGHT5TO9:
                        startNum = ScoringConstants.FACEVALUE_5;
                        break;
                    case ScoringConstants.SCORECARD_STRAIGHT6TO10:
                        startNum = ScoringConstants.FACEVALUE_6;
                        break;
                    case ScoringConstants.SCORECARD_STRAIGHT7TO11:
                        startNum = ScoringConstants.FACEVALUE_7;
                        break;
                    case ScoringConstants.SCORECARD_STRAIGHT8TO12:
                        startNum = ScoringConstants.FACEVALUE_8;
                        break;
                    default:
                        // Any other entry name throws, but only if that entry is open, since
                        // closed or missing entries return 0 before the switch.
                        throw new ArgumentException("", nameof(scorecardEntry));
                }

                numDice = NumOfStraightDiceAcheived(startNum, tally);
            }

            return numDice;
        }

        /// <summary>
        /// Ignores the dice: an open yacht entry alone is enough, which makes HoldYacht the last
        /// plan tried before HoldNone in every chain.
        /// </summary>
        private bool IsPlanHoldYachtOk(DieResultsComponent dieResultsComponent, Scorecard scorecard, int round, int rollsUsed)
        {
            return IsOpen(ScoringConstants.SCORECARD_YACHT, scorecard);
        }

        /// <summary>
        /// True when the full house entry is open and either the yacht is already scored or no face
        /// shows four or more dice. Example with both open: 4,4,4,4,2 has a top count of 4 and
        /// returns false, leaving the roll to HoldYacht, while 4,4,4,2,2 returns true.
        /// </summary>
        private bool IsPlanHoldFullHouseOk(DieResultsComponent dieResultsComponent, Scorecard scorecard, int round, int rollsUsed)
        {
            return (IsOpen(ScoringConstants.SCORECARD_YACHTFULLHOUSE, scorecard)
                    && !IsOpen(ScoringConstants.SCORECARD_YACHT, scorecard)
                    || IsOpen(ScoringConstants.SCORECARD_YACHTFULLHOUSE, scorecard)
                    && IsOpen(ScoringConstants.SCORECARD_YACHT, scorecard)
                    && (dieResultsComponent.Tallies[AiHelper.GetMostTalliedValue(dieResultsComponent.Tallies)] < 4));
        }

        /// <summary>
        /// Fires only when faces 2, 3, 4 and 5 are all showing with no 1 and no 6, both the small
        /// and large straight entries are open, and a roll is still left. The fifth die is then a
        /// duplicate or a face above 6. Rerolling it can complete either straight: a 1 completes
        /// 1-to-5, and a 6 completes 2-to-6.
        /// </summary>
        private bool IsPlanHoldOpenEndedStraightOk(DieResultsComponent dieResultsComponent, Scorecard scorecard, int round, int rollsUsed)
        {
            return dieResultsComponent.Tallies[ScoringConstants.FACEVALUE_1] == 0
                   && dieResultsComponent.Tallies[ScoringConstants.FACEVALUE_2] >= 1 && dieResultsComponent.Tallies[ScoringConstants.FACEVALUE_3] >= 1 &&
                   dieResultsComponent.Tallies[ScoringConstants.FACEVALUE_4] >= 1 && dieResultsComponent.Tallies[ScoringConstants.FACEVALUE_5] >= 1
                   && dieResultsComponent.Tallies[ScoringConstants.FACEVALUE_6] == 0 && IsOpen(ScoringConstants.SCORECARD_SMALL1TO5, scorecard)
                   && IsOpen(ScoringConstants.SCORECARD_LARGE2TO6, scorecard) && rollsUsed < 3;
        }

        /// <summary>
        /// Independent of the dice: true while any upper entry on this scorecard or 4ofAKind is
        /// unscored. Ones to sixes and 4ofAKind use the indexer directly, while sevens to twelves
        /// go through IsOpen because they may be absent.
        /// </summary>
        private bool IsPlanHoldMaxTallyOk(DieResultsComponent dieResultsComponent, Scorecard scorecard, int round, int rollsUsed)
        {
            return scorecard[ScoringConstants.SCORECARD_ONES] == -1
                   || scorecard[ScoringConstants.SCORECARD_TWOS] == -1
                   || scorecard[ScoringConstants.SCORECARD_THREES] == -1
                   || scorecard[ScoringConstants.SCORECARD_FOURS] == -1
                   || scorecard[ScoringConstants.SCORECARD_FIVES] == -1
                   || scorecard[ScoringConstants.SCORECARD_SIXES] == -1
                   || IsOpen(ScoringConstants.SCORECARD_SEVENS, scorecard)
                   || IsOpen(ScoringConstants.SCORECARD_EIGHTS, scorecard)
                   || IsOpen(ScoringConstants.SCORECARD_NINES, scorecard)
                   || IsOpen(ScoringConstants.SCORECARD_TENS, scorecard)
                   || IsOpen(ScoringConstants.SCORECARD_ELEVENS, scorecard)
                   || IsOpen(ScoringConstants.SCORECARD_TWELVES, scorecard)
                   || scorecard[ScoringConstants.SCORECARD_4OFAKIND] == -1;
        }

        /// <summary>
        /// An entry is open only when it exists on this scorecard and still holds -1; a missing
        /// entry reads as closed, so optional entries need no ContainsKey check.
        /// </summary>
        private bool IsOpen(string scorecardEntry, Scorecard scorecard)
        {
            int scoreCardEntryValue;

            return scorecard.TryGetValue(scorecardEntry, out scoreCardEntryValue) && scoreCardEntryValue == -1;
        }

        /// <summary>
        /// Counts showing faces in the 1-to-5 run used for the small straight.
        /// </summary>
        private int NumOfSmallStraightDiceAchieved(int[] tally)
        {
            return NumOfStraightDiceAcheived(ScoringConstants.FACEVALUE_1, tally);
        }

        /// <summary>
        /// Counts showing faces in the 2-to-6 run used for the large straight.
        /// </summary>
        private int NumOfLargeStraightDiceAchieved(int[] tally)
        {
            return NumOfStraightDiceAcheived(ScoringConstants.FACEVALUE_2, tally);
        }

        /// <summary>
        /// Counts distinct faces, not dice: 1,1,2,3,3 gives 3 for startNum 1. tally must have slots
        /// up to startNum+4, which for startNum 8 is slot 12.
        /// </summary>
        private int NumOfStraightDiceAcheived(int startNum, int[] tally)
        {
            int diceAchieved = 0;
            for (int i = startNum; i < startNum + 5; i++)
            {
                if (tally[i] > 0)
                {
                    diceAchieved += 1;
                }
            }

            return diceAchieved;
        }

        /// <summary>
        /// A yacht is five dice showing one face.
        /// </summary>
        private bool IsYachtRolled(int[] tally)
        {
            return HasRolledANumberSpecifiedTimes(tally, 5);
        }

        /// <summary>
        /// Needs one face exactly twice and another exactly three times. With five dice these must
        /// be different faces, and a yacht, with its count of 5, does not count.
        /// </summary>
        private bool IsFullHouseRolled(int[] tally)
        {
            return HasRolledANumberSpecifiedTimes(tally, 2) && HasRolledANumberSpecifiedTimes(tally, 3);
        }

        /// <summary>
        /// True if any face from 1 upward has exactly the given count; slot 0 is skipped because it
        /// has no face. The loop checks every slot rather than stopping at the first match, with
        /// the same result.
        /// </summary>
        private bool HasRolledANumberSpecifiedTimes(int[] tally, int times)
        {
            bool hasRolledANumberSpecifiedTimes = false;
            for (int i = 1; i < tally.Length; i++)
            {
                hasRolledANumberSpecifiedTimes |= tally[i] == times;
            }

            return hasRolledANumberSpecifiedTimes;
        }

        /// <summary>
        /// Requires exactly one die on each face of the run, so five dice with a duplicate, which
        /// cover only four distinct faces, are never reported as a rolled straight.
        /// </summary>
        private bool IsStraightRolled(int[] tally, int startNum)
        {
            return tally[startNum] == 1 && tally[startNum + 1] == 1 && tally[startNum + 2] == 1 &&
                   tally[startNum + 3] == 1 && tally[startNum + 4] == 1;
        }

        /// <summary>
        /// Picks the face to collect for HoldMaxTally: the face with the highest count whose own
        /// upper entry is open, preferring the higher face on equal counts. If 4ofAKind is open,
        /// the first face with the top count is taken even when its upper entry is scored. Returns
        /// 0 if the search ends without a match. Example: two 3s, two 5s and a 6, with fives and
        /// 4ofAKind scored and threes open: 5 is checked first, rejected and marked -1, then 3 is
        /// returned.
        /// </summary>
        private int GetGreatestMaxTallyNotAlreadyScored(int[] tally, Scorecard scorecard)
        {
            // Works on a copy because rejected faces are overwritten with -1, which leaves the
            // caller's Tallies intact.
            int[] tallyClone = (int[]) tally.Clone();
            int greatestMaxTallyNum = 0;
            // Slot 0 holds 0, followed by one -1 for each face from 1 to 12. Intersect and Union
            // treat both arrays as sets, so the loop condition compares distinct values: the
            // search goes on until the clone holds nothing but 0 and -1.
            int[] negOne = new[]
                {0, -1, -1, -1, -1, -1, -1, -1, -1, -1, -1, -1, -1};

            while (greatestMaxTallyNum == 0 && tallyClone.Intersect(negOne).Count() != tallyClone.Union(negOne).Count()
            ) // while we have not yet found the greatest max tally number & the dice array is not all -1's
            {
                // Scans from the highest face down, so among faces with equal top counts the
                // higher face is tried first. After a face is rejected as -1, lower faces with the
                // same count pass the test in the same pass, and once every face with dice is
                // rejected, faces with a count of 0 pass too. Example: five 5s with fives and
                // 4ofAKind scored reject 5, then return 4 if fours is open, so no die is held.
                for (int i = ScoringConstants.FACEVALUE_12; i > 0; i--) //greater than zero just as a safety
                {
                    // A face passes when its count is at least every face count from 1 to 12, that
                    // is, when it holds the current maximum.
                    if (tallyClone[i] >= tallyClone[ScoringConstants.FACEVALUE_1]
                       && tallyClone[i] >= tallyClone[ScoringConstants.FACEVALUE_2]
                       && tallyClone[i] >= tallyClone[ScoringConstants.FACEVALUE_3]
                       && tallyClone[i] >= tallyClone[ScoringConstants.FACEVALUE_4]
                       && tallyClone[i] >= tallyClone[ScoringConstants.FACEVALUE_5]
                       && tallyClone[i] >= tallyClone[ScoringConstants.FACEVALUE_6]
                       && tallyClone[i] >= tallyClone[ScoringConstants.FACEVALUE_7]
                       && tallyClone[i] >= tallyClone[ScoringConstants.FACEVALUE_8]
                       && tallyClone[i] >= tallyClone[ScoringConstants.FACEVALUE_9]
                       && tallyClone[i] >= tallyClone[ScoringConstants.FACEVALUE_10]
                       && tallyClone[i] >= tallyClone[ScoringConstants.FACEVALUE_11]
                       && tallyClone[i] >= tallyClone[ScoringConstants.FACEVALUE_12]
                    )
                    {
                        // An open 4ofAKind accepts the face even if its own entry is scored. Faces
                        // 7 to 12 on a scorecard without those entries count as closed through
                        // IsOpen.
                        if (IsOpen(GetScorecardEntryNameForNumber(i), scorecard)
                            || scorecard[ScoringConstants.SCORECARD_4OFAKIND] == -1)
                        {
                            greatestMaxTallyNum = i;
                            break;
                        }

                        tallyClone[i] = -1; // eliminate the known greatest tally num from future consideration in next loop, but only if it has been logged in the scorecard
                    }
                }
            }

            return greatestMaxTallyNum;
        }

        /// <summary>
        /// Maps a face from 1 to 12 to its upper-section entry name.
        /// GetGreatestMaxTallyNotAlreadyScored only passes values from 1 to 12, so the default
        /// throw is not reached from there.
        /// </summary>
        private string GetScorecardEntryNameForNumber(int i)
        {
            string scorecardEntryName;
            switch (i)
            {
                case ScoringConstants.FACEVALUE_1:
                    scorecardEntryName = ScoringConstants.SCORECARD_ONES;
                    break;
                case ScoringConstants.FACEVALUE_2:
                    scorecardEntryName = ScoringConstants.SCORECARD_TWOS;
                    break;
                case ScoringConstants.FACEVALUE_3:
                    scorecardEntryName = ScoringConstants.SCORECARD_THREES;
                    break;
                case ScoringConstants.FACEVALUE_4:
                    scorecardEntryName = ScoringConstants.SCORECARD_FOURS;
                    break;
                case ScoringConstants.FACEVALUE_5:
                    scorecardEntryName = ScoringConstants.SCORECARD_FIVES;
                    break;
                case ScoringConstants.FACEVALUE_6:
                    scorecardEntryName = ScoringConstants.SCORECARD_SIXES;
                    break;
                case ScoringConstants.FACEVALUE_7:
                    scorecardEntryName = ScoringConstants.SCORECARD_SEVENS;
                    break;
                case ScoringConstants.FACEVALUE_8:
                    scorecardEntryName = ScoringConstants.SCORECARD_EIGHTS;
                    break;
                case ScoringConstants.FACEVALUE_9:
                    scorecardEntryName = ScoringConstants.SCORECARD_NINES;
                    break;
                case ScoringConstants.FACEVALUE_10:
                    scorecardEntryName = ScoringConstants.SCORECARD_TENS;
                    break;
                case ScoringConstants.FACEVALUE_11:
                    scorecardEntryName = ScoringConstants.SCORECARD_ELEVENS;
                    break;
                case ScoringConstants.FACEVALUE_12:
                    scorecardEntryName = ScoringConstants.SCORECARD_TWELVES;
                    break;
                default:
                    throw new Exception("WTF?");
            }

            return scorecardEntryName;
        }
    }
}
