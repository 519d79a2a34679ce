/*
 * Draws a solid rectangle of FillColor, scaled by the control's cached opacity, with no children;
 * its content size is simply its own Width and Height.
 */
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using MonoGame.Extended;
using Yaht3D.SharedGame.UI.Core;

namespace Yaht3D.SharedGame.UI;

public class Box : Control
{
    public override IList<Control> Children { get; } = EmptyList;

    public Color FillColor { get; set; } = Color.White;

    public override Size GetContentSize(IGuiContext context)
    {
        return new Size(Width, Height);
    }

    protected override void OnDraw(IGuiContext context, IGuiRenderer renderer, float deltaSeconds)
    {
        renderer.FillRectangle(ContentRectangle, FillColor * CachedActualOpacity);
    }
}
