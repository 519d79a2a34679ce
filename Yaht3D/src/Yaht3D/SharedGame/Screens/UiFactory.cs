/*
 * A static factory that builds the game's UI controls from four services stored by Initialise.
 * Most methods create a control, give it fixed sizes, fonts and texture regions looked up by asset
 * name, and then pass it to the theme service with a StyleType. Toggle buttons and radio groups
 * also get a click handler that plays the Selector sound effect. Composite builders reuse smaller
 * ones: radio groups come from one of three Create methods and are filled with MakeRadioButton
 * buttons, and icon buttons pair a private base builder with MakeIcon inside a Grid. Initialise
 * must run before any other method.
 */
using Yaht3D.SharedGame.UI;
using Microsoft.Xna.Framework.Audio;
using Yaht3D.SharedGame.PlatformAbstractions;
using Yaht3D.SharedGame.Models.GameSetup;
using MonoGame.Extended.TextureAtlases;
using Yaht3D.SharedGame.ResolutionIndependence;
using Yaht3D.SharedGame.Resources;
using Microsoft.Xna.Framework.Content;
using Yaht3D.SharedGame.Services;
using Yaht3D.SharedGame.Screens.Popups;
using Yaht3D.SharedGame.Services.Themes;
using Yaht3D.SharedGame.Screens.ChallengeGame;
using Microsoft.Xna.Framework;
using Yaht3D.SharedGame.Models.InGame;
using Yaht3D.SharedGame.Screens.Leaderboards;
using Yaht3D.SharedGame.Screens.OfflineGame;
using Yaht3D.SharedGame.Screens.ChallengeSelector;
using Yaht3D.SharedGame.UI.Core;
using MonoGame.Extended;

namespace Yaht3D.SharedGame.Screens
{
	public static class UiFactory
	{
		/// <summary>
		/// These four fields are null until Initialise runs, and most factory methods dereference
		/// at least one of them straight away, so an earlier call throws a NullReferenceException.
		/// </summary>
		static ITextureRegionService _textureRegionService;
		static IResolutionAwareFonts _resolutionAwareFonts;
		static ISoundEffectsService _soundEffectsService;
		static IThemeService _themeService;

		/// <summary>
		/// Overwrites all four services. The click handlers below read _soundEffectsService when
		/// the click happens, not when the control is built, so a later Initialise call also
		/// changes the sound service used by controls that already exist.
		/// </summary>
		public static void Initialise(IThemeService themeService, ITextureRegionService textureRegionService, IResolutionAwareFonts resolutionAwareFonts, ISoundEffectsService soundEffectsService)
		{
			_themeService = themeService;
			_textureRegionService = textureRegionService;
			_resolutionAwareFonts = resolutionAwareFonts;
			_soundEffectsService = soundEffectsService;
		}

		/// <summary>
		/// The theme is applied after the font and alignment, so any font or alignment that the
		/// WinnerNameLabel style sets replaces these values.
		/// </summary>
		internal static Label MakeWinnerNameLabel(string winnerName)
		{
			var label = new Label(winnerName);
			label.Font = _resolutionAwareFonts.LoadFont(StyleGuide.WinnerNameFont);
			label.HorizontalAlignment = HorizontalAlignment.Centre;
			_themeService.ApplyTheme(label, StyleType.WinnerNameLabel);
			return label;
		}

        internal static Label MakeResultLabel(string result)
		{
			var label = new Label(result);
			// The text is raised 8 units inside the label.
			label.TextOffset = new Vector2(0, -8);
			label.Font = _resolutionAwareFonts.LoadFont (StyleGuide.ResultFont);
			_themeService.ApplyTheme(label, StyleType.GameFinishedPopup_ResultLabel);
			// Alignment is set after ApplyTheme, so any alignment the style applies is replaced by
			// Centre.
			label.HorizontalAlignment = HorizontalAlignment.Centre;

			return label;
		}

		/// <summary>
		/// This and MakeLoserScore differ only in the nine-patch background asset they pass to
		/// MakeFinalScoreBox.
		/// </summary>
		internal static Control MakeWinnerScore(string playerName, int score, bool isNewHighScore)
		{
			return MakeFinalScoreBox("UI/9patch-winner-FIXED", playerName, score, isNewHighScore);
		}

		internal static Control MakeLoserScore(string playerName, int score, bool isNewHighScore)
		{
			return MakeFinalScoreBox("UI/9patch-loser-FIXED", playerName, score, isNewHighScore);
		}

		/// <summary>
		/// The box is a fixed 89 by 89 square whether it shows a winner or a loser. The size is set
		/// before the theme, so the FinalScoreBox style can still change it.
		/// </summary>
		private static Control MakeFinalScoreBox(string background, string playerName, int score, bool isNewHighScore)
		{
			var finalScoreBox = new FinalScoreBox(_resolutionAwareFonts, _textureRegionService, background, playerName, score, isNewHighScore);
			finalScoreBox.Width = 89;
			finalScoreBox.Height = 89;
			_themeService.ApplyTheme(finalScoreBox, StyleType.FinalScoreBox);

			return finalScoreBox;
		}

