/*
 * Base class for scorecard help popups, plus the control they display. A subclass supplies
 * GetContent, and the MakePopupContentFor helpers each turn example dice into a score. Each helper
 * passes that score to MakePopupContent, which builds a ScorecardHelpPopupControl through
 * UiFactory and closes the screen when GOT IT is pressed. The control stacks an optional title, an
 * optional description, an optional dice-sum row and the button. GetSpecialScore reads a fixed
 * score for a lower-section entry from its definition's Parameters text.
 */
using System;
using Microsoft.Xna.Framework.Content;
using MonoGame.Extended;
using MonoGame.Extended.Gui;
using System.Linq;
using Microsoft.Xna.Framework;
using Yaht3D.SharedGame.Models.GameSetup;
using Yaht3D.SharedGame.ResolutionIndependence;
using Yaht3D.SharedGame.Resources;
using Yaht3D.SharedGame.Services;
using Yaht3D.SharedGame.UI;
using Yaht3D.SharedGame.UI.Core;

namespace Yaht3D.SharedGame.Screens.Popups
{
	public abstract class ScorecardHelpPopupBase : PopupScreen
	{
		protected ScorecardDefinition ScorecardDefinition { get; }
		protected DiceDefinition DiceDefinition { get; }
		protected ScorecardEntry ScorecardEntry { get; }
		/// <summary>
		/// Description texts that subclasses can pass to MakePopupContent.
		/// </summary>
		protected const string singleDiceText = "GET THE MAXIMUM OF DICE WITH THIS SIDE. IT SCORES THE SUM OF THESE SPECIFIC DICE ONLY. (EXAMPLE BELOW)";
		protected const string choiceHelpText = "SCORES THE SUM OF ALL THE DICE YOU HAVE. (EXAMPLE BELOW)";
		protected const string fullHouseHelpText = "THREE OF A KIND AND A PAIR. (EXAMPLE BELOW)"; 
		protected const string twoOfAKindHelpText = "IT SCORES THE SUM OF ALL THE DICE. (EXAMPLE BELOW)";
		protected const string threeOfAKindHelpText = "IT SCORES THE SUM OF ALL THE DICE. (EXAMPLE BELOW)";
		protected const string fourOfAKindHelpText = "IT SCORES THE SUM OF ALL THE DICE. (EXAMPLE BELOW)";
		protected const string small1To5HelpText = "FIVE IN A ROW STARTING WITH 1 (EXAMPLE BELOW)";
		protected const string large2To6HelpText = "FIVE IN A ROW STARTING WITH 2 (EXAMPLE BELOW)";
		protected const string smallStraightText = "FOUR IN A ROW (EXAMPLE BELOW)";
		protected const string largeStraightText = "FIVE IN A ROW (EXAMPLE BELOW)";
		protected const string fiveOfAKindHelpText = "FIVE OF THE SAME NUMBER (EXAMPLE BELOW)";

		protected ScorecardHelpPopupBase(ScorecardDefinition scorecardDefinition, DiceDefinition diceDefinition, ScorecardEntry scorecardEntry)
			: base(true, true, null)
		{
			ScorecardDefinition = scorecardDefinition;
			DiceDefinition = diceDefinition;
			ScorecardEntry = scorecardEntry;
		}

		/// <summary>
		/// Title, icon and subclass content are all set on the popup before CreateUiManager is
		/// called with it.
		/// </summary>
		public override void LoadContent()
		{
			base.LoadContent();

			Popup.Title = "DISCOVER";
			Popup.Icon = _textureRegionService.GetX1TextureRegion("Icons/discover");

			Popup.Content = GetContent();

			CreateUiManager(Popup);
		}

		protected abstract Control GetContent();

		/// <summary>
		/// Singles pass a null title, so the control leaves out its title label. Only dice equal to
		/// numberToScore count: {3, 3, 5, 3, 1} with number 3 scores 9.
		/// </summary>
		protected Control MakePopupContentForSingles(int[] diceNumbers, int numberToScore)
		{
			return MakePopupContent(null, singleDiceText, diceNumbers, diceNumbers.Where(dn => dn == numberToScore).Sum());
		}

		/// <summary>
		/// Choice sums every die: {1, 2, 3, 4, 5} gives 15.
		/// </summary>
		protected Control MakePopupContentForChoice(int[] diceNumbers)
		{
			return MakePopupContent("CHOICE", choiceHelpText, diceNumbers, diceNumbers.Sum());
		}

		/// <summary>
		/// The score is the sum of all dice whenever at least two are shown, and 0 otherwise. The
		/// values are not compared, so {4, 4, 2} gives 10. The three- and four-of-a-kind helpers
		/// follow the same rule with thresholds 3 and 4.
		/// </summary>
		protected Control MakePopupContentForTwoOfAKind(int[] diceNumbers)
		{
			return MakePopupContent("TWO OF A KIND", twoOfAKindHelpText, diceNumbers, diceNumbers.Length < 2 ? 0 : diceNumbers.Sum());
		}

