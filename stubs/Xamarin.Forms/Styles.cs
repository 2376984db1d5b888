// Stand-in for Xamarin.Forms (not available here): Style, Setter, ResourceDictionary, VisualStateManager (held only) and brushes (held only).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;

namespace Xamarin.Forms
{
    [ContentProperty("Setters")]
    public sealed class Style
    {
        public Style([Parameter("TargetType")] Type targetType)
        {
            TargetType = targetType ?? throw new ArgumentNullException(nameof(targetType));
        }

        public Type TargetType { get; }
        public IList<Setter> Setters { get; } = new List<Setter>();
        public Style BasedOn { get; set; }
        public bool ApplyToDerivedTypes { get; set; }
        public bool CanCascade { get; set; }

        // The setters of BasedOn first, then its own (later ones win).
        internal IEnumerable<Setter> AllSetters()
        {
            var chain = new List<Style>();
            for (var s = this; s != null && !chain.Contains(s); s = s.BasedOn) chain.Insert(0, s);
            return chain.SelectMany(s => s.Setters).ToList();
        }
    }

    [ContentProperty("Value")]
    public sealed class Setter
    {
        public BindableProperty Property { get; set; }
        public object Value { get; set; }
        public string TargetName { get; set; }
    }

    public class ResourceDictionary : IDictionary<string, object>
    {
        readonly Dictionary<string, object> inner = new Dictionary<string, object>();

        internal event EventHandler ValuesChanged;

        public int Count => inner.Count;
        public ICollection<string> Keys => inner.Keys;
        public ICollection<object> Values => inner.Values;
        bool ICollection<KeyValuePair<string, object>>.IsReadOnly => false;

        public object this[string index]
        {
            get
            {
                // Only this dictionary's own entries are searched, and a missing key throws here;
                // Xamarin.Forms also looks through merged dictionaries before throwing, and this
                // stub has none.
                if (inner.TryGetValue(index, out var v)) return v;
                throw new KeyNotFoundException($"The resource '{index}' is not present in the dictionary.");
            }
            set
            {
                inner[index] = value;
                ValuesChanged?.Invoke(this, EventArgs.Empty);
            }
        }

        public void Add(string key, object value)
        {
            if (inner.ContainsKey(key)) throw new ArgumentException($"A resource with the key '{key}' is already present in the ResourceDictionary.");
            inner.Add(key, value);
            ValuesChanged?.Invoke(this, EventArgs.Empty);
        }

        // An implicit style: keyed by its TargetType's full name.
        public void Add(Style implicitStyle)
        {
            if (implicitStyle == null) throw new ArgumentNullException(nameof(implicitStyle));
            Add(implicitStyle.TargetType.FullName, implicitStyle);
        }

        public bool ContainsKey(string key) => inner.ContainsKey(key);
        public bool TryGetValue(string key, out object value) => inner.TryGetValue(key, out value);

        public bool Remove(string key)
        {
            if (!inner.Remove(key)) return false;
            ValuesChanged?.Invoke(this, EventArgs.Empty);
            return true;
        }

        public void Clear()
        {
            inner.Clear();
            ValuesChanged?.Invoke(this, EventArgs.Empty);
        }

        public IEnumerator<KeyValuePair<string, object>> GetEnumerator() => inner.GetEnumerator();
        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
        void ICollection<KeyValuePair<string, object>>.Add(KeyValuePair<string, object> item) => Add(item.Key, item.Value);
        bool ICollection<KeyValuePair<string, object>>.Contains(KeyValuePair<string, object> item) => ((ICollection<KeyValuePair<string, object>>)inner).Contains(item);
        void ICollection<KeyValuePair<string, object>>.CopyTo(KeyValuePair<string, object>[] array, int arrayIndex) => ((ICollection<KeyValuePair<string, object>>)inner).CopyTo(array, arrayIndex);
        bool ICollection<KeyValuePair<string, object>>.Remove(KeyValuePair<string, object> item) =>
            ((ICollection<KeyValuePair<string, object>>)inner).Contains(item) && Remove(item.Key);
    }

    public static class VisualStateManager
    {
        public class CommonStates
        {
            public const string Normal = "Normal";
            public const string Disabled = "Disabled";
            public const string Focused = "Focused";
            public const string Selected = "Selected";
        }

        public static readonly BindableProperty VisualStateGroupsProperty = BindableProperty.CreateAttached("VisualStateGroups", typeof(VisualStateGroupList), typeof(VisualElement),
            null, defaultValueCreator: b => new VisualStateGroupList());

