// Stand-in for Xamarin.Forms (not available here): value types, enums, Keyboard, Easing, ImageSource, IVisual.
using System;
using System.ComponentModel;
using System.Globalization;

namespace Xamarin.Forms
{
    [TypeConverter(typeof(ColorTypeConverter))]
    public readonly struct Color : IEquatable<Color>
    {
        readonly bool isDefault;

        Color(double r, double g, double b, double a, bool isDefault)
        {
            R = r;
            G = g;
            B = b;
            A = a;
            this.isDefault = isDefault;
        }

        public Color(double r, double g, double b, double a) : this(Clamp(r), Clamp(g), Clamp(b), Clamp(a), false) { }
        public Color(double r, double g, double b) : this(r, g, b, 1) { }
        public Color(double value) : this(value, value, value, 1) { }

        public double R { get; }
        public double G { get; }
        public double B { get; }
        public double A { get; }
        public bool IsDefault => isDefault;

        public static Color Default => new Color(-1, -1, -1, -1, true);

        static double Clamp(double v) => v < 0 ? 0 : v > 1 ? 1 : v;

        public static Color FromRgb(int r, int g, int b) => FromRgba(r, g, b, 255);
        public static Color FromRgb(double r, double g, double b) => new Color(r, g, b, 1);
        public static Color FromRgba(int r, int g, int b, int a) => new Color(r / 255.0, g / 255.0, b / 255.0, a / 255.0);
        public static Color FromRgba(double r, double g, double b, double a) => new Color(r, g, b, a);

        public Color MultiplyAlpha(double alpha) => new Color(R, G, B, A * alpha);
        public Color WithAlpha(double alpha) => new Color(R, G, B, alpha);

        // #RGB, #ARGB, #RRGGBB, #AARRGGBB (the '#' is optional); anything else gives Color.Default.
        public static Color FromHex(string hex)
        {
            if (hex == null) return Default;
            hex = hex.Trim();
            if (hex.StartsWith("#", StringComparison.Ordinal)) hex = hex.Substring(1);
            foreach (char c in hex)
                if (!Uri.IsHexDigit(c)) return Default;
            int H(int i, int n) => int.Parse(n == 1 ? new string(hex[i], 2) : hex.Substring(i, 2), NumberStyles.HexNumber, CultureInfo.InvariantCulture);
            switch (hex.Length)
            {
                case 3: return FromRgb(H(0, 1), H(1, 1), H(2, 1));
                case 4: return FromRgba(H(1, 1), H(2, 1), H(3, 1), H(0, 1));
                case 6: return FromRgb(H(0, 2), H(2, 2), H(4, 2));
                case 8: return FromRgba(H(2, 2), H(4, 2), H(6, 2), H(0, 2));
                default: return Default;
            }
        }

        public string ToHex()
        {
            if (isDefault) return "Default";
            int C(double v) => (int)Math.Round(v * 255);
            return $"#{C(A):X2}{C(R):X2}{C(G):X2}{C(B):X2}";
        }

        public bool Equals(Color other) =>
            isDefault || other.isDefault ? isDefault == other.isDefault : R == other.R && G == other.G && B == other.B && A == other.A;

        public override bool Equals(object obj) => obj is Color c && Equals(c);
        public override int GetHashCode() => isDefault ? -1 : HashCode.Combine(R, G, B, A);
        public static bool operator ==(Color a, Color b) => a.Equals(b);
        public static bool operator !=(Color a, Color b) => !a.Equals(b);
        public override string ToString() =>
            isDefault ? "[Color: Default]" : string.Format(CultureInfo.InvariantCulture, "[Color: A={0}, R={1}, G={2}, B={3}]", A, R, G, B);

        /// <summary>
        /// Accent is a fixed field in this stub, unlike Xamarin.Forms, where Accent is a static
        /// property that the platform sets at startup.
        /// </summary>
        public static readonly Color Accent = FromRgb(0x33, 0x99, 0xFF);
        public static readonly Color Transparent = FromRgba(255, 255, 255, 0);
        public static readonly Color Aqua = FromRgb(0x00, 0xFF, 0xFF);
        public static readonly Color Beige = FromRgb(0xF5, 0xF5, 0xDC);
        public static readonly Color Black = FromRgb(0x00, 0x00, 0x00);
        public static readonly Color Blue = FromRgb(0x00, 0x00, 0xFF);
        public static readonly Color Brown = FromRgb(0xA5, 0x2A, 0x2A);
        public static readonly Color Crimson = FromRgb(0xDC, 0x14, 0x3C);
        public static readonly Color Cyan = FromRgb(0x00, 0xFF, 0xFF);
        public static readonly Color DarkBlue = FromRgb(0x00, 0x00, 0x8B);
        public static readonly Color DarkGray = FromRgb(0xA9, 0xA9, 0xA9);
        public static readonly Color DarkGreen = FromRgb(0x00, 0x64, 0x00);
        public static readonly Color DarkOrange = FromRgb(0xFF, 0x8C, 0x00);
        public static readonly Color DarkRed = FromRgb(0x8B, 0x00, 0x00);
        public static readonly Color DimGray = FromRgb(0x69, 0x69, 0x69);
        public static readonly Color Fuchsia = FromRgb(0xFF, 0x00, 0xFF);
        public static readonly Color Gainsboro = FromRgb(0xDC, 0xDC, 0xDC);
        public static readonly Color Gold = FromRgb(0xFF, 0xD7, 0x00);
        public static readonly Color Gray = FromRgb(0x80, 0x80, 0x80);
        public static readonly Color Green = FromRgb(0x00, 0x80, 0x00);
        public static readonly Color LightBlue = FromRgb(0xAD, 0xD8, 0xE6);
        public static readonly Color LightGray = FromRgb(0xD3, 0xD3, 0xD3);
        public static readonly Color LightGreen = FromRgb(0x90, 0xEE, 0x90);
        public static readonly Color Lime = FromRgb(0x00, 0xFF, 0x00);
        public static readonly Color Magenta = FromRgb(0xFF, 0x00, 0xFF);
        public static readonly Color Maroon = FromRgb(0x80, 0x00, 0x00);
        public static readonly Color Navy = FromRgb(0x00, 0x00, 0x80);
        public static readonly Color Olive = FromRgb(0x80, 0x80, 0x00);
        public static readonly Color Orange = FromRgb(0xFF, 0xA5, 0x00);
        public static readonly Color Pink = FromRgb(0xFF, 0x66, 0xFF);
        public static readonly Color Purple = FromRgb(0x80, 0x00, 0x80);
        public static readonly Color Red = FromRgb(0xFF, 0x00, 0x00);
        public static readonly Color SeaGreen = FromRgb(0x2E, 0x8B, 0x57);
        public static readonly Color Silver = FromRgb(0xC0, 0xC0, 0xC0);
        public static readonly Color SkyBlue = FromRgb(0x87, 0xCE, 0xEB);
        public static readonly Color SteelBlue = FromRgb(0x46, 0x82, 0xB4);
        public static readonly Color Teal = FromRgb(0x00, 0x80, 0x80);
        public static readonly Color White = FromRgb(0xFF, 0xFF, 0xFF);
        public static readonly Color WhiteSmoke = FromRgb(0xF5, 0xF5, 0xF5);
        public static readonly Color Yellow = FromRgb(0xFF, 0xFF, 0x00);
    }

