/*
 * Lays out a rules screen as a two-row grid. The auto-sized top row holds a home button bar with
 * its bottom line, and an empty placeholder grid fills the rest. The home button click is raised
 * as BackButtonClicked, and ScrollViewPlaceholder is public so other code can fill the content
 * area.
 */
using Microsoft.Xna.Framework.Content;
using Yaht3D.SharedGame.UI;
using Yaht3D.SharedGame.UI.Core;
using System;

namespace Yaht3D.SharedGame.Screens.Rules
{
    public class RulesScreenControl : ContentControl
    {
        public Control ScrollViewPlaceholder { get; private set; }
        public event EventHandler BackButtonClicked;

        public RulesScreenControl(ContentManager content)
        {
            HorizontalAlignment = HorizontalAlignment.Stretch;
            VerticalAlignment = VerticalAlignment.Stretch;

            var buttonBar = UiFactory.MakeDefaultButtonBar(content, BarButtons.Home);
            buttonBar.HomeButtonClicked += (sender, args) =>
            {
                BackButtonClicked?.Invoke(this, EventArgs.Empty);
            };
            // The bar and the line both go in row 0, so they are stacked in the same cell.
            buttonBar.SetAttachedProperty("Row", 0);

            var line = UiFactory.MakeButtonBarBottomLine();
            line.SetAttachedProperty("Row", 0);

            ScrollViewPlaceholder = new Grid();
            ScrollViewPlaceholder.SetAttachedProperty("Row", 1);

            var grid = new Grid();
            grid.RowDefinitions.Add(RowDefinition.CreateAutoRow());
            grid.RowDefinitions.Add(new RowDefinition(GridUnitType.Star, 1));

            grid.Items.Add(buttonBar);
            grid.Items.Add(line);
            grid.Items.Add(ScrollViewPlaceholder);

            Content = grid;
        }
    }
}
