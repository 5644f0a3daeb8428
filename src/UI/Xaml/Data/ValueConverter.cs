/*
 * Two IValueConverter implementations for bindings. SwitchValueConverter returns the Then of the
 * first Case whose If equals the input and falls back to Default; its Cases list is the XAML
 * content, so cases can be written as children. ValueConverter forwards Convert and ConvertBack to
 * delegates given at construction, passing them only the value and the parameter.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Windows.UI.Xaml.Data;
using Windows.UI.Xaml.Markup;

namespace Common.UI.Xaml.Data
{
    [ContentProperty(Name = "Cases")]
    public class SwitchValueConverter : IValueConverter
    {
        public List<Case> Cases { get; private set; }

        public SwitchValueConverter()
        {
            Cases = new List<Case>();
        }

        public object Convert(object value, Type targetType, object parameter, string language)
        {
            Case found;

            if (value == null)
            {
                // A null input matches only a Case that has no If; without such a Case, Default is
                // returned.
                found = Cases.FirstOrDefault(i => i.If == null);
                if (found != null)
                {
                    return found.Then;
                }
                else
                {
                    return Default;
                }
            }

            if (value is Enum)
            {
                // Enums are compared by their int value, so an If holding the int 2 matches the
                // enum member whose value is 2.
                var _value = (int)value;
                found = Cases.FirstOrDefault(i =>
                {
                    return _value.Equals(i.If);
                });

                if (found != null)
                {
                    return found.Then;
                }
                else
                {
                    return Default;
                }
            }

            // Equals is called on the input, so matching follows its type: a boxed int 1 does not
            // equal a string "1".
            found = Cases.FirstOrDefault(i => value.Equals(i.If));
            if (found != null)
            {
                return found.Then;
            }
            else
            {
                return Default;
            }
        }

        public object ConvertBack(object value, Type targetType, object parameter, string language)
        {
            throw new NotImplementedException();
        }

        public object Default { get; set; }
    }

    [ContentProperty(Name = "Then")]
    public class Case
    {
        public object If { get; set; }
        public object Then { get; set; }
    }

    public class ValueConverter : IValueConverter
    {
        public ValueConverter(Func<object, object, object> convert, Func<object, object, object> convertBack = null)
        {
            this.convert = convert;
            this.convertBack = convertBack;
        }

        Func<object, object, object> convert;
        Func<object, object, object> convertBack;

        object IValueConverter.Convert(object value, Type targetType, object parameter, string language)
        {
            return convert(value, parameter);
        }

        object IValueConverter.ConvertBack(object value, Type targetType, object parameter, string language)
        {
            return convertBack(value, parameter);
        }
    }
}
