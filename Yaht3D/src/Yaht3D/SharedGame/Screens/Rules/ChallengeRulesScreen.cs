/*
 * Supplies the title, subtitle and rule lines that RulesScreen.LoadContent renders. The
 * constructor sets them so they are ready before content loads.
 */
using System.Collections.Generic;

namespace Yaht3D.SharedGame.Screens.Rules
{
    public class ChallengeRulesScreen : RulesScreen
    {
        public override string ScreenName => "ChallengeRules";

        public ChallengeRulesScreen()
        {
            _title = "GAME RULES";
            _subTitle = "RULES OF CHALLENGE";
            _rules = new List<string>
            {
                "CHALLENGE.",
                "RULES.",
                "GO.",
                "HERE."
            };
        }
    }
}