		public static RollButton MakeRollButton()
		{
			var rollButton = new RollButton();
			rollButton.LabelFont = _resolutionAwareFonts.LoadFont(StyleGuide.MainButtonFont);
			// There is an on and an off region for roll counts three, two and one, but only one
			// region for zero.
			rollButton.ThreeIcon = _textureRegionService.GetX1TextureRegion("UI/roll indicator 3");
			rollButton.ThreeIconOff = _textureRegionService.GetX1TextureRegion("UI/roll indicator 3 off");
			rollButton.TwoIcon = _textureRegionService.GetX1TextureRegion("UI/roll indicator 2");
			rollButton.TwoIconOff = _textureRegionService.GetX1TextureRegion("UI/roll indicator 2 off");
			rollButton.OneIcon = _textureRegionService.GetX1TextureRegion("UI/roll indicator 1");
			rollButton.OneIconOff = _textureRegionService.GetX1TextureRegion("UI/roll indicator 1 off");
			rollButton.ZeroIcon = _textureRegionService.GetX1TextureRegion("UI/roll indicator 0");
			rollButton.BackgroundRegion = _textureRegionService.GetX1TextureRegion("Buttons/9patch-main-button-FIXED");

			_themeService.ApplyTheme(rollButton, StyleType.RollButton);

			return rollButton;
		}

		/// <summary>
		/// Builds a box 1 unit tall, pinned to the bottom of its parent and stretched to the
		/// parent's full width, so it draws as a line under the bar.
		/// </summary>
		public static Box MakeButtonBarBottomLine()
		{
			var box = new Box();
			box.Height = 1;
			box.VerticalAlignment = VerticalAlignment.Bottom;
			box.HorizontalAlignment = HorizontalAlignment.Stretch;
			_themeService.ApplyTheme(box, StyleType.ButtonBarBottomLine);
			return box;
		}

		/// <summary>
		/// Builds the bar from the content manager and the chosen buttons, then applies the
		/// DefaultButtonBar style.
		/// </summary>
		public static DefaultButtonBar MakeDefaultButtonBar(ContentManager content, BarButtons barButtons)
		{
			var barButtonControl = new DefaultButtonBar(content, barButtons);

			_themeService.ApplyTheme(barButtonControl, StyleType.DefaultButtonBar);

			return barButtonControl;
		}

		/// <summary>
		/// Each call builds a new control with its own handler, so every toggle plays the Selector
		/// sound on its own clicks.
		/// </summary>
		public static MultiStateToggleButtonControl<T> MakeMultiStateToggleButtonControl<T>()
		{
			var multiStateToggleButtonControl = new MultiStateToggleButtonControl<T>();
			multiStateToggleButtonControl.Clicked += delegate
			{
				_soundEffectsService.PlaySoundEffect(SoundEffectName.Selector);
			};

			_themeService.ApplyTheme(multiStateToggleButtonControl, StyleType.MainButton);

			return multiStateToggleButtonControl;
		}

		/// <summary>
		/// The same as MakeMultiStateToggleButtonControl except that no theme is applied.
		/// MakeToggleSwitch uses it so the switch keeps its switch images rather than receiving the
		/// MainButton style.
		/// </summary>
		public static MultiStateToggleButtonControl<T> MakeMultiStateToggleButtonControlForOnOff<T>()
		{
			var multiStateToggleButtonControl = new MultiStateToggleButtonControl<T>();
			multiStateToggleButtonControl.Clicked += delegate
			{
				_soundEffectsService.PlaySoundEffect(SoundEffectName.Selector);
			};

			return multiStateToggleButtonControl;
		}

		/// <summary>
		/// Places the two rule choices in a two-column uniform grid with a 4-unit top margin. The
		/// enum value passed to AddRadioButton is the value the group links to each button.
		/// </summary>
		public static RadioGroupControl2<GameRules> MakeGameRulesRadioControl(ContentManager content)
		{
			var yahtzeeButton = MakeRadioButton("YAHTZ");
			var yachtButton = MakeRadioButton("YACHT");

			var gameRulesRadioControl = CreateRadioGroupControl<GameRules>(content, new UniformGrid() { Columns = 2 });
			gameRulesRadioControl.Margin = new Thickness(0, 4, 0, 0);

			gameRulesRadioControl.AddRadioButton(yahtzeeButton, GameRules.Yahtzee);
			gameRulesRadioControl.AddRadioButton(yachtButton, GameRules.Yacht);

			return gameRulesRadioControl;
		}

		/// <summary>
		/// The buttons have a fixed width of 65 and sit side by side 5 units apart. Only six and
		/// eight sides are offered here; the leaderboard version below adds ten.
		/// </summary>
		public static RadioGroupControl2<NumOfSidesOnDice> MakeNumSidesOnDiceRadioControl(ContentManager content)
		{
			var sixButton = MakeRadioButton("6");
			sixButton.Width = 65;
			var eightButton = MakeRadioButton("8");
			eightButton.Width = 65;

			var sidesOnDiceRadioControl = CreateRadioGroupControl<NumOfSidesOnDice>(content, new StackPanel() { Orientation = MonoGame.Extended.Gui.Orientation.Horizontal, Spacing = 5});
			sidesOnDiceRadioControl.Margin = new Thickness(0, 4, 0, 0);
			sidesOnDiceRadioControl.AddRadioButton(sixButton, NumOfSidesOnDice.Six);
			sidesOnDiceRadioControl.AddRadioButton(eightButton, NumOfSidesOnDice.Eight);

			return sidesOnDiceRadioControl;
		}

