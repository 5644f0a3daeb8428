/*
 * Walks up the visual tree to an element's nearest ancestor of type T, or null if there is none.
 */
using Windows.UI.Xaml;
using Windows.UI.Xaml.Media;

namespace Common.UI.Xaml.Controls
{
	public static class VisualTreeExtensions
	{
		public static T GetParent<T>(this UIElement el) where T : UIElement
		{
			while ( ( el = (UIElement)VisualTreeHelper.GetParent ( el ) ) != null )
			{
				if ( el is T ) break;
			}
			return (T)el;
		}
	}
}
