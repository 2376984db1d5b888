// Stand-in for Xamarin.Forms (not available here): type converters for XAML attribute strings (Xamarin.Forms' literal formats).
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Globalization;
using System.Linq;
using System.Reflection;

namespace Xamarin.Forms
{
    // Base of the converters below: string in, value out.
    public abstract class StringTypeConverterBase : System.ComponentModel.TypeConverter
    {
        public override bool CanConvertFrom(ITypeDescriptorContext context, Type sourceType) =>
            sourceType == typeof(string) || base.CanConvertFrom(context, sourceType);

        public override object ConvertFrom(ITypeDescriptorContext context, CultureInfo culture, object value)
        {
            if (value is string s) return Convert(s.Trim());
            return base.ConvertFrom(context, culture, value);
        }

        protected abstract object Convert(string value);

        protected static double Number(string s) => double.Parse(s.Trim(), NumberStyles.Number, CultureInfo.InvariantCulture);

        protected static string WithoutPrefix(string s, string prefix) =>
            s.StartsWith(prefix + ".", StringComparison.Ordinal) ? s.Substring(prefix.Length + 1) : s;

        protected static Exception Fail(string value, Type type) =>
            new InvalidOperationException($"Cannot convert \"{value}\" into {type.FullName}");

        // A public static field or property of the type, by name (case-insensitive).
        protected static bool TryStaticMember<T>(string name, out T value)
        {
            foreach (var f in typeof(T).GetFields(BindingFlags.Public | BindingFlags.Static))
                if (f.FieldType == typeof(T) && string.Equals(f.Name, name, StringComparison.OrdinalIgnoreCase))
                {
                    value = (T)f.GetValue(null);
                    return true;
                }
            foreach (var p in typeof(T).GetProperties(BindingFlags.Public | BindingFlags.Static))
                if (typeof(T).IsAssignableFrom(p.PropertyType) && string.Equals(p.Name, name, StringComparison.OrdinalIgnoreCase))
                {
                    value = (T)p.GetValue(null);
                    return true;
                }
            value = default;
            return false;
        }
    }

    public class ColorTypeConverter : StringTypeConverterBase
    {
        /// <summary>
        /// Only a hex string starting with "#" or the name of a static Color member is accepted in
        /// this stub, unlike Xamarin.Forms, which also parses functional forms such as rgb(...),
        /// rgba(...), hsl(...) and hsla(...); any other string throws here.
        /// </summary>
        protected override object Convert(string value)
        {
            if (value.StartsWith("#", StringComparison.Ordinal))
            {
                var c = Color.FromHex(value);
                if (c.IsDefault) throw Fail(value, typeof(Color));
                return c;
            }
            var name = WithoutPrefix(value, "Color");
            if (string.Equals(name, "Default", StringComparison.OrdinalIgnoreCase)) return Color.Default;
            if (TryStaticMember(name, out Color named)) return named;
            throw Fail(value, typeof(Color));
        }
    }

    public class BrushTypeConverter : StringTypeConverterBase
    {
        /// <summary>
        /// Every string becomes a solid brush, so only what ColorTypeConverter accepts works in
        /// this stub, unlike Xamarin.Forms, which also parses linear-gradient(...) and
        /// radial-gradient(...) strings into gradient brushes.
        /// </summary>
        protected override object Convert(string value) => new SolidColorBrush((Color)new ColorTypeConverter().ConvertFromInvariantString(value));
    }

    // "5" (uniform), "5,10" (horizontal, vertical), "0,5,0,0" (left, top, right, bottom).
    public class ThicknessTypeConverter : StringTypeConverterBase
    {
        protected override object Convert(string value)
        {
            var p = value.Split(',');
            switch (p.Length)
            {
                case 1: return new Thickness(Number(p[0]));
                case 2: return new Thickness(Number(p[0]), Number(p[1]));
                case 4: return new Thickness(Number(p[0]), Number(p[1]), Number(p[2]), Number(p[3]));
                default: throw Fail(value, typeof(Thickness));
            }
        }
    }

