/*
 * Shows a scrollable page of rules. Subclasses fill _title, _subTitle and _rules before
 * LoadContent runs. LoadContent builds a themed RulesScreenControl, stacks a spacer, the title,
 * the subtitle and one wrapped label per rule, and puts that stack inside a ScrollView that the
 * control's placeholder hosts.
 */
using System.Collections.Generic;
using Yaht3D.SharedGame.Services.Themes;
using Yaht3D.SharedGame.UI;
using Yaht3D.SharedGame.UI.Core;
using Microsoft.Xna.Framework.Content;
using static Yaht3D.SharedGame.Resources.StyleGuide;

namespace Yaht3D.SharedGame.Screens.Rules
{
    public abstract class RulesScreen : BannerAdScreen
    {
        protected string _title;
        protected string _subTitle;
        /// <summary>
        /// Must be set before LoadContent. A null list makes the foreach below throw, while an
        /// empty list simply shows no rule labels.
        /// </summary>
        protected List<string> _rules;

        public override void LoadContent()
        {
            base.LoadContent();

            var rulesScreenControl = new RulesScreenControl(Content);
            // The control's own back button goes through the same OnBackButton path as the device
            // back button.
            rulesScreenControl.BackButtonClicked += (sender, args) => { OnBackButton(); };
            _themeService.ApplyTheme(rulesScreenControl, StyleType.RulesScreen);

            // Given to the base screen as the area where the ScrollView created below is shown.
            ScrollViewPlaceholder = rulesScreenControl.ScrollViewPlaceholder;

            var rulesStack = new StackPanel();
            rulesStack.Margin = new MonoGame.Extended.Thickness(20, 0, 20, 0);
            rulesStack.SetAttachedProperty("Row", 1);

            // Spacer
            rulesStack.Items.Add(new Box { Height = 18 });

            var title = UiFactory.MakePageTitle(Content, _title);
            rulesStack.Items.Add(title);

            var subtitle = new Label(_subTitle);
            subtitle.Margin = new MonoGame.Extended.Thickness(0, 10, 0, 0);
            subtitle.Font = _resolutionAwareFonts.LoadFont(GameFont18);
            _themeService.ApplyTheme(subtitle, StyleType.RulesScreen_Subtitle);
            rulesStack.Items.Add(subtitle);

            var rulesPanel = new StackPanel();
            rulesPanel.Margin = new MonoGame.Extended.Thickness(0, 2, 0, 0);
            rulesPanel.Spacing = 4;

            foreach (var rule in _rules)
            {
                // Each rule wraps within a width of 280 and uses a line height reduced by 3, so
                // long rules become compact multi-line blocks.
                var ruleText = new MultilineLabel(280, rule);
                ruleText.LineHeightModifier = -3;
                ruleText.HorizontalTextAlignment = HorizontalAlignment.Left;
                ruleText.Font = _resolutionAwareFonts.LoadFont(GameFont14);
                _themeService.ApplyTheme(ruleText, StyleType.RulesScreen_RulesText);
                rulesPanel.Items.Add(ruleText);
            }
            
            rulesStack.Items.Add(rulesPanel);

            // A 48-high spacer at the end leaves room below the last rule when the page is
            // scrolled to the bottom.
            rulesStack.Items.Add(new Box { Height = 48 });

            ScrollView = new ScrollView(ScreenManager.GraphicsDevice, _resolutionAwareFonts, new Yaht3DViewportAdapter(ScreenManager.GraphicsDevice), new GuiRenderer(ScreenManager.SpriteBatch, _resolutionAwareFonts, _textureRegionService));
            SetContent(rulesScreenControl, 400);

            // The rules stack goes inside the scroll view rather than directly into
            // rulesScreenControl, so it scrolls while the control's other parts stay in place.
            ScrollView.SetContent(rulesStack);
        }
    }
}
