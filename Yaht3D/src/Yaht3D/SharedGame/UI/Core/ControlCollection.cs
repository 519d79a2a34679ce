/*
 * The child list of an items control: adding a control makes the owner its parent, removing one
 * clears it, and any change makes the owner lay out again.
 */
using System.Collections.ObjectModel;

namespace Yaht3D.SharedGame.UI.Core
{
    public class ControlCollection : Collection<Control>
    {
        private readonly Control _owner;

        public ControlCollection(Control owner)
        {
            _owner = owner;
        }

        protected override void InsertItem(int index, Control item)
        {
            item.Parent = _owner;
            base.InsertItem(index, item);
            _owner.InvalidateMeasure();
        }

        protected override void SetItem(int index, Control item)
        {
            this[index].Parent = null;
            item.Parent = _owner;
            base.SetItem(index, item);
            _owner.InvalidateMeasure();
        }

        protected override void RemoveItem(int index)
        {
            this[index].Parent = null;
            base.RemoveItem(index);
            _owner.InvalidateMeasure();
        }

        protected override void ClearItems()
        {
            foreach (var item in this)
                item.Parent = null;
            base.ClearItems();
            _owner.InvalidateMeasure();
        }
    }
}
