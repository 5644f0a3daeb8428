/*
 * Attached properties that add behaviours to XAML elements: raising an EventHandler when
 * DataContext changes, clipping an element to its own bounds, a Focused flag kept in step with
 * focus events, a pointer cursor shown over an element, and a command run on tap. Each property's
 * changed callback adds or removes event handlers on the element. The static handlers read the
 * current attached values back from the sender on each event. DataContextChanged works through a
 * second property, DataContextInternal, whose binding to DataContext is what reports each change.
 */
using System;
using System.Windows.Input;
using Windows.Foundation;
using Windows.UI.Core;
using Windows.UI.Xaml;
using Windows.UI.Xaml.Automation;
using Windows.UI.Xaml.Automation.Peers;
using Windows.UI.Xaml.Controls;
using Windows.UI.Xaml.Data;
using Windows.UI.Xaml.Input;
using Windows.UI.Xaml.Media;
using ICommand = System.Windows.Input.ICommand;

namespace Common.UI.Xaml.Controls.Extensions
{
    public class Control
    {
        /// <summary>
        /// Its value is only a copy of DataContext fed by the binding set in the DataContextChanged
        /// callback; this callback is the only place the stored handler is raised.
        /// </summary>
        public static readonly DependencyProperty DataContextInternalProperty = DependencyProperty.RegisterAttached(
            "DataContextInternal", typeof(object), typeof(Control), new PropertyMetadata(null,
                (d, e) =>
                {
                    // The binding stays after DataContextChanged is cleared, so the handler may be
                    // null here.
                    var handler = GetDataContextChanged(d);
                    handler?.Invoke(d, EventArgs.Empty);
                }));

        /// <summary>
        /// Setting any non-null handler calls SetBinding again, so a second handler replaces the
        /// first rather than adding to it.
        /// </summary>
        public static readonly DependencyProperty DataContextChangedProperty = DependencyProperty.RegisterAttached(
            "DataContextChanged", typeof(EventHandler), typeof(Control), new PropertyMetadata(null,
                (d, e) =>
                {
                    var element = (FrameworkElement)d;
                    // Clearing the handler leaves the binding in place; the callback above skips
                    // the missing handler.
                    if (e.NewValue != null)
                        element.SetBinding(DataContextInternalProperty, new Binding
                        {
                            Source = element,
                            Path = new PropertyPath(nameof(FrameworkElement.DataContext))
                        });
                }));
        public static object GetDataContextInternal(DependencyObject obj) => obj.GetValue(DataContextInternalProperty);
        public static void SetDataContextInternal(DependencyObject obj, object value) => obj.SetValue(DataContextInternalProperty, value);
        public static EventHandler GetDataContextChanged(DependencyObject obj) => (EventHandler)obj.GetValue(DataContextChangedProperty);
        public static void SetDataContextChanged(DependencyObject obj, EventHandler value) => obj.SetValue(DataContextChangedProperty, value);

        /// <summary>
        /// The callback runs only when the value actually changes, so setting true twice subscribes
        /// SizeChanged once; false unsubscribes and removes the clip.
        /// </summary>
        public static readonly DependencyProperty ClipToBoundsProperty = DependencyProperty.RegisterAttached("ClipToBounds", typeof(bool),
            typeof(Control), new PropertyMetadata(false, (d, e) =>
            {
                var b = (bool)e.NewValue;
                var c = (FrameworkElement)d;
                if (b)
                {
                    c.SizeChanged += ClipToBounds_SizeChanged;
                    // The first clip uses the current actual size, which is 0 by 0 before layout;
                    // SizeChanged replaces it once the element is measured, e.g. a 200 by 50
                    // element gets Rect(0, 0, 200, 50).
                    c.Clip = new RectangleGeometry
                    {
                        Rect = new Rect(0, 0, c.ActualWidth, c.ActualHeight)
                    };
                }
                else
                {
                    c.SizeChanged -= ClipToBounds_SizeChanged;
                    c.Clip = null;
                }
            }));

        public static bool GetClipToBounds(DependencyObject obj) => (bool)obj.GetValue(ClipToBoundsProperty);
        public static void SetClipToBounds(DependencyObject obj, bool value) => obj.SetValue(ClipToBoundsProperty, value);

        /// <summary>
        /// Rebuilds the clip on every resize, e.g. growing to 300 by 80 gives Rect(0, 0, 300, 80),
        /// so the clip always covers exactly the element's current area.
        /// </summary>
        static void ClipToBounds_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            var cc = (FrameworkElement)sender;
            cc.Clip = new RectangleGeometry
            {
                Rect = new Rect(0, 0, cc.ActualWidth, cc.ActualHeight)
            };
        }

