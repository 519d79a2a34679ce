/*
 * Keeps the active color theme and pushes its colors onto UI controls. A ThemeChangingEvent
 * rebuilds Theme.Current through ThemeFactory, reloads texture regions for the theme's atlas and
 * then publishes ThemeChangedEvent. ApplyTheme records a StyleType on a control as an attached
 * property and sets its colors. UpdateThemeRecursively later walks a control tree and reapplies
 * the recorded style to every control that has one. Each style maps to one private Apply_ method
 * that casts the control to its concrete type and copies colors from Theme.Current, so
 * Theme.Current must be set before any of them runs.
 */
using Microsoft.Xna.Framework.Graphics;
using Prism.Events;
using Yaht3D.SharedGame.Events;
using Yaht3D.SharedGame.Models.GameSetup;
using Yaht3D.SharedGame.Screens;
using Yaht3D.SharedGame.Screens.ChallengeGame;
using Yaht3D.SharedGame.Screens.ChallengeSelector;
using Yaht3D.SharedGame.Screens.Leaderboards;
using Yaht3D.SharedGame.Screens.OfflineGame;
using Yaht3D.SharedGame.Screens.Popups;
using Yaht3D.SharedGame.Screens.Rules;
using Yaht3D.SharedGame.UI;

namespace Yaht3D.SharedGame.Services.Themes
{
	public class ThemeService : IThemeService
	{
		/// <summary>
		/// Used both to subscribe to ThemeChangingEvent and to publish ThemeChangedEvent once the
		/// switch is complete.
		/// </summary>
		private readonly IEventAggregator _eventAggregator;

		private readonly ITextureRegionService _textureRegionService;

		/// <summary>
		/// Reloads texture regions from the atlas file named by the newly built theme.
		/// </summary>
		private readonly ITextureRegionServiceInitializer _textureRegionServiceInitializer;

		/// <summary>
		/// The subscription is made here, so theme changes are only handled once an instance of the
		/// service has been constructed.
		/// </summary>
		public ThemeService(ITextureRegionServiceInitializer textureRegionServiceInitializer, ITextureRegionService textureRegionService, IEventAggregator eventAggregator)
		{
			_textureRegionServiceInitializer = textureRegionServiceInitializer;
			_textureRegionService = textureRegionService;
			_eventAggregator = eventAggregator;
			_eventAggregator.GetEvent<ThemeChangingEvent>().Subscribe(OnThemeChangingEvent);
		}

		/// <summary>
		/// Stores the style before applying it so a later UpdateThemeRecursively can find and
		/// reapply it. Throws NotSupportedException for a StyleType with no case in
		/// ApplyThemePrivate. Throws InvalidCastException if the control is not the type that
		/// style's Apply_ method expects. In both cases the attached property has already been
		/// written.
		/// </summary>
		public void ApplyTheme(Control control, StyleType styleType)
		{
			control.SetAttachedProperty("StyleType", styleType);
			ApplyThemePrivate(control, styleType);
		}

		/// <summary>
		/// Depth-first, parent before children. A control without a StyleType attached property is
		/// not restyled, but its children are still visited, so one call on a screen root refreshes
		/// every styled control beneath it. Colors are assigned as struct values, so a control
		/// keeps the previous theme's colors until this reapplies them.
		/// </summary>
		public void UpdateThemeRecursively(Control control)
		{
			// The type test is false for null or for a value of another type, so such controls are
			// skipped instead of throwing.
			object attachedProperty = control.GetAttachedProperty("StyleType");
			if (attachedProperty is StyleType)
			{
				ApplyThemePrivate(control, (StyleType)attachedProperty);
			}
			for (int i = 0; i < control.Children.Count; i++)
			{
				UpdateThemeRecursively(control.Children[i]);
			}
		}

		/// <summary>
		/// Order matters: Theme.Current must be replaced before Initialise reads its
		/// TextureAtlasFilename. ThemeChangedEvent is published last so subscribers see both the
		/// new colors and the reloaded texture regions. An unsupported ThemeType throws inside
		/// MakeTheme before Theme.Current or the textures change.
		/// </summary>
		private void OnThemeChangingEvent(ThemeType themeType)
		{
			Theme.Current = ThemeFactory.MakeTheme(themeType);
			_textureRegionServiceInitializer.Initialise(Theme.Current.TextureAtlasFilename);
			// The payload is the constant 0 and carries no theme data; listeners read
			// Theme.Current instead.
			_eventAggregator.GetEvent<ThemeChangedEvent>().Publish(0);
		}