		protected Control MakePopupContentForThreeOfAKind(int[] diceNumbers)
		{
			return MakePopupContent("THREE OF A KIND", threeOfAKindHelpText, diceNumbers, diceNumbers.Length < 3 ? 0 : diceNumbers.Sum());
		}

		protected Control MakePopupContentForFourOfAKind(int[] diceNumbers)
		{
			return MakePopupContent("FOUR OF A KIND", fourOfAKindHelpText, diceNumbers, diceNumbers.Length < 4 ? 0 : diceNumbers.Sum());
		}

		/// <summary>
		/// A null title or description leaves that part out, and a null diceNumbers leaves out the
		/// example row. The GOT IT handler exits this screen through the navigation service.
		/// </summary>
		protected Control MakePopupContent(string title, string description, int[] diceNumbers, int score)
		{
			var control = UiFactory.MakeScorecardHelpPopup(title, description, diceNumbers, score, Content, PopupMaxLineWidth, DiceDefinition);

			control.GotItButtonClicked += (sender, args) => _navigationService.ExitScreen(this);

			return control;
		}

		/// <summary>
		/// Finds the lower-section definition whose Name matches the entry this popup was opened
		/// for. First throws InvalidOperationException when none matches.
		/// </summary>
		protected int GetSpecialScore()
		{
			var entryDefinition = ScorecardDefinition.LowerSection.First(s => s.Name == ScorecardEntry.EntryName);
			return GetSpecialScore(entryDefinition);
		}

		/// <summary>
		/// Parameters must hold integer text, as "50" gives 50. int.Parse throws FormatException on
		/// other text and ArgumentNullException on null.
		/// </summary>
		protected int GetSpecialScore(ScorecardEntryDefinition scorecardEntryDefinition)
		{
			return int.Parse(scorecardEntryDefinition.Parameters);
		}




	}

	/// <summary>
	/// Help popup body, built entirely in the constructor. The labels are kept as fields so the
	/// colour properties below can restyle them.
	/// </summary>
	public class ScorecardHelpPopupControl : ContentControl
	{
		private readonly Label _titleLabel;
		private readonly Label _answerLabel;
		private readonly MultilineLabel _descriptionLabel;

		public event EventHandler GotItButtonClicked;

		public ScorecardHelpPopupControl(string title, string description, int[] diceNumbers, int score, IResolutionAwareFonts resolutionAwareFonts, ITextureRegionService textureRegionService, ContentManager content, int popupMaxLineWidth, DiceDefinition diceDefinition, Services.Themes.IThemeService themeService)
		{
			// Create title and description
			var stackPanel = new StackPanel();
			if (title != null)
			{
				_titleLabel = new Label(title);
				_titleLabel.HorizontalAlignment = HorizontalAlignment.Stretch;
				_titleLabel.HorizontalTextAlignment = HorizontalAlignment.Centre;
				_titleLabel.Font = resolutionAwareFonts.LoadFont(StyleGuide.ScorecardHelpPopupTitleFont);
				stackPanel.Items.Add(_titleLabel);
			}
			if (description != null)
			{
				_descriptionLabel = new MultilineLabel(popupMaxLineWidth, description);
				_descriptionLabel.Margin = new Thickness(0, 2, 0, 0);
				_descriptionLabel.Font = resolutionAwareFonts.LoadFont(StyleGuide.PopupDescriptionFont);
				stackPanel.Items.Add(_descriptionLabel);
			}

			// Create example
			if (diceNumbers != null)
			{
				// The example row reads left to right as dice joined by plus signs, then an equals
				// sign and the total box. For {2, 2, 6} with score 10 it shows die, +, die, +,
				// die, =, 10. The total shown is the score argument and is not recomputed here.
				var exampleOuter = new StackPanel();
				exampleOuter.Spacing = 4;
				exampleOuter.Orientation = Orientation.Horizontal;
				exampleOuter.HorizontalAlignment = HorizontalAlignment.Centre;
				exampleOuter.Margin = new Thickness(0, 9, 0, 0);
				for (var i = 0; i < diceNumbers.Length; i++)
				{
					var diceImage = new ImageControl
					{
						BackgroundRegion = textureRegionService.GetX1TextureRegion(GetRegionNameForDiceNumber(diceNumbers[i], diceDefinition))
					};
					exampleOuter.Items.Add(diceImage);

					// No plus follows the last die, so n dice give n - 1 plus images.
					if (i < diceNumbers.Length - 1)
					{
						var plus = new ImageControl
						{
							VerticalAlignment = VerticalAlignment.Centre,
							BackgroundRegion = textureRegionService.GetX1TextureRegion("Rules Mini Dice/+")
						};
						exampleOuter.Items.Add(plus);
					}
				}

				var equals = new ImageControl
				{
					VerticalAlignment = VerticalAlignment.Centre,
					BackgroundRegion = textureRegionService.GetX1TextureRegion("Rules Mini Dice/=")
				};

				_answerLabel = new Label(score.ToString());
				_answerLabel.Font = resolutionAwareFonts.LoadFont(StyleGuide.ScorecardHelpPopupTotalFont);
				_answerLabel.VerticalAlignment = VerticalAlignment.Stretch;
				_answerLabel.HorizontalAlignment = HorizontalAlignment.Stretch;
				_answerLabel.VerticalTextAlignment = VerticalAlignment.Centre;
				_answerLabel.HorizontalTextAlignment = HorizontalAlignment.Centre;

				// The total box is a one-cell grid, 26 wide, whose height matches its background
				// image. The label is stretched and centred inside it.
				var answer = new Grid();
				answer.BackgroundRegion = textureRegionService.GetX1TextureRegion("Rules Mini Dice/total box-FIXED");
				answer.RowDefinitions.Add(new RowDefinition(GridUnitType.Star, 1));
				answer.ColumnDefinitions.Add(new ColumnDefinition(GridUnitType.Star, 1));
				answer.Width = 26;
				answer.Height = answer.BackgroundRegion.Height;
				answer.Items.Add(_answerLabel);

				exampleOuter.Items.Add(equals);
				exampleOuter.Items.Add(answer);

				stackPanel.Items.Add(exampleOuter);
			}

			// Create Got It button
			var gotItButton = UiFactory.MakeMainButton(content, "GOT IT");
			// The button only re-raises GotItButtonClicked; the screen is closed in
			// MakePopupContent.
			gotItButton.Clicked += (sender, args) => GotItButtonClicked?.Invoke(this, EventArgs.Empty);

			var buttons = new Grid()
			{
				RowDefinitions = { RowDefinition.CreateAutoRow() },
				Margin = new Thickness(0, 15, 0, 0),
				Items = { gotItButton }
			};
			stackPanel.Items.Add(buttons);

			Content = stackPanel;
		}