		/// <summary>
		/// The off state is added first, then the on state. Both states take their image from the
		/// texture service, and the control gets its width and height from regionOff alone, so the
		/// size of regionOn is never read.
		/// </summary>
		public static MultiStateToggleButtonControl<T> MakeToggleSwitch<T>(T offValue, T onValue, ContentManager content)
		{
			var multiStateToggleButtonControl = MakeMultiStateToggleButtonControlForOnOff<T>();

			var regionOff = _textureRegionService.GetX1TextureRegion("Buttons/switch-off");
			var offState = new MultiStateToggleButtonState<T>(offValue, regionOff);

			var regionOn = _textureRegionService.GetX1TextureRegion("Buttons/switch-on");
			var onState = new MultiStateToggleButtonState<T>(onValue, regionOn);

			multiStateToggleButtonControl.AddState(offState);
			multiStateToggleButtonControl.AddState(onState);

			multiStateToggleButtonControl.Width = regionOff.Width;
			multiStateToggleButtonControl.Height = regionOff.Height;

			return multiStateToggleButtonControl;
		}

		/// <summary>
		/// A centred 180 by 40 button that uses the main nine-patch background and the main button
		/// font. The theme is applied last, so it can override any of these settings.
		/// </summary>
		public static ButtonControl MakeMainButton(ContentManager content, string label)
		{
			var button = new ButtonControl();
			button.Width = 180;
			button.Height = 40;

			var region = _textureRegionService.GetX1TextureRegion("Buttons/9patch-main-button-FIXED");
			button.BackgroundRegion = region;
			button.HorizontalAlignment = HorizontalAlignment.Centre;
			button.Content = label;
			button.Font = _resolutionAwareFonts.LoadFont(StyleGuide.MainButtonFont);

			_themeService.ApplyTheme(button, StyleType.MainButton);

			return button;
		}

		/// <summary>
		/// HyperlinkButton loads its own font through the fonts service; only the HyperlinkButton
		/// style is applied here.
		/// </summary>
		public static ButtonControl MakeHyperlinkButton(ContentManager content, string label)
		{
			var hyperlinkButton = new HyperlinkButton(content, label, _resolutionAwareFonts);
			_themeService.ApplyTheme(hyperlinkButton, StyleType.HyperlinkButton);

			return hyperlinkButton;
		}

		/// <summary>
		/// Returns a 32-unit-tall text button with no width and no theme. The width comes from the
		/// layout panel or from the caller, as in the 65-unit dice buttons. Callers that want a
		/// style apply it themselves, as the leaderboard builders do.
		/// </summary>
		public static ButtonControl MakeRadioButton(string label)
		{
			return new ButtonControl()
			{
				Height = 32,
				Content = label,
				Font = _resolutionAwareFonts.LoadFont(StyleGuide.MainButtonFont)
			};
		}

		/// <summary>
		/// The button takes its width and height from the homepage circle image, so changing that
		/// asset resizes the button. The icon sits centred in a Grid that becomes the button's
		/// content.
		/// </summary>
		public static ButtonControl MakeHomeScreenLittleButton(ContentManager content, string icon)
		{
			var button = new ButtonControl();

			var region1 = _textureRegionService.GetX1TextureRegion("Buttons/circle-homepage-push-button");
			button.BackgroundRegion = region1;
			button.Width = region1.Width;
			button.Height = region1.Height;
			button.HorizontalAlignment = HorizontalAlignment.Centre;

			var image = MakeIcon(content, icon);
			var grid = new Grid();
			grid.Items.Add(image);
			button.Content = grid;

			_themeService.ApplyTheme(button, StyleType.HomeScreen_SmallButton);

			return button;
		}

		/// <summary>
		/// Calls the private single-argument overload for the 33 by 33 themed circle, then replaces
		/// its content with a Grid holding the centred icon.
		/// </summary>
		public static ButtonControl MakeLittleButton(ContentManager content, string icon)
		{
			var button = MakeLittleButton(content);

			var image = MakeIcon(content, icon);
			
			var grid = new Grid();
			grid.Items.Add(image);

			button.Content = grid;

			return button;
		}

		/// <summary>
		/// Like MakeLittleButton, this builds the themed base button through the private overload
		/// and then sets a centred icon as its content.
		/// </summary>
		public static ButtonControl MakeCirclePushButton(ContentManager content, string icon)
		{
			var button = MakeCirclePushButton(content);

			var image = MakeIcon(content, icon);
			
			var grid = new Grid();
			grid.Items.Add(image);

			button.Content = grid;

			return button;
		}

