/*
 * A screen that shows leaderboards inside a scroll view on a screen with a banner advert.
 * LoadContent builds the leaderboards control, applies its theme, forwards its three bar-button
 * events to the base screen's handlers, and sets up the ScrollView and its placeholder. It then
 * fills the leaderboard from a model built in code and hands the filled control to the scroll
 * view. UpdateLeaderboard needs both _ui and ScrollView, so it can only run once LoadContent has
 * created them.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using MonoGame.Extended;
using System.Collections.Generic;
using Yaht3D.SharedGame.Models.GameSetup;
using Yaht3D.SharedGame.ResolutionIndependence;
using Yaht3D.SharedGame.Services;
using Yaht3D.SharedGame.Services.Themes;
using Yaht3D.SharedGame.UI;
using Yaht3D.SharedGame.UI.Core;
using StackPanel = Yaht3D.SharedGame.UI.StackPanel;
using Grid = Yaht3D.SharedGame.UI.Grid;
using ColumnDefinition = Yaht3D.SharedGame.UI.ColumnDefinition;
using RowDefinition = Yaht3D.SharedGame.UI.RowDefinition;
using Yaht3D.SharedGame.Resources;

namespace Yaht3D.SharedGame.Screens.Leaderboards
{
    public class LeaderboardsScreen : BannerAdScreen
    {
        private LeaderboardsScreenControl _ui;

        /// <summary>
        /// Fixed identifier for this screen; it matches the class name.
        /// </summary>
        public override string ScreenName
        {
            get
            {
                return "LeaderboardsScreen";
            }
        }

        public override void LoadContent()
        {
            // The base call comes first. _themeService, _resolutionAwareFonts,
            // _textureRegionService and ScreenManager are not declared here, and the lines below
            // read them.
            base.LoadContent();

            _ui = new LeaderboardsScreenControl(Content);
            _themeService.ApplyTheme(_ui, StyleType.LeaderboardScreen);
            // Each handler drops the sender and args and calls the inherited handler of the same
            // name.
            _ui.HomeButtonClicked += (sender, args) =>
            {
                OnHomeButtonClicked();
            };
            _ui.FeedbackButtonClicked += (sender, args) =>
            {
                OnFeedbackButtonClicked();
            };
            _ui.SettingsButtonClicked += (sender, args) =>
            {
                OnSettingsButtonClicked();
            };
            
            // The scroll view gets its own viewport adapter and GuiRenderer, built on the screen
            // manager's graphics device and sprite batch.
            ScrollView = new ScrollView(ScreenManager.GraphicsDevice, _resolutionAwareFonts,
                                        new Yaht3DViewportAdapter(ScreenManager.GraphicsDevice),
                                        new GuiRenderer(ScreenManager.SpriteBatch, _resolutionAwareFonts, _textureRegionService));
            // The placeholder comes from _ui and is assigned before SetContent(_ui, 400) hands _ui
            // to the base screen.
            ScrollViewPlaceholder = _ui.ScrollViewPlaceholder;
            SetContent(_ui, 400);

            // The default font is set before UpdateLeaderboard runs, so it is already in place
            // when the leaderboard is filled.
            UIManager.DefaultFont = _resolutionAwareFonts.LoadFont(StyleGuide.PopupDescriptionFont);
            // This runs last because it needs both _ui and the ScrollView created above.
            UpdateLeaderboard();
        }

        /// <summary>
        /// The model is pushed into _ui first. _ui.Leaderboard is then passed to the scroll view,
        /// so the scroll view receives the control after it has been filled.
        /// </summary>
        private void UpdateLeaderboard()
        {
            var model = MakeTestLeaderboardData();
            _ui.UpdateLeaderboard(model);
            ScrollView.SetContent(_ui.Leaderboard);
        }

        /// <summary>
        /// Builds three scoped boards in the order today, yesterday, overall. Each has three
        /// entries above the cut and one entry below it. Every field is a preformatted string, so
        /// positions keep zero padding such as "01" and scores are never parsed or sorted here.
        /// </summary>
        private LeaderboardModel MakeTestLeaderboardData()
        {
            var model1 = new ScopedLeaderboardModel();
            model1.Title = "TODAY";
            model1.EntriesAboveCut = new List<LeaderboardEntryModel>
            {
                new LeaderboardEntryModel()
                {
                    Name = "ALEX",
                    Position= "01",
                    Score = "320"
                },
                new LeaderboardEntryModel()
                {
                    Name = "SAM",
                    Position= "02",
                    Score = "300"
                },
                new LeaderboardEntryModel()
                {
                    Name = "KIM",
                    Position= "03",
                    Score = "289"
                }
            };
            model1.EntryBelowCut = new LeaderboardEntryModel()
            {
                Name = "ALEX",
                Position = "01",
                Score = "320"
            };

            var model2 = new ScopedLeaderboardModel();
            model2.Title = "YESTERDAY";
            model2.EntriesAboveCut = new List<LeaderboardEntryModel>
            {
                new LeaderboardEntryModel()
                {
                    Name = "LEE",
                    Position= "01",
                    Score = "420"
                },
                new LeaderboardEntryModel()
                {
                    Name = "MAX",
                    Position= "02",
                    Score = "360"
                },
                new LeaderboardEntryModel()
                {
                    Name = "EVA",
                    Position= "03",
                    Score = "311"
                }
            };
            model2.EntryBelowCut = new LeaderboardEntryModel()
            {
                Name = "ALEX",
                Position = "122",
                Score = "89"
            };

            var model3 = new ScopedLeaderboardModel();
            model3.Title = "OVERALL";
            model3.EntriesAboveCut = new List<LeaderboardEntryModel>
            {
                new LeaderboardEntryModel()
                {
                    Name = "ZOE",
                    Position= "01",
                    Score = "720"
                },
                new LeaderboardEntryModel()
                {
                    Name = "RAY",
                    Position= "02",
                    Score = "660"
                },
                new LeaderboardEntryModel()
                {
                    Name = "TED",
                    Position= "03",
                    Score = "511"
                }
            };
            model3.EntryBelowCut = new LeaderboardEntryModel()
            {
                Name = "ALEX",
                Position = "244",
                Score = "320"
            };

            // The list order here is the order in which the three scopes reach
            // _ui.UpdateLeaderboard.
            return new LeaderboardModel()
            {
                ScopedLeaderboardModels = new List<ScopedLeaderboardModel>
                {
                    model1,
                    model2,
                    model3
                }
            };
        }
    }
}
