/*
 * Presents an observable IList without its first skip items: view index i maps to source index i +
 * skip, and reads and writes go straight to the source. No items are copied; Count, the indexer
 * and enumeration read the source each time. Source CollectionChanged events are translated to
 * view indexes and re-raised with this object as sender.
 */
using System;
using System.Collections;
using System.Collections.Specialized;
using System.Linq;

namespace Common.Collections.ObjectModel
{
    public class Skip : IList, INotifyCollectionChanged
    {
        /// <summary>
        /// Number of leading source items hidden; view index 0 is source index skip.
        /// </summary>
        private int skip;
        private IList coll;

        /// <summary>
        /// Subscribes before storing the fields; the cast throws if the list doesn't implement
        /// INotifyCollectionChanged.
        /// </summary>
        public Skip(IList list, int skip)
        {
            ((INotifyCollectionChanged)list).CollectionChanged += new NotifyCollectionChangedEventHandler(coll_CollectionChanged);
            this.skip = skip;
            this.coll = list;
        }

        /// <summary>
        /// Translates source events to view indexes. A change inside the hidden prefix shifts items
        /// across the view's start, so the event reports the items that crossed it at index 0.
        /// </summary>
        private void coll_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            if (CollectionChanged != null)
            {
                NotifyCollectionChangedEventArgs ea;
                switch (e.Action)
                {
                    case NotifyCollectionChangedAction.Add:
                        if (e.NewStartingIndex >= this.skip)
                        {
                            // Example: with skip 2, an Add at source index 5 is reported at view
                            // index 3.
                            ea = new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Add, e.NewItems, e.NewStartingIndex - this.skip);
                        }
                        else
                        {
                            // Read after the insert, so with skip 2 and one item added at 0, the
                            // item now at source index 2, pushed out of the prefix, is reported as
                            // added at 0.
                            ea = new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Add, coll.Cast<object>().Skip(skip).Take(e.NewItems.Count).ToList(), 0);
                        }
                        break;
                    case NotifyCollectionChangedAction.Move:
                        throw new NotImplementedException();
                    case NotifyCollectionChangedAction.Remove:
                        if (e.OldStartingIndex >= this.skip)
                        {
                            ea = new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Remove, e.OldItems, e.OldStartingIndex - this.skip);
                        }
                        else
                        {
                            // Reads the list after the change, so these are the items the removal
                            // pulled out of view, which now end the hidden prefix.
                            ea = new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Remove, coll.Cast<object>().Skip(skip - e.OldItems.Count).Take(e.OldItems.Count).ToList(), 0);
                        }
                        break;
                    case NotifyCollectionChangedAction.Replace:
                        if (e.NewStartingIndex >= this.skip)
                        {
                            // The whole range lies past the prefix, so only the index shifts.
                            ea = new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Replace, e.NewItems, e.OldItems, e.OldStartingIndex - this.skip);
                        }
                        else if (e.NewStartingIndex + e.NewItems.Count > this.skip)
                        {
                            // Number of replaced items inside the prefix; e.g. skip 3 and two
                            // items replaced from index 2 give s = 1, so only the second pair is
                            // reported, at view index 0.
                            int s = this.skip - e.NewStartingIndex;
                            ea = new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Replace, e.NewItems.Cast<object>().Skip(s).ToList(), e.OldItems.Cast<object>().Skip(s).ToList(), 0);
                        }
                        else
                        {
                            // The replacement lies entirely within the hidden prefix, so nothing
                            // visible changed and no event is raised.
                            ea = null;
                        }
                        break;
                    case NotifyCollectionChangedAction.Reset:
                        ea = new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Reset);
                        break;
                    default:
                        throw new NotImplementedException();
                }
                if (ea != null)
                {
                    CollectionChanged(this, ea);
                }
            }
        }

        public event NotifyCollectionChangedEventHandler CollectionChanged;

        public void Clear()
        {
            throw new NotSupportedException();
        }

        /// <summary>
        /// Appends to the source, so the result is the source's index, with no offset applied.
        /// </summary>
        public int Add(object value)
        {
            return this.coll.Add(value);
        }

        public bool Contains(object value)
        {
            return IndexOf(value) >= 0;
        }

        public int IndexOf(object value)
        {
            // Subtracts the offset from the source index, so an item in the hidden prefix or an
            // absent one gives a negative value, which Contains treats as not found.
            return this.coll.IndexOf(value) - this.skip;
        }

        public void Insert(int index, object value)
        {
            this.coll.Insert(index + this.skip, value);
        }

        public bool IsFixedSize
        {
            get { return this.coll.IsFixedSize; }
        }

        public void Remove(object value)
        {
            // Delegates to the source, which removes the first matching item, even one inside the
            // hidden prefix.
            this.coll.Remove(value);
        }

        public bool IsReadOnly
        {
            get { return this.coll.IsReadOnly; }
        }

        public void RemoveAt(int index)
        {
            this.coll.RemoveAt(index + this.skip);
        }

        public object this[int index]
        {
            get
            {
                return this.coll[index + this.skip];
            }
            set
            {
                this.coll[index + this.skip] = value;
            }
        }

        public void CopyTo(Array array, int index)
        {
            // Copies from source index skip onward and stops at the end of either the source or
            // the array, so a short array takes only what fits.
            for (int i = this.skip; i < this.coll.Count && index < array.Length; i++, index++)
            {
                array.SetValue(this.coll[i], index);
            }
        }

        public int Count
        {
            // Clamped at 0 when the source holds no more items than skip.
            get { return Math.Max(0, this.coll.Count - this.skip); }
        }

        public bool IsSynchronized
        {
            get { return this.coll.IsSynchronized; }
        }

        public object SyncRoot
        {
            get { return this.coll.SyncRoot; }
        }

        public System.Collections.IEnumerator GetEnumerator()
        {
            // Lazy: the source is read only as the enumerator advances.
            return this.coll.Cast<object>().Skip(this.skip).GetEnumerator();
        }
    }
}
