/*
 * Rules screen for the Yahtz game. The constructor fills in the title, subtitle and rule
 * paragraphs held by the RulesScreen base, and the screen name identifies it as YahtzRules.
 */
using System.Collections.Generic;

namespace Yaht3D.SharedGame.Screens.Rules
{
    public class YahtzRulesScreen : RulesScreen
    {
        public YahtzRulesScreen()
        {
            _title = "GAME RULES";
            _subTitle = "RULES OF \'YAHTZ\'";
            // The same four paragraphs as the Yacht rules screen, apart from the game's name.
            _rules = new List<string> {
                "THE OBJECT OF YAHTZ IS TO OBTAIN THE HIGHEST SCORE FROM THROWING 5 DICE.",
                "THE GAME CONSISTS OF 13 ROUNDS. IN EACH ROUND, YOU ROLL THE DICE AND THEN SCORE THE ROLL IN ONE OF 13 CATEGORIES. YOU MUST SCORE ONCE IN EACH CATEGORY. THE SCORE IS DETERMINED BY A DIFFERENT RULE FOR EACH CATEGORY.",
                "TAP ON THE CATEGORY DISPLAYED AS A PURPLE BOX ON THE SCORECARD TO REVEAL ITS RULE.",
                "THE GAME ENDS ONCE ALL 13 CATEGORIES HAVE BEEN SCORED."
            };
        }

        public override string ScreenName => "YahtzRules";
    }
}