		/// <summary>
		/// Changes the alignment of the button passed in and adds it to a grid sized to the grey
		/// circle image, so the button sits centred over that circle. Callers should place the
		/// returned grid in their layout, not the button itself.
		/// </summary>
		public static Control MakeBottomPopupButton(ContentManager content, ButtonControl button)
		{
			var grid = new Grid()
			{
				BackgroundRegion = _textureRegionService.GetX1TextureRegion("UI/grey-circle")
			};

			grid.Width = grid.BackgroundRegion.Width;
			grid.Height = grid.BackgroundRegion.Height;

			button.HorizontalAlignment = HorizontalAlignment.Centre;
			button.VerticalAlignment = VerticalAlignment.Centre;
			grid.Items.Add(button);

			return grid;
		}

		/// <summary>
		/// The image has no explicit size. It is centred in whatever its parent gives it, and its
		/// region is looked up by the asset name in icon.
		/// </summary>
		private static ImageControl MakeIcon(ContentManager content, string icon)
		{
			return new ImageControl()
			{
				BackgroundRegion = _textureRegionService.GetX1TextureRegion(icon),
				HorizontalAlignment = HorizontalAlignment.Centre,
				VerticalAlignment = VerticalAlignment.Centre,
			};
		}

		/// <summary>
		/// A 33 by 33 button with a white normal colour set directly. No theme is applied, so the
		/// style system never changes this button.
		/// </summary>
		internal static ButtonControl MakePopupCloseButton(ContentManager content)
		{
			var button = new ButtonControl()
			{
				Width = 33,
				Height = 33,
				BackgroundRegion = _textureRegionService.GetX1TextureRegion("Buttons/popup-close"),
				NormalColor = Microsoft.Xna.Framework.Color.White,
			};

			var image = MakeIcon(content, "Icons/close");
			
			var grid = new Grid();
			grid.Items.Add(image);

			button.Content = grid;

			return button;
		}

		/// <summary>
		/// The base for the public MakeLittleButton: a 33 by 33 centred circle with the
		/// ButtonBarButton style applied. Callers that change the size afterwards, such as
		/// CreateBackButton, override that style's size.
		/// </summary>
		static ButtonControl MakeLittleButton(ContentManager content)
		{
			var button = new ButtonControl();
			button.Width = 33;
			button.Height = 33;
			button.BackgroundRegion = _textureRegionService.GetX1TextureRegion("Buttons/button-bar-circle");
			button.HorizontalAlignment = HorizontalAlignment.Centre;

			_themeService.ApplyTheme(button, StyleType.ButtonBarButton);

			return button;
		}

		/// <summary>
		/// The button takes its size from the circle-push-button image and uses the MainButton
		/// style, not the ButtonBarButton style used by the little buttons.
		/// </summary>
		static ButtonControl MakeCirclePushButton(ContentManager content)
		{
			var button = new ButtonControl();

			var region1 = _textureRegionService.GetX1TextureRegion("Buttons/circle-push-button");
			button.BackgroundRegion = region1;
			button.Width = region1.Width;
			button.Height = region1.Height;
			button.HorizontalAlignment = HorizontalAlignment.Centre;

			_themeService.ApplyTheme(button, StyleType.MainButton);

			return button;
		}

		/// <summary>
		/// The font is set before the theme, so the PageTitle style can replace it.
		/// </summary>
		public static Label MakePageTitle(ContentManager content, string title)
		{
			var pageTitle = new Label(title);
			pageTitle.Font = _resolutionAwareFonts.LoadFont(StyleGuide.PageTitleFont);
			_themeService.ApplyTheme(pageTitle, StyleType.PageTitle);

			return pageTitle;
		}

		/// <summary>
		/// Three buttons in a three-column grid with no horizontal spacing, so the left, middle and
		/// right toggle images of the LMR group sit edge to edge. The buttons are also returned
		/// through out parameters so the caller can reach each one directly, for example to enable
		/// or relabel it.
		/// </summary>
		internal static RadioGroupControl2<Difficulty> MakeComputerStrengthRadioControl(ContentManager content, out ButtonControl easyButton, out ButtonControl medButton, out ButtonControl hardButton)
		{
			var uniformGrid = new UniformGrid() { Columns = 3, HorizontalSpacing = 0 };

			var computerStrengthRadioControl = CreateRadioGroupControlLMR<Difficulty>(content, uniformGrid);

			computerStrengthRadioControl.VerticalAlignment = VerticalAlignment.Centre;

			easyButton = MakeRadioButton("EASY");
			medButton = MakeRadioButton("MED");
			hardButton = MakeRadioButton("HARD");

			computerStrengthRadioControl.AddRadioButton(easyButton, Difficulty.Easy);
			computerStrengthRadioControl.AddRadioButton(medButton, Difficulty.Medium);
			computerStrengthRadioControl.AddRadioButton(hardButton, Difficulty.Hard);

			return computerStrengthRadioControl;
		}

		/// <summary>
		/// The font is assigned after ApplyTheme, so SectionHeadingFont always wins over any font
		/// that the SectionHeadingText style sets.
		/// </summary>
		public static Label MakeSectionHeading(ContentManager content, string title)
		{
			var heading = new Label(title);

			_themeService.ApplyTheme(heading, StyleType.SectionHeadingText);
			heading.Font = _resolutionAwareFonts.LoadFont(StyleGuide.SectionHeadingFont);

			return heading;
		}