		/// <summary>
		/// Dispatches one StyleType to its Apply_ method. Several styles set identical colors, such
		/// as the label styles that set TextColor to PrimaryColor1, yet each keeps its own case and
		/// method.
		/// </summary>
		private void ApplyThemePrivate(Control control, StyleType styleType)
		{
			switch (styleType)
			{
				case StyleType.MainButton:
					Apply_MainButton(control);
					break;
				case StyleType.RollButton:
					Apply_RollButton(control);
					break;
				case StyleType.Challenge_PlayerScoreGrid:
					Apply_Challenge_PlayerScoreGrid(control);
					break;
				case StyleType.GameSetupScreen_RootGrid:
					Apply_GameSetupScreen_RootGrid(control);
					break;
				case StyleType.ScorecardEntryControl:
					Apply_ScorecardEntryControl(control);
					break;
				case StyleType.FinishedGame_CurrentHighScoreLabel:
					Apply_FinishedGame_CurrentHighScoreLabel(control);
					break;
				case StyleType.ProfilePopup_YourNameTextBox:
					Apply_ProfilePopup_YourNameTextBox(control);
					break;
				case StyleType.RulesScreen_RulesText:
					Apply_RulesScreen_RulesText(control);
					break;
				case StyleType.LoadingScreen:
					Apply_LoadingScreen(control);
					break;
				case StyleType.SectionHeadingText:
					Apply_SectionHeadingText(control);
					break;
				case StyleType.PopupDescription:
					Apply_PopupDescription(control);
					break;
				case StyleType.GameFinishedPopup_ResultLabel:
					Apply_GameFinishedPopup_ResultLabel(control);
					break;
				case StyleType.LockedChallengeButton:
					Apply_LockedChallengeButton(control);
					break;
				case StyleType.AboutScreen:
					Apply_AboutScreen(control);
					break;
				case StyleType.DefaultButtonBar:
					Apply_DefaultButtonBar(control);
					break;
				case StyleType.ButtonBarBottomLine:
					Apply_ButtonBarBottomLine(control);
					break;
				case StyleType.PageTitle:
					Apply_PageTitle(control);
					break;
				case StyleType.RulesScreen_Subtitle:
					Apply_RulesScreen_Subtitle(control);
					break;
				case StyleType.SectionDescriptionLabel:
					Apply_SectionDescriptionLabel(control);
					break;
				case StyleType.RulesScreen:
					Apply_RulesScreen(control);
					break;
				case StyleType.Popup:
					Apply_Popup(control);
					break;
				case StyleType.TabButton:
					Apply_TabButton(control);
					break;
				case StyleType.StoreItemButton:
					Apply_StoreItemButton(control);
					break;
				case StyleType.HomeScreen_SmallButton:
					Apply_HomeScreenSmallButton(control);
					break;
				case StyleType.ChallengeCompletePopup:
					Apply_ChallengeCompletePopup(control);
					break;
				case StyleType.ChallengeProgressStar:
					Apply_ChallengeProgressStar(control);
					break;
				case StyleType.LeaderboardGameRadioButton:
					Apply_LeaderboardGameRadioButton(control);
					break;
				case StyleType.LeaderboardGameRadioControl:
					Apply_LeaderboardGameRadioControl(control);
					break;
				case StyleType.LeaderboardNumSidesDiceRadioButton:
					Apply_LeaderboardNumSidesDiceRadioButton(control);
					break;
				case StyleType.LeaderboardNumSidesDiceRadioControl:
					Apply_LeaderboardNumSidesDiceRadioControl(control);
					break;
				case StyleType.LeaderboardScreen:
					Apply_LeaderboardScreen(control);
					break;
				case StyleType.LeaderboardEntryControl:
					Apply_LeaderboardEntryControl(control);
					break;
				case StyleType.LeaderboardControl:
					Apply_LeaderboardControl(control);
					break;
				case StyleType.ChallengeButton:
					Apply_ChallengeButton(control);
					break;
				case StyleType.OfflinePlayerScore:
					Apply_OfflinePlayerScoreControl(control);
					break;
				case StyleType.Scorecard:
					Apply_Scorecard(control);
					break;
				case StyleType.HyperlinkButton:
					Apply_HyperlinkButton(control);
					break;
				case StyleType.FinalScoreBox:
					Apply_FinalScoreBox(control);
					break;
				case StyleType.WinnerNameLabel:
					Apply_WinnerNameLabel(control);
					break;
				case StyleType.ScorecardHelpPopup:
					Apply_ScorecardHelpPopup(control);
					break;
				case StyleType.ChallengeGameUi:
					Apply_ChallengeGameUi(control);
					break;
				case StyleType.OfflineGameUi:
					Apply_OfflineGameUi(control);
					break;
				case StyleType.RadioGroup:
					Apply_RadioGroup(control);
					break;
				case StyleType.ButtonBarButton:
					Apply_ButtonBarButton(control);
					break;
				case StyleType.OfflinePlayerControl:
					Apply_OfflinePlayerControl(control);
					break;
				case StyleType.ChallengeScreen:
					Apply_ChallengeScreen(control);
					break;
				case StyleType.ChallengeProgress:
					Apply_ChallengeProgress(control);
					break;
				case StyleType.HighScore:
					Apply_HighScore(control);
					break;
				// A StyleType added to the enum without a case here fails only when a control with
				// that style is applied, not at compile time.
				default:
					throw new System.NotSupportedException($"StyleType not supported: {styleType}");
			}
		}

