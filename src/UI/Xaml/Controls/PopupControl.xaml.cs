/*
 * Shows this control inside a light-dismiss popup and lets a caller await a result. ShowAsync
 * opens the popup at a point and waits on a cancellation token. When the popup closes,
 * Popup_Closed cancels that token and the wait ends. The popup closes either by light dismiss or
 * by a subclass calling ReturnValue. The awaited result is the value given to ReturnValue, or null
 * if the popup was dismissed.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using Windows.Foundation;
using Windows.UI.Xaml;
using Windows.UI.Xaml.Controls;

namespace Common.UI.Xaml.Controls
{
	public class PopupControl : UserControl
	{
		protected Windows.UI.Xaml.Controls.Primitives.Popup popup;
		private CancellationTokenSource cts;
		private object returnValue;

		public PopupControl ()
		{
			// In the designer no popup is created.
			if ( Windows.ApplicationModel.DesignMode.DesignModeEnabled )
			{
				return;
			}

			popup = new Windows.UI.Xaml.Controls.Primitives.Popup ();
			popup.IsLightDismissEnabled = true;
			popup.Child = this;
			popup.Closed += Popup_Closed;
		}


		private void PopupControl_SizeChanged ( object sender, SizeChangedEventArgs e )
		{
			UpdatePosition ();
		}

		private void UpdatePosition ()
		{
			Rect windowBounds = Window.Current.Bounds;
			// Centres the control, e.g. a 1000-wide window and a 400-wide control give an offset
			// of 300.
			popup.HorizontalOffset = ( windowBounds.Width - this.ActualWidth ) / 2;
			popup.VerticalOffset = ( windowBounds.Height - this.ActualHeight ) / 2;
		}

		protected void ReturnValue ( object value )
		{
			returnValue = value;
			// Closing raises Popup_Closed, which ends the wait in ShowAsync.
			popup.IsOpen = false;
		}

		private void Popup_Closed ( object sender, object e )
		{
			cts.Cancel ();
		}

		public virtual async Task<object> ShowAsync ( Point p )
		{
			if ( popup.IsOpen )
			{
				throw new InvalidOperationException ( "Dialog already open" );
			}
			returnValue = null;
			cts = new CancellationTokenSource ();


			popup.HorizontalOffset = p.X;
			popup.VerticalOffset = p.Y;

			try
			{
				popup.IsOpen = true;
				try
				{
					// Cancellation of this delay is the normal way the wait ends, so the exception
					// is swallowed.
					await Task.Delay ( Timeout.Infinite, cts.Token );
				}
				catch ( OperationCanceledException )
				{
				}
			}
			finally
			{
				cts = null;
			}
			return returnValue;
		}

		private void Window_SizeChanged ( object sender, Windows.UI.Core.WindowSizeChangedEventArgs e )
		{
			UpdatePosition ();
		}
	}
}
