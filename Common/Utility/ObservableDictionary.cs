/*
 * Wraps a private Dictionary and raises CollectionChanged for changes made through the indexer
 * setter and Remove, passing KeyValuePair items as the changed elements. The setter looks the key
 * up first, so it can send Replace with both the new and old pairs, or Add with the new pair. Each
 * event is raised after the dictionary is updated, so handlers already see the new state. Reads
 * through the getter, Values and ContainsKey raise nothing.
 */
using System.Collections.Generic;
using System.Collections.Specialized;

namespace Common.Utility
{
    /// <summary>
    /// A dictionary that raises CollectionChanged when a value is added, replaced or removed.
    /// </summary>
    public class ObservableDictionary<TKey, TValue> : INotifyCollectionChanged
    {
        private readonly Dictionary<TKey, TValue> _Items = new Dictionary<TKey, TValue>();

        public event NotifyCollectionChangedEventHandler CollectionChanged;

        public ICollection<TValue> Values => _Items.Values;

        public TValue this[TKey key]
        {
            get { return _Items[key]; }
            set
            {
                var newItem = new KeyValuePair<TKey, TValue>(key, value);
                if (_Items.TryGetValue(key, out var oldValue))
                {
                    _Items[key] = value;
                    // No equality check is made, so setting an existing key to the value it
                    // already holds still raises Replace.
                    OnCollectionChanged(new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Replace,
                        newItem, new KeyValuePair<TKey, TValue>(key, oldValue)));
                }
                else
                {
                    _Items[key] = value;
                    OnCollectionChanged(new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Add, newItem));
                }
            }
        }

        public bool ContainsKey(TKey key) => _Items.ContainsKey(key);

        public bool Remove(TKey key)
        {
            // A missing key returns false and raises no event.
            if (!_Items.TryGetValue(key, out var oldValue))
                return false;

            _Items.Remove(key);
            OnCollectionChanged(new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Remove,
                new KeyValuePair<TKey, TValue>(key, oldValue)));
            return true;
        }

        private void OnCollectionChanged(NotifyCollectionChangedEventArgs e)
        {
            CollectionChanged?.Invoke(this, e);
        }
    }
}
