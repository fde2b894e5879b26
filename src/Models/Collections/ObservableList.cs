/*
 * Lets a list be filled without one notification per item. Items go straight into the inner Items
 * list, which raises nothing, and a single reset then tells bindings to re-read everything.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.ComponentModel;

namespace VALSANEX.CheckIn.Models.Collections
{
    /// <summary>
    /// An observable collection that takes many items with a single reset notification.
    /// </summary>
    public class ObservableList<T> : ObservableCollection<T>
    {
        public void AddRange(IEnumerable<T> items)
        {
            foreach (var item in items)
            {
                Items.Add(item);
            }

            NotifyReset();
        }

        public void ResetWith(IEnumerable<T> items)
        {
            Items.Clear();
            AddRange(items);
        }

        private void NotifyReset()
        {
            OnPropertyChanged(new PropertyChangedEventArgs(nameof(Count)));
            // "Item[]" is the name bindings watch for indexer changes, the same one
            // ObservableCollection raises itself.
            OnPropertyChanged(new PropertyChangedEventArgs("Item[]"));
            OnCollectionChanged(new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Reset));
        }
    }
}
