// Stand-in for Xamarin.Forms (not available here): BindableObject, BindableProperty and value conversion.
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace Xamarin.Forms
{
    public enum BindingMode
    {
        Default,
        TwoWay,
        OneWay,
        OneWayToSource,
        OneTime,
    }

    public sealed class BindableProperty
    {
        public delegate void BindingPropertyChangedDelegate(BindableObject bindable, object oldValue, object newValue);
        public delegate void BindingPropertyChangingDelegate(BindableObject bindable, object oldValue, object newValue);
        public delegate bool ValidateValueDelegate(BindableObject bindable, object value);
        public delegate object CoerceValueDelegate(BindableObject bindable, object value);
        public delegate object CreateDefaultValueDelegate(BindableObject bindable);

        System.ComponentModel.TypeConverter converter;
        bool converterLooked;

        BindableProperty(string propertyName, Type returnType, Type declaringType, object defaultValue, BindingMode defaultBindingMode,
            ValidateValueDelegate validateValue, BindingPropertyChangedDelegate propertyChanged, BindingPropertyChangingDelegate propertyChanging,
            CoerceValueDelegate coerceValue, CreateDefaultValueDelegate defaultValueCreator, bool isAttached)
        {
            PropertyName = propertyName ?? throw new ArgumentNullException(nameof(propertyName));
            ReturnType = returnType ?? throw new ArgumentNullException(nameof(returnType));
            DeclaringType = declaringType ?? throw new ArgumentNullException(nameof(declaringType));
            if (defaultValue == null && returnType.IsValueType && Nullable.GetUnderlyingType(returnType) == null)
                defaultValue = Activator.CreateInstance(returnType);
            else if (defaultValue != null && !ValueConversion.TryConvert(ref defaultValue, returnType, null))
                throw new ArgumentException($"Default value did not match return type of {propertyName}", nameof(defaultValue));
            DefaultValue = defaultValue;
            DefaultBindingMode = defaultBindingMode == BindingMode.Default ? BindingMode.OneWay : defaultBindingMode;
            ValidateValue = validateValue;
            PropertyChanged = propertyChanged;
            PropertyChanging = propertyChanging;
            CoerceValue = coerceValue;
            DefaultValueCreator = defaultValueCreator;
            IsAttached = isAttached;
        }

        public string PropertyName { get; }
        public Type ReturnType { get; }
        public Type DeclaringType { get; }
        public object DefaultValue { get; }
        public BindingMode DefaultBindingMode { get; }
        /// <summary>
        /// Fixed at false here because this stub offers no way to create a read-only property,
        /// whereas Xamarin.Forms reports true for properties made with CreateReadOnly.
        /// </summary>
        public bool IsReadOnly => false;
        internal bool IsAttached { get; }
        internal ValidateValueDelegate ValidateValue { get; }
        internal BindingPropertyChangedDelegate PropertyChanged { get; }
        internal BindingPropertyChangingDelegate PropertyChanging { get; }
        internal CoerceValueDelegate CoerceValue { get; }
        internal CreateDefaultValueDelegate DefaultValueCreator { get; }

        public static BindableProperty Create(string propertyName, Type returnType, Type declaringType, object defaultValue = null,
            BindingMode defaultBindingMode = BindingMode.OneWay, ValidateValueDelegate validateValue = null,
            BindingPropertyChangedDelegate propertyChanged = null, BindingPropertyChangingDelegate propertyChanging = null,
            CoerceValueDelegate coerceValue = null, CreateDefaultValueDelegate defaultValueCreator = null) =>
            new BindableProperty(propertyName, returnType, declaringType, defaultValue, defaultBindingMode, validateValue,
                propertyChanged, propertyChanging, coerceValue, defaultValueCreator, false);

        public static BindableProperty CreateAttached(string propertyName, Type returnType, Type declaringType, object defaultValue,
            BindingMode defaultBindingMode = BindingMode.OneWay, ValidateValueDelegate validateValue = null,
            BindingPropertyChangedDelegate propertyChanged = null, BindingPropertyChangingDelegate propertyChanging = null,
            CoerceValueDelegate coerceValue = null, CreateDefaultValueDelegate defaultValueCreator = null) =>
            new BindableProperty(propertyName, returnType, declaringType, defaultValue, defaultBindingMode, validateValue,
                propertyChanged, propertyChanging, coerceValue, defaultValueCreator, true);

        internal object GetDefaultValue(BindableObject bindable) =>
            DefaultValueCreator != null ? DefaultValueCreator(bindable) : DefaultValue;

        // Value made to fit ReturnType; strings go through the [TypeConverter] of the CLR property (e.g. FontSize) or of the type.
        internal bool TryConvert(ref object value) => ValueConversion.TryConvert(ref value, ReturnType, PropertyConverter);

        System.ComponentModel.TypeConverter PropertyConverter
        {
            get
            {
                if (converterLooked) return converter;
                MemberInfo member = IsAttached
                    ? DeclaringType.GetMethod("Get" + PropertyName, BindingFlags.Public | BindingFlags.Static | BindingFlags.FlattenHierarchy)
                    : (MemberInfo)DeclaringType.GetProperties(BindingFlags.Public | BindingFlags.Instance).FirstOrDefault(p => p.Name == PropertyName);
                var attr = member?.GetCustomAttribute<TypeConverterAttribute>(true);
                if (attr != null)
                {
                    var t = Type.GetType(attr.ConverterTypeName) ?? typeof(BindableProperty).Assembly.GetType(attr.ConverterTypeName.Split(',')[0].Trim());
                    if (t != null) converter = (System.ComponentModel.TypeConverter)Activator.CreateInstance(t);
                }
                converterLooked = true;
                return converter;
            }
        }

        public override string ToString() => DeclaringType.Name + "." + PropertyName;
    }

    public abstract class BindableObject : INotifyPropertyChanged
    {
        internal enum ValueSource { Default, Style, Binding, Local }

        internal sealed class PropertyContext
        {
            public BindableProperty Property;
            public object Value;
            public ValueSource Source;
            public BindingBase Binding;
            public BindingExpression Expression;
        }

        public static readonly BindableProperty BindingContextProperty = BindableProperty.Create(nameof(BindingContext), typeof(object),
            typeof(BindableObject), null, propertyChanged: BindingContextPropertyChanged);

        readonly Dictionary<BindableProperty, PropertyContext> properties = new Dictionary<BindableProperty, PropertyContext>();
        /// <summary>
        /// Held as a strong reference here, whereas Xamarin.Forms keeps the inherited context in a
        /// WeakReference, so this stub keeps the parent's context object alive.
        /// </summary>
        object inheritedContext;
        object parentContext;

        public event PropertyChangedEventHandler PropertyChanged;
        public event PropertyChangingEventHandler PropertyChanging;
        public event EventHandler BindingContextChanged;

        public object BindingContext
        {
            get => inheritedContext ?? GetValue(BindingContextProperty);
            set => SetValue(BindingContextProperty, value);
        }

        // The context given by the parent (source of a binding set on BindingContext itself).
        internal object ParentContext => parentContext;

        public object GetValue(BindableProperty property)
        {
            if (property == null) throw new ArgumentNullException(nameof(property));
            return GetContext(property).Value;
        }

        public void SetValue(BindableProperty property, object value) => SetValueCore(property, value, ValueSource.Local, false);

        public void ClearValue(BindableProperty property)
        {
            if (property == null) throw new ArgumentNullException(nameof(property));
            SetValueCore(property, property.GetDefaultValue(this), ValueSource.Default, false);
        }

        public bool IsSet(BindableProperty targetProperty) =>
            TryGetContext(targetProperty, out var c) && c.Source != ValueSource.Default;

        public void SetBinding(BindableProperty targetProperty, BindingBase binding)
        {
            if (targetProperty == null) throw new ArgumentNullException(nameof(targetProperty));
            if (binding == null) throw new ArgumentNullException(nameof(binding));
            var c = GetContext(targetProperty);
            c.Expression?.Unapply();
            c.Binding = binding;
            c.Expression = new BindingExpression(this, targetProperty, binding);
            c.Expression.Apply(false);
        }

        public void RemoveBinding(BindableProperty property)
        {
            if (property == null) throw new ArgumentNullException(nameof(property));
            if (!TryGetContext(property, out var c) || c.Expression == null) return;
            c.Expression.Unapply();
            c.Expression = null;
            c.Binding = null;
        }

        public static void SetInheritedBindingContext(BindableObject bindable, object value)
        {
            if (bindable == null) throw new ArgumentNullException(nameof(bindable));
            bindable.TryGetContext(BindingContextProperty, out var c);
            if (c != null && c.Source == ValueSource.Local) return;
            if (c?.Expression != null)
            {
                if (ReferenceEquals(bindable.parentContext, value)) return;
                bindable.parentContext = value;
                bindable.inheritedContext = null;
            }
            else
            {
                if (ReferenceEquals(bindable.inheritedContext, value)) return;
                bindable.inheritedContext = value;
                bindable.parentContext = value;
            }
            bindable.ApplyBindings(false);
            bindable.OnBindingContextChanged();
        }

        protected virtual void OnBindingContextChanged() => BindingContextChanged?.Invoke(this, EventArgs.Empty);

        protected virtual void OnPropertyChanged([CallerMemberName] string propertyName = null) =>
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));

        protected virtual void OnPropertyChanging([CallerMemberName] string propertyName = null) =>
            PropertyChanging?.Invoke(this, new PropertyChangingEventArgs(propertyName));

        protected void ApplyBindings() => ApplyBindings(false);

        static void BindingContextPropertyChanged(BindableObject bindable, object oldValue, object newValue)
        {
            bindable.inheritedContext = null;
            bindable.ApplyBindings(true);
            bindable.OnBindingContextChanged();
        }

        void ApplyBindings(bool skipBindingContext)
        {
            List<BindingExpression> expressions;
            lock (properties)
                expressions = properties.Values.Where(c => c.Expression != null && !(skipBindingContext && c.Property == BindingContextProperty))
                    .Select(c => c.Expression).ToList();
            foreach (var e in expressions) e.Apply(true);
        }

        internal bool TryGetContext(BindableProperty property, out PropertyContext context)
        {
            lock (properties) return properties.TryGetValue(property, out context);
        }

        internal PropertyContext GetContext(BindableProperty property)
        {
            PropertyContext c;
            lock (properties)
                if (properties.TryGetValue(property, out c)) return c;
            var value = property.GetDefaultValue(this);
            lock (properties)
            {
                if (!properties.TryGetValue(property, out c))
                    properties[property] = c = new PropertyContext { Property = property, Value = value };
                return c;
            }
        }

        internal void SetValueCore(BindableProperty property, object value, ValueSource source, bool fromBinding)
        {
            if (property == null) throw new ArgumentNullException(nameof(property));
            if (!property.TryConvert(ref value))
                throw new ArgumentException($"Value is an invalid value for {property.PropertyName}", nameof(value));
            if (property.ValidateValue != null && !property.ValidateValue(this, value))
                throw new ArgumentException($"Value is an invalid value for {property.PropertyName}", nameof(value));
            if (property.CoerceValue != null) value = property.CoerceValue(this, value);
            var c = GetContext(property);
            if (source == ValueSource.Style && c.Source >= ValueSource.Binding) return;
            c.Source = source;
            object old = c.Value;
            bool same = property == BindingContextProperty ? ReferenceEquals(old, value) : Equals(old, value);
            if (same) return;
            property.PropertyChanging?.Invoke(this, old, value);
            OnPropertyChanging(property.PropertyName);
            c.Value = value;
            if (!fromBinding) c.Expression?.ApplyFromTarget();
            OnPropertyChanged(property.PropertyName);
            property.PropertyChanged?.Invoke(this, old, value);
        }

        // Style setters: a value set locally or by a binding wins over them.
        internal void SetStyleValue(BindableProperty property, object value) => SetValueCore(property, value, ValueSource.Style, false);

        internal void ClearStyleValue(BindableProperty property)
        {
            if (TryGetContext(property, out var c) && c.Source == ValueSource.Style)
                SetValueCore(property, property.GetDefaultValue(this), ValueSource.Default, false);
        }
    }

    public static class BindableObjectExtensions
    {
        public static void SetBinding(this BindableObject self, BindableProperty targetProperty, string path,
            BindingMode mode = BindingMode.Default, string stringFormat = null)
        {
            if (self == null) throw new ArgumentNullException(nameof(self));
            self.SetBinding(targetProperty, new Binding(path, mode, stringFormat));
        }
    }

    /// <summary>
    /// Accepts more than Xamarin.Forms does: there, SetValue converts only through a fixed set of
    /// numeric widenings, a few known converters and implicit operators, while here a string goes
    /// through any type converter, a number may also narrow or become an enum, and any IConvertible
    /// pair is tried.
    /// </summary>
    internal static class ValueConversion
    {
        static readonly Type[] Numeric =
        {
            typeof(byte), typeof(sbyte), typeof(short), typeof(ushort), typeof(int), typeof(uint), typeof(long), typeof(ulong),
            typeof(float), typeof(double), typeof(decimal),
        };

        // Makes value fit type: string via converter, numbers, enums, implicit operators, IConvertible; false when it can't.
        internal static bool TryConvert(ref object value, Type type, System.ComponentModel.TypeConverter converter)
        {
            if (type == typeof(object)) return true;
            var under = Nullable.GetUnderlyingType(type);
            if (value == null) return !type.IsValueType || under != null;
            var target = under ?? type;
            if (target.IsInstanceOfType(value)) return true;
            var original = value;
            try
            {
                if (value is string s && target != typeof(string))
                {
                    var conv = converter ?? TypeDescriptor.GetConverter(target);
                    if (conv != null && conv.CanConvertFrom(typeof(string)))
                    {
                        value = conv.ConvertFromInvariantString(s);
                        if (value != null && !target.IsInstanceOfType(value)) { value = original; return false; }
                        return value != null || !target.IsValueType;
                    }
                }
                var vt = value.GetType();
                if (Array.IndexOf(Numeric, target) >= 0 && Array.IndexOf(Numeric, vt) >= 0)
                {
                    value = Convert.ChangeType(value, target, CultureInfo.InvariantCulture);
                    return true;
                }
                if (target.IsEnum && Array.IndexOf(Numeric, vt) >= 0)
                {
                    value = Enum.ToObject(target, value);
                    return true;
                }
                var op = FindImplicit(target, vt) ?? FindImplicit(vt, vt, target);
                if (op != null)
                {
                    value = op.Invoke(null, new[] { value });
                    return true;
                }
                if (target == typeof(string))
                {
                    value = value is IConvertible ? Convert.ToString(value, CultureInfo.InvariantCulture) : value.ToString();
                    return true;
                }
                if (value is IConvertible && typeof(IConvertible).IsAssignableFrom(target))
                {
                    value = Convert.ChangeType(value, target, CultureInfo.InvariantCulture);
                    return true;
                }
            }
            catch (Exception ex) when (!(ex is OutOfMemoryException))
            {
                value = original;
                return false;
            }
            return false;
        }

        static MethodInfo FindImplicit(Type declaring, Type from, Type to = null)
        {
            to = to ?? declaring;
            foreach (var m in declaring.GetMethods(BindingFlags.Public | BindingFlags.Static))
            {
                if (m.Name != "op_Implicit" || !to.IsAssignableFrom(m.ReturnType)) continue;
                var ps = m.GetParameters();
                if (ps.Length == 1 && ps[0].ParameterType.IsAssignableFrom(from)) return m;
            }
            return null;
        }
    }
}