		/// <summary>
		/// starsToRelease is passed unchanged to the control along with the shared texture service
		/// and the caller's particle renderer.
		/// </summary>
		public static ChallengeProgressStarControl MakeChallengeProgressStarControl(IDeferredParticleRenderer deferredParticleRenderer, int starsToRelease)
		{
			var control = new ChallengeProgressStarControl(_textureRegionService, deferredParticleRenderer, starsToRelease);
			_themeService.ApplyTheme(control, StyleType.ChallengeProgressStar);

			return control;
		}

		public static Label MakeSectionDescription(ContentManager content, string text)
		{
			// The text is raised 5 units inside the label.
			var description = new Label(text)
			{
				TextOffset = new Vector2(0, -5),
			};
			// The font is set before the theme here, so the SectionDescriptionLabel style can
			// override it, unlike in MakeSectionHeading.
			description.Font = _resolutionAwareFonts.LoadFont(StyleGuide.SectionDescriptionFont);
			_themeService.ApplyTheme(description, StyleType.SectionDescriptionLabel);

			return description;
		}

		/// <summary>
		/// Builds a normal little button with the back icon, then shrinks it to 29 by 29 after its
		/// theme was applied, and pins it to the bottom left of its parent.
		/// </summary>
		public static ButtonControl CreateBackButton(ContentManager content)
		{
			var backButton = MakeLittleButton(content, "Icons/back");
			backButton.HorizontalAlignment = HorizontalAlignment.Left;
			backButton.VerticalAlignment = VerticalAlignment.Bottom;
			backButton.Height = 29;
			backButton.Width = 29;

			return backButton;
		}

		/// <summary>
		/// The caller supplies the layout panel, which decides how the buttons are arranged. One
		/// nine-patch region is used for both the selected and unselected state of the left, middle
		/// and right positions, so the texture alone never shows which button is selected.
		/// </summary>
		public static RadioGroupControl2<T> CreateRadioGroupControl<T>(ContentManager content, LayoutPanel layoutPanel)
		{
			var radioGroupControl = new RadioGroupControl2<T>(layoutPanel);
			radioGroupControl.HorizontalAlignment = HorizontalAlignment.Stretch;

			var selectedRegion = _textureRegionService.GetX1TextureRegion("Buttons/9patch-main-button-FIXED");
			var unselectedRegion = selectedRegion;

			radioGroupControl.LeftUnselectedTexture = unselectedRegion;
			radioGroupControl.LeftSelectedTexture = selectedRegion;

			radioGroupControl.MiddleUnselectedTexture = unselectedRegion;
			radioGroupControl.MiddleSelectedTexture = selectedRegion;

			radioGroupControl.RightUnselectedTexture = unselectedRegion;
			radioGroupControl.RightSelectedTexture = selectedRegion;

			// Plays the Selector sound for any button click in the group, including a click on the
			// button that is already selected.
			radioGroupControl.ButtonClicked += delegate
			{
				_soundEffectsService.PlaySoundEffect(SoundEffectName.Selector);
			};

			_themeService.ApplyTheme(radioGroupControl, StyleType.RadioGroup);

			return radioGroupControl;
		}

		/// <summary>
		/// Like CreateRadioGroupControl, but with different left, middle and right toggle images so
		/// the buttons join into one segmented strip. Each position still uses the same image for
		/// selected and unselected.
		/// </summary>
		public static RadioGroupControl2<T> CreateRadioGroupControlLMR<T>(ContentManager content, LayoutPanel layoutPanel)
		{
			var radioGroupControl = new RadioGroupControl2<T>(layoutPanel);
			radioGroupControl.HorizontalAlignment = HorizontalAlignment.Stretch;

			radioGroupControl.LeftSelectedTexture = _textureRegionService.GetX1TextureRegion("Buttons/9patch-left-toggle-FIXED");
			radioGroupControl.LeftUnselectedTexture = radioGroupControl.LeftSelectedTexture;

			radioGroupControl.MiddleSelectedTexture = _textureRegionService.GetX1TextureRegion("Buttons/9patch-middle-toggle-FIXED");
			radioGroupControl.MiddleUnselectedTexture = radioGroupControl.MiddleSelectedTexture;

			radioGroupControl.RightSelectedTexture = _textureRegionService.GetX1TextureRegion("Buttons/9patch-right-toggle-FIXED");
			radioGroupControl.RightUnselectedTexture = radioGroupControl.RightSelectedTexture;

			radioGroupControl.ButtonClicked += delegate
			{
				_soundEffectsService.PlaySoundEffect(SoundEffectName.Selector);
			};

			_themeService.ApplyTheme(radioGroupControl, StyleType.RadioGroup);

			return radioGroupControl;
		}

		/// <summary>
		/// A thin wrapper over the texture service for callers that need the raw region rather than
		/// a control.
		/// </summary>
		public static TextureRegion2D MakeIconRegion(string assetName)
		{
			return _textureRegionService.GetX1TextureRegion(assetName);
		}

