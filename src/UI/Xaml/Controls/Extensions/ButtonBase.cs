using Windows.UI.Xaml;
using Windows.UI.Xaml.Media.Animation;

namespace Common.UI.Xaml.Controls.Extensions
{
    public static class ButtonBase
    {
        public static readonly DependencyProperty ClickStoryboardProperty = DependencyProperty.RegisterAttached(
            "ClickStoryboard", typeof(Storyboard), typeof(ButtonBase), new PropertyMetadata(null, ClickStoryboard_Changed));

        public static Storyboard GetClickStoryboard(DependencyObject obj) => (Storyboard)obj.GetValue(ClickStoryboardProperty);
        public static void SetClickStoryboard(DependencyObject obj, Storyboard value) => obj.SetValue(ClickStoryboardProperty, value);

        /// <summary>
        /// Attached only while a storyboard is set, so the value is non-null here.
        /// </summary>
        static void Button_Click(object sender, RoutedEventArgs e)
        {
            var b = (Windows.UI.Xaml.Controls.Primitives.ButtonBase)sender;
            var storyboard = GetClickStoryboard(b);
            storyboard.Begin();
        }

        /// <summary>
        /// Subscribes only on a null-to-value change, so replacing one storyboard with another keeps
        /// a single Click handler.
        /// </summary>
        static void ClickStoryboard_Changed(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var button = (Windows.UI.Xaml.Controls.Primitives.ButtonBase)d;
            if (e.NewValue == null)
                button.Click -= Button_Click;
            else if (e.OldValue == null)
                button.Click += Button_Click;
        }
    }
}
