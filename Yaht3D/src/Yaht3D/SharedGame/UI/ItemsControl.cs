/*
 * Base class for controls that hold a list of child controls, exposed as both Items and Children.
 */
using MonoGame.Extended;
using System.Collections.Generic;
using Yaht3D.SharedGame.UI.Core;

namespace Yaht3D.SharedGame.UI
{
    public abstract class ItemsControl : Control
    {
        protected ItemsControl()
        {
            // The collection receives this control as its owner, and Children returns this same
            // instance.
            Items = new ControlCollection(this);
        }

        public override IList<Control> Children => Items;

        public ControlCollection Items { get; }
    }
}
