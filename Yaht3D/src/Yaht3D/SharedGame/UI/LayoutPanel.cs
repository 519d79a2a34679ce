/*
 * Base class for panels that arrange their children with a custom Layout pass run lazily from
 * OnUpdate. InvalidateMeasure clears a flag. The next update then calls Layout once over the
 * content area and marks the layout valid until the next invalidation. Panels stretch to fill
 * their parent by default and pass any new UI state tracker down to their children.
 */
using Microsoft.Xna.Framework;
using MonoGame.Extended;
using Yaht3D.SharedGame.UI.Core;

namespace Yaht3D.SharedGame.UI
{
    /// <summary>
    /// A control that has a customised layout using <see cref="Layout(IGuiContext, Rectangle)"/>
    /// </summary>
    public abstract class LayoutPanel : ItemsControl
    {
        /// <summary>
        /// Starts false, so the first update after construction always runs Layout.
        /// </summary>
        private bool _isLayoutValid;

        public LayoutPanel()
        {
            HorizontalAlignment = HorizontalAlignment.Stretch;
            VerticalAlignment = VerticalAlignment.Stretch;
        }

        protected abstract void Layout(IGuiContext context, Microsoft.Xna.Framework.Rectangle rectangle);

        public override IUIStateTracker UIStateTracker
        {
            get => base.UIStateTracker;
            set
            {
                // Each child receives the new tracker before this panel stores it.
                if (Children != null)
                {
                    foreach (var child in Children)
                    {
                        child.UIStateTracker = value;
                    }
                }

                base.UIStateTracker = value;
            }
        }

        /// <summary>
        /// Marks the custom layout stale as well as the base measurement, so the next OnUpdate lays
        /// out again.
        /// </summary>
        public override void InvalidateMeasure()
        {
            base.InvalidateMeasure();
            _isLayoutValid = false;
        }

        /// <summary>
        /// Overriden to update the value of <see cref="_isLayoutValid"/> to determine whether the <see cref="LayoutPanel"/> needs to re-run the custom <see cref="Layout(IGuiContext, Microsoft.Xna.Framework.Rectangle)"/> operation.
        /// </summary>
        /// <param name="context"></param>
        /// <param name="dt"></param>
        protected override void OnUpdate(IGuiContext context, float dt)
        {
            base.OnUpdate(context, dt);

            if (!_isLayoutValid)
            {
                // The rectangle starts at (0, 0) and has the content area's size, so Layout
                // computes positions relative to the content area. This is why Grid sums its
                // offsets from 0.
                Layout(context, new Rectangle(0, 0, ContentRectangle.Width, ContentRectangle.Height));
                _isLayoutValid = true;
            }
        }
    }
}
