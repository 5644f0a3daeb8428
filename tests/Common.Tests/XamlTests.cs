/*
 * Tests the value converters and the reflection-based XAML metadata provider. One test builds a
 * SwitchValueConverter purely through metadata calls, in the order a XAML parser would use:
 * activate, set members, fill the content collection. Other tests check that lookups outside the
 * library return null, that attached properties are found, and that enum values are created from
 * strings.
 */
using System.Collections.Generic;
using Common.Common_XamlTypeInfo;
using Common.UI;
using Common.UI.Xaml.Data;
using Windows.UI.Xaml.Data;
using Windows.UI.Xaml.Markup;
using Xunit;

namespace Common.Tests
{
    public class XamlTests
    {
        static object Convert(IValueConverter converter, object value, object parameter = null)
        {
            // Each converter is called with object as the target type and an empty language.
            return converter.Convert(value, typeof(object), parameter, "");
        }

        [Fact]
        public void SwitchValueConverterPicksTheFirstMatchingCase()
        {
            var converter = new SwitchValueConverter { Default = "other" };
            converter.Cases.Add(new Case { If = null, Then = "none" });
            converter.Cases.Add(new Case { If = 1, Then = "one" });
            converter.Cases.Add(new Case { If = "a", Then = "letter" });

            Assert.Equal("none", Convert(converter, null));
            Assert.Equal("one", Convert(converter, DialogResult.Cancel));
            Assert.Equal("other", Convert(converter, DialogResult.Ignore));
            Assert.Equal("letter", Convert(converter, "a"));
        }

        [Fact]
        public void OtherConvertersUseValueAndParameter()
        {
            Assert.Equal("a-b", Convert(new ValueConverter((v, p) => v + "-" + p), "a", "b"));
            // FormatConverter uses the parameter as the format string, so 3 gives "3 items".
            Assert.Equal("3 items", Convert(new FormatConverter(), 3, "{0} items"));

            var lookup = new Dictionary<object, object> { { "Cancel", "Stop" } };
            // LookupConverter looks up the value's text, "Cancel", in the dictionary passed as the
            // parameter, giving "Stop".
            Assert.Equal("Stop", Convert(new LookupConverter(), DialogResult.Cancel, lookup));
            Assert.Null(Convert(new LookupConverter(), null, lookup));
        }

        [Fact]
        public void MetadataBuildsAConverterAsMarkupWould()
        {
            IXamlMetadataProvider provider = new XamlMetaDataProvider();
            var converterType = provider.GetXamlType("Common.UI.Xaml.Data.SwitchValueConverter");
            var caseType = provider.GetXamlType(typeof(Case));

            var converter = converterType.ActivateInstance();
            converterType.GetMember("Default").SetValue(converter, "other");
            var item = caseType.ActivateInstance();
            caseType.GetMember("If").SetValue(item, "a");
            // Text content of a Case goes to its content property, which here supplies the Then
            // result.
            caseType.ContentProperty.SetValue(item, "letter");
            var cases = converterType.ContentProperty;
            // Cases has no setter, so its collection is read with GetValue and filled with
            // AddToVector.
            Assert.True(cases.IsReadOnly);
            Assert.True(cases.Type.IsCollection);
            cases.Type.AddToVector(cases.GetValue(converter), item);

            Assert.Equal("letter", Convert((IValueConverter)converter, "a"));
            Assert.Equal("other", Convert((IValueConverter)converter, "b"));
            // An unknown name and a type outside the library both give null, so the framework
            // resolves them itself.
            Assert.Null(provider.GetXamlType("Common.NoSuchType"));
            Assert.Null(provider.GetXamlType(typeof(string)));
        }

        [Fact]
        public void MetadataFindsAttachedPropertiesAndDictionaries()
        {
            IXamlMetadataProvider provider = new XamlMetaDataProvider();
            var actualSize = provider.GetXamlType("Common.UI.Xaml.Controls.Extensions.ActualSize");

            // Enabled comes from a static Get and Set pair, so it is attachable. It counts as a
            // dependency property because an EnabledProperty field exists, and its target is the
            // getter's first parameter type.
            var enabled = actualSize.GetMember("Enabled");
            Assert.True(enabled.IsAttachable);
            Assert.True(enabled.IsDependencyProperty);
            Assert.False(enabled.IsReadOnly);
            Assert.Equal("Windows.UI.Xaml.DependencyObject", enabled.TargetType.FullName);
            // Width has a private setter, so markup may only read it.
            Assert.True(actualSize.GetMember("Width").IsReadOnly);
            Assert.Null(actualSize.GetMember("Missing"));

            // IsDictionary is true only for types assignable to IDictionary<object, object>.
            Assert.True(provider.GetXamlType("Common.UI.Xaml.StdResources").IsDictionary);
            // CreateFromString parses enum names.
            Assert.Equal(DialogResult.Cancel, provider.GetXamlType(typeof(DialogResult)).CreateFromString("Cancel"));
        }
    }
}
