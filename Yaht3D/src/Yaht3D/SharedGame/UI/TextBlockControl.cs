/*
 * A childless control that holds a Text string and reports its own Width and Height as its content
 * size. Its update defers to the base control, and its draw step renders nothing.
 */
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using MonoGame.Extended;
using Yaht3D.SharedGame.UI.Core;

namespace Yaht3D.SharedGame.UI
{
    public class TextBlockControl : Control
    {
        private int textHeight;

        public override IList<Control> Children { get; } = EmptyList;

        public TextBlockControl()
        {
        }

        public string Text { get; set; }

        protected override void OnUpdate(IGuiContext context, float dt)
        {
            base.OnUpdate(context, dt);
        }

        protected override void OnDraw(IGuiContext context, IGuiRenderer renderer, float deltaSeconds)
        {
            
        }

        

        /// <summary>
        /// Splits the text at each "\r\n", so text without one yields a single line. A null text
        /// throws on the Split call.
        /// </summary>
        private List<string> WrapText(SpriteFont spriteFont, string text, float maxLineWidth)
        {
            return new List<string>(text.Split(new []{"\r\n"}, System.StringSplitOptions.None));
        }

        public override Size GetContentSize(IGuiContext context)
        {
            return new Size(Width, Height);
        }
    }

}
