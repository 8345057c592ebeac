using System.Collections;
using System.ComponentModel;

namespace Common.Utility
{
    /// <summary>
    /// A BindingList that also holds the items selected in the view.
    /// </summary>
    public class MultiSelectBindingList<T> : BindingList<T>
    {
        /// <summary>
        /// The selected items. The view refills it and then raises one
        /// ListChangedType.Reset, the only change that handlers react to.
        /// </summary>
        public BindingList<T> SelectedItems { get; } = new BindingList<T>();

        /// <summary>
        /// Replaces the selected items and raises a single Reset.
        /// </summary>
        /// <param name="items">The items now selected in the view.</param>
        public void SetSelectedItems(IEnumerable items)
        {
            SelectedItems.RaiseListChangedEvents = false;
            SelectedItems.Clear();
            foreach (T item in items)
                SelectedItems.Add(item);
            SelectedItems.RaiseListChangedEvents = true;
            SelectedItems.ResetBindings();
        }
    }
}
