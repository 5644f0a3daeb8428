/*
 * A one-way binding converter that returns the entry of the parameter dictionary keyed by the
 * value's ToString text. It returns null if either the value or the parameter is null.
 */
using System.Collections.Generic;
using Windows.UI.Xaml.Data;

namespace Common.UI.Xaml.Data
{
	public class LookupConverter : IValueConverter
	{
		public object Convert(object value, System.Type targetType, object parameter, string language)
		{
			if ( value == null || parameter == null ) return null;

			var lookup = (IDictionary<object, object>)parameter;
			return lookup[value.ToString()];
		}
		public object ConvertBack(object value, System.Type targetType, object parameter, string language)
		{
			throw new System.NotSupportedException();
		}
	}
}