        /// <summary>
        /// The default is UnsetValue, not false, so the first assigned value, true or false alike,
        /// arrives with OldValue UnsetValue and subscribes the focus handlers; clearing the
        /// property back to unset unsubscribes them.
        /// </summary>
        public static readonly DependencyProperty FocusedProperty = DependencyProperty.RegisterAttached(
            "Focused", typeof(bool), typeof(Control), new PropertyMetadata(DependencyProperty.UnsetValue, (d, e) =>
            {
                var c = (Windows.UI.Xaml.Controls.Control)d;
                if (e.OldValue == DependencyProperty.UnsetValue)
                {
                    c.GotFocus += GotFocus;
                    c.LostFocus += LostFocus;
                }

                if (e.NewValue == DependencyProperty.UnsetValue)
                {
                    c.GotFocus -= GotFocus;
                    c.LostFocus -= LostFocus;
                    // Returns before the bool cast below, which would fail on UnsetValue.
                    return;
                }

                // Only true on an unfocused control requests focus; false never moves focus away.
                // When GotFocus then writes true back, FocusState is no longer Unfocused, so no
                // second Focus call follows.
                if ((bool)e.NewValue && c.FocusState == FocusState.Unfocused)
                    c.Focus(FocusState.Programmatic);
            }));

        public static bool GetFocused(DependencyObject obj) => (bool)obj.GetValue(FocusedProperty);
        public static void SetFocused(DependencyObject obj, bool value) => obj.SetValue(FocusedProperty, value);

        /// <summary>
        /// LostFocus and GotFocus write the real focus state back into Focused, so a binding on it
        /// sees focus changes made by the user.
        /// </summary>
        static void LostFocus(object sender, RoutedEventArgs e)
        {
            var c = (Windows.UI.Xaml.Controls.Control)sender;
            SetFocused(c, false);
        }

        static void GotFocus(object sender, RoutedEventArgs e)
        {
            var c = (Windows.UI.Xaml.Controls.Control)sender;
            SetFocused(c, true);
        }

        /// <summary>
        /// While the pointer is over the element the window cursor becomes the set type, and
        /// leaving restores Arrow.
        /// </summary>
        public static readonly DependencyProperty CursorTypeProperty = DependencyProperty.RegisterAttached("CursorType", typeof(CoreCursorType), typeof(Control),
            new PropertyMetadata(CoreCursorType.Arrow, (d, e) =>
            {
                var uie = (UIElement)d;
                uie.PointerEntered += (sender, args) =>
                {
                    Windows.UI.Xaml.Window.Current.CoreWindow.PointerCursor = new CoreCursor((CoreCursorType)e.NewValue, 1);
                };
                uie.PointerExited += (sender, args) =>
                {
                    Windows.UI.Xaml.Window.Current.CoreWindow.PointerCursor = new CoreCursor(CoreCursorType.Arrow, 1);
                };
            }));

        public static CoreCursorType GetCursorType(DependencyObject obj) => (CoreCursorType)obj.GetValue(CursorTypeProperty);
        public static void SetCursorType(DependencyObject obj, CoreCursorType value) => obj.SetValue(CursorTypeProperty, value);

        private static void UIElement_PointerEntered(object sender, PointerRoutedEventArgs args)
        {
        }

        /// <summary>
        /// Has no callback; UIElement_Tapped reads it at tap time, so a new argument takes effect
        /// on the next tap.
        /// </summary>
        public static readonly DependencyProperty TappedCommandArgumentProperty = DependencyProperty.RegisterAttached("TappedCommandArgument", typeof(object), typeof(Control),
            new PropertyMetadata(null));

        /// <summary>
        /// Subscribes Tapped only on a null-to-value change and unsubscribes on value-to-null, so
        /// replacing one command with another keeps a single handler.
        /// </summary>
        public static readonly DependencyProperty TappedCommandProperty = DependencyProperty.RegisterAttached("TappedCommand", typeof(object), typeof(Control),
            new PropertyMetadata(null, (d, e) =>
            {
                var uie = (UIElement)d;
                if (e.OldValue != null)
                {
                    if (e.NewValue == null)
                        uie.Tapped -= UIElement_Tapped;
                }
                else if (e.NewValue != null)
                    uie.Tapped += UIElement_Tapped;
            }));

        public static object GetTappedCommandArgument(DependencyObject obj) => obj.GetValue(TappedCommandArgumentProperty);
        public static void SetTappedCommandArgument(DependencyObject obj, object value) => obj.SetValue(TappedCommandArgumentProperty, value);
        public static ICommand GetTappedCommand(DependencyObject obj) => (ICommand)obj.GetValue(TappedCommandProperty);
        public static void SetTappedCommand(DependencyObject obj, ICommand value) => obj.SetValue(TappedCommandProperty, value);

        /// <summary>
        /// Attached only while a command is set; if CanExecute returns false for the current
        /// argument, the tap is ignored.
        /// </summary>
        static void UIElement_Tapped(object sender, TappedRoutedEventArgs e)
        {
            var uie = (UIElement)sender;
            var command = GetTappedCommand(uie);
            var argument = GetTappedCommandArgument(uie);
            if (command.CanExecute(argument))
                command.Execute(argument);
        }
    }
}
