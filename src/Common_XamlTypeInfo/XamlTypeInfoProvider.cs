using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Reflection;
using System.Runtime.CompilerServices;
using Windows.UI.Xaml.Markup;

namespace Common.Common_XamlTypeInfo
{
    /// <summary>
    /// Describes this library's public types to the XAML parser, read from the types by
    /// reflection. The XAML build step generates this class on Windows; here it is written by hand.
    /// </summary>
    internal class XamlTypeInfoProvider
    {
        private Dictionary<string, IXamlType> xamlTypes = new Dictionary<string, IXamlType>();

        /// <summary>
        /// Null for a type outside this library, so the framework resolves it itself.
        /// </summary>
        public IXamlType GetXamlTypeByType(Type type)
        {
            if (type == null || type.Assembly != typeof(XamlTypeInfoProvider).Assembly || !type.IsPublic)
            {
                return null;
            }
            IXamlType xamlType;
            if (!xamlTypes.TryGetValue(type.FullName, out xamlType))
            {
                xamlTypes.Add(type.FullName, xamlType = new XamlUserType(this, type));
            }
            return xamlType;
        }

        public IXamlType GetXamlTypeByName(string typeName)
        {
            if (typeName == null)
            {
                return null;
            }
            return GetXamlTypeByType(typeof(XamlTypeInfoProvider).Assembly.GetType(typeName));
        }

        /// <summary>
        /// A member's type may lie outside this library (a List of Case, a Style); it is described
        /// the same way but not kept, so the lookups above still give null for it.
        /// </summary>
        internal IXamlType GetMemberXamlType(Type type)
        {
            return GetXamlTypeByType(type) ?? new XamlUserType(this, type);
        }
    }

    internal class XamlUserType : IXamlType
    {
        private XamlTypeInfoProvider provider;

        public XamlUserType(XamlTypeInfoProvider provider, Type type)
        {
            this.provider = provider;
            UnderlyingType = type;
        }

        public Type UnderlyingType { get; private set; }
        public string FullName => UnderlyingType.FullName;
        public IXamlType BaseType => provider.GetXamlTypeByType(UnderlyingType.BaseType);
        public bool IsConstructible => UnderlyingType.GetConstructor(Type.EmptyTypes) != null;
        public bool IsCollection => typeof(IList).IsAssignableFrom(UnderlyingType);
        public bool IsDictionary => typeof(IDictionary<object, object>).IsAssignableFrom(UnderlyingType);
        public bool IsBindable => typeof(INotifyPropertyChanged).IsAssignableFrom(UnderlyingType);
        public bool IsArray => false;
        public bool IsMarkupExtension => false;
        public IXamlType ItemType => null;
        public IXamlType KeyType => null;

        public IXamlMember ContentProperty
        {
            get
            {
                var attribute = UnderlyingType.GetCustomAttribute<ContentPropertyAttribute>();
                return attribute == null ? null : GetMember(attribute.Name);
            }
        }

        public object ActivateInstance() => Activator.CreateInstance(UnderlyingType);
        public void AddToVector(object instance, object value) => ((IList)instance).Add(value);
        public void AddToMap(object instance, object key, object value) => ((IDictionary<object, object>)instance).Add(key, value);
        public object CreateFromString(string value) => Enum.Parse(UnderlyingType, value);

        /// <summary>
        /// The static constructor registers the type's dependency properties.
        /// </summary>
        public void RunInitializer() => RuntimeHelpers.RunClassConstructor(UnderlyingType.TypeHandle);

        /// <summary>
        /// A public instance property, or else an attached property: a public static Get{name}
        /// with an optional public static Set{name}, as in Controls/Extensions.
        /// </summary>
        public IXamlMember GetMember(string name)
        {
            var property = UnderlyingType.GetProperty(name, BindingFlags.Public | BindingFlags.Instance);
            if (property != null)
            {
                return new XamlMember(provider, this, name, property.PropertyType, property.GetGetMethod(), property.GetSetMethod());
            }
            var getter = UnderlyingType.GetMethod("Get" + name, BindingFlags.Public | BindingFlags.Static);
            if (getter == null)
            {
                return null;
            }
            var setter = UnderlyingType.GetMethod("Set" + name, BindingFlags.Public | BindingFlags.Static);
            var target = provider.GetMemberXamlType(getter.GetParameters()[0].ParameterType);
            return new XamlMember(provider, target, name, getter.ReturnType, getter, setter);
        }
    }

    internal class XamlMember : IXamlMember
    {
        private XamlTypeInfoProvider provider;
        private Type type;
        private MethodInfo getter;
        private MethodInfo setter;

        public XamlMember(XamlTypeInfoProvider provider, IXamlType targetType, string name, Type type, MethodInfo getter, MethodInfo setter)
        {
            this.provider = provider;
            this.type = type;
            this.getter = getter;
            this.setter = setter;
            TargetType = targetType;
            Name = name;
        }

        public string Name { get; private set; }
        public IXamlType TargetType { get; private set; }
        public IXamlType Type => provider.GetMemberXamlType(type);
        public bool IsAttachable => getter.IsStatic;
        public bool IsDependencyProperty => getter.DeclaringType.GetField(Name + "Property", BindingFlags.Public | BindingFlags.Static) != null;
        public bool IsReadOnly => setter == null;

        public object GetValue(object instance)
        {
            return getter.IsStatic ? getter.Invoke(null, new[] { instance }) : getter.Invoke(instance, null);
        }

        public void SetValue(object instance, object value)
        {
            if (setter.IsStatic)
            {
                setter.Invoke(null, new[] { instance, value });
            }
            else
            {
                setter.Invoke(instance, new[] { value });
            }
        }
    }
}