    [TypeConverter(typeof(ThicknessTypeConverter))]
    public struct Thickness : IEquatable<Thickness>
    {
        public Thickness(double uniformSize) : this(uniformSize, uniformSize, uniformSize, uniformSize) { }
        public Thickness(double horizontalSize, double verticalSize) : this(horizontalSize, verticalSize, horizontalSize, verticalSize) { }

        public Thickness(double left, double top, double right, double bottom)
        {
            Left = left;
            Top = top;
            Right = right;
            Bottom = bottom;
        }

        public double Left { get; set; }
        public double Top { get; set; }
        public double Right { get; set; }
        public double Bottom { get; set; }
        public double HorizontalThickness => Left + Right;
        public double VerticalThickness => Top + Bottom;

        public static implicit operator Thickness(double uniformSize) => new Thickness(uniformSize);

        public bool Equals(Thickness o) => Left == o.Left && Top == o.Top && Right == o.Right && Bottom == o.Bottom;
        public override bool Equals(object obj) => obj is Thickness t && Equals(t);
        public override int GetHashCode() => HashCode.Combine(Left, Top, Right, Bottom);
        public static bool operator ==(Thickness a, Thickness b) => a.Equals(b);
        public static bool operator !=(Thickness a, Thickness b) => !a.Equals(b);
        public override string ToString() => string.Format(CultureInfo.InvariantCulture, "{0},{1},{2},{3}", Left, Top, Right, Bottom);
    }