		/// <summary>
		/// The text is drawn 13 units in from the left and raised 2 units. The box stretches to
		/// fill its parent both ways. The constructor's second argument is null, and no theme is
		/// applied.
		/// </summary>
		public static TextBox MakeTextBox(ContentManager content, ITextEntryPromptService textEntryPromptService)
		{
			return new TextBox(textEntryPromptService, null)
			{
				TextOffset = new Vector2(13, -2),
				HorizontalAlignment = HorizontalAlignment.Stretch,
				VerticalAlignment = VerticalAlignment.Stretch,
				BackgroundRegion = _textureRegionService.GetX1TextureRegion("UI/9patch-textbox-FIXED"),
			};
		}

		public static LoadingScreenControl MakeLoadingScreenControl()
		{
			// The first region is the bar's background track and the second is its fill.
			var control = new LoadingScreenControl()
			{
				ProgressBarBackgroundRegion = _textureRegionService.GetX1TextureRegion("UI/9patch-loading-bar-1-FIXED"),
				ProgressBarRegion = _textureRegionService.GetX1TextureRegion("UI/9patch-loading-bar-2-FIXED"),
				Font = _resolutionAwareFonts.LoadFont(StyleGuide.GameFont30),
				VerticalAlignment = VerticalAlignment.Stretch,
				HorizontalAlignment = HorizontalAlignment.Stretch,
			};

			_themeService.ApplyTheme(control, StyleType.LoadingScreen);

			return control;
		}
		
		/// <summary>
		/// A 66 by 34 button aligned to the right of its parent and showing the price text.
		/// isPurchased is not read here. Letter spacing of 1 is set on the loaded font before the
		/// StoreItemButton style is applied.
		/// </summary>
		public static ButtonControl MakeStoreItemButton(ContentManager content, string price, bool isPurchased)
		{
			var fontName = StyleGuide.StoreButtonFont;

			var button = new ButtonControl();
			button.Width = 66;
			button.Height = 34;

			var region = _textureRegionService.GetX1TextureRegion("Buttons/9patch-main-button-FIXED");
			button.BackgroundRegion = region;
			button.HorizontalAlignment = HorizontalAlignment.Right;
			button.Content = price;
			button.Font = _resolutionAwareFonts.LoadFont(fontName);
			button.Font.LetterSpacing = 1;

			_themeService.ApplyTheme(button, StyleType.StoreItemButton);
			return button;
		}

		/// <summary>
		/// The fixed 63 by 72 size is set before the theme, so the LockedChallengeButton style can
		/// change it.
		/// </summary>
		public static ButtonControl MakeLockedChallengeButton(string title)
		{
			var result = new LockedChallengeButton(title, _resolutionAwareFonts, _textureRegionService);
			result.Width = 63;
			result.Height = 72;

			_themeService.ApplyTheme(result, StyleType.LockedChallengeButton);

			return result;
		}

		public static ButtonControl MakeChallengeButton(string title, int numOfStars)
		{
			var button = new ChallengeButtonControl(title, numOfStars, _textureRegionService, _resolutionAwareFonts);

			_themeService.ApplyTheme(button, StyleType.ChallengeButton);

			return button;
		}

		/// <summary>
		/// Each button is 34 units tall with 2 units of top padding and is styled on its own before
		/// it is added. The group is styled after both buttons are in it.
		/// </summary>
		public static RadioGroupControl2<GameRules> MakeLeaderboardGameRadioControl(ContentManager content)
		{
			var yahtzeeButton = MakeRadioButton("YAHTZ");
			yahtzeeButton.Height = 34;
			yahtzeeButton.Padding = new Thickness(0, 2, 0, 0);
			_themeService.ApplyTheme(yahtzeeButton, StyleType.LeaderboardGameRadioButton);

			var yachtButton = MakeRadioButton("YACHT");
			yachtButton.Height = 34;
			yachtButton.Padding = new Thickness(0, 2, 0, 0);
			_themeService.ApplyTheme(yachtButton, StyleType.LeaderboardGameRadioButton);

			// The flat-style group uses no textures, so the two columns with zero spacing show
			// only the button content. Selection is shown by content opacity.
			var gameRulesRadioControl = CreateFlatStyleRadioGroupControl<GameRules>(content, new UniformGrid() { Columns = 2, HorizontalSpacing = 0 });

			gameRulesRadioControl.AddRadioButton(yahtzeeButton, GameRules.Yahtzee);
			gameRulesRadioControl.AddRadioButton(yachtButton, GameRules.Yacht);
			_themeService.ApplyTheme(gameRulesRadioControl, StyleType.LeaderboardGameRadioControl);

			return gameRulesRadioControl;
		}

