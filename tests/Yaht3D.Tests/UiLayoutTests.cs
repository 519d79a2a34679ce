/*
 * Lays out grids, stack panels and a button and checks the pixel rectangles and the click handling
 * that the UI core produces. LayOut places a control in a full-size rectangle and updates it once
 * before the test reads bounding rectangles. The click test drives a UIManager with hand-built
 * mouse states. It goes through a viewport adapter that maps screen pixels to virtual pixels one
 * to one.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Input.Touch;
using MonoGame.Extended.BitmapFonts;
using MonoGame.Extended.ViewportAdapters;
using Xunit;
using Yaht3D.SharedGame.Framework;
using Yaht3D.SharedGame.UI;
using Yaht3D.SharedGame.UI.Core;

namespace Yaht3D.Tests
{
    public class UiLayoutTests
    {
        /// <summary>
        /// Supplies a null DefaultFont; the boxes and button here are sized only from explicit
        /// widths, heights, margins and alignments.
        /// </summary>
        private class Context : IGuiContext
        {
            public BitmapFont DefaultFont => null;
        }

        /// <summary>Screen pixels are virtual pixels.</summary>
        private class IdentityViewportAdapter : ViewportAdapter
        {
            /// <summary>
            /// A 320 by 480 viewport with identity scale, so a click at screen (x, y) lands at
            /// virtual (x, y).
            /// </summary>
            public IdentityViewportAdapter() : base(null) { }
            public override int VirtualWidth => 320;
            public override int VirtualHeight => 480;
            public override int ViewportWidth => 320;
            public override int ViewportHeight => 480;
            public override Matrix GetScaleMatrix() => Matrix.Identity;
            public override Point PointToScreen(int x, int y) => new(x, y);
        }

        private static void LayOut(Control control, int width, int height)
        {
            var context = new Context();
            // The control gets the whole width by height rectangle at the origin, then one Update
            // with zero elapsed time runs before the test reads bounding rectangles.
            LayoutHelper.PlaceControl(context, control, 0, 0, width, height);
            control.Update(context, 0f);
        }

        [Fact]
        public void GridSizesAutoPixelAndStarRowsAndPlacesChildrenInThem()
        {
            var auto = new Box { Width = 50, Height = 30, Margin = new(5, 2, 0, 3) };
            var pixel = new Box { HorizontalAlignment = HorizontalAlignment.Stretch, VerticalAlignment = VerticalAlignment.Stretch };
            var star = new Box { HorizontalAlignment = HorizontalAlignment.Stretch, VerticalAlignment = VerticalAlignment.Stretch };
            pixel.SetAttachedProperty(Grid.RowProperty, 1);
            star.SetAttachedProperty(Grid.RowProperty, 2);
            var grid = new Grid { Items = { auto, pixel, star } };
            // Row 0 is auto, row 1 is 40 pixels and row 2 takes the space that remains.
            grid.RowDefinitions.AddRange(RowDefinition.CreateAutoRow(), new RowDefinition(GridUnitType.Pixel, 40), new RowDefinition(GridUnitType.Star, 1));

            LayOut(grid, 320, 480);

            // The auto row is the child's 30 plus its top and bottom margins 2 and 3, so 35; the
            // child sits at its margin offset (5, 2) at its own 50 by 30 size.
            Assert.Equal(new Rectangle(5, 2, 50, 30), auto.BoundingRectangle);
            // The pixel row starts at 35 and is 40 tall; the star row starts at 75 and gets 480 -
            // 75 = 405, and both children stretch to the full 320 width.
            Assert.Equal(new Rectangle(0, 35, 320, 40), pixel.BoundingRectangle);
            Assert.Equal(new Rectangle(0, 75, 320, 405), star.BoundingRectangle);
        }

        [Fact]
        public void StackPanelStacksItsChildrenWithSpacing()
        {
            var panel = new StackPanel { Spacing = 5 };
            foreach (var height in new[] { 10, 20, 30 })
                panel.Items.Add(new Box { Width = 40, Height = height });

            LayOut(panel, 320, 480);

            // Each child starts after the previous one's height plus 5 spacing: 0, then 10+5 = 15,
            // then 15+20+5 = 40; the content height is 10+20+30 plus two gaps, 70.
            Assert.Equal(new[] { 0, 15, 40 }, panel.Items.Select(c => c.BoundingRectangle.Y));
            Assert.Equal(70, panel.GetContentSize(new Context()).Height);
        }

        [Fact]
        public void ClickInsideAButtonRaisesClickedAndOneOutsideDoesNot()
        {
            // The margin puts the button at x 10 to 110 and y 20 to 60, so (50, 30) is inside it
            // and (200, 30) is outside.
            var button = new ButtonControl { Width = 100, Height = 40, Margin = new(10, 20, 0, 0) };
            var clicks = 0;
            button.Clicked += (s, e) => clicks++;
            var ui = new UIManager(null, new IdentityViewportAdapter(), null);
            ui.SetRootLayoutPanel(new Grid { Items = { button } });
            // One update runs before any click, so the root panel is laid out and the button has a
            // rectangle to hit-test against.
            ui.Update(new GameTime());

            Click(ui, 50, 30);
            Assert.Equal(1, clicks);

            Click(ui, 200, 30);
            Assert.Equal(1, clicks);
        }

        private static void Click(UIManager ui, int x, int y)
        {
            var up = new MouseState(x, y, 0, ButtonState.Released, ButtonState.Released, ButtonState.Released, ButtonState.Released, ButtonState.Released);
            var down = new MouseState(x, y, 0, ButtonState.Pressed, ButtonState.Released, ButtonState.Released, ButtonState.Released, ButtonState.Released);
            // A click is two input frames, released to pressed and then pressed to released; the
            // test expects exactly one Clicked for each such pair inside the button.
            foreach (var (last, current) in new[] { (up, down), (down, up) })
            {
                // An empty touch collection means only the mouse states supply input.
                var input = new InputState { LastMouseState = last, CurrentMouseState = current, TouchState = new TouchCollection(Array.Empty<TouchLocation>()) };
                ui.HandleInput(input, new GameTime());
            }
        }
    }
}
