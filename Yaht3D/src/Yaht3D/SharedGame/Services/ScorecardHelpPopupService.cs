/*
 * Opens the help popup for a scorecard entry. It maps the part of the entry's name before the
 * first hyphen to a popup class, builds that popup with the shared dice and scorecard definitions,
 * and pushes it onto the navigation service. One table serves every rule set, so a given prefix
 * always selects the same popup, whichever game is being played.
 */
using Yaht3D.SharedGame.Models.GameSetup;
using Yaht3D.SharedGame.Screens;
using Yaht3D.SharedGame.Screens.Popups.Help;
using Yaht3D.SharedGame.UI;

namespace Yaht3D.SharedGame.Services
{
    public class ScorecardHelpPopupService : IScorecardHelpPopupService
    {
        private readonly DiceDefinition _diceDefinition;
        private readonly ScorecardDefinition _scorecardDefinition;
        private readonly INavigationService _navigationService;

        /// <summary>
        /// The definitions are held for the service's lifetime and passed to every popup it
        /// creates, so all popups see the same dice and scorecard setup.
        /// </summary>
        public ScorecardHelpPopupService(DiceDefinition diceDefinition, ScorecardDefinition scorecardDefinition, INavigationService navigationService)
        {
            _diceDefinition = diceDefinition;
            _scorecardDefinition = scorecardDefinition;
            _navigationService = navigationService;
        }

        public void ShowHelpPopup(ScorecardEntry scorecardEntry)
        {
            // Split('-')[0] returns the whole name when there is no hyphen, so both "fullHouse"
            // and "fullHouse-2" select FullHouseHelpPopup. The match is exact and case-sensitive,
            // so "FullHouse" falls to the default arm. Any unlisted prefix throws
            // NotImplementedException before anything reaches navigation, so a new scorecard entry
            // needs its own arm here. A null EntryName throws NullReferenceException.
            Yaht3DGameScreen screen = scorecardEntry.EntryName.Split('-')[0] switch
            {
                "ones" => new OnesHelpPopup(_scorecardDefinition, _diceDefinition, scorecardEntry),
                "twos" => new TwosHelpPopup(_scorecardDefinition, _diceDefinition, scorecardEntry),
                "threes" => new ThreesHelpPopup(_scorecardDefinition, _diceDefinition, scorecardEntry),
                "fours" => new FoursHelpPopup(_scorecardDefinition, _diceDefinition, scorecardEntry),
                "fives" => new FivesHelpPopup(_scorecardDefinition, _diceDefinition, scorecardEntry),
                "sixes" => new SixesHelpPopup(_scorecardDefinition, _diceDefinition, scorecardEntry),
                "sevens" => new SevensHelpPopup(_scorecardDefinition, _diceDefinition, scorecardEntry),
                "eights" => new EightsHelpPopup(_scorecardDefinition, _diceDefinition, scorecardEntry),
                "nines" => new NinesHelpPopup(_scorecardDefinition, _diceDefinition, scorecardEntry),
                "tens" => new TensHelpPopup(_scorecardDefinition, _diceDefinition, scorecardEntry),
                "elevens" => new ElevensHelpPopup(_scorecardDefinition, _diceDefinition, scorecardEntry),
                "twelves" => new TwelvesHelpPopup(_scorecardDefinition, _diceDefinition, scorecardEntry),
                "2ofAKind" => new TwoOfAKindHelpPopup(_scorecardDefinition, _diceDefinition, scorecardEntry),
                "3ofAKind" => new ThreeOfAKindHelpPopup(_scorecardDefinition, _diceDefinition, scorecardEntry),
                "4ofAKind" => new FourOfAKindHelpPopup(_scorecardDefinition, _diceDefinition, scorecardEntry),
                "fullHouse" => new FullHouseHelpPopup(_scorecardDefinition, _diceDefinition, scorecardEntry),
                "smallStraight" => new SmallStraightHelpPopup(_scorecardDefinition, _diceDefinition, scorecardEntry),
                "largeStraight" => new LargeStraightHelpPopup(_scorecardDefinition, _diceDefinition, scorecardEntry),
                "yahtzee" => new YahtzeeHelpPopup(_scorecardDefinition, _diceDefinition, scorecardEntry),
                "choice" => new ChoiceHelpPopup(_scorecardDefinition, _diceDefinition, scorecardEntry),
                "upperBonus" => new UpperBonusHelpPopup(_scorecardDefinition, _diceDefinition, scorecardEntry),
                "yahtzeeBonus" => new YahtzeeBonusHelpPopup(_scorecardDefinition, _diceDefinition, scorecardEntry),
                "small1To5" => new Small1To5HelpPopup(_scorecardDefinition, _diceDefinition, scorecardEntry),
                "large2To6" => new Large2To6HelpPopup(_scorecardDefinition, _diceDefinition, scorecardEntry),
                "yacht" => new YachtHelpPopup(_scorecardDefinition, _diceDefinition, scorecardEntry),
                "yachtFullHouse" => new YachtFullHouseHelpPopup(_scorecardDefinition, _diceDefinition, scorecardEntry),
                "straight1To5" => new Straight1To5HelpPopup(_scorecardDefinition, _diceDefinition, scorecardEntry),
                "straight2To6" => new Straight2To6HelpPopup(_scorecardDefinition, _diceDefinition, scorecardEntry),
                "straight3To7" => new Straight3To7HelpPopup(_scorecardDefinition, _diceDefinition, scorecardEntry),
                "straight4To8" => new Straight4To8HelpPopup(_scorecardDefinition, _diceDefinition, scorecardEntry),
                "straight5To9" => new Straight5To9HelpPopup(_scorecardDefinition, _diceDefinition, scorecardEntry),
                "straight6To10" => new Straight6To10HelpPopup(_scorecardDefinition, _diceDefinition, scorecardEntry),
                "straight7To11" => new Straight7To11HelpPopup(_scorecardDefinition, _diceDefinition, scorecardEntry),
                "straight8To12" => new Straight8To12HelpPopup(_scorecardDefinition, _diceDefinition, scorecardEntry),
                _ => throw new System.NotImplementedException()
            };
            // The popup is constructed before this call, so a popup constructor that throws leaves
            // navigation unchanged.
            _navigationService.AddScreen(screen);
        }
    }
}
