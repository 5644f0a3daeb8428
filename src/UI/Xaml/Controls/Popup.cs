/*
 * Wraps a primitive Popup so it can be declared in markup and driven through dependency
 * properties, centring its content in the current window. The first change of IsOpen builds the
 * primitive popup and a UserControl host. It then binds the popup's IsOpen and light-dismiss flag,
 * and the host's Content and DataContext, back to this object, so later property changes flow
 * through those bindings. Window resizes and host size changes both recompute the centring
 * offsets.
 */
using System;
using System.Runtime.InteropServices.WindowsRuntime;
using Windows.Foundation;
using Windows.UI.Core;
using Windows.UI.Xaml;
using Windows.UI.Xaml.Controls;
using Windows.UI.Xaml.Markup;
using Windows.UI.Xaml.Media.Animation;
using Windows.UI.Xaml.Data;

namespace Common.UI.Xaml.Controls
{
    [ContentProperty(Name = "Content")]
    [Obsolete("Use PopupControl instead")]
    public class Popup : DependencyObject
    {
        /// <summary>
        /// Built lazily on the first IsOpen change and null until then, so UpdatePopupPosition must
        /// not run before it exists.
        /// </summary>
        private global::Windows.UI.Xaml.Controls.Primitives.Popup popup;
        /// <summary>
        /// Host placed as the popup's child; its actual size is what the centring measures.
        /// </summary>
        private UserControl container;

        public static readonly DependencyProperty ContentProperty = DependencyProperty.Register("Content", typeof(UIElement), typeof(Popup), new PropertyMetadata(null));
        public UIElement Content
        {
            get { return (UIElement)GetValue(ContentProperty); }
            set { SetValue(ContentProperty, value); }
        }

        public static readonly DependencyProperty DataContextProperty = DependencyProperty.Register("DataContext", typeof(object), typeof(Popup), new PropertyMetadata(null));
        public object DataContext
        {
            get { return GetValue(DataContextProperty); }
            set { SetValue(DataContextProperty, value); }
        }

        /// <summary>
        /// The callback runs only when the value actually changes, so with the default of false the
        /// first call comes from a switch to true.
        /// </summary>
        public static readonly DependencyProperty IsOpenProperty = DependencyProperty.Register("IsOpen", typeof(bool), typeof(Popup), new PropertyMetadata(false, (d, e) =>
        {
            Popup target = (Popup)d;
            target.OnIsOpenChanged();
        }));
        public bool IsOpen
        {
            get { return (bool)GetValue(IsOpenProperty); }
            set { SetValue(IsOpenProperty, value); }
        }

        public static readonly DependencyProperty IsLightDismissEnabledProperty = DependencyProperty.Register("IsLightDismissEnabled", typeof(bool), typeof(Popup), new PropertyMetadata(false));
        public bool IsLightDismissEnabled
        {
            get { return (bool)GetValue(IsLightDismissEnabledProperty); }
            set { SetValue(IsLightDismissEnabledProperty, value); }
        }

        private void OnIsOpenChanged()
        {
            // The primitive popup is built only on the first IsOpen change. Later changes reach it
            // through the IsOpen binding; here they only hold the window's resize handler while
            // open, so a closed popup is not kept alive by the window.
            if (popup == null)
            {
                popup = new global::Windows.UI.Xaml.Controls.Primitives.Popup();
                // Gives the content the theme's popup animation when it appears.
                popup.ChildTransitions = new TransitionCollection { new PopupThemeTransition() };
                container = new UserControl();
                // Fires once layout has measured the new content, which is how the first opening
                // gets centred, since this branch does not position the popup itself.
                container.SizeChanged += Popup_SizeChanged;
                Window.Current.SizeChanged += Current_SizeChanged;
                popup.Child = container;
                popup.SetBinding(global::Windows.UI.Xaml.Controls.Primitives.Popup.IsLightDismissEnabledProperty, new Binding
                {
                    Path = new PropertyPath("IsLightDismissEnabled"),
                    Source = this,
                });
                container.SetBinding(FrameworkElement.DataContextProperty, new Binding
                {
                    Path = new PropertyPath("DataContext"),
                    Source = this,
                });
                container.SetBinding(UserControl.ContentProperty, new Binding
                {
                    Path = new PropertyPath("Content"),
                    Source = this,
                });
                // TwoWay lets a light dismiss inside the primitive popup write false back to
                // IsOpen, which re-enters OnIsOpenChanged and drops the window handler.
                popup.SetBinding(global::Windows.UI.Xaml.Controls.Primitives.Popup.IsOpenProperty, new Binding
                {
                    Path = new PropertyPath("IsOpen"),
                    Source = this,
                    Mode = BindingMode.TwoWay,
                });
            }
            else if (IsOpen)
            {
                // Catches up with resizes made while closed.
                Window.Current.SizeChanged += Current_SizeChanged;
                UpdatePopupPosition();
            }
            else
                Window.Current.SizeChanged -= Current_SizeChanged;
        }

        private void Current_SizeChanged(object sender, WindowSizeChangedEventArgs e)
        {
            UpdatePopupPosition();
        }

        private void Popup_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            UpdatePopupPosition();
        }

        /// <summary>
        /// Centres by splitting the free space evenly: a 1000 by 800 window and a 400 by 300 host
        /// give offsets of 300 and 250. Content larger than the window gets negative offsets.
        /// </summary>
        private void UpdatePopupPosition()
        {
            Rect rect = Window.Current.Bounds;
            popup.HorizontalOffset = (rect.Width - container.ActualWidth) / 2;
            popup.VerticalOffset = (rect.Height - container.ActualHeight) / 2;
        }
    }
}
