/*
 * Builds a link-style button whose content is a centred text label above a one-pixel line,
 * arranged in a 3x3 grid. The outer star rows and columns split spare space equally on each side.
 * The middle auto row and column shrink to the label's measured size, which keeps the text centred
 * in the button. One colour setter keeps the text and the line matching.
 */
using Yaht3D.SharedGame.ResolutionIndependence;
using Yaht3D.SharedGame.Resources;
using Yaht3D.SharedGame.UI.Core;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using MonoGame.Extended.Serialization.Json;

namespace Yaht3D.SharedGame.UI
{
    public class HyperlinkButton : ButtonControl
    {
        /// <summary>
        /// The one-pixel line drawn under the label text.
        /// </summary>
        readonly Box _underline;
        readonly Label _label;

        public HyperlinkButton(ContentManager content, string label, IResolutionAwareFonts resolutionAwareFonts)
        {
            //
            // content properties
            //
            _label = new Label(label)
            {
                Font = resolutionAwareFonts.LoadFont(StyleGuide.HyperlinkButtonFont),
                HorizontalAlignment = HorizontalAlignment.Centre,
            };
            // The label sits in the middle cell, where both tracks are Auto-sized. The centre
            // track therefore takes the label's measured size, and the star tracks on either side
            // split the rest.
            _label.SetAttachedProperty(Grid.ColumnProperty, 1);
            _label.SetAttachedProperty(Grid.RowProperty, 1);

            _underline = new Box()
            {
                Height = 1,
                VerticalAlignment = VerticalAlignment.Bottom,
                HorizontalAlignment = HorizontalAlignment.Stretch,
            };
            // The line spans all three columns, so it runs across the full button width rather
            // than only under the text. Bottom alignment in row 1 puts it at the base of the
            // label's row.
            _underline.SetAttachedProperty(Grid.ColumnProperty, 0);
            _underline.SetAttachedProperty(Grid.ColumnSpanProperty, 3);
            _underline.SetAttachedProperty(Grid.RowProperty, 1);

            //
            // button layout
            //
            var hyperlinkButtonContent = new Grid()
            {
                Name = "HyperlinkButtonContent",
            };

            // Equal star weights on both sides centre the label. The value 1 given to the Auto
            // column is not read by the Grid.
            hyperlinkButtonContent.ColumnDefinitions.Add(new ColumnDefinition(GridUnitType.Star, 1));
            hyperlinkButtonContent.ColumnDefinitions.Add(new ColumnDefinition(GridUnitType.Auto, 1));
            hyperlinkButtonContent.ColumnDefinitions.Add(new ColumnDefinition(GridUnitType.Star, 1));

            hyperlinkButtonContent.RowDefinitions.Add(new RowDefinition(GridUnitType.Star, 1));
            hyperlinkButtonContent.RowDefinitions.Add(new RowDefinition(GridUnitType.Auto, 1));
            hyperlinkButtonContent.RowDefinitions.Add(new RowDefinition(GridUnitType.Star, 1));

            hyperlinkButtonContent.Items.Add(_label);
            hyperlinkButtonContent.Items.Add(_underline);

            Content = hyperlinkButtonContent;
        }

        /// <summary>
        /// Sets the text and the underline to the same colour in one call.
        /// </summary>
        public void SetHyperlinkColor(Microsoft.Xna.Framework.Color color)
        {
            _underline.FillColor = color;
            _label.TextColor = color;
        }
    }
}
