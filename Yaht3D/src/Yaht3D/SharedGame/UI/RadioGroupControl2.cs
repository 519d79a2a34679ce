/*
 * Base for radio groups that holds the selected and unselected colours. The generic group reads
 * them as each button's normal colour.
 */
using Yaht3D.SharedGame.UI.Core;
using Microsoft.Xna.Framework;
using MonoGame.Extended.Gui.Controls;

namespace Yaht3D.SharedGame.UI
{
    public class RadioGroupControl2 : ContentControl
    {
        public Color SelectedColor { get; set; }

        public Color UnSelectedColor { get; set; }
    }
}
