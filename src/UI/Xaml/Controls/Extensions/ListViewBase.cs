using System;
using System.Collections;
using System.Collections.Specialized;
using System.Linq;
using System.Windows.Input;
using Windows.UI.Xaml;
using Windows.UI.Xaml.Controls;

namespace Common.UI.Xaml.Controls.Extensions
{
    /// <summary>
    /// Provides commands that are related to an ListViewBase Control.
    /// </summary>
    public class ListViewBase
    {
        /// <summary>
        /// Identifies the attached property "Instance"
        /// </summary>
        private static readonly DependencyProperty InstanceProperty = DependencyProperty.RegisterAttached("Instance", typeof(ListViewBase), typeof(ListViewBase), new PropertyMetadata(null));

        /// <summary>
        /// Set only on per-control instances made for SelectedItems syncing; the static command
        /// handlers never use it.
        /// </summary>
        private Windows.UI.Xaml.Controls.ListViewBase ctrl;

        #region Item Tapped Command
        /// <summary>
        /// Identifies the attached property "ItemTappedCommand"
        /// </summary>
        public static readonly DependencyProperty ItemTappedCommandProperty = DependencyProperty.RegisterAttached("ItemTappedCommand", typeof(ICommand), typeof(ListViewBase), new PropertyMetadata(null, ItemTappedCommandPropertyChanged));

        /// <summary>
        /// Per-control state holder used only by the SelectedItems sync, so each list keeps its own
        /// reentrancy flag and back-reference.
        /// </summary>
        private static ListViewBase GetInstance(DependencyObject obj)
        {
            return (ListViewBase)obj.GetValue(ListViewBase.InstanceProperty);
        }

        private static void SetInstance(DependencyObject obj, ListViewBase value)
        {
            obj.SetValue(ListViewBase.InstanceProperty, value);
        }

        /// <summary>
        /// Get the value of the attached property ItemTappedCommand.
        /// </summary>
        /// <param name="obj">The object from which to read the value.</param>
        /// <returns>The value of the specified property.</returns>
        public static ICommand GetItemTappedCommand(DependencyObject obj)
        {
            return (ICommand)obj.GetValue(ItemTappedCommandProperty);
        }

        /// <summary>
        /// Set the value of the attached property ItemTappedCommand.
        /// </summary>
        /// <param name="obj">The object to which to write the attached property.</param>
        /// <param name="value">The value to write to the property.</param>
        public static void SetItemTappedCommand(DependencyObject obj, ICommand value)
        {
            obj.SetValue(ItemTappedCommandProperty, value);
        }

        /// <summary>
        /// Assumes ItemTappedCommand is non-null while subscribed; the handler is removed when the
        /// property goes back to null.
        /// </summary>
        private static void ItemClick(object sender, ItemClickEventArgs e)
        {
            var command = GetItemTappedCommand((DependencyObject)sender);

            //execute the attached command
            if (command.CanExecute(e.ClickedItem))
            {
                command.Execute(e.ClickedItem);
            }
        }

        /// <summary>
        /// Subscribes only on the null to non-null transition and unsubscribes on non-null to null,
        /// so swapping one command for another keeps a single handler. The list must have
        /// IsItemClickEnabled set for ItemClick to fire.
        /// </summary>
        private static void ItemTappedCommandPropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var element = (Windows.UI.Xaml.Controls.ListViewBase)d;

            if (e.OldValue == null)
            {
                element.ItemClick += ItemClick;
            }

            if (e.NewValue == null)
            {
                element.ItemClick -= ItemClick;
            }
        }
        #endregion

        #region SelectionChanged Command
        /// <summary>
        /// Identifies the attached property "SelectionChangedCommand"
        /// </summary>
        public static readonly DependencyProperty SelectionChangedCommandProperty = DependencyProperty.RegisterAttached("SelectionChangedCommand", typeof(ICommand), typeof(ListViewBase), new PropertyMetadata(null, SelectionChangedCommandPropertyChanged));

        /// <summary>
        /// Get the value of the attached property SelectionChangedCommand.
        /// </summary>
        /// <param name="obj">The object from which to read the value.</param>
        /// <returns>The value of the specified property.</returns>
        public static ICommand GetSelectionChangedCommand(DependencyObject obj)
        {
            return (ICommand)obj.GetValue(SelectionChangedCommandProperty);
        }

        /// <summary>
        /// Set the value of the attached property SelectionChangedCommand.
        /// </summary>
        /// <param name="obj">The object to which to write the attached property.</param>
        /// <param name="value">The value to write to the property.</param>
        public static void SetSelectionChangedCommand(DependencyObject obj, ICommand value)
        {
            obj.SetValue(SelectionChangedCommandProperty, value);
        }

        /// <summary>
        /// The command always receives a snapshot array of every selected item, not just the added
        /// or removed delta, and an empty array when nothing is selected.
        /// </summary>
        private static void SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            var element = (Windows.UI.Xaml.Controls.ListViewBase)sender;
            var parameter = element.SelectedItems.ToArray();

            var command = GetSelectionChangedCommand((DependencyObject)sender);

