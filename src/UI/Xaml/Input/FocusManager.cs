/*
 * Tracks the focused UIElement in the static Current property and raises FocusChanged, with the
 * new element as sender, each time it changes. The static constructor reads the initial focus and
 * starts a loop that reads focus again every 100 ms, while a LostFocus handler hooked onto the
 * current element refreshes it sooner. IsFocusWithin walks up the visual tree from Current to test
 * containment.
 */
using System;
using System.Windows;
using Windows.UI.Xaml;
using Windows.UI.Xaml.Media;
using System.Threading.Tasks;

namespace Common.UI.Xaml.Input
{
    public class FocusManager
    {
        private static UIElement current;

        public static UIElement Current
        {
            get
            {
                return current;
            }

            private set
            {
                // The handler moves from the old element to the new one, so only the current
                // element's LostFocus triggers a refresh.
                if (current != value)
                {
                    if (current != null)
                    {
                        current.LostFocus -= current_LostFocus;
                    }

                    current = value;

                    if (current != null)
                    {
                        current.LostFocus += current_LostFocus;
                    }

                    var eventHandler = FocusChanged;
                    if (eventHandler != null)
                    {
                        eventHandler(current, EventArgs.Empty);
                    }
                }
            }
        }

        static FocusManager()
        {
            Current = Windows.UI.Xaml.Input.FocusManager.GetFocusedElement() as UIElement;
            UpdateFocusedElement();
        }

        private static async void UpdateFocusedElement()
        {
            while (true)
            {
                await Task.Delay(100);

                // Focus on a non-UIElement such as a Hyperlink counts as no focused element.
                Current = Windows.UI.Xaml.Input.FocusManager.GetFocusedElement() as UIElement;
            }
        }

        private static void current_LostFocus(object sender, RoutedEventArgs e)
        {
            Current = Windows.UI.Xaml.Input.FocusManager.GetFocusedElement() as UIElement;
        }

        public static event EventHandler FocusChanged;

        public static bool IsFocusWithin(UIElement element)
        {
            var temp = Current;

            while (temp != null)
            {
                if (temp == element)
                {
                    return true;
                }

                // The walk ends when GetParent returns null at the tree root; an element counts as
                // being within itself.
                temp = (UIElement)VisualTreeHelper.GetParent(temp);
            }

            return false;
        }
    }
}