    public enum GridUnitType
    {
        Absolute,
        Star,
        Auto,
    }

    [TypeConverter(typeof(GridLengthTypeConverter))]
    public struct GridLength : IEquatable<GridLength>
    {
        public static GridLength Auto => new GridLength(1, GridUnitType.Auto);
        public static GridLength Star => new GridLength(1, GridUnitType.Star);

        public GridLength(double value) : this(value, GridUnitType.Absolute) { }

        public GridLength(double value, GridUnitType type)
        {
            if (value < 0 || double.IsNaN(value)) throw new ArgumentException("value is less than 0 or is not a number", nameof(value));
            if ((int)type < (int)GridUnitType.Absolute || (int)type > (int)GridUnitType.Auto) throw new ArgumentException("type is not a valid GridUnitType", nameof(type));
            Value = value;
            GridUnitType = type;
        }

        public double Value { get; }
        public GridUnitType GridUnitType { get; }
        public bool IsAbsolute => GridUnitType == GridUnitType.Absolute;
        public bool IsAuto => GridUnitType == GridUnitType.Auto;
        public bool IsStar => GridUnitType == GridUnitType.Star;

        public static implicit operator GridLength(double absoluteValue) => new GridLength(absoluteValue);

        public bool Equals(GridLength o) => Value == o.Value && GridUnitType == o.GridUnitType;
        public override bool Equals(object obj) => obj is GridLength g && Equals(g);
        public override int GetHashCode() => HashCode.Combine(Value, GridUnitType);
        public override string ToString() => string.Format(CultureInfo.InvariantCulture, "{0}.{1}", Value, GridUnitType);
    }

    public enum LayoutAlignment
    {
        Start,
        Center,
        End,
        Fill,
    }

    [TypeConverter(typeof(LayoutOptionsConverter))]
    public struct LayoutOptions : IEquatable<LayoutOptions>
    {
        public static readonly LayoutOptions Start = new LayoutOptions(LayoutAlignment.Start, false);
        public static readonly LayoutOptions Center = new LayoutOptions(LayoutAlignment.Center, false);
        public static readonly LayoutOptions End = new LayoutOptions(LayoutAlignment.End, false);
        public static readonly LayoutOptions Fill = new LayoutOptions(LayoutAlignment.Fill, false);
        public static readonly LayoutOptions StartAndExpand = new LayoutOptions(LayoutAlignment.Start, true);
        public static readonly LayoutOptions CenterAndExpand = new LayoutOptions(LayoutAlignment.Center, true);
        public static readonly LayoutOptions EndAndExpand = new LayoutOptions(LayoutAlignment.End, true);
        public static readonly LayoutOptions FillAndExpand = new LayoutOptions(LayoutAlignment.Fill, true);

        public LayoutOptions(LayoutAlignment alignment, bool expands)
        {
            Alignment = alignment;
            Expands = expands;
        }

        public LayoutAlignment Alignment { get; set; }
        public bool Expands { get; set; }

        public bool Equals(LayoutOptions o) => Alignment == o.Alignment && Expands == o.Expands;
        public override bool Equals(object obj) => obj is LayoutOptions l && Equals(l);
        public override int GetHashCode() => HashCode.Combine(Alignment, Expands);
        public static bool operator ==(LayoutOptions a, LayoutOptions b) => a.Equals(b);
        public static bool operator !=(LayoutOptions a, LayoutOptions b) => !a.Equals(b);
        public override string ToString() => Alignment + (Expands ? "AndExpand" : "");
    }

    [TypeConverter(typeof(RectangleTypeConverter))]
    public struct Rectangle : IEquatable<Rectangle>
    {
        public Rectangle(double x, double y, double width, double height)
        {
            X = x;
            Y = y;
            Width = width;
            Height = height;
        }

        public double X { get; set; }
        public double Y { get; set; }
        public double Width { get; set; }
        public double Height { get; set; }