		/// <summary>
		/// Each Apply_ method overwrites only the properties it names, and anything else on the
		/// control keeps its value. The cast throws InvalidCastException if this style was attached
		/// to another control type.
		/// </summary>
		private void Apply_MainButton(Control control)
		{
			ButtonControl buttonControl = (ButtonControl)control;
			buttonControl.NormalColor = Theme.Current.SecondaryColor4;
			buttonControl.DisabledColor = Theme.Current.PrimaryColor6;
		}

		/// <summary>
		/// Uses the same accent and disabled colors as MainButton for both the button state and the
		/// rolls-available indicator.
		/// </summary>
		private void Apply_RollButton(Control control)
		{
			RollButton rollButton = (RollButton)control;
			rollButton.NormalColor = Theme.Current.SecondaryColor4;
			rollButton.DisabledColor = Theme.Current.PrimaryColor6;
			rollButton.RollsAvailableColor = Theme.Current.SecondaryColor4;
			rollButton.NoRollsAvailableColor = Theme.Current.PrimaryColor6;
		}

		private void Apply_Challenge_PlayerScoreGrid(Control control)
		{
			control.BackgroundColor = Theme.Current.SecondaryColor1;
		}

		private void Apply_GameSetupScreen_RootGrid(Control control)
		{
			control.BackgroundColor = Theme.Current.PrimaryColor2;
		}

		/// <summary>
		/// Scorecard cells have separate colors for a used score, a used score of the current
		/// player, a possible score and the current player's selected score. The two image tints
		/// are white in every theme.
		/// </summary>
		private void Apply_ScorecardEntryControl(Control control)
		{
			ScorecardEntryControl scorecardEntryControl = (ScorecardEntryControl)control;
			scorecardEntryControl.UsedScoreColor = Theme.Current.TertiaryColor1;
			scorecardEntryControl.CurrentPlayerUsedScoreColor = Theme.Current.PrimaryColor1;
			scorecardEntryControl.PossibleScoreColor = Theme.Current.PrimaryColor2;
			scorecardEntryControl.CurrentPlayerSelectedScoreColor = Theme.Current.SecondaryColor4;
			scorecardEntryControl.PossibleScoreImageColor = Microsoft.Xna.Framework.Color.White;
			scorecardEntryControl.SelectedImageColor = Microsoft.Xna.Framework.Color.White;
		}

		private void Apply_FinishedGame_CurrentHighScoreLabel(Control control)
		{
			control.TextColor = Theme.Current.PrimaryColor1;
		}

		private void Apply_ProfilePopup_YourNameTextBox(Control control)
		{
			TextBox textBox = (TextBox)control;
			textBox.UnPressedBackgroundColor = Theme.Current.PrimaryColor1;
			textBox.BackgroundColor = Theme.Current.PrimaryColor1;
		}

		private void Apply_RulesScreen_RulesText(Control control)
		{
			control.TextColor = Theme.Current.PrimaryColor1;
		}