		/// <summary>
		/// The same pattern as the leaderboard rules control but with three 25-unit-tall buttons.
		/// This is the only dice builder here that offers ten sides, so the grid has three columns.
		/// </summary>
		public static RadioGroupControl2<NumOfSidesOnDice> MakeLeaderboardNumSidesDiceRadioControl(ContentManager content)
		{
			var sixButton = MakeRadioButton("6");
			sixButton.Height = 25;
			sixButton.Padding = new Thickness(0, 2, 0, 0);
			_themeService.ApplyTheme(sixButton, StyleType.LeaderboardNumSidesDiceRadioButton);

			var eightButton = MakeRadioButton("8");
			eightButton.Height = 25;
			eightButton.Padding = new Thickness(0, 2, 0, 0);
			_themeService.ApplyTheme(eightButton, StyleType.LeaderboardNumSidesDiceRadioButton);

			var tenButton = MakeRadioButton("10");
			tenButton.Height = 25;
			tenButton.Padding = new Thickness(0, 2, 0, 0);
			_themeService.ApplyTheme(tenButton, StyleType.LeaderboardNumSidesDiceRadioButton);

			var sidesOnDiceRadioControl = CreateFlatStyleRadioGroupControl<NumOfSidesOnDice>(content, new UniformGrid() { Columns = 3, HorizontalSpacing = 0 });

			sidesOnDiceRadioControl.AddRadioButton(sixButton, NumOfSidesOnDice.Six);
			sidesOnDiceRadioControl.AddRadioButton(eightButton, NumOfSidesOnDice.Eight);
			sidesOnDiceRadioControl.AddRadioButton(tenButton, NumOfSidesOnDice.Ten);

			_themeService.ApplyTheme(sidesOnDiceRadioControl, StyleType.LeaderboardNumSidesDiceRadioControl);

			return sidesOnDiceRadioControl;
		}

		/// <summary>
		/// All six textures are set to null. Selection is shown only by content opacity: 1 for the
		/// selected button and 0.4 for the others. No theme is applied here; both leaderboard
		/// callers apply their own group style afterwards.
		/// </summary>
		public static RadioGroupControl2<T> CreateFlatStyleRadioGroupControl<T>(ContentManager content, LayoutPanel layoutPanel)
		{
			var radioGroupControl = new RadioGroupControl2<T>(layoutPanel)
				{
					HorizontalAlignment = HorizontalAlignment.Stretch
				};

			TextureRegion2D selectedRegion = null;
			TextureRegion2D unselectedRegion = null;

			radioGroupControl.LeftUnselectedTexture = unselectedRegion;
			radioGroupControl.LeftSelectedTexture = selectedRegion;

			radioGroupControl.MiddleUnselectedTexture = unselectedRegion;
			radioGroupControl.MiddleSelectedTexture = selectedRegion;

			radioGroupControl.RightUnselectedTexture = unselectedRegion;
			radioGroupControl.RightSelectedTexture = selectedRegion;

			radioGroupControl.SelectedContentOpacity = 1f;
			radioGroupControl.UnselectedContentOpacity = 0.4f;

			radioGroupControl.ButtonClicked += delegate
			{
				_soundEffectsService.PlaySoundEffect(SoundEffectName.Selector);
			};

			return radioGroupControl;
		}

		/// <summary>
		/// The icon region is looked up from iconName and the title is stored as is; the TabButton
		/// style is applied last.
		/// </summary>
		public static TabButton MakeTabButton(ContentManager content, string iconName, string title)
		{
			var tabButton = new TabButton();
			tabButton.Icon = _textureRegionService.GetX1TextureRegion(iconName);
			tabButton.Title = title;

			_themeService.ApplyTheme(tabButton, StyleType.TabButton);

			return tabButton;
		}

		/// <summary>
		/// isBelowCut is passed unchanged to the control, which chooses how to present it.
		/// </summary>
		public static LeaderboardEntryControl MakeLeaderboardEntryControl(LeaderboardEntryModel model, bool isBelowCut)
		{
			var control = new LeaderboardEntryControl(model, isBelowCut, _resolutionAwareFonts);
			_themeService.ApplyTheme(control, StyleType.LeaderboardEntryControl);
			return control;
		}

		public static LeaderboardControl MakeLeaderboardControl(ScopedLeaderboardModel model)
		{
			var control = new LeaderboardControl(model, _resolutionAwareFonts);
			_themeService.ApplyTheme(control, StyleType.LeaderboardControl);

			return control;
		}

		public static OfflinePlayerScoreControl MakeOfflinePlayerScoreControl()
		{
			var control = new OfflinePlayerScoreControl(_resolutionAwareFonts);
			_themeService.ApplyTheme(control, StyleType.OfflinePlayerScore);
			return control;
		}

		public static ScorecardEntryControl MakeScorecardEntryControl(ScorecardEntry scorecardEntry, int numOfPlayers, bool isAnimated, IDeferredParticleRenderer deferredParticleRenderer)
		{
			var control = new ScorecardEntryControl(scorecardEntry, numOfPlayers, _resolutionAwareFonts, _textureRegionService, isAnimated, deferredParticleRenderer);
			_themeService.ApplyTheme(control, StyleType.ScorecardEntryControl);
			return control;
		}

		/// <summary>
		/// Scorecard creation is left to the game-specific scorecardUiFactory. This method only
		/// applies the Scorecard style to the result.
		/// </summary>
		public static ScorecardControl MakeScorecard(IScorecardUiFactory scorecardUiFactory, ScorecardSpec scorecardSpec, DiceDefinition diceDefinition, int numOfPlayers, IDeferredParticleRenderer deferredParticleRenderer)
		{
			var control = scorecardUiFactory.MakeScorecardForGame(scorecardSpec, diceDefinition, numOfPlayers, deferredParticleRenderer);
			_themeService.ApplyTheme(control, StyleType.Scorecard);
			return control;
		}

