/*
 * Hosts one piece of content, which is either a child control or any other object shown as text.
 * Setting Content rebuilds Children and flags a change. OnUpdate then lays a child control into
 * the padded content area, or marks the cached text layout as stale, and OnDraw recomputes that
 * layout lazily before drawing the text. Measuring follows the same split: a child control reports
 * its own size, and anything else is measured as its ToString text using the control's font or the
 * context default.
 */
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using MonoGame.Extended;
using Yaht3D.SharedGame.Extensions;
using Yaht3D.SharedGame.UI.Core;

namespace Yaht3D.SharedGame.UI
{
    public class ContentControl : Control
    {
        readonly List<Control> _children = new List<Control>();
        object _content;
        /// <summary>
        /// Starts true so the first update lays out content set in the constructor or initialiser.
        /// </summary>
        protected bool _contentChanged = true;
        TextInfo _textInfo;
        /// <summary>
        /// Starts true so the first draw of text always computes its layout.
        /// </summary>
        bool _textInfoIsInvalid = true;

        public ContentControl() { }

        public object Content
        {
            get => _content;
            set
            {
                // Equals avoids a reset when the same value is assigned again, so an unchanged
                // string set every frame does not force a text re-layout.
                if (!Equals(_content, value))
                {
                    _content = value;
                    _contentChanged = true;

                    _children.Clear();
                    // Content that is not a control leaves Children empty, so only controls take
                    // part in child traversal.
                    if (_content is Control childControl)
                    {
                        _children.Add(childControl);
                    }
                }
            }
        }

        public override void InvalidateMeasure()
        {
            base.InvalidateMeasure();
            _contentChanged = true;
        }
			
        public override IList<Control> Children => _children;

        public override IUIStateTracker UIStateTracker
        {
            get => base.UIStateTracker;
            set
            {
                // Pushes the tracker down to a child control so it shares this control's state
                // tracker.
                if (Content != null)
                {
                    if (Content is Control control)
                    {
                        control.UIStateTracker = value;
                    }
                }

                base.UIStateTracker = value;
            }
        }

        public override Size GetContentSize(IGuiContext context)
        {
            if (Content == null)
            {
                return Size.Empty;
            }

            var controlContent = Content as Control;
            if (controlContent != null)
            {
                return controlContent.CalculateActualSize(context);
            }

            var stringContent = Content?.ToString();
            var size = (Font ?? context.DefaultFont).MeasureStringAccountForScaling(stringContent);

            // Adding 0.5 before truncating rounds to the nearest pixel, so 12.6 by 20.4 becomes 13
            // by 20.
            return new Size((int)(size.Width + 0.5f), (int)(size.Height + 0.5f));
        }

        protected override void OnUpdate(IGuiContext context, float dt)
        {
            base.OnUpdate(context, dt);

            if (_contentChanged)
            {
                if (_content is Control childControl)
                {
                    childControl.Parent = this;
                    childControl.ActualSize = ContentRectangle.Size;
                    childControl.Position = new Point(Padding.Left, Padding.Top);
                    childControl.InvalidateMeasure();

                    _contentChanged = false;
                }
                else
                {
                    // Text layout is not recomputed here; this flag makes OnDraw rebuild it on the
                    // next draw.
                    _textInfoIsInvalid = true;
                }

                _contentChanged = false;
            }
        }
        
        protected override void OnDraw(IGuiContext context, IGuiRenderer renderer, float deltaSeconds)
        {
            base.OnDraw(context, renderer, deltaSeconds);

            var contentIsControl = Content is Control;
            if (contentIsControl == false)
            {
                string text = Content?.ToString();

                if (string.IsNullOrEmpty(text) == false)
                {
                    // Text info is computed only when invalid, so after a content or measure
                    // change OnUpdate must run before the new layout is used.
                    if (_textInfoIsInvalid)
                    {
                        _textInfoIsInvalid = false;
                        GetTextInfo(context, text, ContentRectangle, HorizontalTextAlignment, VerticalTextAlignment, out _textInfo);
                    }
                    if (string.IsNullOrWhiteSpace(_textInfo.Text) == false)
                    {
                        // Opacity is applied by multiplying the text colour by the cached actual
                        // opacity.
                        renderer.DrawText(_textInfo.Font, text, _textInfo.Position + TextOffset, TextColor * CachedActualOpacity, _textInfo.ClippingRectangle);
                    }
                }
            }
        }
    }
}