		private void Apply_LoadingScreen(Control control)
		{
			LoadingScreenControl loadingScreenControl = (LoadingScreenControl)control;
			// Multiplying an XNA Color by a float scales all four channels, alpha included, which
			// gives translucent fills. At 0.2 an opaque alpha of 255 becomes 51, and at 0.5 it
			// becomes about 127.
			loadingScreenControl.DiceAreaColor = Theme.Current.PrimaryColor1 * 0.2f;
			loadingScreenControl.LoadingControlBackgroundColor = Theme.Current.PrimaryColor2;
			loadingScreenControl.ProgressLabelTextColor = Theme.Current.TertiaryColor1;
			loadingScreenControl.TopBarFillColor = Theme.Current.SecondaryColor1 * 0.5f;
			loadingScreenControl.OverlayFillColor = Theme.Current.PrimaryColor3 * 0.4f;
		}

		private void Apply_SectionHeadingText(Control control)
		{
			control.TextColor = Theme.Current.PrimaryColor1;
		}

		private void Apply_PopupDescription(Control control)
		{
			control.TextColor = Theme.Current.PrimaryColor1;
		}

		private void Apply_GameFinishedPopup_ResultLabel(Control control)
		{
			control.TextColor = Theme.Current.PrimaryColor1;
		}

		/// <summary>
		/// Unlocked challenge buttons use white for their normal and title colors, and the star
		/// colors go through SetStarColor.
		/// </summary>
		private void Apply_ChallengeButton(Control control)
		{
			ChallengeButtonControl challengeButtonControl = (ChallengeButtonControl)control;
			challengeButtonControl.SetStarColor(Theme.Current.TertiaryColor1, Microsoft.Xna.Framework.Color.White);
			challengeButtonControl.TitleColor = Microsoft.Xna.Framework.Color.White;
			challengeButtonControl.NormalColor = Microsoft.Xna.Framework.Color.White;
		}

		/// <summary>
		/// Locked buttons keep a white face but take PrimaryColor1 for the title and lock icon.
		/// </summary>
		private void Apply_LockedChallengeButton(Control control)
		{
			LockedChallengeButton lockedChallengeButton = (LockedChallengeButton)control;
			lockedChallengeButton.NormalColor = Microsoft.Xna.Framework.Color.White;
			lockedChallengeButton.TitleColor = Theme.Current.PrimaryColor1;
			lockedChallengeButton.LockImageColor = Theme.Current.PrimaryColor1;
		}

		private void Apply_AboutScreen(Control control)
		{
			((AboutScreenControl)control).BackgroundColor = Theme.Current.PrimaryColor2;
		}

		private void Apply_DefaultButtonBar(Control control)
		{
			((DefaultButtonBar)control).BackgroundColor = Theme.Current.SecondaryColor1;
		}

		private void Apply_ButtonBarBottomLine(Control control)
		{
			((Box)control).FillColor = Theme.Current.SecondaryColor3;
		}

		private void Apply_PageTitle(Control control)
		{
			((Label)control).TextColor = Theme.Current.TertiaryColor1;
		}

		private void Apply_RulesScreen_Subtitle(Control control)
		{
			((Label)control).TextColor = Theme.Current.TertiaryColor1;
		}

		private void Apply_SectionDescriptionLabel(Control control)
		{
			((Label)control).TextColor = Theme.Current.SecondaryColor4;
		}

		private void Apply_RulesScreen(Control control)
		{
			((RulesScreenControl)control).BackgroundColor = Theme.Current.PrimaryColor2;
		}

		/// <summary>
		/// Popups mix theme colors with a fixed white title.
		/// </summary>
		private void Apply_Popup(Control control)
		{
			PopupControl popupControl = (PopupControl)control;
			popupControl.IconColor = Theme.Current.PrimaryColor3;
			popupControl.TitleColor = Microsoft.Xna.Framework.Color.White;
			popupControl.TabColor = Theme.Current.PrimaryColor1;
			popupControl.BackgroundColor = Theme.Current.PrimaryColor6;
		}

		private void Apply_TabButton(Control control)
		{
			TabButton tabButton = (TabButton)control;
			tabButton.SelectedBackgroundColor = Microsoft.Xna.Framework.Color.White;
			tabButton.UnSelectedBackgroundColor = Theme.Current.PrimaryColor7;
			tabButton.SelectedIconColor = Theme.Current.PrimaryColor3;
			tabButton.UnSelectedIconColor = Theme.Current.PrimaryColor3;
			tabButton.TitleColor = Microsoft.Xna.Framework.Color.White;
		}

		private void Apply_StoreItemButton(Control control)
		{
			ButtonControl buttonControl = (ButtonControl)control;
			buttonControl.TextColor = Theme.Current.PrimaryColor3;
			// A fixed RGB color rather than a theme color, so store item buttons keep the same
			// face under every theme while their text and disabled colors follow it.
			buttonControl.NormalColor = Microsoft.Xna.Framework.Color.FromNonPremultiplied(168, 214, 2, 255);
			buttonControl.DisabledColor = Theme.Current.PrimaryColor6;
		}

