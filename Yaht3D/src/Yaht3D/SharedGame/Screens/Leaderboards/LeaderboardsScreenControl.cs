/*
 * Builds the leaderboard screen's layout as a four-row grid: a button bar with its bottom line, a
 * rule-set radio group, a dice-sides radio group, and a placeholder that fills the remaining
 * height. Clicks on the bar and changes in either radio group are raised again as this control's
 * own events, with the control as sender. GameRules and NumOfSidesOnDice read and write the radio
 * groups directly. UpdateLeaderboard refills the Leaderboard panel from a LeaderboardModel.
 * LeaderboardControl lays out one scoped board as a title above its entries.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using MonoGame.Extended;
using MonoGame.Extended.InputListeners;
using System;
using System.Collections.Generic;
using Yaht3D.SharedGame.Models.GameSetup;
using Yaht3D.SharedGame.Models.InGame;
using Yaht3D.SharedGame.ResolutionIndependence;
using Yaht3D.SharedGame.Services;
using Yaht3D.SharedGame.UI;
using Yaht3D.SharedGame.UI.Core;
using Grid = Yaht3D.SharedGame.UI.Grid;
using ColumnDefinition = Yaht3D.SharedGame.UI.ColumnDefinition;
using RowDefinition = Yaht3D.SharedGame.UI.RowDefinition;

namespace Yaht3D.SharedGame.Screens.Leaderboards
{
    public class LeaderboardsScreenControl : ContentControl
    {
        /// <summary>
        /// These two radio groups hold the current selection; the GameRules and NumOfSidesOnDice
        /// properties keep no copy of their own.
        /// </summary>
        private RadioGroupControl2<GameRules> _gameTypeRadioControl;
        private RadioGroupControl2<NumOfSidesOnDice> _numSidesOfDiceRadioControl;

        public event EventHandler HomeButtonClicked;
        public event EventHandler SettingsButtonClicked;
        public event EventHandler FeedbackButtonClicked;
        /// <summary>
        /// This event carries EventArgs.Empty, so handlers read GameRules and NumOfSidesOnDice to
        /// find out which leaderboard is now selected.
        /// </summary>
        public event EventHandler SelectedLeaderboardChanged;

        public LeaderboardsScreenControl(ContentManager content)
        {
            HorizontalAlignment = HorizontalAlignment.Stretch;
            VerticalAlignment = VerticalAlignment.Stretch;

            var buttonBar = UiFactory.MakeDefaultButtonBar(content,
                BarButtons.Settings | BarButtons.Feedback | BarButtons.Home);
            // Each handler raises the event again with this control as sender, so subscribers
            // never see the inner button bar.
            buttonBar.HomeButtonClicked += (sender, args) =>
            {
                HomeButtonClicked?.Invoke(this, EventArgs.Empty);
            };
            buttonBar.FeedbackButtonClicked += (sender, args) =>
            {
                FeedbackButtonClicked?.Invoke(this, EventArgs.Empty);
            };
            buttonBar.SettingsButtonClicked += (sender, args) =>
            {
                SettingsButtonClicked?.Invoke(this, EventArgs.Empty);
            };
            // The bar and its bottom line both sit in row 0, so the line shares the bar's auto row
            // instead of adding a row.
            buttonBar.SetAttachedProperty(Grid.RowProperty, 0);
            var bottomLine = UiFactory.MakeButtonBarBottomLine();
            bottomLine.SetAttachedProperty(Grid.RowProperty, 0);

            _gameTypeRadioControl = UiFactory.MakeLeaderboardGameRadioControl(content);
            _gameTypeRadioControl.SetAttachedProperty(Grid.RowProperty, 1);
            _gameTypeRadioControl.SelectionChanged += (sender, args) =>
            {
                SelectedLeaderboardChanged?.Invoke(this, EventArgs.Empty);
            };

            _numSidesOfDiceRadioControl = UiFactory.MakeLeaderboardNumSidesDiceRadioControl(content);
            _numSidesOfDiceRadioControl.SetAttachedProperty(Grid.RowProperty, 2);
            _numSidesOfDiceRadioControl.SelectionChanged += (sender, args) =>
            {
                SelectedLeaderboardChanged?.Invoke(this, EventArgs.Empty);
            };

            // Row 3 is the only star row, so the placeholder gets whatever height the three auto
            // rows leave.
            ScrollViewPlaceholder = new Grid();
            ScrollViewPlaceholder.SetAttachedProperty(Grid.RowProperty, 3);

            var uiGrid = new Grid();

            var buttonBarRow = RowDefinition.CreateAutoRow();
            var gameTypeRow = RowDefinition.CreateAutoRow();
            var numSidesOfDiceRow = RowDefinition.CreateAutoRow();
            var scrollViewRow = new RowDefinition(GridUnitType.Star, 1);

            // The order of rows here fixes the indices 0 to 3 used by the Grid.RowProperty values
            // set above.
            uiGrid.RowDefinitions.AddRange(new[] { buttonBarRow, gameTypeRow, numSidesOfDiceRow, scrollViewRow });

            uiGrid.Items.Add(buttonBar);
            uiGrid.Items.Add(bottomLine);
            uiGrid.Items.Add(_gameTypeRadioControl);
            uiGrid.Items.Add(_numSidesOfDiceRadioControl);

            uiGrid.Items.Add(ScrollViewPlaceholder);

            // This panel is never added to uiGrid here, so putting it on screen is up to the code
            // that uses this control.
            Leaderboard = new StackPanel();

            Content = uiGrid;
        }

        public Control ScrollViewPlaceholder { get; private set; }

        /// <summary>
        /// This property passes straight through to the placeholder, which the constructor always
        /// sets.
        /// </summary>
        public Color ScrollViewPlaceholderBackgroundColor
        {
            get
            {
                return ScrollViewPlaceholder.BackgroundColor;
            }
            set
            {
                ScrollViewPlaceholder.BackgroundColor = value;
            }
        }

        public GameRules GameRules
        {
            get
            {
                return _gameTypeRadioControl.SelectedValue;
            }
            set
            {
                _gameTypeRadioControl.SelectedValue = value;
            }
        }

        public NumOfSidesOnDice NumOfSidesOnDice
        {
            get
            {
                return _numSidesOfDiceRadioControl.SelectedValue;
            }
            set
            {
                _numSidesOfDiceRadioControl.SelectedValue = value;
            }
        }

        public LayoutPanel Leaderboard { get; private set; }

        /// <summary>
        /// The panel is cleared and rebuilt on every call. For example, three scoped models give
        /// four items: three boards and the 48-high spacer Box. An empty list leaves only the
        /// spacer.
        /// </summary>
        public void UpdateLeaderboard(LeaderboardModel model)
        {
            Leaderboard.Items.Clear();

            foreach (var data in model.ScopedLeaderboardModels)
            {
                var control = UiFactory.MakeLeaderboardControl(data);
                Leaderboard.Items.Add(control);
            }

            Leaderboard.Items.Add(new Box() { Height = 48 });
        }
    }

    /// <summary>
    /// A title row and an entries row, both auto-sized, so the control's height follows its
    /// content.
    /// </summary>
    public class LeaderboardControl : ContentControl
    {
        private readonly Label _titleLabel;

        public LeaderboardControl(ScopedLeaderboardModel model, IResolutionAwareFonts resolutionAwareFonts)
        {
            HorizontalAlignment = HorizontalAlignment.Stretch;

            _titleLabel = new Label(model.Title);
            _titleLabel.Font = resolutionAwareFonts.LoadFont(Resources.StyleGuide.LeaderboardTitleFont);
            _titleLabel.Margin = new Thickness(20, 17, 0, 0);
            _titleLabel.SetAttachedProperty(Grid.RowProperty, 0);

            var leaderboardEntriesControl = new StackPanel();
            leaderboardEntriesControl.Margin = new Thickness(0, 6, 0, 0);
            leaderboardEntriesControl.SetAttachedProperty(Grid.RowProperty, 1);

            // Entries above the cut are built with false. After them exactly one below-cut entry
            // is appended with true.
            foreach (var entryModel in model.EntriesAboveCut)
            {
                var control = UiFactory.MakeLeaderboardEntryControl(entryModel, false);
                leaderboardEntriesControl.Items.Add(control);
            }

            var entryControlBelowCut = UiFactory.MakeLeaderboardEntryControl(model.EntryBelowCut, true);
            leaderboardEntriesControl.Items.Add(entryControlBelowCut);

            var rootGrid = new Grid();
            rootGrid.Margin = new Thickness(0, 2, 0, 0);

            var titleRow = RowDefinition.CreateAutoRow();
            var entriesRow = RowDefinition.CreateAutoRow();

            rootGrid.RowDefinitions.AddRange(new[] { titleRow, entriesRow });

            rootGrid.Items.Add(_titleLabel);
            rootGrid.Items.Add(leaderboardEntriesControl);

            Content = rootGrid;
        }

        /// <summary>
        /// Only the title label's colour changes; the entry controls are not affected.
        /// </summary>
        public Color TitleColor
        {
            get
            {
                return _titleLabel.TextColor;
            }
            set
            {
                _titleLabel.TextColor = value;
            }
        }
    }
}
