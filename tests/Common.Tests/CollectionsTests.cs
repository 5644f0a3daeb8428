/*
 * Tests the observable collection adapters and the list and view-model helpers. A filtered view
 * keeps source order, First tracks index 0, and Skip hides a prefix and shifts indexes and events.
 * A wrapper converts items together with their source indexes. The tests also cover padding a
 * list's length and the property name carried by a change event.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Linq;
using Common.Collections.Generic;
using Common.Collections.ObjectModel;
using Common.ComponentModel;
using Xunit;

namespace Common.Tests
{
    public class Item : ViewModelBase
    {
        /// <summary>
        /// The constructor sets the done field directly, so the starting state raises no
        /// notification.
        /// </summary>
        public Item(string name, bool done = false)
        {
            Name = name;
            this.done = done;
        }

        public string Name { get; private set; }

        bool done;
        public bool Done
        {
            get { return done; }
            set { done = value; OnPropertyChanged(); }
        }

        public override string ToString() => Name;
    }

    public class CollectionsTests
    {
        /// <summary>
        /// The items are joined through ToString, which returns Name.
        /// </summary>
        static string Names(IEnumerable<Item> items) => string.Join(",", items);

        [Fact]
        public void CollectionViewFollowsTheSourceInOrder()
        {
            Item a = new Item("a"), b = new Item("b", true), c = new Item("c"), d = new Item("d");
            var source = new ObservableCollection<Item> { a, b, c };
            // b starts as done, so the view shows only a and c.
            var view = new CollectionView<Item>(source, i => !i.Done);
            Assert.Equal("a,c", Names(view));

            // d goes in at source index 1, so the view puts it between a and c.
            source.Insert(1, d);
            Assert.Equal("a,d,c", Names(view));

            // b becomes visible at its source position; the source is now a,d,b,c.
            b.Done = false;
            Assert.Equal("a,d,b,c", Names(view));
            a.Done = true;
            Assert.Equal("d,b,c", Names(view));
            // An unrelated change of a shown item must not add it twice.
            b.Done = false;
            Assert.Equal("d,b,c", Names(view));

            source.Remove(c);
            Assert.Equal("d,b", Names(view));
            // c is gone, so the source is a,d,b and index 1 holds d, which e replaces.
            source[1] = new Item("e");
            Assert.Equal("e,b", Names(view));
            // The hidden item a is replaced by a visible one, which is inserted in source order.
            source[0] = new Item("g");
            Assert.Equal("g,e,b", Names(view));
        }

        [Fact]
        public void FirstRaisesOnlyWhenIndexZeroChanges()
        {
            var source = new ObservableCollection<string> { "a" };
            var first = new First(source);
            var raised = 0;
            first.PropertyChanged += (s, e) => raised++;

            source.Add("b");
            Assert.Equal(0, raised);
            source.Insert(0, "c");
            Assert.Equal("c", first.Value);
            source.Clear();
            // An empty source gives a null Value.
            Assert.Null(first.Value);
            Assert.Equal(2, raised);
        }

        [Fact]
        public void SkipShiftsIndexesAndEvents()
        {
            var source = new ObservableCollection<string> { "a", "b", "c", "d" };
            var skip = new Skip(source, 2);
            Assert.Equal("c", skip[0]);
            Assert.Equal(2, skip.Count);
            // Indexes are shifted by two: d sits at source index 3 and view index 1.
            Assert.Equal(1, skip.IndexOf("d"));
            Assert.False(skip.Contains("a"));

            var events = new List<NotifyCollectionChangedEventArgs>();
            skip.CollectionChanged += (s, e) => events.Add(e);
            source.Add("e");
            // e is added at source index 4, which becomes view index 2.
            Assert.Equal(2, events[0].NewStartingIndex);
            Assert.Equal("e", events[0].NewItems[0]);

            // An Add inside the prefix pushes b into view, so b is reported as added first.
            source.Insert(0, "x");
            // The source is now x,a,b,c,d,e, so the view shows b,c,d,e.
            Assert.Equal(0, events[1].NewStartingIndex);
            Assert.Equal("b", events[1].NewItems[0]);

            source[0] = "y";
            // Replacing x, which is inside the hidden prefix, leaves the visible items unchanged,
            // so no event is raised.
            Assert.Equal(2, events.Count);

            // Removing x from the prefix pulls b back out of view, so b is reported as removed.
            source.RemoveAt(0);
            Assert.Equal(0, events[2].OldStartingIndex);
            Assert.Equal("b", events[2].OldItems[0]);
        }

        [Fact]
        public void WrapperRaisesConvertedItemsAtSourceIndexes()
        {
            var source = new ObservableCollection<string> { "a", "b" };
            // The converter gets each item with its source index, so "c" added at index 2 becomes
            // "2c".
            var wrapper = new ObservableCollectionWrapper<string, string>(source, (s, i) => i + s);
            var events = new List<NotifyCollectionChangedEventArgs>();
            var properties = new List<string>();
            wrapper.CollectionChanged += (s, e) => events.Add(e);
            wrapper.PropertyChanged += (s, e) => properties.Add(e.PropertyName);

            source.Add("c");
            source.RemoveAt(0);

            Assert.Equal(NotifyCollectionChangedAction.Add, events[0].Action);
            Assert.Equal(new[] { "2c" }, events[0].NewItems.Cast<string>());
            Assert.Equal(2, events[0].NewStartingIndex);
            Assert.Equal(NotifyCollectionChangedAction.Remove, events[1].Action);
            // The removed "a" is reported as converted with the index it had, giving "0a".
            Assert.Equal(new[] { "0a" }, events[1].OldItems.Cast<string>());
            Assert.Equal(0, events[1].OldStartingIndex);
            Assert.Contains("Count", properties);
        }

        [Fact]
        public void SetLengthPadsTruncatesAndGrowsByHalf()
        {
            var list = new List<int>(8) { 1, 2 };
            // Padding fills with default zeros. The capacity grows from 8 to 8 plus half, which is
            // 12.
            list.SetLength(10);
            Assert.Equal(10, list.Count);
            Assert.Equal(12, list.Capacity);
            Assert.Equal(0, list[9]);

            // Shrinking keeps the leading items.
            list.SetLength(1);
            Assert.Equal(new[] { 1 }, list);
        }

        [Fact]
        public void ViewModelSetterNamesItsProperty()
        {
            var item = new Item("a");
            string name = null;
            ((INotifyPropertyChanged)item).PropertyChanged += (s, e) => name = e.PropertyName;
            // The Done setter calls OnPropertyChanged with no name, yet the event carries "Done".
            item.Done = true;
            Assert.Equal("Done", name);
        }
    }
}