		/// <summary>
		/// Reaches into the button's content: Content must be a Control whose first child is an
		/// ImageControl, otherwise a cast or the index throws. Only that child's BackgroundColor is
		/// themed.
		/// </summary>
		private void Apply_HomeScreenSmallButton(Control control)
		{
			ButtonControl buttonControl = (ButtonControl)control;
			buttonControl.NormalColor = Microsoft.Xna.Framework.Color.White;
			((ImageControl)((Control)buttonControl.Content).Children[0]).BackgroundColor = Theme.Current.PrimaryColor8;
		}

		private void Apply_ChallengeCompletePopup(Control control)
		{
			ChallengeCompleteControl challengeCompleteControl = (ChallengeCompleteControl)control;
			challengeCompleteControl.ResultGridBackgroundColor = Theme.Current.PrimaryColor1;
			challengeCompleteControl.ResultTextColor = Theme.Current.PrimaryColor6;
			challengeCompleteControl.ResultNumbersColor = Microsoft.Xna.Framework.Color.White;
		}

		private void Apply_ChallengeProgressStar(Control control)
		{
			ChallengeProgressStarControl challengeProgressStarControl = (ChallengeProgressStarControl)control;
			challengeProgressStarControl.AwardedStarColor = Theme.Current.SecondaryColor4;
			challengeProgressStarControl.StarColor = Microsoft.Xna.Framework.Color.White;
		}

		private void Apply_LeaderboardGameRadioButton(Control control)
		{
			((ButtonControl)control).BackgroundColor = Theme.Current.SecondaryColor1;
		}

		/// <summary>
		/// Casts to the generic RadioGroupControl2&lt;GameRules&gt;, unlike the non-generic
		/// RadioGroupControl2 in Apply_RadioGroup. The two leaderboard radio styles each use
		/// different secondary shades for the group and for its buttons.
		/// </summary>
		private void Apply_LeaderboardGameRadioControl(Control control)
		{
			((RadioGroupControl2<GameRules>)control).BackgroundColor = Theme.Current.SecondaryColor5;
		}

		private void Apply_LeaderboardNumSidesDiceRadioButton(Control control)
		{
			((ButtonControl)control).BackgroundColor = Theme.Current.SecondaryColor6;
		}

		private void Apply_LeaderboardNumSidesDiceRadioControl(Control control)
		{
			((RadioGroupControl2<NumOfSidesOnDice>)control).BackgroundColor = Theme.Current.SecondaryColor7;
		}

		private void Apply_LeaderboardScreen(Control control)
		{
			((LeaderboardsScreenControl)control).ScrollViewPlaceholderBackgroundColor = Theme.Current.PrimaryColor2;
		}

		/// <summary>
		/// Position and score use the tertiary color at 80% and the name at 50%, so the name
		/// renders fainter. The cut line and cut background are set through methods rather than
		/// properties.
		/// </summary>
		private void Apply_LeaderboardEntryControl(Control control)
		{
			LeaderboardEntryControl leaderboardEntryControl = (LeaderboardEntryControl)control;
			leaderboardEntryControl.PositionColor = Theme.Current.TertiaryColor1 * 0.8f;
			leaderboardEntryControl.NameColor = Theme.Current.TertiaryColor1 * 0.5f;
			leaderboardEntryControl.ScoreColor = Theme.Current.TertiaryColor1 * 0.8f;
			leaderboardEntryControl.SetCutLineColor(Theme.Current.TertiaryColor1);
			leaderboardEntryControl.SetCutBackgroundColor(Theme.Current.PrimaryColor3);
		}

		private void Apply_LeaderboardControl(Control control)
		{
			((LeaderboardControl)control).TitleColor = Theme.Current.TertiaryColor1;
		}

		/// <summary>
		/// UpdateColors is called only after all four colors are assigned, so it works from the
		/// complete new set.
		/// </summary>
		private void Apply_OfflinePlayerScoreControl(Control control)
		{
			OfflinePlayerScoreControl offlinePlayerScoreControl = (OfflinePlayerScoreControl)control;
			offlinePlayerScoreControl.CurrentPlayerBackgroundColor = Theme.Current.SecondaryColor1;
			offlinePlayerScoreControl.CurrentPlayerTextColor = Microsoft.Xna.Framework.Color.White;
			offlinePlayerScoreControl.OtherPlayerBackgroundColor = Theme.Current.SecondaryColor2;
			// White scaled by 0.4 is (102, 102, 102, 102), a translucent white that dims the other
			// players' text.
			offlinePlayerScoreControl.OtherPlayerTextColor = Microsoft.Xna.Framework.Color.White * 0.4f;
			offlinePlayerScoreControl.UpdateColors();
		}

