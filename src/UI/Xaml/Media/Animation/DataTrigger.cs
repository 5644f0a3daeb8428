/*
 * Attached properties that start a Storyboard when its Data and Value properties hold equal
 * values. Each property's change callback compares its new value with the other property's current
 * value and calls Begin on a match, so the storyboard runs whenever either side changes into
 * agreement, whichever is set first.
 */
using System;
using Windows.UI.Xaml;
using Windows.UI.Xaml.Media.Animation;

namespace Common.UI.Xaml.Media.Animation
{
    public class DataTrigger
    {
        public static readonly DependencyProperty DataProperty =
            DependencyProperty.RegisterAttached(
                "Data",
                typeof(object),
                typeof(DataTrigger),
                new PropertyMetadata(
                    null,
                    (d, e) =>
                    {
                        var storyboard = (d as Storyboard);

                        // This is the class's own static GetValue, reading the attached Value; a
                        // null Value never matches, so Data changes do nothing until Value is set.
                        var value = GetValue(storyboard);
                        if (value != null && value.Equals(e.NewValue))
                        {
                            storyboard.Begin();
                        }
                    }));

        public static object GetData(DependencyObject obj)
        {
            return obj.GetValue(DataProperty);
        }

        public static void SetData(DependencyObject obj, object value)
        {
            obj.SetValue(DataProperty, value);
        }


        public static readonly DependencyProperty ValueProperty =
            DependencyProperty.RegisterAttached(
                "Value",
                typeof(object),
                typeof(DataTrigger),
                new PropertyMetadata(
                    null,
                    (d, e) =>
                    {
                        var storyboard = (d as Storyboard);

                        // Equality uses the Value's Equals, so a Data of 3 and a Value of 3 match,
                        // but a Value given as the string "3" does not.
                        var value = e.NewValue;
                        if (value != null && value.Equals(GetData(d)))
                        {
                            storyboard.Begin();
                        }
                    }));

        public static object GetValue(DependencyObject obj)
        {
            return obj.GetValue(ValueProperty);
        }

        public static void SetValue(DependencyObject obj, object value)
        {
            obj.SetValue(ValueProperty, value);
        }

    }
}
