/*
 * A one-way binding converter that formats the bound value with the format string passed as the
 * parameter, e.g. "Item {0}" and 5 give "Item 5".
 */
using Windows.UI.Xaml.Data;

namespace Common.UI.Xaml.Data
{
	public class FormatConverter : IValueConverter
	{
		public object Convert(object value, System.Type targetType, object parameter, string language)
		{
			return string.Format((string)parameter, value);
		}
		public object ConvertBack(object value, System.Type targetType, object parameter, string language)
		{
			throw new System.NotSupportedException();
		}
	}
}
