/*
 * Attached properties that give elements inside an ItemsControl alternating styles by their item's
 * position: even indices get EvenStyle, odd ones OddStyle. Setting EvenStyle binds
 * DataSourceInternal to the element's DataContext, so every later DataContext change queues a
 * restyle on the dispatcher. Setting either style restyles at once. UpdateStyle finds the
 * enclosing ItemsControl, climbs to the item container and reads its index from the container
 * generator.
 */
using Windows.UI.Core;
using Windows.UI.Xaml;
using Windows.UI.Xaml.Controls;
using Windows.UI.Xaml.Data;

namespace Common.UI.Xaml.Controls.Extensions
{
    public class ItemsControl
    {
        public static object GetDataSourceInternal(DependencyObject obj) => obj.GetValue(DataSourceInternalProperty);
        public static void SetDataSourceInternal(DependencyObject obj, object value) => obj.SetValue(DataSourceInternalProperty, value);

        /// <summary>
        /// A private sentinel default, distinct from null, so the first bound value, even a null
        /// DataContext, counts as a change and fires the callback.
        /// </summary>
        static object UnsetValue = new object();

        public static readonly DependencyProperty DataSourceInternalProperty = DependencyProperty.RegisterAttached("DataSourceInternal", 
            typeof(object), typeof(ItemsControl), new PropertyMetadata(UnsetValue, (d, e) =>
            {
                // The restyle is queued at Normal priority instead of running inside the callback,
                // and the returned operation is not awaited.
                d.Dispatcher.RunAsync(CoreDispatcherPriority.Normal, () => UpdateStyle((FrameworkElement)d));
            }));

        public static readonly DependencyProperty OddStyleProperty = DependencyProperty.RegisterAttached("OddStyle", typeof(Style), typeof(ItemsControl),
            new PropertyMetadata(null, (d, e) =>
            {
                var o = (FrameworkElement)d;
                UpdateStyle(o);
            }));

        public static Style GetOddStyle(DependencyObject obj) => (Style)obj.GetValue(OddStyleProperty);
        public static void SetOddStyle(DependencyObject obj, Style value) => obj.SetValue(OddStyleProperty, value);

        static void UpdateStyle(FrameworkElement o)
        {
            var ic = o.GetParent<Windows.UI.Xaml.Controls.ItemsControl>();
            if (ic == null)
                return;

            UIElement child = o;
            int index;
            // Walks up from the element until it reaches the item container the generator knows;
            // if none is found before the root, the element keeps its style.
            do
            {
                child = child.GetParent<UIElement>();
                if (child == null)
                    return;
            } while ((index = ic.ItemContainerGenerator.IndexFromContainer(child)) < 0);
            // Index 0, 2 or 4 gives EvenStyle; index 3 gives 3 & 1 = 1, so OddStyle. If the
            // matching style was never set, Style becomes null.
            o.Style = (index & 1) == 0 ? GetEvenStyle(o) : GetOddStyle(o);
        }

        /// <summary>
        /// Bound to the element's own DataContext, so each new item, including a recycled
        /// container, reaches the DataSourceInternal callback and is restyled.
        /// </summary>
        static void EnsureSubscription(FrameworkElement o)
        {
            o.SetBinding(DataSourceInternalProperty, new Binding
            {
                Source = o,
                Path = new PropertyPath(nameof(FrameworkElement.DataContext))
            });
        }

        public static readonly DependencyProperty EvenStyleProperty = DependencyProperty.RegisterAttached("EvenStyle", typeof(Style), typeof(ItemsControl),
            new PropertyMetadata(null, (d, e) =>
            {
                var o = (FrameworkElement)d;
                EnsureSubscription(o);
                UpdateStyle(o);
            }));

        public static Style GetEvenStyle(DependencyObject obj) => (Style)obj.GetValue(EvenStyleProperty);
        public static void SetEvenStyle(DependencyObject obj, Style value) => obj.SetValue(EvenStyleProperty, value);
    }
}
