using Windows.UI.Xaml;
using Windows.UI.Xaml.Controls;

namespace Common.UI.Xaml.Controls.Extensions
{
    /// <summary>
    /// Add support for text binding to Xaml TextBox.
    /// </summary>
    public class TextBox
    {
        #region ActualText binding property

        /// <summary>
        /// Identifies the attached property "ActualText"
        /// </summary>
        public static readonly DependencyProperty ActualTextProperty = DependencyProperty.RegisterAttached("ActualText", typeof(string), typeof(TextBox), new PropertyMetadata(null, ActualTextChanged));

        /// <summary>
        /// Get the value of the attached property ActualText.
        /// </summary>
        /// <param name="obj">The object from which to read the value.</param>
        /// <returns>The value of the specified property.</returns>
        public static string GetActualText(DependencyObject obj)
        {
            return (string)obj.GetValue(ActualTextProperty);
        }

        /// <summary>
        /// Set the value of the attached property ActualText.
        /// </summary>
        /// <param name="obj">The object to which to write the attached property.</param>
        /// <param name="value">The value to write to the property.</param>
        public static void SetActualText(DependencyObject obj, string value)
        {
            obj.SetValue(ActualTextProperty, value);
        }

        private static void TextBox_TextChanged(object sender, TextChangedEventArgs e)
        {
            //set the value of the property
            var element = (Windows.UI.Xaml.Controls.TextBox)sender;
            SetActualText(element, element.Text);
        }

        /// <summary>
        /// The first non-null value also hooks TextChanged, so user typing flows back into
        /// ActualText; a null value assigns an empty string because Text does not take null.
        /// </summary>
        private static void ActualTextChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            //hack: because of a binding issue the updated text does match for longer texts, sometimes we need to directly set the propertyValue
            var textBox = (Windows.UI.Xaml.Controls.TextBox)d;
            var value = (string)e.NewValue;
            if (e.OldValue == null)
            {
                textBox.Text = value ?? string.Empty;
                textBox.TextChanged += TextBox_TextChanged;
            }
            else
            {
                // Reference check skips re-assigning the very string that TextBox_TextChanged
                // just pushed, avoiding a needless Text set during the typing round trip.
                if (ReferenceEquals(textBox.Text, value) == false)
                {
                    textBox.Text = value ?? string.Empty;
                }
            }
        }
        #endregion
    }
}
