/*
 * A centred popup with a row of tab buttons above a padded content panel, plus an optional close
 * button that overlaps the panel's corner. AddTab stores each tab's content in a dictionary keyed
 * by title, tags the new button with that title as its "Name", and gives it its own column in the
 * tab grid. Selecting a tab, by click or through SelectedTab, runs UpdateTabHeaders. That method
 * marks the selected button, gives it a star-sized column while every other tab gets a fixed
 * width, and shows the stored content for its title.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.Xna.Framework.Content;
using MonoGame.Extended;
using MonoGame.Extended.BitmapFonts;
using Yaht3D.SharedGame.ResolutionIndependence;
using Yaht3D.SharedGame.Resources;
using Yaht3D.SharedGame.Screens;
using Yaht3D.SharedGame.UI.Core;

namespace Yaht3D.SharedGame.UI
{
    public class MultiTabPopupControl : CompositeControl
    {
        /// <summary>
        /// Every column except the selected tab's gets this width. With three tabs, the two
        /// unselected ones use 134 of the tab grid's 209 pixels, which leaves 75 for the selected
        /// tab's star column.
        /// </summary>
        private const int UnselectedTabWidth = 67;
        private readonly ContentControl _contentControl;
        private readonly ContentManager _contentManager;
        private readonly Grid _tabGrid;
        private readonly BitmapFont _tabHeaderFont;
        private readonly ITextureRegionService _textureRegionService;
        private TabButton _selectedTab;

        /// <summary>
        /// Keyed by tab title. Adding a second tab with an existing title replaces the stored
        /// content, so both tabs with that title then show the newer content.
        /// </summary>
        private readonly Dictionary<string, object> _contentByTabTitle = new Dictionary<string, object>();
        private readonly List<TabButton> _tabs = new List<TabButton>();

        public event EventHandler CloseButtonClicked;

        public MultiTabPopupControl(IResolutionAwareFonts resolutionAwareFonts, ITextureRegionService textureRegionService, ContentManager contentManager, bool showCloseIcon = true, bool showTabs = true)
        {
            _contentManager = contentManager;
            _textureRegionService = textureRegionService;
            _tabHeaderFont = resolutionAwareFonts.LoadFont(StyleGuide.TabHeaderFont);

            HorizontalAlignment = HorizontalAlignment.Centre;
            VerticalAlignment = VerticalAlignment.Centre;

            _tabGrid = new Grid();
            _tabGrid.HorizontalAlignment = HorizontalAlignment.Centre;
            _tabGrid.VerticalAlignment = VerticalAlignment.Centre;
            _tabGrid.Width = 209; //pixels
            _tabGrid.Height = 45;
            _tabGrid.SetAttachedProperty("Row", 0);

            _contentControl = new ContentControl();
            _contentControl.SetAttachedProperty("Row", 1);
            _contentControl.HorizontalAlignment = HorizontalAlignment.Stretch;
            _contentControl.BackgroundRegion =  textureRegionService.GetX1TextureRegion("UI/9patch-background-popup-FIXED");
            
            _contentControl.Padding = new Thickness(33, 41, 33, 41);

            var closeButton = UiFactory.MakePopupCloseButton(contentManager);
            closeButton.SetAttachedProperty("Row", 1);
            closeButton.HorizontalAlignment = HorizontalAlignment.Right;

            // Half the button height minus one. A 30-pixel-high button gives 14. The margins move
            // the button up and to the right by that amount, so it straddles the top-right corner
            // of the content panel.
            int closeButtonBorderOffset = closeButton.Height/2 - 1;
            closeButton.Margin = new Thickness(closeButtonBorderOffset, -closeButtonBorderOffset, -closeButtonBorderOffset, closeButtonBorderOffset);
            closeButton.Clicked += (sender, args) =>
            {
                CloseButtonClicked?.Invoke(this, EventArgs.Empty);
            };
            // Both rows size to their content. The single column is fixed at 247 pixels, inside
            // which the 209-pixel tab grid is centred.
            RowDefinition tabRowDefinition = new RowDefinition(GridUnitType.Auto, 1);
            RowDefinition contentRowDefinition = new RowDefinition(GridUnitType.Auto, 1);

            ColumnDefinition columnDefinition = new ColumnDefinition(GridUnitType.Pixel, 247);
            var rootGrid = new Grid();
            rootGrid.HorizontalAlignment = HorizontalAlignment.Centre;
            rootGrid.VerticalAlignment = VerticalAlignment.Centre;
            rootGrid.RowDefinitions.AddRange(tabRowDefinition, contentRowDefinition);
            rootGrid.ColumnDefinitions.Add(columnDefinition);
            // With showTabs false, the tab grid is left out of the tree. AddTab still fills it,
            // and the selected tab's content is still shown.
            if(showTabs)
            {
                rootGrid.Items.Add(_tabGrid);}
            rootGrid.Items.Add(_contentControl);
            if(showCloseIcon)
            {
                rootGrid.Items.Add(closeButton);
            }
            Template = rootGrid;
        }

        public override object Content
        {
            // The content property forwards to the inner panel. UpdateTabHeaders writes it on
            // every selection.
            get => _contentControl.Content;
            set => _contentControl.Content = value;
        }

        public TabButton SelectedTab
        {
            get => _selectedTab;
            set
            {
                // Only a real change re-lays out the tabs and raises the event. The layout runs
                // first, so handlers see the new content. Assigning null makes UpdateTabHeaders
                // fall back to the first tab.
                if (_selectedTab != value)
                {
                    _selectedTab = value;
                    UpdateTabHeaders();
                    SelectedTabChanged?.Invoke(this, EventArgs.Empty);
                }
            }
        }

        public event EventHandler SelectedTabChanged;

        public void AddTab(
            string iconName,
            string title,
            object content)
        {
            _contentByTabTitle[title] = content;
            
            var tabButton = UiFactory.MakeTabButton(_contentManager, iconName, title);
            tabButton.Clicked += OnTabButtonClicked;
            tabButton.SetAttachedProperty("Name", title);
            tabButton.HorizontalAlignment = HorizontalAlignment.Stretch;
            tabButton.VerticalAlignment = VerticalAlignment.Stretch;
            tabButton.TabBackgroundImage = _textureRegionService.GetX1TextureRegion("UI/9patch-popup-title-FIXED");
            tabButton.TitleFont = _tabHeaderFont;
            // The column index is the column count before this tab's column is added, so tabs take
            // columns 0, 1, 2 in the order they are added.
            tabButton.SetAttachedProperty("Column", _tabGrid.ColumnDefinitions.Count);
            _tabs.Add(tabButton);

            ColumnDefinition columnDefinition = new ColumnDefinition(GridUnitType.Star, 1);
            _tabGrid.ColumnDefinitions.Add(columnDefinition);

            _tabGrid.Items.Add(tabButton);

            // The first call selects the first tab through the fallback in UpdateTabHeaders. Later
            // calls re-run the layout so the new column gets its fixed width.
            UpdateTabHeaders();
        }

        private void OnTabButtonClicked(object sender, EventArgs e)
        {
            var tabButton = (TabButton)sender;
            SelectedTab = tabButton;
        }

        private void UpdateTabHeaders()
        {
            if (_selectedTab == null)
            {
                // This writes the field directly instead of going through the setter, so the
                // implicit first selection raises no SelectedTabChanged.
                _selectedTab = _tabs.FirstOrDefault();
            }

            if (_selectedTab != null)
            {
                foreach (TabButton tab in _tabs)
                {
                    if (tab == _selectedTab)
                    {
                        tab.IsSelected = true;

                        int column = (int)tab.GetAttachedProperty("Column");
                        bool isLeftMost = column == 0;
                        bool isRightMost = column == _tabGrid.ColumnDefinitions.Count - 1;

                        // Inner sides get a margin of -5 so the selected tab overlaps its
                        // neighbours. For example, with three tabs, column 1 gets (-5, 0, -5, 0),
                        // column 0 gets (0, 0, -5, 0) and column 2 gets (-5, 0, 0, 0).
                        tab.Margin = new Thickness(isLeftMost ? 0 : -5, 0,isRightMost ? 0 : -5, 0);
                    }
                    else
                    {
                        tab.IsSelected = false;
                        tab.Margin = new Thickness(0);
                    }
                }

                // Moves the selected tab to the end of the grid's item list. Its column still
                // comes from its "Column" property, so only its order among the items changes.
                _tabGrid.Items.Remove(_selectedTab);
                _tabGrid.Items.Add(_selectedTab);

                var selectedTabColumn = (int)_selectedTab.GetAttachedProperty("Column");
                // Every column definition is replaced on each call, so any earlier selection's
                // widths are fully overwritten.
                for (int index = 0; index < _tabGrid.ColumnDefinitions.Count; index++)
                {
                    if (index == selectedTabColumn)
                    {
                        _tabGrid.ColumnDefinitions[index] = new ColumnDefinition(GridUnitType.Star, 1);
                    }
                    else
                    {
                        _tabGrid.ColumnDefinitions[index] = new ColumnDefinition(GridUnitType.Pixel, UnselectedTabWidth);
                    }
                }

                // The tab's "Name" holds the title given to AddTab, which is the key its content
                // was stored under.
                Content = _contentByTabTitle[(string)_selectedTab.GetAttachedProperty("Name")];

                // Column widths and margins have just changed, so the tab grid is asked to measure
                // again.
                _tabGrid.InvalidateMeasure();
            }
        }
    }
}
