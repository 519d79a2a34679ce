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
            control.BackButtonClicked += (s, e) => OnBackButton(); 
            _themeService.ApplyTheme(control, StyleType.AboutScreen);

            ScrollViewPlaceholder = control.ScrollViewPlaceholder;

            var item1 = new Box() {Height = 14};
            var item2 = UiFactory.MakePageTitle(Content, "ABOUT US");

            var item3 = UiFactory.MakeSectionHeading(Content, "DEVELOPED BY");
            item3.Margin = new Thickness(0, 14, 0, 0);
            var item4 = UiFactory.MakeSectionDescription(Content, "ALEX MORGAN");
            var item5 = UiFactory.MakeSectionHeading(Content, "DESIGNED BY");
            item5.Margin = new Thickness(0, 4, 0, 0);
            var item6 = UiFactory.MakeSectionDescription(Content, "SAM RIVERS");

            var item7 = UiFactory.MakeSectionHeading(Content, "MUSIC");
            item7.Margin = new Thickness(0, 4, 0, 0);
            var item8 = UiFactory.MakeSectionDescription(Content, "WWW.BENSOUND.COM");

            var item11 = UiFactory.MakeSectionHeading(Content, "SOUND EFFECTS");
            item11.Margin = new Thickness(0, 4, 0, 0);
            var item12 = UiFactory.MakeSectionDescription(Content, "WWW.ZAPSPLAT.COM");

            var item9 = UiFactory.MakeSectionHeading(Content, "VERSION");
            item9.Margin = new Thickness(0, 4, 0, 0);

            IDeviceInfo deviceInfo = CrossDeviceInfo.Current;

            var item10 = UiFactory.MakeSectionDescription(Content, deviceInfo.AppVersion);

            var item13 = UiFactory.MakeSectionHeading(Content, "SPECIAL THANKS");
            item13.Margin = new Thickness(0, 4, 0, 0);
            var item14 = UiFactory.MakeSectionDescription(Content, "MONOGAME");
            var item15 = UiFactory.MakeSectionDescription(Content, "BEPUPHYSICS");

            item15.TextOffset = new Vector2(0f, -8f);
            var endMargin = new Box() {Height = 48};

            var text = new StackPanel();
            text.Spacing = -1;
            text.SetAttachedProperty(Grid.RowProperty, 1);
            text.Margin = new Thickness(20, 0, 20, 0);
            text.Items.Add(item1);
            text.Items.Add(item2);
            text.Items.Add(item3);
            text.Items.Add(item4);
            text.Items.Add(item5);
            text.Items.Add(item6);
            text.Items.Add(item7);
            text.Items.Add(item8);
            text.Items.Add(item11);
            text.Items.Add(item12);
            text.Items.Add(item9);
            text.Items.Add(item10);
            text.Items.Add(item13);
            text.Items.Add(item14);
            text.Items.Add(item15);
            text.Items.Add(endMargin);

            ScrollView = new ScrollView(ScreenManager.GraphicsDevice, _resolutionAwareFonts, 
                new Yaht3DViewportAdapter(ScreenManager.GraphicsDevice), new UI.Core.GuiRenderer (ScreenManager.SpriteBatch, _resolutionAwareFonts, _textureRegionService));

            SetContent(control, 400);
            ScrollView.SetContent(text);

        }

    }

    public class AboutScreenControl : ContentControl
    {

        public AboutScreenControl(Microsoft.Xna.Framework.Content.ContentManager content)
        {
            HorizontalAlignment = HorizontalAlignment.Stretch;
            VerticalAlignment = VerticalAlignment.Stretch;

            var buttonBar = UiFactory.MakeDefaultButtonBar(content, BarButtons.Home);
            buttonBar.HomeButtonClicked += (sender, args) => {
                BackButtonClicked?.Invoke(this, EventArgs.Empty);
            };
            buttonBar.SetAttachedProperty(Grid.RowProperty, 0);

            var bottomLine = UiFactory.MakeButtonBarBottomLine();
            bottomLine.SetAttachedProperty(Grid.RowProperty, 0);

            ScrollViewPlaceholder = new Grid();
            ScrollViewPlaceholder.SetAttachedProperty(Grid.RowProperty, 1);

            var grid = new Grid();
            RowDefinition row0 = RowDefinition.CreateAutoRow();
            RowDefinition row1 = new RowDefinition(GridUnitType.Star, 1);
            grid.RowDefinitions.AddRange(new[] {row0, row1});

            grid.Items.Add(buttonBar);
            grid.Items.Add(bottomLine);
            grid.Items.Add(ScrollViewPlaceholder);

            Content = grid;
        }

        public Control ScrollViewPlaceholder { get; private set; }

        public event EventHandler BackButtonClicked;

    }
}
