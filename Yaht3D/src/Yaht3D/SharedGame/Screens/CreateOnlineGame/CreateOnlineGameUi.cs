/*
 * Builds the widget tree for the online-game setup page and re-raises inner clicks as four plain
 * events, so the owning screen never touches the inner controls. Initialise must be called once
 * before RootControl is read, because RootControl is only assigned at its end. The root is a
 * three-row grid. The top button bar and its bottom line share the auto-sized row 0, the settings
 * stack fills the star row 1, and the start button sits in the fixed 67-pixel row 2. Every event
 * is raised with this object as sender and empty arguments.
 */
using System;

using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using MonoGame.Extended;
using Yaht3D.SharedGame.Models.GameSetup;
using Yaht3D.SharedGame.ResolutionIndependence;
using Yaht3D.SharedGame.Services.Themes;
using Yaht3D.SharedGame.UI;
using Yaht3D.SharedGame.UI.Core;

namespace Yaht3D.SharedGame.Screens.CreateOnlineGame
{
    public class CreateOnlineGameUi
    {
        private readonly ContentManager _content;
        private readonly GraphicsDevice _graphicsDevice;
        private readonly IResolutionAwareFonts _resolutionAwareFonts;
        private readonly IThemeService _themeService;

        public event EventHandler StartButtonClicked;
        public event EventHandler HomeButtonClicked;
        public event EventHandler ProfileButtonClicked;
        public event EventHandler SettingsButtonClicked;

        public CreateOnlineGameUi(ContentManager content, GraphicsDevice graphicsDevice,
            IResolutionAwareFonts resolutionAwareFonts, IThemeService themeService)
        {
            _content = content;
            _graphicsDevice = graphicsDevice;
            _resolutionAwareFonts = resolutionAwareFonts;
            _themeService = themeService;
        }

        /// <summary>
        /// Null until Initialise has run. The screen hands this control to its UI manager.
        /// </summary>
        public Control RootControl { get; private set; }

        public void Initialise()
        {
            // top bar
            var topBarButtons = UiFactory.MakeDefaultButtonBar(_content, 
                BarButtons.Home | BarButtons.Settings);
            // Each bar click is forwarded with this control as sender, so subscribers see
            // CreateOnlineGameUi rather than the bar. The null-conditional invoke keeps a click
            // with no subscriber from throwing.
            topBarButtons.HomeButtonClicked += (sender, args) => HomeButtonClicked?.Invoke(this, EventArgs.Empty);
            topBarButtons.ProfileButtonClicked += (sender, args) => ProfileButtonClicked?.Invoke(this, EventArgs.Empty);
            topBarButtons.SettingsButtonClicked += (sender, args) => SettingsButtonClicked?.Invoke(this, EventArgs.Empty);
            // Row is an attached property read by the root grid. The bar and its bottom line both
            // use row 0, so they share the same auto-sized row.
            topBarButtons.SetAttachedProperty("Row", 0);

            // top bar bottom boarder
            var topBarButtonsBottomBorder = UiFactory.MakeButtonBarBottomLine();
            topBarButtonsBottomBorder.SetAttachedProperty("Row", 0);

            var title = UiFactory.MakePageTitle(_content, "ONLINE GAME");

            // game type
            var gameTypeHeading = UiFactory.MakeSectionHeading(_content, "GAME TYPE");
            gameTypeHeading.Margin = new Thickness(0, 14, 0, 0);
            var gameRulesSetting = UiFactory.MakeGameRulesRadioControl(_content);

            // sides on dice
            var sidesOnDiceHeading = UiFactory.MakeSectionHeading(_content, "SIDES OF DICE");
            sidesOnDiceHeading.Margin = new Thickness(0, 12, 0, 0);
            var sidesOnDiceSetting = UiFactory.MakeNumSidesOnDiceRadioControl(_content);

            var bonusRollAvailableHeading = UiFactory.MakeSectionHeading(_content, "BONUS ROLL AVAILABLE");
            bonusRollAvailableHeading.VerticalAlignment = VerticalAlignment.Stretch;
            var bonusRollNoButton = UiFactory.MakeRadioButton("N");
            bonusRollNoButton.Width = 47;
            var bonusRollYesButton = UiFactory.MakeRadioButton("Y");
            bonusRollYesButton.Width = 47;
            // A radio group whose values are booleans. It lays its buttons side by side, 5 units
            // apart.
            var bonusRollAvailableSetting = UiFactory.CreateRadioGroupControl<bool>(_content,
                new StackPanel()
                {
                    Orientation = MonoGame.Extended.Gui.Orientation.Horizontal,
                    Spacing = 5,
                });
            // N maps to false and Y to true. Both buttons are 47 wide, so the pair takes 99 units
            // including the spacing.
            bonusRollAvailableSetting.AddRadioButton(bonusRollNoButton, false);
            bonusRollAvailableSetting.AddRadioButton(bonusRollYesButton, true);
            // Right alignment inside the one-row bonus grid places the choice opposite the
            // heading, which stretches across that same row.
            bonusRollAvailableSetting.HorizontalAlignment = HorizontalAlignment.Right;

            var bonusRollPanel = new Grid();
            bonusRollPanel.Margin = new Thickness(0, 20, 0, 0);
            // With a single auto row, the heading and the choice occupy the same row instead of
            // stacking vertically.
            bonusRollPanel.RowDefinitions.Add(RowDefinition.CreateAutoRow());
            bonusRollPanel.Items.Add(bonusRollAvailableHeading);
            bonusRollPanel.Items.Add(bonusRollAvailableSetting);

            var panel = new StackPanel();
            // Side margins of 20 inset every setting from the screen edges. The title is added
            // first, so it sits at the top of the stack.
            panel.Margin = new Thickness(20, 14, 20, 0);
            panel.SetAttachedProperty("Row", 1);
            panel.Items.Add(title);
            panel.Items.Add(gameTypeHeading);
            panel.Items.Add(gameRulesSetting);
            panel.Items.Add(sidesOnDiceHeading);
            panel.Items.Add(sidesOnDiceSetting);
            panel.Items.Add(bonusRollPanel);

            var startGameButton = UiFactory.MakeMainButton(_content, "START GAME");
            startGameButton.SetAttachedProperty("Row", 2);
            startGameButton.VerticalAlignment = VerticalAlignment.Top;
            // The click is re-raised with this control as sender. The screen reacts by reading the
            // settings and searching for a match.
            startGameButton.Clicked += (sender, args) => StartButtonClicked?.Invoke(this, EventArgs.Empty);

            var grid = new Grid();
            _themeService.ApplyTheme(grid, StyleType.GameSetupScreen_RootGrid);
            // Row 0 sizes to the bar, row 1 takes all remaining height through its star weight of
            // 1, and row 2 stays at 67 pixels whatever the screen height.
            grid.RowDefinitions.AddRange(new[]
            {
                RowDefinition.CreateAutoRow(),
                new RowDefinition(GridUnitType.Star, 1f),
                new RowDefinition(GridUnitType.Pixel, 67f)
            });
            grid.Items.Add(topBarButtons);
            grid.Items.Add(topBarButtonsBottomBorder);
            grid.Items.Add(panel);
            grid.Items.Add(startGameButton);

            RootControl = grid;
        }

        public void Update(GameTime gameTime)
        {
        }
    }
}
