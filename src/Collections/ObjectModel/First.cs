/*
 * Tracks the first element of an observable list, or null when the list is empty, and raises
 * PropertyChanged for Value whenever a collection change alters it.
 */
using System.Collections;
using System.Collections.Specialized;
using System.ComponentModel;

namespace Common.Collections.ObjectModel
{
    public class First : INotifyPropertyChanged
    {
        private IList coll;

        /// <summary>
        /// The cast throws if the list doesn't implement INotifyCollectionChanged.
        /// </summary>
        public First(IList coll)
        {
            ((INotifyCollectionChanged)coll).CollectionChanged += new NotifyCollectionChangedEventHandler(coll_CollectionChanged);
            this.coll = coll;
            this.Value = GetFirstOrDefault();
        }

        private void coll_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            object value = GetFirstOrDefault();
            // The != on object compares references, so a change is seen only when a different
            // instance comes first.
            if (value != this.Value)
            {
                this.Value = value;
                if (PropertyChanged != null)
                {
                    PropertyChanged(this, new PropertyChangedEventArgs("Value"));
                }
            }
        }

        private object GetFirstOrDefault()
        {
            return (coll.Count > 0 ? coll[0] : null);
        }

        public object Value { get; private set; }

        public event PropertyChangedEventHandler PropertyChanged;
    }
}