		/// <summary>
		/// Passes two tints of PrimaryColor3 at 10% and 5% strength, and the control decides how it
		/// uses each.
		/// </summary>
		private void Apply_Scorecard(Control control)
		{
			((ScorecardControl)control).SetBackgroundColor(Theme.Current.PrimaryColor3 * 0.1f, Theme.Current.PrimaryColor3 * 0.05f);
		}

		private void Apply_HyperlinkButton(Control control)
		{
			((HyperlinkButton)control).SetHyperlinkColor(Theme.Current.TertiaryColor1);
		}

		private void Apply_FinalScoreBox(Control control)
		{
			FinalScoreBox finalScoreBox = (FinalScoreBox)control;
			finalScoreBox.WinnerBoxColor = Microsoft.Xna.Framework.Color.White;
			finalScoreBox.ScoreBoxColor = Microsoft.Xna.Framework.Color.White;
		}

		private void Apply_WinnerNameLabel(Control control)
		{
			((Label)control).TextColor = Microsoft.Xna.Framework.Color.White;
		}

		private void Apply_ScorecardHelpPopup(Control control)
		{
			ScorecardHelpPopupControl scorecardHelpPopupControl = (ScorecardHelpPopupControl)control;
			scorecardHelpPopupControl.TitleTextColor = Theme.Current.PrimaryColor5;
			scorecardHelpPopupControl.AnswerTextColor = Theme.Current.TertiaryColor1;
			scorecardHelpPopupControl.DescriptionTextColor = Theme.Current.PrimaryColor1;
		}

		private void Apply_ChallengeGameUi(Control control)
		{
			// Challenge and offline game screens are themed the same way: a 40% PrimaryColor3 dice
			// tray and a PrimaryColor2 scorecard background.
			ChallengeGameUi challengeGameUi = (ChallengeGameUi)control;
			challengeGameUi.DiceTrayColor = Theme.Current.PrimaryColor3 * 0.4f;
			challengeGameUi.ScorecardBackgroundColor = Theme.Current.PrimaryColor2;
		}

		private void Apply_OfflineGameUi(Control control)
		{
			OfflineGameUi offlineGameUi = (OfflineGameUi)control;
			offlineGameUi.DiceTrayColor = Theme.Current.PrimaryColor3 * 0.4f;
			offlineGameUi.ScorecardBackgroundColor = Theme.Current.PrimaryColor2;
		}

		/// <summary>
		/// Refresh runs after both colors are set so the group redraws its options with the new
		/// pair.
		/// </summary>
		private void Apply_RadioGroup(Control control)
		{
			RadioGroupControl2 radioGroupControl = (RadioGroupControl2)control;
			radioGroupControl.SelectedColor = Theme.Current.SecondaryColor4;
			radioGroupControl.UnSelectedColor = Theme.Current.PrimaryColor6;
			radioGroupControl.Refresh();
		}

		private void Apply_ButtonBarButton(Control control)
		{
			((ButtonControl)control).NormalColor = Microsoft.Xna.Framework.Color.White;
		}

		/// <summary>
		/// Fixed LightGray and White, so the offline player text boxes look the same under every
		/// theme.
		/// </summary>
		private void Apply_OfflinePlayerControl(Control control)
		{
			OfflinePlayerControl offlinePlayerControl = (OfflinePlayerControl)control;
			offlinePlayerControl.PressedTextBoxColor = Microsoft.Xna.Framework.Color.LightGray;
			offlinePlayerControl.UnPressedTextBoxColor = Microsoft.Xna.Framework.Color.White;
		}

		private void Apply_ChallengeScreen(Control control)
		{
			((ChallengeScreenControl)control).BackgroundColor = Theme.Current.PrimaryColor2;
		}

		private void Apply_ChallengeProgress(Control control)
		{
			((ChallengeProgressControl)control).BackgroundColor = Theme.Current.SecondaryColor2;
		}

		private void Apply_HighScore(Control control)
		{
			((Label)control).TextColor = Theme.Current.TertiaryColor1;
		}
	}
}
