/*
 * A text label that stores its text as the Content of a ContentControl and left-aligns it.
 */
using Microsoft.Xna.Framework;
using MonoGame.Extended;
using MonoGame.Extended.Serialization.Json;
using Yaht3D.SharedGame.UI.Core;

namespace Yaht3D.SharedGame.UI
{
    /// <summary>
    /// A simple text label control. It automatically sizes to the contents of its text string or <see cref="Control"/> content.
    /// </summary>
    public class Label : ContentControl
    {
        /// <summary>
        /// Constructs a blank label
        /// </summary>
        public Label()
        {
            // A call to `new Label()` picks this parameterless constructor and leaves Content
            // unset. Only the text overload replaces null with an empty string.
            HorizontalTextAlignment = HorizontalAlignment.Left;
        }

        /// <summary>
        /// Constructs a label with the supplied static text
        /// </summary>
        /// <param name="text"></param>
        public Label(string text = null)
        {
            // A null argument becomes an empty string, so a label built through this constructor
            // never has null Content.
            Content = text ?? string.Empty;

            HorizontalTextAlignment = HorizontalAlignment.Left;
        }

    }
}
