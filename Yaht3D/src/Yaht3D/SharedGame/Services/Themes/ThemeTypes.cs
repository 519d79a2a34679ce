/*
 * The theme service's contract: which theme is shown and which named style a control gets.
 */
using Yaht3D.SharedGame.UI;

namespace Yaht3D.SharedGame.Services.Themes
{
    /// <summary>
    /// Standard is the first member, so it is the value of a default ThemeType.
    /// </summary>
    public enum ThemeType { Standard, Classic }

    /// <summary>
    /// One value per named style that IThemeService.ApplyTheme can give a control. The members
    /// carry no explicit values, so inserting one renumbers every member after it. That matters
    /// wherever a StyleType is stored as a number.
    /// </summary>
    public enum StyleType
    {
        AboutScreen,
        ButtonBarBottomLine,
        ButtonBarButton,
        ChallengeButton,
        ChallengeCompletePopup,
        ChallengeGameUi,
        ChallengeProgress,
        ChallengeProgressStar,
        ChallengeScreen,
        Challenge_PlayerScoreGrid,
        DefaultButtonBar,
        FinalScoreBox,
        FinishedGame_CurrentHighScoreLabel,
        GameFinishedPopup_ResultLabel,
        GameSetupScreen_RootGrid,
        HighScore,
        HomeScreen_SmallButton,
        HyperlinkButton,
        LeaderboardControl,
        LeaderboardEntryControl,
        LeaderboardGameRadioButton,
        LeaderboardGameRadioControl,
        LeaderboardNumSidesDiceRadioButton,
        LeaderboardNumSidesDiceRadioControl,
        LeaderboardScreen,
        LoadingScreen,
        LockedChallengeButton,
        MainButton,
        OfflineGameUi,
        OfflinePlayerControl,
        OfflinePlayerScore,
        PageTitle,
        Popup,
        PopupDescription,
        ProfilePopup_YourNameTextBox,
        RadioGroup,
        RollButton,
        RulesScreen,
        RulesScreen_RulesText,
        RulesScreen_Subtitle,
        Scorecard,
        ScorecardEntryControl,
        ScorecardHelpPopup,
        SectionDescriptionLabel,
        SectionHeadingText,
        StoreItemButton,
        TabButton,
        WinnerNameLabel
    }

    /// <summary>
    /// Both methods act on the UI core's Control. This contract styles controls but has no member
    /// for reading or choosing the ThemeType.
    /// </summary>
    public interface IThemeService
    {
        /// <summary>Styles the control and remembers the style, so that UpdateThemeRecursively can apply it again.</summary>
        void ApplyTheme(Control control, StyleType styleType);
        void UpdateThemeRecursively(Control control);
    }
}