    // "Auto", "*", "2*", "40".
    public class GridLengthTypeConverter : StringTypeConverterBase
    {
        protected override object Convert(string value) => Parse(value);

        internal static GridLength Parse(string value)
        {
            value = value.Trim();
            if (string.Equals(value, "auto", StringComparison.OrdinalIgnoreCase)) return GridLength.Auto;
            if (string.Equals(value, "*", StringComparison.Ordinal)) return GridLength.Star;
            if (value.EndsWith("*", StringComparison.Ordinal)) return new GridLength(Number(value.Substring(0, value.Length - 1)), GridUnitType.Star);
            return new GridLength(Number(value));
        }
    }

    // "*,Auto,2*,40".
    public class RowDefinitionCollectionTypeConverter : StringTypeConverterBase
    {
        protected override object Convert(string value)
        {
            var c = new RowDefinitionCollection();
            foreach (var part in value.Split(',')) c.Add(new RowDefinition { Height = GridLengthTypeConverter.Parse(part) });
            return c;
        }
    }

    public class ColumnDefinitionCollectionTypeConverter : StringTypeConverterBase
    {
        protected override object Convert(string value)
        {
            var c = new ColumnDefinitionCollection();
            foreach (var part in value.Split(',')) c.Add(new ColumnDefinition { Width = GridLengthTypeConverter.Parse(part) });
            return c;
        }
    }

    public class LayoutOptionsConverter : StringTypeConverterBase
    {
        protected override object Convert(string value)
        {
            if (TryStaticMember(WithoutPrefix(value, "LayoutOptions"), out LayoutOptions o)) return o;
            throw Fail(value, typeof(LayoutOptions));
        }
    }

    public class KeyboardTypeConverter : StringTypeConverterBase
    {
        protected override object Convert(string value)
        {
            if (TryStaticMember(WithoutPrefix(value, "Keyboard"), out Keyboard k)) return k;
            throw Fail(value, typeof(Keyboard));
        }
    }

    public class EasingTypeConverter : StringTypeConverterBase
    {
        protected override object Convert(string value)
        {
            if (TryStaticMember(WithoutPrefix(value, "Easing"), out Easing e)) return e;
            throw Fail(value, typeof(Easing));
        }
    }

    public class ImageSourceConverter : StringTypeConverterBase
    {
        protected override object Convert(string value) => value.Length == 0 ? null : (ImageSource)value;
    }

    public class WebViewSourceTypeConverter : StringTypeConverterBase
    {
        protected override object Convert(string value) => new UrlWebViewSource { Url = value };
    }

    // "180, 20, 40, 40" (x, y, width, height).
    public class RectangleTypeConverter : StringTypeConverterBase
    {
        protected override object Convert(string value)
        {
            var p = value.Split(',');
            if (p.Length != 4) throw Fail(value, typeof(Rectangle));
            return new Rectangle(Number(p[0]), Number(p[1]), Number(p[2]), Number(p[3]));
        }
    }

    // "Small", "Micro", "Medium", "Large", "Default", "Body", "Title", "Caption"... or a number.
    public class FontSizeConverter : StringTypeConverterBase
    {
        protected override object Convert(string value)
        {
            if (double.TryParse(value, NumberStyles.Number, CultureInfo.InvariantCulture, out var size)) return size;
            if (Enum.TryParse(WithoutPrefix(value, "NamedSize"), true, out NamedSize named) && !int.TryParse(value, out _))
                return Device.GetNamedSize(named, typeof(Label));
            throw Fail(value, typeof(double));
        }
    }

    public class VisualTypeConverter : StringTypeConverterBase
    {
        protected override object Convert(string value)
        {
            var name = WithoutPrefix(value, "VisualMarker");
            if (string.Equals(name, "Material", StringComparison.OrdinalIgnoreCase)) return VisualMarker.Material;
            if (string.Equals(name, "Default", StringComparison.OrdinalIgnoreCase)) return VisualMarker.Default;
            if (string.Equals(name, "MatchParent", StringComparison.OrdinalIgnoreCase)) return VisualMarker.MatchParent;
            throw Fail(value, typeof(IVisual));
        }
    }
}
