using Windows.UI.Xaml;
using Windows.UI.Xaml.Controls;

namespace Common.UI.Xaml.Controls.Extensions
{
    /// <summary>
    /// Add Actual Size to controls that do not have it.
    /// </summary>
    public class ActualSize
    {
        /// <summary>
        /// Identifies the attached property "Enabled"
        /// </summary>
        public static readonly DependencyProperty EnabledProperty = DependencyProperty.RegisterAttached("Enabled", typeof(bool), typeof(ActualSize), new PropertyMetadata(false, EnabledPropertyChanged));

        /// <summary>
        /// Get the value of the attached property Enabled.
        /// </summary>
        /// <param name="obj">The object from which to read the value.</param>
        /// <returns>The value of the specified property.</returns>
        public static bool GetEnabled(DependencyObject obj)
        {
            return (bool)obj.GetValue(ActualSize.EnabledProperty);
        }

        /// <summary>
        /// Set the value of the attached property Enabled.
        /// </summary>
        /// <param name="obj">The object to which to write the attached property.</param>
        /// <param name="value">The value to write to the property.</param>
        public static void SetEnabled(DependencyObject obj, bool value)
        {
            obj.SetValue(ActualSize.EnabledProperty, value);
        }

        /// <summary>
        /// Identifies the attached property "Width"
        /// </summary>
        public static readonly DependencyProperty WidthProperty = DependencyProperty.RegisterAttached("Width", typeof(double), typeof(ActualSize), new PropertyMetadata(double.NaN));

        /// <summary>
        /// Get the value of the attached property Width.
        /// </summary>
        /// <param name="obj">The object from which to read the value.</param>
        /// <returns>The value of the specified property.</returns>
        public static double GetWidth(DependencyObject obj)
        {
            return (double)obj.GetValue(ActualSize.WidthProperty);
        }

        /// <summary>
        /// Set the value of the attached property Width.
        /// </summary>
        /// <param name="obj">The object to which to write the attached property.</param>
        /// <param name="value">The value to write to the property.</param>
        private static void SetWidth(DependencyObject obj, double value)
        {
            obj.SetValue(ActualSize.WidthProperty, value);
        }

        /// <summary>
        /// Identifies the attached property "Height"
        /// </summary>
        public static readonly DependencyProperty HeightProperty = DependencyProperty.RegisterAttached("Height", typeof(double), typeof(ActualSize), new PropertyMetadata(double.NaN));

        /// <summary>
        /// Get the value of the attached property Height.
        /// </summary>
        /// <param name="obj">The object from which to read the value.</param>
        /// <returns>The value of the specified property.</returns>
        public static double GetHeight(DependencyObject obj)
        {
            return (double)obj.GetValue(ActualSize.HeightProperty);
        }

        /// <summary>
        /// Set the value of the attached property Height.
        /// </summary>
        /// <param name="obj">The object to which to write the attached property.</param>
        /// <param name="value">The value to write to the property.</param>
        private static void SetHeight(DependencyObject obj, double value)
        {
            obj.SetValue(ActualSize.HeightProperty, value);
        }

        /// <summary>
        /// Subscribes when Enabled becomes true and unsubscribes otherwise. Setting true twice in a
        /// row is not deduplicated, so SizeChanged would then run twice per resize.
        /// </summary>
        private static void EnabledPropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var control = (FrameworkElement)d;

            if (e.NewValue.Equals(true))
            {
                control.SizeChanged += SizeChanged;
            }
            else
            {
                control.SizeChanged -= SizeChanged;
            }
        }

        /// <summary>
        /// Copies the new layout size into the bindable attached properties on every resize.
        /// </summary>
        private static void SizeChanged(object sender, SizeChangedEventArgs e)
        {
            var control = (FrameworkElement)sender;

            SetWidth(control, e.NewSize.Width);
            SetHeight(control, e.NewSize.Height);
        }
    }
}
