/*
 * Shortcuts for binding a dependency property to a property path in code, building the Binding
 * object and attaching it through BindingOperations.
 */
using Windows.UI.Xaml;
using Windows.UI.Xaml.Data;

namespace Common.UI.Xaml.Data
{
    public static class BindingExtensions
    {
        /// <summary>
        /// With a null source the path resolves against the target's DataContext, just as when
        /// Source is never set; mode defaults to OneWay.
        /// </summary>
        public static void SetBinding(this DependencyObject obj, DependencyProperty prop, string path,
            object source = null, BindingMode mode = BindingMode.OneWay)
        {
            // Each call builds a new Binding, which replaces any binding the property already had
            // on obj.
            BindingOperations.SetBinding(
                      obj,
                      prop,
                      new Binding()
                      {
                          Path = new PropertyPath(path),
                          Source = source,
                          Mode = mode,
                      });
        }

        /// <summary>
        /// Taken when a mode is passed without a source; the binding uses the DataContext.
        /// </summary>
        public static void SetBinding(this DependencyObject obj, DependencyProperty prop, string path,
            BindingMode mode)
        {
            BindingOperations.SetBinding(
                      obj,
                      prop,
                      new Binding()
                      {
                          Path = new PropertyPath(path),
                          Mode = mode,
                      });
        }
    }
}
