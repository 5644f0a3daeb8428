/*
 * Exposes an ObservableCollection<T1> as change notifications about T2 values, without keeping any
 * converted list. Each source change is rebuilt with its items passed through convert, which also
 * receives each item's source index, and is re-raised with this object as sender. PropertyChanged
 * from the source, such as Count, is forwarded unchanged.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.ComponentModel;

namespace Common.Collections.ObjectModel
{
    public class ObservableCollectionWrapper<T1, T2> : INotifyCollectionChanged, INotifyPropertyChanged
    {
        private ObservableCollection<T1> collection;
        /// <summary>
        /// Maps a source item and its source index to the item reported in events.
        /// </summary>
        private Func<T1, int, T2> convert;

        public ObservableCollectionWrapper(ObservableCollection<T1> collection, Func<T1, int, T2> convert)
        {
            this.collection = collection;
            this.convert = convert;

            ((INotifyPropertyChanged)this.collection).PropertyChanged += new PropertyChangedEventHandler(ObservableCollection_PropertyChanged);
            this.collection.CollectionChanged += new NotifyCollectionChangedEventHandler(ObservableCollection_CollectionChanged);
        }

        /// <summary>
        /// Builds converted copies of the new and old items, each numbered from its starting index,
        /// and raises the change with them at the source's indexes. A list the event lacks, such as
        /// a Remove's new items, stays null.
        /// </summary>
        void ObservableCollection_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            // With no subscribers, nothing is converted.
            if (CollectionChanged != null)
            {
                int index = e.NewStartingIndex;
                List<T2> newItems = null;
                if (e.NewItems != null)
                {
                    newItems = new List<T2>(e.NewItems.Count);
                    foreach (T1 item in e.NewItems)
                    {
                        // Example: an Add of one item at index 3 calls convert(item, 3); a second
                        // item in the same event would get 4.
                        newItems.Add(convert(item, index++));
                    }
                }
                index = e.OldStartingIndex;
                List<T2> oldItems = null;
                if (e.OldItems != null)
                {
                    oldItems = new List<T2>(e.OldItems.Count);
                    foreach (T1 item in e.OldItems)
                    {
                        oldItems.Add(convert(item, index++));
                    }
                }
                switch (e.Action)
                {
                    case NotifyCollectionChangedAction.Add:
                        CollectionChanged(this, new NotifyCollectionChangedEventArgs(e.Action, newItems, e.NewStartingIndex));
                        break;
                    case NotifyCollectionChangedAction.Remove:
                        CollectionChanged(this, new NotifyCollectionChangedEventArgs(e.Action, oldItems, e.OldStartingIndex));
                        break;
                    case NotifyCollectionChangedAction.Replace:
                        // Replace reports the new index only; for ObservableCollection<T> it
                        // equals the old one.
                        CollectionChanged(this, new NotifyCollectionChangedEventArgs(e.Action, newItems, oldItems, e.NewStartingIndex));
                        break;
                    case NotifyCollectionChangedAction.Move:
                        // Move reports the items converted at their new index together with both
                        // indexes; the old list is not used.
                        CollectionChanged(this, new NotifyCollectionChangedEventArgs(e.Action, newItems, e.NewStartingIndex, e.OldStartingIndex));
                        break;
                    case NotifyCollectionChangedAction.Reset:
                        // Reset carries no items, so the converted lists are dropped.
                        CollectionChanged(this, new NotifyCollectionChangedEventArgs(e.Action));
                        break;
                }
            }
        }

        /// <summary>
        /// Forwards the source's property notifications, e.g. Count and Item[], with this object as
        /// sender.
        /// </summary>
        void ObservableCollection_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (PropertyChanged != null)
            {
                PropertyChanged(this, e);
            }
        }

        public event PropertyChangedEventHandler PropertyChanged;
        public event NotifyCollectionChangedEventHandler CollectionChanged;
    }
}
