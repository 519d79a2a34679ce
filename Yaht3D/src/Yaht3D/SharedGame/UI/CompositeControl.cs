/*
 * Base for controls whose visuals come from a single template control. Setting Template makes it
 * the sole child, and InvalidateMeasure marks the control dirty. The next OnUpdate then parents,
 * sizes and positions the template inside the padding. The control's size is measured from the
 * template, and the template is drawn after the control's own base drawing.
 */
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using MonoGame.Extended;
using Yaht3D.SharedGame.UI.Core;

namespace Yaht3D.SharedGame.UI
{
    public abstract class CompositeControl : Control
    {
        Control _template;
        readonly List<Control> _children = new List<Control>();

        public abstract object Content { get; set; }
        
        protected bool IsDirty { get; set; }

        protected virtual Control Template
        {
            get => _template;
            set
            {
                if (_template != value)
                {
                    _template = value;

                    // Children always holds just the current template, replacing any earlier one.
                    _children.Clear();
                    _children.Add(_template);
                }
            }
        }
        
        public override IList<Control> Children => _children;

        public override void InvalidateMeasure()
        {
            base.InvalidateMeasure();
            IsDirty = true;
        }

        public override Size GetContentSize(IGuiContext context)
        {
            if (Template != null)
            {
                return Template.CalculateActualSize(context);
            }

            // With no template, the control contributes no content size.
            return Size.Empty;
        }

        protected override void OnUpdate(IGuiContext context, float deltaSeconds)
        {
            var template = Template;
            // Layout is redone only after InvalidateMeasure, not every frame.
            if (template != null && IsDirty)
            {
                template.Parent = this;
                template.ActualSize = ContentRectangle.Size;
                template.Position = new Point(Padding.Left, Padding.Top);
                template.InvalidateMeasure();
                IsDirty = false;
            }
        }

        public override void Draw(IGuiContext context, IGuiRenderer renderer, float deltaSeconds)
        {
            base.Draw(context, renderer, deltaSeconds);
            Template?.Draw(context, renderer, deltaSeconds);
        }
    }
}
