/*
 * Builds a static credits page that sits below the banner-ad area. The screen creates an
 * AboutScreenControl: its top row holds a home button bar, sized to fit, and its second row holds
 * an empty placeholder grid that takes the remaining height. The screen then fills a separate
 * ScrollView with one vertical stack of headings and descriptions. The control's home click is
 * raised again as BackButtonClicked, which the screen sends to its back handling. The control goes
 * to the base class with a minimum content height of 400, which decides whether a banner fits.
 */
using System;
using Microsoft.Xna.Framework;
using MonoGame.Extended;
using Plugin.DeviceInfo;
using Plugin.DeviceInfo.Abstractions;
using Yaht3D.SharedGame.Events;
using Yaht3D.SharedGame.ResolutionIndependence;
using Yaht3D.SharedGame.Services.Themes;
using Yaht3D.SharedGame.UI;
using Yaht3D.SharedGame.UI.Core;

namespace Yaht3D.SharedGame.Screens
{
    public class AboutScreen : BannerAdScreen
    {
        public override string ScreenName => "About";

        public override void LoadContent()
        {
            base.LoadContent();

            var control = new AboutScreenControl(Content);
            // Sends the control's back event to the screen's own back-navigation handler, so the
            // bar's home button and the device back button take the same path.
            control.BackButtonClicked += (s, e) => OnBackButton(); 
            _themeService.ApplyTheme(control, StyleType.AboutScreen);

            // Gives the base class the control's empty second-row grid as the area reserved for
            // the scroll view.
            ScrollViewPlaceholder = control.ScrollViewPlaceholder;

            // The spacer boxes at the top (14) and bottom (48) pad the scrolled list so the title
            // and the last entry do not sit against its edges.
            var topSpacer = new Box() {Height = 14};
            var pageTitle = UiFactory.MakePageTitle(Content, "ABOUT US");

            var developedByHeading = UiFactory.MakeSectionHeading(Content, "DEVELOPED BY");
            // Only the first heading gets a 14-unit top margin, separating it from the page title.
            // Every later heading uses 4.
            developedByHeading.Margin = new Thickness(0, 14, 0, 0);
            var developedByText = UiFactory.MakeSectionDescription(Content, "ALEX MORGAN");
            var designedByHeading = UiFactory.MakeSectionHeading(Content, "DESIGNED BY");
            designedByHeading.Margin = new Thickness(0, 4, 0, 0);
            var designedByText = UiFactory.MakeSectionDescription(Content, "SAM RIVERS");

            var musicHeading = UiFactory.MakeSectionHeading(Content, "MUSIC");
            musicHeading.Margin = new Thickness(0, 4, 0, 0);
            var musicText = UiFactory.MakeSectionDescription(Content, "WWW.BENSOUND.COM");

            var soundEffectsHeading = UiFactory.MakeSectionHeading(Content, "SOUND EFFECTS");
            soundEffectsHeading.Margin = new Thickness(0, 4, 0, 0);
            var soundEffectsText = UiFactory.MakeSectionDescription(Content, "WWW.ZAPSPLAT.COM");

            var versionHeading = UiFactory.MakeSectionHeading(Content, "VERSION");
            versionHeading.Margin = new Thickness(0, 4, 0, 0);

            IDeviceInfo deviceInfo = CrossDeviceInfo.Current;

            // The version shown is read from the device-info plugin at load time, not from a
            // literal.
            var versionText = UiFactory.MakeSectionDescription(Content, deviceInfo.AppVersion);

            var specialThanksHeading = UiFactory.MakeSectionHeading(Content, "SPECIAL THANKS");
            specialThanksHeading.Margin = new Thickness(0, 4, 0, 0);
            var monoGameText = UiFactory.MakeSectionDescription(Content, "MONOGAME");
            var bepuPhysicsText = UiFactory.MakeSectionDescription(Content, "BEPUPHYSICS");

            // Moves only this entry's text up by 8 units. Every other description keeps its
            // default text offset.
            bepuPhysicsText.TextOffset = new Vector2(0f, -8f);
            var endMargin = new Box() {Height = 48};

            var creditsStack = new StackPanel();
            // A spacing of -1 pulls each item up by one unit, so neighbouring items overlap
            // slightly.
            creditsStack.Spacing = -1;
            creditsStack.SetAttachedProperty(Grid.RowProperty, 1);
            creditsStack.Margin = new Thickness(20, 0, 20, 0);
            // The order of these Add calls is the top-to-bottom order of the credits on screen.
            creditsStack.Items.Add(topSpacer);
            creditsStack.Items.Add(pageTitle);
            creditsStack.Items.Add(developedByHeading);
            creditsStack.Items.Add(developedByText);
            creditsStack.Items.Add(designedByHeading);
            creditsStack.Items.Add(designedByText);
            creditsStack.Items.Add(musicHeading);
            creditsStack.Items.Add(musicText);
            creditsStack.Items.Add(soundEffectsHeading);
            creditsStack.Items.Add(soundEffectsText);
            creditsStack.Items.Add(versionHeading);
            creditsStack.Items.Add(versionText);
            creditsStack.Items.Add(specialThanksHeading);
            creditsStack.Items.Add(monoGameText);
            creditsStack.Items.Add(bepuPhysicsText);
            creditsStack.Items.Add(endMargin);

            // The scroll view gets its own viewport adapter and GUI renderer, both built from the
            // screen manager's graphics device and sprite batch and the shared font and texture
            // services.
            ScrollView = new ScrollView(ScreenManager.GraphicsDevice, _resolutionAwareFonts, 
                new Yaht3DViewportAdapter(ScreenManager.GraphicsDevice), new UI.Core.GuiRenderer (ScreenManager.SpriteBatch, _resolutionAwareFonts, _textureRegionService));

            // Puts the control in the root grid's content row and creates the UI manager. 400 is
            // the minimum content height the banner layout keeps before it will show an ad.
            SetContent(control, 400);
            ScrollView.SetContent(creditsStack);

        }

    }

