/*
 * Registers true, false, Visible and Collapsed under fixed keys so XAML can reference these values
 * as static resources.
 */
using Windows.UI.Xaml;

namespace Common.UI.Xaml
{
    public class StdResources : ResourceDictionary
    {
        public StdResources()
        {
            Add("TRUE", true);
            Add("FALSE", false);
            Add("VISIBLE", Visibility.Visible);
            Add("COLLAPSED", Visibility.Collapsed);
        }
    }
}
