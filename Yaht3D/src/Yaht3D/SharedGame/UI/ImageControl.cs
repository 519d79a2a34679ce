/*
 * An image control that measures itself as the pixel size of its BackgroundRegion and never has
 * child controls.
 */
using Microsoft.Xna.Framework;
using MonoGame.Extended;
using MonoGame.Extended.Collections;
using MonoGame.Extended.Gui;
using MonoGame.Extended.Gui.Controls;
using MonoGame.Extended.TextureAtlases;
using System.Collections.Generic;
using Yaht3D.SharedGame.UI.Core;

namespace Yaht3D.SharedGame.UI
{
    /// <summary>
    /// An image control
    /// </summary>
    public class ImageControl : Control
    {
        /// <summary>
        /// Returns the shared Control.EmptyList, so this control never has children.
        /// </summary>
        public override IList<Control> Children { get; } = Control.EmptyList;

        /// <summary>
        /// Calculates the content size. An image control will always return the size of its <see cref="Control.BackgroundRegion"/> at 1x1 scale. Scaling will scale the size calculation.
        /// </summary>
        /// <param name="context"></param>
        /// <returns></returns>
        public override Size GetContentSize(IGuiContext context)
        {
            // With no region set, the control measures as empty and adds nothing to an Auto row or
            // column in a Grid.
            if (BackgroundRegion != null)
            {
                return new Size(BackgroundRegion.Width, BackgroundRegion.Height);
            }

            return Size.Empty;
        }
    }
}