            //execute the attached command
            if (command.CanExecute(parameter))
            {
                command.Execute(parameter);
            }
        }

        /// <summary>
        /// Same null-transition rule as the item click command: replacing a command never adds a
        /// second handler.
        /// </summary>
        private static void SelectionChangedCommandPropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var element = (Windows.UI.Xaml.Controls.ListViewBase)d;

            if (e.OldValue == null)
            {
                element.SelectionChanged += SelectionChanged;
            }

            if (e.NewValue == null)
            {
                element.SelectionChanged -= SelectionChanged;
            }
        }

        #endregion

        #region SelectedItems Command
        /// <summary>
        /// Identifies the attached property "SelectedItems"
        /// </summary>
        public static readonly DependencyProperty SelectedItemsProperty = DependencyProperty.RegisterAttached("SelectedItems", typeof(IList), typeof(ListViewBase), new PropertyMetadata(null, SelectedItemsPropertyChanged));

        /// <summary>
        /// Get the value of the attached property SelectedItems.
        /// </summary>
        /// <param name="obj">The object from which to read the value.</param>
        /// <returns>The value of the specified property.</returns>
        public static IList GetSelectedItems(DependencyObject obj)
        {
            return (IList)obj.GetValue(SelectedItemsProperty);
        }

        /// <summary>
        /// Set the value of the attached property SelectedItems.
        /// </summary>
        /// <param name="obj">The object to which to write the attached property.</param>
        /// <param name="value">The value to write to the property.</param>
        public static void SetSelectedItems(DependencyObject obj, IList value)
        {
            obj.SetValue(SelectedItemsProperty, value);
        }

        /// <summary>
        /// Mirrors changes on the bound collection into the control's SelectedItems. The flag stops
        /// the resulting SelectionChanged from writing back into the bound collection, which would
        /// otherwise loop.
        /// </summary>
        private void CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            if (SupressCascadeEvents)
            {
                return;
            }
            SupressCascadeEvents = true;
            try
            {
                var selectedItems = ctrl.SelectedItems;
                // Reset carries no item lists, so the whole selection is cleared rather than
                // diffed.
                if (e.Action == NotifyCollectionChangedAction.Reset)
                {
                    selectedItems.Clear();
                }
                else
                {
                    // Removals run before additions so a Replace or Move, which carries both
                    // lists, ends with the new items selected.
                    if (e.OldItems != null)
                    {
                        foreach (var item in e.OldItems)
                        {
                            selectedItems.Remove(item);
                        }
                    }
                    if (e.NewItems != null)
                    {
                        foreach (var item in e.NewItems)
                        {
                            selectedItems.Add(item);
                        }
                    }
                }
            }
            finally
            {
                // Cleared in finally so an exception from the control does not leave syncing
                // switched off for good.
                SupressCascadeEvents = false;
            }
        }

        /// <summary>
        /// Reverse direction: applies the control's added and removed items to the bound collection
        /// under the same flag, so its CollectionChanged does not echo back into the control.
        /// </summary>
        private void ListView_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (SupressCascadeEvents)
            {
                return;
            }
            SupressCascadeEvents = true;
            try
            {
                var selectedItems = GetSelectedItems(ctrl);
                foreach (var item in e.RemovedItems)
                {
                    selectedItems.Remove(item);
                }
                foreach (var item in e.AddedItems)
                {
                    selectedItems.Add(item);
                }
            }
            finally
            {
                SupressCascadeEvents = false;
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether suppress cascade events
        /// </summary>
        private bool SupressCascadeEvents;

        /// <summary>
        /// Creates one instance per control on first use and reuses it on later changes, so the
        /// SelectionChanged handler is attached only once.
        /// </summary>
        private static void SelectedItemsPropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var ctrl = (Windows.UI.Xaml.Controls.ListViewBase)d;

            //attach event handler
            var obj = ListViewBase.GetInstance(ctrl);
            if (obj == null)
            {
                obj = new ListViewBase
                {
                    ctrl = ctrl
                };
                ctrl.SelectionChanged += obj.ListView_SelectionChanged;
                SetInstance(ctrl, obj);
            }

            // Detach from the previous collection first so it stops driving this control's
            // selection.
            if (e.OldValue != null)
            {
                var notify = e.OldValue as INotifyCollectionChanged;
                if (notify != null)
                {
                    notify.CollectionChanged -= obj.CollectionChanged;
                }
            }

            //sync up old value
            if (e.NewValue == null)
            {
                // Unbinding removes the handler and instance; a later bind starts with a fresh
                // instance and flag.
                ctrl.SelectionChanged -= obj.ListView_SelectionChanged;
                SetInstance(ctrl, null);
            }
            else
            {
                // Initial sync of the control to the new collection is done with the flag set so
                // the control's own SelectionChanged events do not modify the collection being
                // read.
                obj.SupressCascadeEvents = true;
                try
                {
                    var newSelectedItems = e.NewValue as IList;
                    // Diff by set so items already selected in both stay selected without a
                    // deselect and reselect. Example: control {A,B}, collection {B,C} removes A
                    // and adds C, leaving B untouched.
                    var toRemove = new System.Collections.Generic.HashSet<object>(ctrl.SelectedItems);
                    toRemove.ExceptWith(System.Linq.Enumerable.Cast<object>(newSelectedItems));
                    foreach (var item in toRemove)
                    {
                        ctrl.SelectedItems.Remove(item);
                    }
                    var toAdd = new System.Collections.Generic.HashSet<object>(System.Linq.Enumerable.Cast<object>(newSelectedItems));
                    toAdd.ExceptWith(ctrl.SelectedItems);
                    foreach (var item in toAdd)
                    {
                        ctrl.SelectedItems.Add(item);
                    }

                    // Subscribed only after the initial diff, so that diff is not replayed through
                    // CollectionChanged. A plain IList without notification syncs once here and
                    // then only from control to collection.
                    var notify = e.NewValue as INotifyCollectionChanged;
                    if (notify != null)
                    {
                        notify.CollectionChanged += obj.CollectionChanged;
                    }
                }
                finally
                {
                    obj.SupressCascadeEvents = false;
                }
            }
        }
        #endregion
    }
}
