/*
 * Builds the end-of-game popup for an offline match from the final scores and the stored high
 * score. LoadContent finds the overall top score and the best human score, then fills a six-row
 * layout with the winner name, the result text, a high-score line, a two-column results grid and a
 * play-again button. AddScore runs once per player in list order and uses the running playerCount
 * field to place each entry. The home and play-again buttons only raise HomeClicked and
 * RefreshClicked.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.Xna.Framework;
using MonoGame.Extended;
using Yaht3D.SharedGame.ChallengeManagers;
using Yaht3D.SharedGame.Resources;
using Yaht3D.SharedGame.Services;
using Yaht3D.SharedGame.Services.Themes;
using Yaht3D.SharedGame.UI;
using Yaht3D.SharedGame.UI.Core;
using Yaht3D.SharedGame.Utilities;
using Color = Microsoft.Xna.Framework.Color;
using Orientation = MonoGame.Extended.Gui.Orientation;

namespace Yaht3D.SharedGame.Screens.Popups
{
	public class FinishedOfflineGamePopup : PopupScreen
	{
		public override string ScreenName => "FinishedOfflineGamePopup";

		public event EventHandler RefreshClicked;
		public event EventHandler HomeClicked;

		private readonly List<PlayerFinalScore> _finalScores;
		private readonly int _currentHighScore;

		private Grid _resultsGrid;
	    private int playerCount;

	    public FinishedOfflineGamePopup(List<PlayerFinalScore> finalScores, int currentHighScore)
			: base(showCloseButton: false, contentPadding: new Thickness(24, 15, 24, 36))
		{
			_finalScores = finalScores;
			_currentHighScore = currentHighScore;
		}

		public override void LoadContent()
		{
			base.LoadContent();

			// _finalScores must hold at least one entry, because Max throws
			// InvalidOperationException on an empty sequence.
			var maxScore = _finalScores.Max(s => s.Score);
			var humanPlayers = _finalScores.Where(s => s.PlayerType == "Human");
			// With no human players, the int.MaxValue fallback exceeds the stored high score. The
			// high-score line then stays blank, and no entry is flagged, since the flag also needs
			// a human player.
			var humanMax = humanPlayers.DefaultIfEmpty(new PlayerFinalScore { Score = int.MaxValue }).Max(s => s.Score);
			var numOfWinners = _finalScores.Count(s => s.Score == maxScore);
			// On a tie no name is shown: scores 200, 200 and 150 give numOfWinners 2 and an empty
			// winningName.
			var winningName = numOfWinners == 1 ? _finalScores.First(s => s.Score == maxScore).Name : string.Empty;

			// Create title labels
			var winnerNameLabel = UiFactory.MakeWinnerNameLabel(winningName);
			winnerNameLabel.SetAttachedProperty("Row", 0);
			winnerNameLabel.SetAttachedProperty("ColumnSpan", 2);

			var resultLabel = UiFactory.MakeResultLabel(numOfWinners == 1 ? "WINS!" : "IT'S A TIE!");
			resultLabel.TextOffset = new Vector2(0, -14);
			resultLabel.Margin = new Thickness(0, -2, 0, 0);
			resultLabel.SetAttachedProperty("Row", 1);

			var highScoreLabel = new Label()
			{
				Font = _resolutionAwareFonts.LoadFont(StyleGuide.GameFont14),
				HorizontalAlignment = HorizontalAlignment.Centre,
				VerticalAlignment = VerticalAlignment.Centre,
			};
			// Example: a stored high of 250 and a best human of 240 shows "CURRENT HIGH SCORE
			// 250". A best human of 260 leaves the label empty, and that player is flagged
			// instead.
			if (humanMax <= _currentHighScore)
				highScoreLabel.Content = $"CURRENT HIGH SCORE {_currentHighScore}";
			_themeService.ApplyTheme(highScoreLabel, StyleType.FinishedGame_CurrentHighScoreLabel);
			highScoreLabel.SetAttachedProperty("Row", 2);

			_resultsGrid = new Grid()
			{
				ColumnDefinitions =
				{
					new ColumnDefinition(GridUnitType.Star, 1),
					new ColumnDefinition(GridUnitType.Star, 1),
				}
			};
			_resultsGrid.SetAttachedProperty("Row", 3);

			foreach (var score in _finalScores)
			{
				// Every player on the top score gets winner styling. The new-high-score flag goes
				// only to humans equal to the best human score, and only when that beats the
				// stored high.
				AddScore(score, score.Score == maxScore, score.PlayerType == "Human" && score.Score == humanMax && humanMax > _currentHighScore);
			}

			// Create buttons
			Popup.AddBottomButton("Icons/home").Clicked += (_, _) => HomeClicked?.Invoke(this, EventArgs.Empty);

			var playAgainButton = UiFactory.MakeMainButton(Content, "PLAY AGAIN");
			playAgainButton.SetAttachedProperty("Row", 5);
			playAgainButton.Clicked += (_, _) => RefreshClicked?.Invoke(this, EventArgs.Empty);

			// Create content
			var contents = new Grid()
				{
					RowDefinitions =
					{
						new RowDefinition(GridUnitType.Auto, 1),    // Winner name
						new RowDefinition(GridUnitType.Pixel, 25),    // margin
						new RowDefinition(GridUnitType.Pixel, highScoreLabel == null ? 20 : 34),    // winner text
						new RowDefinition(GridUnitType.Auto, 1),    // results grid
						new RowDefinition(GridUnitType.Pixel, 24 ),   // margin
						new RowDefinition(GridUnitType.Auto, 1),     // Play again button
					},
					Items =
				{
					winnerNameLabel,
					resultLabel,
					highScoreLabel,
					_resultsGrid,
					playAgainButton
				}
				};

			Popup.Content = contents;

			CreateUiManager(Popup);

			// The completion sound plays only when a human holds or shares the top score.
			if (_finalScores.Any(f => f.Score == maxScore && f.PlayerType.Equals("Human")))
				ScreenManager.Game.Services.GetService<ISoundEffectsService>().PlaySoundEffect(SoundEffectName.GameComplete);
		}

		/// <summary>
		/// Places players two per row. An odd-numbered player starts a new row that spans both
		/// columns and is centred; the next player moves it to the left column and takes the right.
		/// Each row after the first gets a 20-pixel spacer above it. With three players, 1 and 2
		/// share row 0, row 1 is the spacer, and player 3 sits alone in row 2.
		/// </summary>
		private void AddScore(PlayerFinalScore score, bool isWinner, bool isNewHighScore)
		{
			playerCount++;
			Control control;
			if (isWinner)
				control = UiFactory.MakeWinnerScore(score.Name, score.Score, isNewHighScore);
			else
				control = UiFactory.MakeLoserScore(score.Name, score.Score, isNewHighScore);

			// Add rows
			if (playerCount % 2 == 1)
			{
				if (playerCount > 2)
					_resultsGrid.RowDefinitions.Add(new RowDefinition(GridUnitType.Pixel, 20));
				_resultsGrid.RowDefinitions.Add(new RowDefinition(GridUnitType.Auto, 1)); // control
			}

			// The row is 2 * ((n - 1) / 2), so players 3 and 4 land on row 2, skipping the spacer.
			control.SetAttachedProperty("Row", 2 * ((playerCount - 1) / 2));
			if (playerCount % 2 == 1)
			{
				control.SetAttachedProperty("ColumnSpan", 2);
				control.HorizontalAlignment = HorizontalAlignment.Centre;
			}
			else
			{
				// Items are appended in call order, so the last item is the odd-numbered player on
				// this row.
				var previousControl = _resultsGrid.Items.LastOrDefault();
				previousControl.SetAttachedProperty("ColumnSpan", 1);
				previousControl.HorizontalAlignment = HorizontalAlignment.Left;

				control.HorizontalAlignment = HorizontalAlignment.Right;
			}
			control.SetAttachedProperty("Column", (playerCount - 1) % 2);
			
			_resultsGrid.Items.Add(control);
		}


		/// <summary>
		/// Back presses are ignored here, and the constructor also hides the close button.
		/// </summary>
		protected override void OnBackButton()
		{
			// Not interested in implementing this here
		}
	}
}