        public bool Equals(Rectangle o) => X == o.X && Y == o.Y && Width == o.Width && Height == o.Height;
        public override bool Equals(object obj) => obj is Rectangle r && Equals(r);
        public override int GetHashCode() => HashCode.Combine(X, Y, Width, Height);
        public static bool operator ==(Rectangle a, Rectangle b) => a.Equals(b);
        public static bool operator !=(Rectangle a, Rectangle b) => !a.Equals(b);
        public override string ToString() => string.Format(CultureInfo.InvariantCulture, "{{X={0} Y={1} Width={2} Height={3}}}", X, Y, Width, Height);
    }

    public struct Point : IEquatable<Point>
    {
        public Point(double x, double y)
        {
            X = x;
            Y = y;
        }

        public double X { get; set; }
        public double Y { get; set; }

        public bool Equals(Point o) => X == o.X && Y == o.Y;
        public override bool Equals(object obj) => obj is Point p && Equals(p);
        public override int GetHashCode() => HashCode.Combine(X, Y);
        public override string ToString() => string.Format(CultureInfo.InvariantCulture, "{{X={0} Y={1}}}", X, Y);
    }

    public enum NamedSize
    {
        Default,
        Micro,
        Small,
        Medium,
        Large,
        Body,
        Header,
        Title,
        Subtitle,
        Caption,
    }

    [Flags]
    public enum FontAttributes
    {
        None = 0,
        Bold = 1 << 0,
        Italic = 1 << 1,
    }

    [Flags]
    public enum TextDecorations
    {
        None = 0,
        Underline = 1 << 0,
        Strikethrough = 1 << 1,
    }

    public enum TextAlignment
    {
        Start,
        Center,
        End,
    }

    public enum LineBreakMode
    {
        NoWrap,
        WordWrap,
        CharacterWrap,
        HeadTruncation,
        TailTruncation,
        MiddleTruncation,
    }

    public enum StackOrientation
    {
        Vertical,
        Horizontal,
    }

    public enum ScrollOrientation
    {
        Vertical,
        Horizontal,
        Both,
        Neither,
    }

    public enum ScrollBarVisibility
    {
        Default,
        Always,
        Never,
    }

    public enum ScrollToPosition
    {
        MakeVisible,
        Start,
        Center,
        End,
    }

    public enum FlowDirection
    {
        MatchParent,
        LeftToRight,
        RightToLeft,
    }

    public enum Aspect
    {
        AspectFit,
        AspectFill,
        Fill,
    }

    public enum ListViewSelectionMode
    {
        None,
        Single,
    }

    public enum SelectionMode
    {
        None,
        Single,
        Multiple,
    }

    public enum SeparatorVisibility
    {
        Default,
        None,
    }

    [Flags]
    public enum ListViewCachingStrategy
    {
        RetainElement = 0,
        RecycleElement = 1 << 0,
        RecycleElementAndDataTemplate = RecycleElement | 1 << 1,
    }

    public enum ItemsLayoutOrientation
    {
        Vertical,
        Horizontal,
    }

    public enum ToolbarItemOrder
    {
        Default,
        Primary,
        Secondary,
    }

    public enum EditorAutoSizeOption
    {
        Disabled,
        TextChanges,
    }

    public enum MasterBehavior
    {
        Default,
        SplitOnLandscape,
        Split,
        Popover,
        SplitOnPortrait,
    }

    [Flags]
    public enum AbsoluteLayoutFlags
    {
        None = 0,
        XProportional = 1 << 0,
        YProportional = 1 << 1,
        WidthProportional = 1 << 2,
        HeightProportional = 1 << 3,
        PositionProportional = XProportional | YProportional,
        SizeProportional = WidthProportional | HeightProportional,
        All = ~0,
    }

    [TypeConverter(typeof(KeyboardTypeConverter))]
    public class Keyboard
    {
        readonly string name;

        Keyboard(string name) { this.name = name; }

        public static Keyboard Plain { get; } = new Keyboard(nameof(Plain));
        public static Keyboard Default { get; } = new Keyboard(nameof(Default));
        public static Keyboard Chat { get; } = new Keyboard(nameof(Chat));
        public static Keyboard Email { get; } = new Keyboard(nameof(Email));
        public static Keyboard Numeric { get; } = new Keyboard(nameof(Numeric));
        public static Keyboard Telephone { get; } = new Keyboard(nameof(Telephone));
        public static Keyboard Text { get; } = new Keyboard(nameof(Text));
        public static Keyboard Url { get; } = new Keyboard(nameof(Url));

        public override string ToString() => name;
    }

