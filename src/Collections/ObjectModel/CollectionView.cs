/*
 * Keeps a filtered, read-only live view of an ObservableCollection<T>, with items in source order.
 * The constructor fills the view and subscribes to the source's CollectionChanged and to every
 * item's PropertyChanged, so both collection edits and item property edits re-run the filter. An
 * item entering the view is inserted before the next source item already in it, which keeps the
 * order. Changes to the inner view are re-raised with this object as sender, and the IList
 * mutators throw NotSupportedException.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.ComponentModel;

namespace Common.Collections.ObjectModel
{
    public class CollectionView<T> : INotifyCollectionChanged, IList, ICollection, INotifyPropertyChanged, IReadOnlyList<T>
        where T : INotifyPropertyChanged
    {
        /// <summary>
        /// Source collection; its order decides where items are placed in the view.
        /// </summary>
        private ObservableCollection<T> coll;
        /// <summary>
        /// Items that pass the filter, in the same relative order as in the source.
        /// </summary>
        private ObservableCollection<T> coll_view;
        private Func<T, bool> filter;

        public CollectionView(ObservableCollection<T> coll, Func<T, bool> filter)
        {
            this.coll = coll;
            this.filter = filter;

            this.coll_view = new ObservableCollection<T>();
            foreach (T item in coll)
            {
                if (filter(item))
                {
                    coll_view.Add(item);
                }
                // Subscribed even when the filter rejects the item, so a later property change can
                // bring it into view.
                item.PropertyChanged += item_PropertyChanged;
            }
            coll.CollectionChanged += new NotifyCollectionChangedEventHandler(coll_CollectionChanged);
            coll_view.CollectionChanged += new NotifyCollectionChangedEventHandler(coll_view_CollectionChanged);
            ((INotifyPropertyChanged)coll_view).PropertyChanged += new PropertyChangedEventHandler(CollectionView_PropertyChanged);
        }

        /// <summary>
        /// Re-raises the inner view's property notifications, such as Count, with this object as
        /// sender.
        /// </summary>
        void CollectionView_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (PropertyChanged != null)
            {
                PropertyChanged(this, e);
            }
        }

        void coll_view_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            if (CollectionChanged != null)
            {
                CollectionChanged(this, e);
            }
        }

        /// <summary>
        /// Re-runs the filter after an item property changes. A rejected item is removed, which
        /// does nothing if it was already out, and an accepted item already in view stays put.
        /// Otherwise it goes before the first later source item that is in view; e.g. source [a, b,
        /// c, d], view [a, d], b now passing: c is absent and d is at view index 1, giving [a, b,
        /// d].
        /// </summary>
        private void item_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            T item = (T)sender;
            if (!filter(item))
            {
                coll_view.Remove(item);
                return;
            }
            if (coll_view.Contains(item))
            {
                return;
            }
            int index = coll.IndexOf(item);
            if (index >= 0)
            {
                for (int i = index + 1; i < coll.Count; i++)
                {
                    index = coll_view.IndexOf(coll[i]);
                    if (index >= 0)
                    {
                        coll_view.Insert(index, item);
                        return;
                    }
                }
            }
            // No later source item is in view, or the item isn't in the source, so it goes at the
            // end.
            coll_view.Add(item);
        }

        /// <summary>
        /// Subscribes to the item whether or not it passes, then places it by the same ordering
        /// rule as item_PropertyChanged, scanning the source items after startingIndex, which is
        /// the item's own source position.
        /// </summary>
        private void AddItem(T item, int startingIndex)
        {
            item.PropertyChanged += item_PropertyChanged;
            if (!filter(item))
            {
                return;
            }
            for (int i = startingIndex + 1; i < coll.Count; i++)
            {
                int index = coll_view.IndexOf(coll[i]);
                if (index >= 0)
                {
                    coll_view.Insert(index, item);
                    return;
                }
            }
            coll_view.Add(item);
        }

        private void coll_CollectionChanged(object sender, System.Collections.Specialized.NotifyCollectionChangedEventArgs e)
        {
            switch (e.Action)
            {
                case NotifyCollectionChangedAction.Add:
                    {
                        // ObservableCollection<T> raises single-item Add, Remove and Replace
                        // events, so only the first item is read.
                        AddItem((T)e.NewItems[0], e.NewStartingIndex);
                        return;
                    }
                case NotifyCollectionChangedAction.Remove:
                    {
                        T item = (T)e.OldItems[0];
                        item.PropertyChanged -= item_PropertyChanged;
                        coll_view.Remove(item);
                        return;
                    }
                case NotifyCollectionChangedAction.Replace:
                    {
                        T item = (T)e.OldItems[0];
                        item.PropertyChanged -= item_PropertyChanged;
                        // An old item that was out of view leaves no slot to reuse, so the new
                        // item is placed like an added one.
                        int index = coll_view.IndexOf(item);
                        if (index < 0)
                        {
                            AddItem((T)e.NewItems[0], e.NewStartingIndex);
                            return;
                        }
                        item = (T)e.NewItems[0];
                        item.PropertyChanged += item_PropertyChanged;
                        if (filter(item))
                        {
                            // The new item takes the old one's view slot, which keeps source order
                            // because both sat at the same source index.
                            coll_view[index] = item;
                            return;
                        }
                        coll_view.RemoveAt(index);
                        return;
                    }
                case NotifyCollectionChangedAction.Reset:
                    throw new NotImplementedException();
                case NotifyCollectionChangedAction.Move:
                    break;
            }
        }

        public event NotifyCollectionChangedEventHandler CollectionChanged;
        public int Add(object value)
        {
            throw new NotSupportedException();
        }

        public void Clear()
        {
            throw new NotSupportedException();
        }

        /// <summary>
        /// Casts to T, so a value of another type throws InvalidCastException.
        /// </summary>
        public bool Contains(object value)
        {
            return coll_view.Contains((T)value);
        }

        public int IndexOf(object value)
        {
            return coll_view.IndexOf((T)value);
        }

        public void Insert(int index, object value)
        {
            throw new NotSupportedException();
        }

        public bool IsFixedSize
        {
            get { return false; }
        }

        /// <summary>
        /// Reports read-only because the view changes only through the source and its items.
        /// </summary>
        public bool IsReadOnly
        {
            get { return true; }
        }

        public void Remove(object value)
        {
            throw new NotSupportedException();
        }

        public void RemoveAt(int index)
        {
            throw new NotSupportedException();
        }

        object IList.this[int index]
        {
            get
            {
                return coll_view[index];
            }
            set
            {
                throw new NotSupportedException();
            }
        }

        public void CopyTo(Array array, int index)
        {
            throw new NotSupportedException();
        }

        public int Count
        {
            get { return coll_view.Count; }
        }

        public bool IsSynchronized
        {
            // Synchronization comes from the source collection, not from the inner view.
            get { return ((ICollection)coll).IsSynchronized; }
        }

        public object SyncRoot
        {
            get { return ((ICollection)coll).SyncRoot; }
        }

        public IEnumerator<T> GetEnumerator()
        {
            return coll_view.GetEnumerator();
        }

        System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
        {
            return coll_view.GetEnumerator();
        }

        public T this[int index]
        {
            get { return coll_view[index]; }
        }

        public event PropertyChangedEventHandler PropertyChanged;
    }
}
