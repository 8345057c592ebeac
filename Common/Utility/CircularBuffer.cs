using System.Collections.Generic;

namespace Common.Utility
{
    /// <summary>
    /// A buffer of limited capacity. Index 0 is the newest item;
    /// once the buffer is full, adding an item drops the oldest.
    /// </summary>
    public class CircularBuffer<T>
    {
        private readonly int _Capacity;
        private readonly List<T> _Items;

        public CircularBuffer(int capacity)
        {
            _Capacity = capacity;
            _Items = new List<T>(capacity);
        }

        public int Count => _Items.Count;

        /// <summary>
        /// Gets an item by its age, 0 being the newest.
        /// </summary>
        public T this[int index] => _Items[index];

        /// <summary>
        /// Puts an item at index 0.
        /// </summary>
        public void Enqueue(T item)
        {
            _Items.Insert(0, item);
            if (_Items.Count > _Capacity)
                _Items.RemoveAt(_Items.Count - 1);
        }

        public void RemoveAt(int index)
        {
            _Items.RemoveAt(index);
        }
    }
}