    public class AboutScreenControl : ContentControl
    {

        /// <summary>
        /// Lays out a two-row grid that stretches to fill the screen. The button bar and its bottom
        /// line share row 0, and the scroll-view placeholder takes row 1.
        /// </summary>
        public AboutScreenControl(Microsoft.Xna.Framework.Content.ContentManager content)
        {
            HorizontalAlignment = HorizontalAlignment.Stretch;
            VerticalAlignment = VerticalAlignment.Stretch;

            var buttonBar = UiFactory.MakeDefaultButtonBar(content, BarButtons.Home);
            // Raises the home click again as BackButtonClicked, with this control as the sender,
            // so the screen does not depend on the bar's event.
            buttonBar.HomeButtonClicked += (sender, args) => {
                BackButtonClicked?.Invoke(this, EventArgs.Empty);
            };
            buttonBar.SetAttachedProperty(Grid.RowProperty, 0);

            // The bottom line is also attached to row 0, so it is drawn in the same row as the
            // button bar, not in a row of its own.
            var bottomLine = UiFactory.MakeButtonBarBottomLine();
            bottomLine.SetAttachedProperty(Grid.RowProperty, 0);

            ScrollViewPlaceholder = new Grid();
            ScrollViewPlaceholder.SetAttachedProperty(Grid.RowProperty, 1);

            var grid = new Grid();
            RowDefinition buttonBarRow = RowDefinition.CreateAutoRow();
            // The auto row takes the button bar's height. The single star row takes all the height
            // that is left.
            RowDefinition scrollViewRow = new RowDefinition(GridUnitType.Star, 1);
            grid.RowDefinitions.AddRange(new[] {buttonBarRow, scrollViewRow});

            grid.Items.Add(buttonBar);
            grid.Items.Add(bottomLine);
            grid.Items.Add(ScrollViewPlaceholder);

            Content = grid;
        }

        /// <summary>
        /// Set only in the constructor. The owning screen reads it to find where the scrolling
        /// content goes.
        /// </summary>
        public Control ScrollViewPlaceholder { get; private set; }

        public event EventHandler BackButtonClicked;

    }
}