        public static IList<VisualStateGroup> GetVisualStateGroups(VisualElement visualElement) =>
            (IList<VisualStateGroup>)visualElement.GetValue(VisualStateGroupsProperty);

        public static void SetVisualStateGroups(VisualElement visualElement, VisualStateGroupList value) =>
            visualElement.SetValue(VisualStateGroupsProperty, value);

        public static bool HasVisualStateGroups(this VisualElement element) => GetVisualStateGroups(element).Count > 0;

        // States are only held: going to one records it as the group's current state; its setters are not applied.
        public static bool GoToState(VisualElement visualElement, string name)
        {
            foreach (var group in GetVisualStateGroups(visualElement))
            {
                var state = group.States.FirstOrDefault(s => s.Name == name);
                if (state == null) continue;
                group.CurrentState = state;
                return true;
            }
            return false;
        }
    }

    public class VisualStateGroupList : ObservableCollection<VisualStateGroup>
    {
    }

    [RuntimeNameProperty(nameof(Name))]
    [ContentProperty("States")]
    public sealed class VisualStateGroup
    {
        public string Name { get; set; }
        public Type TargetType { get; set; }
        public IList<VisualState> States { get; } = new List<VisualState>();
        public VisualState CurrentState { get; internal set; }
    }

    [RuntimeNameProperty(nameof(Name))]
    [ContentProperty("Setters")]
    public sealed class VisualState
    {
        public string Name { get; set; }
        public Type TargetType { get; set; }
        public IList<Setter> Setters { get; } = new List<Setter>();
    }

    [TypeConverter(typeof(BrushTypeConverter))]
    public abstract class Brush : Element
    {
        public abstract bool IsEmpty { get; }

        public static implicit operator Brush(Color color) => new SolidColorBrush(color);
    }

    public class SolidColorBrush : Brush
    {
        public static readonly BindableProperty ColorProperty = BindableProperty.Create(nameof(Color), typeof(Color), typeof(SolidColorBrush), Color.Default);

        public SolidColorBrush()
        {
        }

        public SolidColorBrush(Color color) { Color = color; }

        public Color Color { get => (Color)GetValue(ColorProperty); set => SetValue(ColorProperty, value); }
        public override bool IsEmpty => Color.IsDefault;
        public override bool Equals(object obj) => obj is SolidColorBrush b && b.Color == Color;
        public override int GetHashCode() => Color.GetHashCode();
    }

    public class GradientStop : Element
    {
        public static readonly BindableProperty ColorProperty = BindableProperty.Create(nameof(Color), typeof(Color), typeof(GradientStop), Color.Default);
        public static readonly BindableProperty OffsetProperty = BindableProperty.Create(nameof(Offset), typeof(float), typeof(GradientStop), 0f);

        public GradientStop()
        {
        }

        public GradientStop(Color color, float offset)
        {
            Color = color;
            Offset = offset;
        }

        public Color Color { get => (Color)GetValue(ColorProperty); set => SetValue(ColorProperty, value); }
        public float Offset { get => (float)GetValue(OffsetProperty); set => SetValue(OffsetProperty, value); }
    }

    public class GradientStopCollection : ObservableCollection<GradientStop>
    {
    }

    [ContentProperty("GradientStops")]
    public abstract class GradientBrush : Brush
    {
        public static readonly BindableProperty GradientStopsProperty = BindableProperty.Create(nameof(GradientStops), typeof(GradientStopCollection), typeof(GradientBrush), null,
            defaultValueCreator: b => new GradientStopCollection());

        public GradientStopCollection GradientStops { get => (GradientStopCollection)GetValue(GradientStopsProperty); set => SetValue(GradientStopsProperty, value); }
        public override bool IsEmpty => GradientStops == null || GradientStops.Count == 0;
    }

    public class RadialGradientBrush : GradientBrush
    {
        public static readonly BindableProperty CenterProperty = BindableProperty.Create(nameof(Center), typeof(Point), typeof(RadialGradientBrush), new Point(0.5, 0.5));
        public static readonly BindableProperty RadiusProperty = BindableProperty.Create(nameof(Radius), typeof(double), typeof(RadialGradientBrush), 0.5d);

        public Point Center { get => (Point)GetValue(CenterProperty); set => SetValue(CenterProperty, value); }
        public double Radius { get => (double)GetValue(RadiusProperty); set => SetValue(RadiusProperty, value); }
    }
}
