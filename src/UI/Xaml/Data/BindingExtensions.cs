using Windows.UI.Xaml;
using Windows.UI.Xaml.Data;

namespace Common.UI.Xaml.Data
{
    public static class BindingExtensions
    {
        /// <summary>
        /// With a null source the binding falls back to the DataContext.
        /// </summary>
        public static void SetBinding(this DependencyObject obj, DependencyProperty prop, string path,
            object source = null, BindingMode mode = BindingMode.OneWay)
        {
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
        /// Calls that pass no source and no mode match both overloads and will not compile.
        /// </summary>
        public static void SetBinding(this DependencyObject obj, DependencyProperty prop, string path,
            BindingMode mode = BindingMode.OneWay)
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