		/// <summary>
		/// The popup receives the theme service as well as being themed here, so it can style the
		/// parts it builds itself.
		/// </summary>
		public static ScorecardHelpPopupControl MakeScorecardHelpPopup(string title, string description, int[] diceNumbers, int score, ContentManager content, int popupMaxLineWidth, DiceDefinition diceDefinition)
		{
			var control = new ScorecardHelpPopupControl(title, description, diceNumbers, score, _resolutionAwareFonts, _textureRegionService, content, popupMaxLineWidth, diceDefinition, _themeService);
			_themeService.ApplyTheme(control, StyleType.ScorecardHelpPopup);

			return control;
		}

		/// <summary>
		/// Unlike most builders, this one uses the fonts and texture services passed in rather than
		/// the stored ones. Only the theme service comes from the static fields, both for the
		/// constructor and for the style applied afterwards.
		/// </summary>
		public static ChallengeGameUi MakeChallengeGameUi(
			IAdvertManagerService advertManagerService,
			IScorecardUiFactory scorecardUiFactory,
			IResolutionAwareFonts resolutionAwareFonts,
			ITextureRegionService textureRegionService,
			IDeferredParticleRenderer particleRenderer,
			ContentManager content,
			ScorecardSpec scorecardSpec,
			OfflineChallengeSpec offlineChallengeSpec)
		{
			var control = new ChallengeGameUi(advertManagerService, scorecardUiFactory, resolutionAwareFonts, textureRegionService, particleRenderer, content, _themeService, scorecardSpec, offlineChallengeSpec);
			_themeService.ApplyTheme(control, StyleType.ChallengeGameUi);

			return control;
		}

		/// <summary>
		/// Like MakeChallengeGameUi, it uses the services passed in, but the constructor is given
		/// no theme service; only the OfflineGameUi style is applied from outside.
		/// </summary>
		internal static OfflineGameUi MakeOfflineGameUi(IAdvertManagerService advertManagerService, IResolutionAwareFonts resolutionAwareFonts, ITextureRegionService textureRegionService, IScorecardUiFactory scorecardUiFactory, IDeferredParticleRenderer particleRenderer, ContentManager content, ScorecardSpec scorecardSpec, DiceDefinition diceDefinition, int numOfPlayers)
		{
			var control = new OfflineGameUi(advertManagerService, resolutionAwareFonts, textureRegionService, scorecardUiFactory, particleRenderer, content, scorecardSpec, diceDefinition, numOfPlayers);
			_themeService.ApplyTheme(control, StyleType.OfflineGameUi);

			return control;
		}

		public static OfflinePlayerControl MakeOfflinePlayerControl(ContentManager content, ITextEntryPromptService textEntryPromptService)
		{
			// The control gets the shared fonts and texture services plus the caller's text-entry
			// service, so it can prompt for player names.
			var control = new OfflinePlayerControl(content, _resolutionAwareFonts, textEntryPromptService, _textureRegionService);

			_themeService.ApplyTheme(control, StyleType.OfflinePlayerControl);

			return control;
		}

		public static ChallengeScreenControl MakeChallengeScreenControl(ContentManager content)
		{
			var control = new ChallengeScreenControl(content);
			_themeService.ApplyTheme(control, StyleType.ChallengeScreen);
			return control;
		}

		public static ChallengeProgressControl MakeChallengeProgressControl(IDeferredParticleRenderer deferredParticleRenderer)
		{
			var control = new ChallengeProgressControl(_resolutionAwareFonts, _textureRegionService, deferredParticleRenderer);
			_themeService.ApplyTheme(control, StyleType.ChallengeProgress);

			return control;
		}

		/// <summary>
		/// Builds a one-row, one-column grid holding two section-heading labels in the same cell,
		/// kept apart by alignment. For example, rules "YACHT", 8 sides and a score of 250 give
		/// "YACHT (8)" on the left and "250" on the right, both centred vertically.
		/// </summary>
		public static Grid MakeHighScoreEntry(ContentManager content, string gameRules, int sidesOnDice, int score)
		{
			var rulesLabel = MakeSectionHeading(content, $"{gameRules} ({sidesOnDice})");
			rulesLabel.HorizontalAlignment = HorizontalAlignment.Left;
			rulesLabel.VerticalAlignment = VerticalAlignment.Centre;

			var scoreLabel = MakeSectionHeading(content, score.ToString());
			scoreLabel.HorizontalAlignment = HorizontalAlignment.Right;
			scoreLabel.VerticalAlignment = VerticalAlignment.Centre;
			// The score label gets the HighScore style on top of the SectionHeadingText style
			// applied in MakeSectionHeading, so it can look different from the rules label.
			_themeService.ApplyTheme(scoreLabel, StyleType.HighScore);

			var result = new Grid()
			{
				RowDefinitions =
				{
					new RowDefinition(GridUnitType.Auto, 1d)
				},
				ColumnDefinitions =
				{
					new ColumnDefinition(GridUnitType.Star, 1d)
				},
				Items =
				{
					rulesLabel,
					scoreLabel
				}
			};

			return result;
		}
	}
}
