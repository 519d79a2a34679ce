/*
 * A tab header button whose content is a two-column grid holding an icon and a title. Setting
 * IsSelected swaps between two preset column pairs. Selected gives a 43-pixel icon column and a
 * star title column with the title shown. Unselected gives a star icon column and a zero-width,
 * hidden title, leaving just the centred icon. The colours for each state are copied when
 * IsSelected is assigned, so the colour properties must be set before it. MultiTabPopupControl
 * assigns IsSelected whenever its selection changes.
 */
using Microsoft.Xna.Framework;
using MonoGame.Extended;
using MonoGame.Extended.BitmapFonts;
using MonoGame.Extended.TextureAtlases;
using Yaht3D.SharedGame.UI.Core;

namespace Yaht3D.SharedGame.UI
{
    public class TabButton : ButtonControl
    {
        private readonly ImageControl _icon;
        private readonly Label _title;
        private readonly Grid _tab;

        public TabButton()
        {
            _icon = new ImageControl();
            _icon.HorizontalAlignment = HorizontalAlignment.Centre;
            _icon.VerticalAlignment = VerticalAlignment.Centre;
            // Nudges the icon 2 pixels to the right within its column.
            _icon.Margin = new Thickness(2, 0, 0, 0);

            var iconWrapper = new Grid();
            iconWrapper.SetAttachedProperty("Column", 0);
            iconWrapper.Items.Add(_icon);

            _title = new Label();
            _title.Margin = new Thickness(0, 2, 0, 0);
            _title.SetAttachedProperty("Column", 1);
            _title.VerticalAlignment = VerticalAlignment.Centre;
            // The title starts hidden while the grid starts with the selected column pair, so
            // until IsSelected is first assigned the title column is empty.
            _title.IsVisible = false;

            _selectedIconColumnDefinition = new ColumnDefinition(GridUnitType.Pixel, 43);
            _selectedTitleColumnDefinition = new ColumnDefinition(GridUnitType.Star, 1);
            _unSelectedIconColumnDefinition = new ColumnDefinition(GridUnitType.Star, 1);
            _unSelectedTitleColumnDefinition = new ColumnDefinition(GridUnitType.Pixel, 0);
            var rowDefinition = new RowDefinition(GridUnitType.Star, 1);

            _tab = new Grid();
            _tab.SetAttachedProperty("Row", 0);
            _tab.RowDefinitions.Add(rowDefinition);
            // The grid starts with the selected pair in slots 0 and 1. IsSelected replaces those
            // two slots in place.
            _tab.ColumnDefinitions.AddRange(_selectedIconColumnDefinition, _selectedTitleColumnDefinition);
            _tab.VerticalAlignment = VerticalAlignment.Stretch;
            _tab.HorizontalAlignment = HorizontalAlignment.Stretch;
            _tab.Items.Add(iconWrapper);
            _tab.Items.Add(_title);

            Content = _tab;
        }

        /// <summary>
        /// The same four definition instances are reused every time IsSelected swaps the two column
        /// slots.
        /// </summary>
        private readonly ColumnDefinition _unSelectedIconColumnDefinition;
        private readonly ColumnDefinition _unSelectedTitleColumnDefinition;
        private readonly ColumnDefinition _selectedIconColumnDefinition;
        private readonly ColumnDefinition _selectedTitleColumnDefinition;

        public Color SelectedBackgroundColor { get; set; }
        public Color UnSelectedBackgroundColor { get; set; }

        public Color SelectedIconColor { get; set; }
        public Color UnSelectedIconColor { get; set; }
        public TextureRegion2D Icon
        {
            get => _icon.BackgroundRegion;
            set => _icon.BackgroundRegion = value;
        }

        public string Title
        {
            get => (string)_title.Content;
            set => _title.Content =  value;
        }

        public Color TitleColor
        {
            get => _title.TextColor;
            set => _title.TextColor = value;
        }

        public BitmapFont TitleFont
        {
            get => _title.Font;
            set => _title.Font = value;
        }

        private bool _isSelected;
        public bool IsSelected
        {
            get => _isSelected;
            set
            {
                // The setter reapplies colours and columns even when the value is unchanged.
                // Assigning it again therefore picks up colour properties changed after the first
                // assignment.
                _isSelected = value;
                if (IsSelected)
                {
                    _tab.BackgroundColor = SelectedBackgroundColor;
                    _icon.BackgroundColor = SelectedIconColor;
                    _title.IsVisible = true;
                    // Selected layout: a fixed 43-pixel icon column, with the title taking the
                    // rest of the width.
                    _tab.ColumnDefinitions[0] = _selectedIconColumnDefinition;
                    _tab.ColumnDefinitions[1] = _selectedTitleColumnDefinition;
                }
                else
                {
                    _tab.BackgroundColor = UnSelectedBackgroundColor;
                    _icon.BackgroundColor = UnSelectedIconColor;
                    _title.IsVisible = false;
                    // Unselected layout: the icon takes all the width, and the title column
                    // collapses to zero pixels.
                    _tab.ColumnDefinitions[0] = _unSelectedIconColumnDefinition;
                    _tab.ColumnDefinitions[1] = _unSelectedTitleColumnDefinition;
                }
            }
        }

        public TextureRegion2D TabBackgroundImage
        {
            get => _tab.BackgroundRegion; 
            set => _tab.BackgroundRegion = value;
        }
    }
}
