/*
 * Lays out buttons in three horizontal rows with 9-pixel spacing, anchored left, centre and right
 * across a stretched bar. All three stack panels go into the same single cell of one grid and
 * overlap, so only their alignments separate them. Callers add controls through AddButton with a
 * placement, and the bar reports the grid's computed size as its content size.
 */
using MonoGame.Extended;
using Yaht3D.SharedGame.UI.Core;
using Orientation = MonoGame.Extended.Gui.Orientation;

namespace Yaht3D.SharedGame.UI
{
    public class ButtonBar : ContentControl
    {
        private readonly Grid _rootGrid = new Grid();
        private readonly StackPanel _leftStackPanel = new StackPanel();
        private readonly StackPanel _middleStackPanel = new StackPanel();
        private readonly StackPanel _rightStackPanel = new StackPanel();
        private bool _isDirty;


        public ButtonBar()
        {
            HorizontalAlignment = HorizontalAlignment.Stretch;


            _leftStackPanel.HorizontalAlignment = HorizontalAlignment.Left;
            _leftStackPanel.VerticalAlignment = VerticalAlignment.Top;
            _leftStackPanel.Orientation = Orientation.Horizontal;
            _leftStackPanel.Spacing = 9;


            _middleStackPanel.HorizontalAlignment = HorizontalAlignment.Centre;
            _middleStackPanel.VerticalAlignment = VerticalAlignment.Top;
            _middleStackPanel.Orientation = Orientation.Horizontal;
            _middleStackPanel.Spacing = 9;

            _rightStackPanel.HorizontalAlignment = HorizontalAlignment.Right;
            _rightStackPanel.VerticalAlignment = VerticalAlignment.Top;
            _rightStackPanel.Orientation = Orientation.Horizontal;
            _rightStackPanel.Spacing = 9;


            _rootGrid.Items.Add(_leftStackPanel);
            _rootGrid.Items.Add(_middleStackPanel);
            _rootGrid.Items.Add(_rightStackPanel);
            // The Auto row sizes to the tallest panel, and the single star column takes the whole
            // width the stretched bar is given.
            _rootGrid.RowDefinitions.Add(new RowDefinition(GridUnitType.Auto, 0d));
            _rootGrid.ColumnDefinitions.Add(new ColumnDefinition(GridUnitType.Star, 1d));

            Content = _rootGrid;
        }

        public void AddButton(Control control, ButtonBarPlacement placement)
        {
            // A placement other than Left, Centre or Right matches no case, so the control is not
            // added anywhere.
            switch (placement)
            {               
                case ButtonBarPlacement.Left:
                    _leftStackPanel.Items.Add(control);
                    break;
                case ButtonBarPlacement.Centre:
                    _middleStackPanel.Items.Add(control);
                    break;
                case ButtonBarPlacement.Right:
                    _rightStackPanel.Items.Add(control);
                    break;
            }
        }

        public override Size GetContentSize(IGuiContext context)
        {
            // Delegates to the grid, which sizes its Auto row from its panels, so the bar's height
            // follows its tallest panel.
            return _rootGrid.CalculateActualSize(context);
        }
    }
}
