// Stand-in for Xamarin.Forms (not available here): Binding (simple property paths, OneWay/TwoWay, StringFormat, Source).
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.ComponentModel;
using System.Reflection;

namespace Xamarin.Forms
{
    public abstract class BindingBase
    {
        public BindingMode Mode { get; set; } = BindingMode.Default;
        public string StringFormat { get; set; }
        public object TargetNullValue { get; set; }
        public object FallbackValue { get; set; }

        internal virtual object GetSourceValue(object value, Type targetPropertyType)
        {
            if (value == null && TargetNullValue != null) return TargetNullValue;
            if (value != null && !string.IsNullOrWhiteSpace(StringFormat)) return string.Format(StringFormat, value);
            return value;
        }
    }

    /// <summary>
    /// Has no Converter or ConverterParameter, so a source value reaches the target only through
    /// StringFormat, TargetNullValue or FallbackValue; Xamarin.Forms' Binding also runs an
    /// IValueConverter in both directions.
    /// </summary>
    public sealed class Binding : BindingBase
    {
        public const string SelfPath = ".";

        public Binding()
        {
        }

        public Binding(string path, BindingMode mode = BindingMode.Default, string stringFormat = null, object source = null)
        {
            Path = path ?? throw new ArgumentNullException(nameof(path));
            Mode = mode;
            StringFormat = stringFormat;
            Source = source;
        }

        public string Path { get; set; }
        public object Source { get; set; }

        /// <summary>
        /// Splits the path only on dots, so an indexer step such as "Items[0]" stays one member
        /// name that no property matches. The lookup also skips indexed properties, so such a
        /// binding falls back to FallbackValue or the property default. Xamarin.Forms' Binding
        /// supports indexer steps in its paths.
        /// </summary>
        internal string[] Parts
        {
            get
            {
                var p = Path?.Trim();
                if (string.IsNullOrEmpty(p) || p == SelfPath) return Array.Empty<string>();
                var parts = p.Split('.');
                for (int i = 0; i < parts.Length; i++) parts[i] = parts[i].Trim();
                return parts;
            }
        }
    }

    // One binding applied to one target property: follows the source's PropertyChanged, writes back in TwoWay.
    internal sealed class BindingExpression
    {
        static readonly ConcurrentDictionary<(Type, string), PropertyInfo> members = new ConcurrentDictionary<(Type, string), PropertyInfo>();

        readonly BindableObject target;
        readonly BindableProperty property;
        readonly BindingBase binding;
        readonly List<KeyValuePair<INotifyPropertyChanged, PropertyChangedEventHandler>> subscriptions =
            new List<KeyValuePair<INotifyPropertyChanged, PropertyChangedEventHandler>>();
        bool applied;

        internal BindingExpression(BindableObject target, BindableProperty property, BindingBase binding)
        {
            this.target = target;
            this.property = property;
            this.binding = binding;
        }

        Binding B => binding as Binding;

        BindingMode Mode => binding.Mode == BindingMode.Default ? property.DefaultBindingMode : binding.Mode;

        object Root => B?.Source ?? (property == BindableObject.BindingContextProperty ? target.ParentContext : target.BindingContext);

        internal void Apply(bool fromBindingContextChanged)
        {
            if (fromBindingContextChanged && B?.Source != null && applied) return;
            applied = true;
            Unsubscribe();
            var mode = Mode;
            var parts = B?.Parts ?? Array.Empty<string>();
            object owner = Walk(Root, parts, mode != BindingMode.OneTime);
            if (mode == BindingMode.OneWayToSource)
            {
                WriteBack(owner, parts);
                return;
            }
            object value;
            bool found;
            if (parts.Length == 0)
            {
                value = owner;
                found = true;
            }
            else found = TryGetMember(owner, parts[parts.Length - 1], out value);
            value = found ? binding.GetSourceValue(value, property.ReturnType) : binding.FallbackValue ?? property.GetDefaultValue(target);
            if (!property.TryConvert(ref value)) return;
            try { target.SetValueCore(property, value, BindableObject.ValueSource.Binding, true); }
            catch (ArgumentException) { }
        }

