/*
 * A bar over its background region: BarRegion is drawn over the left Progress (0..1) part of the
 * content area. Measures as its background region.
 */
using Microsoft.Xna.Framework;
using MonoGame.Extended;
using MonoGame.Extended.TextureAtlases;

namespace Yaht3D.SharedGame.UI.Core
{
    public class ProgressBar : Control
    {
        public override IList<Control> Children { get; } = EmptyList;

        public float Progress { get; set; }
        public TextureRegion2D BarRegion { get; set; }

        public override Size GetContentSize(IGuiContext context) =>
            BackgroundRegion == null ? Size.Empty : new Size(BackgroundRegion.Width, BackgroundRegion.Height);

        protected override void OnDraw(IGuiContext context, IGuiRenderer renderer, float deltaSeconds)
        {
            base.OnDraw(context, renderer, deltaSeconds);

            var area = ContentRectangle;
            var width = (int)(area.Width * MathHelper.Clamp(Progress, 0f, 1f));
            if (width > 0)
                renderer.DrawTexture(BarRegion, new Rectangle(area.X, area.Y, width, area.Height), Color.White * CachedActualOpacity);
        }
    }
}