    [TypeConverter(typeof(EasingTypeConverter))]
    public class Easing
    {
        readonly Func<double, double> easingFunc;

        public Easing(Func<double, double> easingFunc) { this.easingFunc = easingFunc ?? throw new ArgumentNullException(nameof(easingFunc)); }

        public double Ease(double v) => easingFunc(v);

        public static implicit operator Easing(Func<double, double> func) => new Easing(func);

        public static readonly Easing Linear = new Easing(x => x);
        public static readonly Easing SinOut = new Easing(x => Math.Sin(x * Math.PI * 0.5));
        public static readonly Easing SinIn = new Easing(x => 1.0 - Math.Cos(x * Math.PI * 0.5));
        public static readonly Easing SinInOut = new Easing(x => -Math.Cos(Math.PI * x) / 2.0 + 0.5);
        public static readonly Easing CubicIn = new Easing(x => x * x * x);
        public static readonly Easing CubicOut = new Easing(x => Math.Pow(x - 1.0, 3.0) + 1.0);
        public static readonly Easing CubicInOut = new Easing(x => x < 0.5 ? Math.Pow(x * 2.0, 3.0) / 2.0 : (Math.Pow((x - 1) * 2.0, 3.0) + 2.0) / 2.0);
        public static readonly Easing BounceOut = new Easing(x => 1 - Math.Abs(Math.Cos(x * Math.PI * 2.5) * (1 - x)));
        public static readonly Easing BounceIn = new Easing(x => Math.Abs(Math.Cos((1 - x) * Math.PI * 2.5) * x));
        public static readonly Easing SpringIn = new Easing(x => x * x * ((1.70158 + 1) * x - 1.70158));
        public static readonly Easing SpringOut = new Easing(x => (x - 1) * (x - 1) * ((1.70158 + 1) * (x - 1) + 1.70158) + 1);
    }

    [TypeConverter(typeof(ImageSourceConverter))]
    public abstract class ImageSource : Element
    {
        public virtual bool IsEmpty => false;

        public static ImageSource FromFile(string file) => new FileImageSource { File = file };
        /// <summary>
        /// A relative Uri is accepted and wrapped here, unlike Xamarin.Forms, where FromUri throws
        /// ArgumentException for a Uri that is not absolute.
        /// </summary>
        public static ImageSource FromUri(Uri uri) => new UriImageSource { Uri = uri };

        public static implicit operator ImageSource(string source) =>
            source == null ? null : Uri.TryCreate(source, UriKind.Absolute, out var uri) && uri.Scheme != "file" ? FromUri(uri) : FromFile(source);

        public static implicit operator ImageSource(Uri uri) => uri == null ? null : FromUri(uri);
    }

    public sealed class FileImageSource : ImageSource
    {
        public static readonly BindableProperty FileProperty = BindableProperty.Create(nameof(File), typeof(string), typeof(FileImageSource), null);

        public string File { get => (string)GetValue(FileProperty); set => SetValue(FileProperty, value); }
        public override bool IsEmpty => string.IsNullOrEmpty(File);

        public static implicit operator FileImageSource(string file) => file == null ? null : new FileImageSource { File = file };
        public static implicit operator string(FileImageSource file) => file?.File;
        public override string ToString() => File;
    }

    public sealed class UriImageSource : ImageSource
    {
        /// <summary>
        /// This property takes any Uri, unlike Xamarin.Forms, whose UriProperty validation rejects
        /// a Uri that is not absolute.
        /// </summary>
        public static readonly BindableProperty UriProperty = BindableProperty.Create(nameof(Uri), typeof(Uri), typeof(UriImageSource), null);

        public Uri Uri { get => (Uri)GetValue(UriProperty); set => SetValue(UriProperty, value); }
        public override bool IsEmpty => Uri == null;
        public override string ToString() => Uri?.ToString();
    }

    [TypeConverter(typeof(VisualTypeConverter))]
    public interface IVisual
    {
    }

    public static class VisualMarker
    {
        sealed class Marker : IVisual
        {
            readonly string name;
            public Marker(string name) { this.name = name; }
            public override string ToString() => name;
        }

        public static IVisual MatchParent { get; } = new Marker(nameof(MatchParent));
        public static IVisual Default { get; } = new Marker(nameof(Default));
        public static IVisual Material { get; } = new Marker(nameof(Material));
    }
}