		/// <summary>
		/// When a part was left out, these getters report White and the setters do nothing. They
		/// can therefore be set whatever parts were built.
		/// </summary>
		public Color TitleTextColor
		{
			get => _titleLabel?.TextColor ?? Color.White;
			set
			{
				if (_titleLabel != null)
					_titleLabel.TextColor = value;
			}
		}

		public Color DescriptionTextColor
		{
			get => _descriptionLabel?.TextColor ?? Color.White;
			set
			{
				if (_descriptionLabel != null)
					_descriptionLabel.TextColor = value;
			}
		}

		public Color AnswerTextColor
		{
			get => _answerLabel?.TextColor ?? Color.White;
			set
			{
				if (_answerLabel != null)
					_answerLabel.TextColor = value;
			}
		}

		/// <summary>
		/// When the largest NumOfSidesOnDice in the definition equals Six, faces 1 to 6 map to the
		/// plain "Dice" images. Otherwise faces 1 to 12 map to the "Dice n" images. Any other
		/// number throws NotImplementedException, so a face of 7 under a six-sided maximum throws.
		/// </summary>
		private static string GetRegionNameForDiceNumber(int number, DiceDefinition diceDefinition)
		{
			// Determine if symbolic or not
			if (diceDefinition.Max(x => x.NumOfSidesOnDice) == NumOfSidesOnDice.Six)
			{
				switch (number)
				{
					case 1:
						return "Rules Mini Dice/Dice 1";
					case 2:
						return "Rules Mini Dice/Dice 2";
					case 3:
						return "Rules Mini Dice/Dice 3";
					case 4:
						return "Rules Mini Dice/Dice 4";
					case 5:
						return "Rules Mini Dice/Dice 5";
					case 6:
						return "Rules Mini Dice/Dice 6";
					default:
						throw new NotImplementedException();
				}
			}
			else
			{
				switch (number)
				{
					case 1:
						return "Rules Mini Dice/Dice n1";
					case 2:
						return "Rules Mini Dice/Dice n2";
					case 3:
						return "Rules Mini Dice/Dice n3";
					case 4:
						return "Rules Mini Dice/Dice n4";
					case 5:
						return "Rules Mini Dice/Dice n5";
					case 6:
						return "Rules Mini Dice/Dice n6";
					case 7:
						return "Rules Mini Dice/Dice n7";
					case 8:
						return "Rules Mini Dice/Dice n8";
					case 9:
						return "Rules Mini Dice/Dice n9";
					case 10:
						return "Rules Mini Dice/Dice n10";
					case 11:
						return "Rules Mini Dice/Dice n11";
					case 12:
						return "Rules Mini Dice/Dice n12";
					default:
						throw new NotImplementedException();
				}
			}
		}
	}
}
