// Stand-in for MonoGame.Extended.Collections.Pool<T>: reuses freed objects instead of allocating new ones.
namespace MonoGame.Extended.Collections
{
    public class Pool<T> where T : class
    {
        private readonly Func<T> _createItem;
        private readonly Action<T> _resetItem;
        private readonly int _maximum;
        private readonly Stack<T> _freeItems;

        public Pool(Func<T> createItem, Action<T> resetItem, int capacity = 16, int maximum = int.MaxValue)
        {
            _createItem = createItem;
            _resetItem = resetItem;
            _maximum = maximum;
            _freeItems = new Stack<T>(capacity);
        }

        /// <summary>A freed item when there is one, else a new one.</summary>
        public T Obtain() => _freeItems.Count > 0 ? _freeItems.Pop() : _createItem();

        /// <summary>Resets the item and keeps it for reuse, up to maximum kept items.</summary>
        public void Free(T item)
        {
            _resetItem(item);
            if (_freeItems.Count < _maximum)
                _freeItems.Push(item);
        }
    }
}
