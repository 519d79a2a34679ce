/*
 * Builds the scorecard control for a game from its scorecard spec: upper-section entries go in
 * column 0, lower-section entries in column 1, and each section's optional bonus takes the row
 * after its last entry. Every entry gets an icon found by entry name in the icon table, with
 * plain-face icons used in place of pip icons when any die has more than six sides. Bonus rows are
 * marked as total columns and have the scorecard entry theme applied.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Galmeren.EntityComponentSystem;
using Yaht3D.SharedGame.ChallengeManagers.Scorecards.Entries;
using Yaht3D.SharedGame.Models.GameSetup;
using Yaht3D.SharedGame.Models.InGame;
using Yaht3D.SharedGame.Screens;
using Yaht3D.SharedGame.Services.Themes;
using Yaht3D.SharedGame.UI;
using Yaht3D.SharedGame.UI.Core;

namespace Yaht3D.SharedGame.Services
{
    public class ScorecardUiFactory : IScorecardUiFactory
    {
        /// <summary>
        /// Appended to an entry name to find its no-pips icon, for example "sevens" becomes
        /// "sevens_NOPIPS".
        /// </summary>
        private const string NoPips = "_NOPIPS";

        /// <summary>
        /// Row heights in pixels: the card is kept between 36 and 54 pixels per row.
        /// </summary>
        private const int DesignedScorecardRowHeight = 36;
        private const int MaxScorecardRowHeight = 54;

        /// <summary>
        /// Keys are entry-name prefixes; the _NOPIPS keys exist only for the number rows, so other
        /// entries fall back to their plain key when pips are hidden.
        /// </summary>
        private readonly Dictionary<string, string> _iconNameForScorecardEntryType = new Dictionary<string, string>()
        {
            { "ones", "Game Play Dice/Dice 1" },
            { "twos", "Game Play Dice/Dice 2" },
            { "threes", "Game Play Dice/Dice 3" },
            { "fours", "Game Play Dice/Dice 4" },
            { "fives", "Game Play Dice/Dice 5" },
            { "sixes", "Game Play Dice/Dice 6" },
            { "sevens", "Game Play Dice/Dice 6" },
            { "eights", "Game Play Dice/Dice 6" },
            { "nines", "Game Play Dice/Dice 6" },
            { "tens", "Game Play Dice/Dice 6" },
            { "elevens", "Game Play Dice/Dice 6" },
            { "twelves", "Game Play Dice/Dice 6" },
            { "2ofAKind", "Game Play Dice/Dice 2x" },
            { "3ofAKind", "Game Play Dice/Dice 3x" },
            { "4ofAKind", "Game Play Dice/Dice 4x" },
            { "yachtFullHouse", "Game Play Dice/Full House" },
            { "fullHouse", "Game Play Dice/Full House" },
            { "smallStraight", "Game Play Dice/Small" },
            { "largeStraight", "Game Play Dice/Large" },
            { "small1To5", "Game Play Dice/Small 1-5" }, 
            { "large2To6", "Game Play Dice/Large 2-6" }, 
            { "yahtzee", "Game Play Dice/Yahtz" },
            { "yacht", "Game Play Dice/Yacht" },
            { "choice", "Game Play Dice/Chance" },
            { "upperBonus", "Game Play Dice/Upper Bonus" },
            { "yahtzeeBonus", "Game Play Dice/Yahtz Bonus" },
            { "straight1To5", "Game Play Dice/Straight 1-5" }, 
            { "straight2To6", "Game Play Dice/Straight 2-6" }, 
            { "straight3To7", "Game Play Dice/Straight 3-7" }, 
            { "straight4To8", "Game Play Dice/Straight 4-8" }, 
            { "straight5To9", "Game Play Dice/Straight 5-9" }, 
            { "straight6To10", "Game Play Dice/Straight 6-10" },

            { "ones_NOPIPS", "Game Play Dice/Dice No1" },
            { "twos_NOPIPS", "Game Play Dice/Dice No2" },
            { "threes_NOPIPS", "Game Play Dice/Dice No3" },
            { "fours_NOPIPS", "Game Play Dice/Dice No4" },
            { "fives_NOPIPS", "Game Play Dice/Dice No5" },
            { "sixes_NOPIPS", "Game Play Dice/Dice No6" },
            { "sevens_NOPIPS", "Game Play Dice/Dice No7" },
            { "eights_NOPIPS", "Game Play Dice/Dice No8" },
            { "nines_NOPIPS", "Game Play Dice/Dice No9" },
            { "tens_NOPIPS", "Game Play Dice/Dice No10" },
            { "elevens_NOPIPS", "Game Play Dice/Dice No11" },
            { "twelves_NOPIPS", "Game Play Dice/Dice No12" }
        };
        
        private readonly ITextureRegionService _textureRegionService;
        private readonly IThemeService _themeService;
        
        public ScorecardUiFactory(IThemeService themeService, ITextureRegionService textureRegionService)
        {
            _themeService = themeService;
            _textureRegionService = textureRegionService;
        }
        
        public ScorecardControl MakeScorecardForGame(ScorecardSpec scorecardSpec, DiceDefinition diceDefinition, int numOfPlayers, IDeferredParticleRenderer deferredParticleRenderer)
        {
            // Pips are shown only when the largest dice definition has six sides; Max throws if
            // diceDefinition is empty.
            var showPips = diceDefinition.Max(x => x.NumOfSidesOnDice) == NumOfSidesOnDice.Six;
            
            var numOfUpperRows = scorecardSpec.UpperSection.Count + (scorecardSpec.UpperBonus == null ? 0 : 1);
            var numOfLowerRows = scorecardSpec.LowerSection.Count + (scorecardSpec.YahtzeeBonus == null ? 0 : 1);
            // Both columns share one row count, so the longer section decides the height; for 6
            // upper entries plus a bonus and 7 lower entries plus a bonus that is 8 rows, a
            // minimum height of 288 and a maximum of 432.
            var numOfRows = Math.Max(numOfUpperRows, numOfLowerRows);
            
            var scorecardUi = new ScorecardControl(numOfRows, 2, numOfPlayers)
            {
                HorizontalAlignment = HorizontalAlignment.Stretch,
                VerticalAlignment = VerticalAlignment.Stretch,
                MaxHeight = MaxScorecardRowHeight * numOfRows,
                MinHeight = DesignedScorecardRowHeight * numOfRows,
            };

            int rowIndex = 0;
            foreach (var entrySpec in scorecardSpec.UpperSection)
            {
                scorecardUi.AddEntry(MakeEntry(entrySpec, showPips), rowIndex, 0, numOfPlayers);
                rowIndex++;
            }

            if (scorecardSpec.UpperBonus != null)
            {
                // rowIndex now equals UpperSection.Count, so the bonus sits directly under the
                // last upper entry.
                var upperBonusEntries = scorecardUi.AddEntry(MakeEntry(scorecardSpec.UpperBonus, showPips), rowIndex, 0, numOfPlayers, isTotalColumn: true);
                _themeService.ApplyTheme(upperBonusEntries, StyleType.ScorecardEntryControl);
            }

            // Reset so the lower section also starts from the top row.
            rowIndex = 0;
            foreach (var entrySpec in scorecardSpec.LowerSection)
            {
                scorecardUi.AddEntry(MakeEntry(entrySpec, showPips), rowIndex, 1, numOfPlayers);
                rowIndex++;
            }

            if (scorecardSpec.YahtzeeBonus != null)
            {
                var yahtzeeBonusEntries = scorecardUi.AddEntry(MakeEntry(scorecardSpec.YahtzeeBonus, showPips), rowIndex, 1, numOfPlayers, isTotalColumn:true);
                _themeService.ApplyTheme(yahtzeeBonusEntries, StyleType.ScorecardEntryControl);
            }

            return scorecardUi;
        }

        private string GetIconNameForScorecardEntryType(string name, bool showPips)
        {
            var iconNameIndex = showPips ? name : name + NoPips;
            // Falls back to the key without the suffix, so an entry with no _NOPIPS icon keeps its
            // normal icon; a name missing from the table throws KeyNotFoundException.
            if (!_iconNameForScorecardEntryType.TryGetValue(iconNameIndex, out var iconName))
            {
                iconName = _iconNameForScorecardEntryType[name];
            }

            return iconName;
        }

        private ScorecardEntry MakeEntry(IScorecardEntry scorecardEntrySpec, bool showPips)
        {
            // Only the text before the first hyphen picks the icon, while the full name is still
            // passed on as the entry's name.
            var trimmedScorecardEntryType = scorecardEntrySpec.Name.Split('-');
            return MakeEntry(GetIconNameForScorecardEntryType(trimmedScorecardEntryType[0], showPips), scorecardEntrySpec.Name);
        }
        
        private ScorecardEntry MakeEntry(string textureRegionName, string name) 
        {
            return new ScorecardEntry(_textureRegionService.GetX1TextureRegion(textureRegionName), name);
        }
    }
}
