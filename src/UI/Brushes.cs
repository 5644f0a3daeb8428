/*
 * Shared brushes built on first use: a transparent one and the theme's selected list item
 * background.
 */
using Windows.UI;
using Windows.UI.Xaml.Media;

namespace Common.UI
{
    public class Brushes
    {
        public static readonly Brush Transparrent;
        public static readonly Brush Accent;

        static Brushes()
        {
            Transparrent = new SolidColorBrush(Colors.Transparent);
            Accent = (Brush)Xaml.Application.Current.Resources["ListViewItemSelectedBackgroundThemeBrush"];
        }
    }
}
