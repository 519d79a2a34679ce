/*
 * Central table of the content asset paths that UI code passes to font and music loading, plus a
 * spacing value per base font. The first four font fields are the base set, and every
 * role-specific font field below is assigned one of those four. Changing a base path therefore
 * changes every role that points at it. Callers refer to a font by its role field rather than by a
 * path string.
 */
namespace Yaht3D.SharedGame.Resources
{
    public static class StyleGuide
    {
        /// <summary>
        /// Field names and asset paths are independent: GameFont14 holds the path ending in -16,
        /// and the path is what the content loader receives.
        /// </summary>
        public static readonly string GameFont14 = "Fonts/AlegreyaSansSC-16";
        public static readonly string GameFont18 = "Fonts/AlegreyaSansSC-20";
        public static readonly string GameFont20 = "Fonts/AlegreyaSansSC-23";
        public static readonly string GameFont30 = "Fonts/AlegreyaSansSC-34";
        /// <summary>
        /// All four spacing values are 0f.
        /// </summary>
        public static readonly float GameFont14Spacing = 0f;
        public static readonly float GameFont18Spacing = 0f;
        public static readonly float GameFont20Spacing = 0f;
        public static readonly float GameFont30Spacing = 0f;

        /// <summary>
        /// Static readonly fields initialize in textual order, so these aliases read the base paths
        /// declared above them; moving an alias above its base would leave it null.
        /// </summary>
        public static readonly string TextBoxFont = GameFont18;
        public static readonly string PageTitleFont = GameFont30;
        public static readonly string SectionHeadingFont = GameFont14;
        public static readonly string SectionDescriptionFont = GameFont18;
        public static readonly string TabHeaderFont = GameFont20;
        public static readonly string PlayerScoreFont = GameFont14;
        public static readonly string MainButtonFont = GameFont18;
        public static readonly string HyperlinkButtonFont = GameFont14;
        public static readonly string ScorecardFont = GameFont18;
        public static readonly string ScorecardLargeFont = GameFont20;
        public static readonly string ScorecardHelpPopupTitleFont = GameFont14;
        public static readonly string PopupDescriptionFont = GameFont14;
        public static readonly string ScorecardHelpPopupTotalFont = GameFont14;
        public static readonly string WinnerNameFont = GameFont20;
        public static readonly string ResultFont = GameFont30;
        public static readonly string WinnerBoxFont = GameFont14;
        public static readonly string ScoreBoxFont = GameFont30;
        public static readonly string StoreButtonFont = GameFont14;
        /// <summary>
        /// These two paths sit among the font aliases but name music assets, not fonts.
        /// </summary>
        public static readonly string MenuMusic = "Music/bensound-thelounge";
        public static readonly string GameMusic = "Music/bensound-deepblue";
        public static readonly string ChallengeButtonTitleFont = GameFont20;
        public static readonly string LeaderboardTitleFont = GameFont14;
        public static readonly string LeaderboardPositionFont = GameFont14;
        public static readonly string LeaderboardPlayerNameFont = GameFont14;
        public static readonly string LeaderboardScoreFont = GameFont14;
    }
}