        internal void ApplyFromTarget()
        {
            var mode = Mode;
            if (mode != BindingMode.TwoWay && mode != BindingMode.OneWayToSource) return;
            var parts = B?.Parts ?? Array.Empty<string>();
            WriteBack(Walk(Root, parts, false), parts);
        }

        internal void Unapply()
        {
            Unsubscribe();
            applied = false;
        }

        // The object holding the last path part (subscribing to each level when asked).
        object Walk(object current, string[] parts, bool subscribe)
        {
            for (int i = 0; i < parts.Length && current != null; i++)
            {
                if (subscribe && current is INotifyPropertyChanged npc) Subscribe(npc, parts[i]);
                if (i == parts.Length - 1) break;
                if (!TryGetMember(current, parts[i], out current)) current = null;
            }
            return current;
        }

        void WriteBack(object owner, string[] parts)
        {
            if (owner == null || parts.Length == 0) return;
            var pi = Member(owner.GetType(), parts[parts.Length - 1]);
            if (pi == null || !pi.CanWrite || pi.GetSetMethod() == null) return;
            object value = target.GetValue(property);
            var t = Nullable.GetUnderlyingType(pi.PropertyType) ?? pi.PropertyType;
            if (value is string s && (t == typeof(double) || t == typeof(float) || t == typeof(decimal))
                && (s.EndsWith(".", StringComparison.Ordinal) || s == "-0"))
                return;
            if (value is string e && e.Length == 0 && pi.PropertyType.IsValueType && pi.PropertyType != typeof(string)) return;
            if (!ValueConversion.TryConvert(ref value, pi.PropertyType, null)) return;
            try { pi.SetValue(owner, value); }
            catch (TargetInvocationException ex) when (ex.InnerException != null)
            {
                System.Runtime.ExceptionServices.ExceptionDispatchInfo.Capture(ex.InnerException).Throw();
            }
        }

        void Subscribe(INotifyPropertyChanged source, string part)
        {
            PropertyChangedEventHandler h = (s, e) =>
            {
                if (string.IsNullOrEmpty(e.PropertyName) || e.PropertyName == part) Apply(false);
            };
            source.PropertyChanged += h;
            lock (subscriptions) subscriptions.Add(new KeyValuePair<INotifyPropertyChanged, PropertyChangedEventHandler>(source, h));
        }

        void Unsubscribe()
        {
            KeyValuePair<INotifyPropertyChanged, PropertyChangedEventHandler>[] subs;
            lock (subscriptions)
            {
                subs = subscriptions.ToArray();
                subscriptions.Clear();
            }
            foreach (var kv in subs) kv.Key.PropertyChanged -= kv.Value;
        }

        static PropertyInfo Member(Type type, string name) => members.GetOrAdd((type, name), k =>
        {
            for (var t = k.Item1; t != null; t = t.BaseType)
                foreach (var p in t.GetProperties(BindingFlags.Public | BindingFlags.Instance | BindingFlags.DeclaredOnly))
                    if (p.Name == k.Item2 && p.GetIndexParameters().Length == 0 && p.GetGetMethod() != null) return p;
            return null;
        });

        static bool TryGetMember(object source, string name, out object value)
        {
            value = null;
            if (source == null) return false;
            var pi = Member(source.GetType(), name);
            if (pi == null) return false;
            try { value = pi.GetValue(source); }
            catch (TargetInvocationException) { return false; }
            return true;
        }

        // The value a binding gives for one source object (Picker.ItemDisplayBinding).
        internal static object Evaluate(BindingBase binding, object source)
        {
            var b = binding as Binding;
            var parts = b?.Parts ?? Array.Empty<string>();
            object current = b?.Source ?? source;
            for (int i = 0; i < parts.Length; i++)
                if (!TryGetMember(current, parts[i], out current)) return binding.FallbackValue;
            return binding.GetSourceValue(current, typeof(string));
        }
    }
}
