/*
 * Builds a popup listing the stored offline high score for each rule set and dice size.
 * LoadContent fetches the high score service from the game's services. It then adds rows for
 * Yahtzee with six- and eight-sided dice, a spacer 12 units high, and the same two rows for Yacht.
 * All of these go into one stack panel, which becomes the popup content.
 */
using Yaht3D.SharedGame.Services.LocalHighScore;
using Yaht3D.SharedGame.UI;
using System;
using Yaht3D.SharedGame.Extensions;
using Yaht3D.SharedGame.ResolutionIndependence;
using Yaht3D.SharedGame.Models.GameSetup;
using Microsoft.Xna.Framework.Content;

namespace Yaht3D.SharedGame.Screens.Popups
{
    public class OfflineHighScoresPopup : PopupScreen
    {
        private IOfflineHighScoreService _offlineHighScoreService;
        public override string ScreenName => "OfflineHighScoresPopup";

        public OfflineHighScoresPopup() : base(showCloseButton: true)
        {
        }

        public override void LoadContent()
        {
            base.LoadContent();

            // This has to be fetched before the AddHighScoreEntry calls below, because they read
            // it.
            _offlineHighScoreService = ScreenManager.Game.Services.GetService<IOfflineHighScoreService>();

            Popup.Title = "HIGH SCORE";
            Popup.Icon = UiFactory.MakeIconRegion("Icons/stats");

            var stackPanel = new StackPanel();

            AddHighScoreEntry(GameRules.Yahtzee, NumOfSidesOnDice.Six, stackPanel);
            AddHighScoreEntry(GameRules.Yahtzee, NumOfSidesOnDice.Eight, stackPanel);

            stackPanel.Items.Add(new Box
            {
                Height = 12
            });

            AddHighScoreEntry(GameRules.Yacht, NumOfSidesOnDice.Six, stackPanel);
            AddHighScoreEntry(GameRules.Yacht, NumOfSidesOnDice.Eight, stackPanel);

            Popup.Content = stackPanel;

            CreateUiManager(Popup);
        }

        /// <summary>
        /// Looks up the score for the given rules and number of dice sides, then adds a row to the
        /// layout showing the rules label, the side count as an integer, and the score.
        /// </summary>
        private void AddHighScoreEntry(GameRules gameRules, NumOfSidesOnDice numOfSidesOnDice, LayoutPanel layout)
        {
            var highScore = _offlineHighScoreService.GetHighScore(gameRules, numOfSidesOnDice);

            var entry = UiFactory.MakeHighScoreEntry(Content, NameForGameRules(gameRules), numOfSidesOnDice.ConvertToInt(), highScore);

            layout.Items.Add(entry);
        }

        /// <summary>
        /// Maps a rule set to its label. For example, GameRules.Yacht gives "YACHT", and any value
        /// other than Yahtzee or Yacht throws NotSupportedException.
        /// </summary>
        private string NameForGameRules(GameRules gameRules)
        {
            var result = string.Empty;

            switch (gameRules)
            {
                case GameRules.Yahtzee:
                    result = "YAHTZ";
                    break;
                case GameRules.Yacht:
                    result = "YACHT";
                    break;
                default:
                    throw new NotSupportedException($"Unknown game rules: {gameRules.ToString()}");
            }

            return result;
        }
    }
}
