// Stands in for Xamarin.Forms.Xaml's markup-extension parser: "{Name positional, Key=Value, Key='quoted', Key={Nested}}".
using System;
using System.Collections.Generic;
using System.Text;

namespace Xamarin.Forms.Xaml
{
    sealed class XamlMarkup
    {
        public string Name;                                   // e.g. "Binding", "x:Static"
        public readonly List<XamlMarkupValue> Positional = new List<XamlMarkupValue>();
        public readonly List<KeyValuePair<string, XamlMarkupValue>> Named = new List<KeyValuePair<string, XamlMarkupValue>>();

        // True when the attribute value is a markup extension (a leading "{}" escapes a literal).
        public static bool IsMarkup(string value) =>
            value != null && value.Length > 1 && value[0] == '{' && !value.StartsWith("{}", StringComparison.Ordinal);

        public static XamlMarkup Parse(string text)
        {
            int i = 0;
            var m = ParseAt(text, ref i);
            SkipWhite(text, ref i);
            if (i != text.Length) throw new FormatException("unexpected text after the markup extension: '" + text.Substring(i) + "'");
            return m;
        }

        static XamlMarkup ParseAt(string s, ref int i)
        {
            if (i >= s.Length || s[i] != '{') throw new FormatException("a markup extension must start with '{'");
            i++;
            SkipWhite(s, ref i);
            int start = i;
            while (i < s.Length && !char.IsWhiteSpace(s[i]) && s[i] != '}' && s[i] != ',') i++;
            var m = new XamlMarkup { Name = s.Substring(start, i - start) };
            if (m.Name.Length == 0) throw new FormatException("a markup extension needs a name");
            while (true)
            {
                SkipWhite(s, ref i);
                if (i >= s.Length) throw new FormatException("missing '}'");
                if (s[i] == '}') { i++; return m; }
                if (s[i] == ',') { i++; continue; }
                // key=value or a positional value
                int save = i;
                string key = ReadKey(s, ref i);
                SkipWhite(s, ref i);
                if (key != null && i < s.Length && s[i] == '=')
                {
                    i++;
                    SkipWhite(s, ref i);
                    m.Named.Add(new KeyValuePair<string, XamlMarkupValue>(key, ReadValue(s, ref i)));
                }
                else
                {
                    i = save;
                    m.Positional.Add(ReadValue(s, ref i));
                }
            }
        }

        static string ReadKey(string s, ref int i)
        {
            int start = i;
            while (i < s.Length && (char.IsLetterOrDigit(s[i]) || s[i] == '_' || s[i] == '.' || s[i] == ':')) i++;
            return i > start ? s.Substring(start, i - start) : null;
        }

        static XamlMarkupValue ReadValue(string s, ref int i)
        {
            if (i < s.Length && (s[i] == '\'' || s[i] == '"'))
            {
                char q = s[i++];
                var sb = new StringBuilder();
                while (i < s.Length && s[i] != q)
                {
                    if (s[i] == '\\' && i + 1 < s.Length) i++;
                    sb.Append(s[i++]);
                }
                if (i >= s.Length) throw new FormatException("missing closing quote");
                i++;
                return new XamlMarkupValue { Text = sb.ToString() };
            }
            if (i < s.Length && s[i] == '{' && !(i + 1 < s.Length && s[i + 1] == '}'))
                return new XamlMarkupValue { Markup = ParseAt(s, ref i) };
            var text = new StringBuilder();
            int depth = 0;
            while (i < s.Length)
            {
                char c = s[i];
                if (depth == 0 && (c == ',' || c == '}')) break;
                if (c == '{') depth++;
                else if (c == '}') depth--;
                if (c == '\\' && i + 1 < s.Length) { i++; c = s[i]; }
                text.Append(c);
                i++;
            }
            string t = text.ToString().Trim();
            if (t.StartsWith("{}", StringComparison.Ordinal)) t = t.Substring(2);
            return new XamlMarkupValue { Text = t };
        }

        static void SkipWhite(string s, ref int i)
        {
            while (i < s.Length && char.IsWhiteSpace(s[i])) i++;
        }
    }

    sealed class XamlMarkupValue
    {
        public string Text;        // literal text, or
        public XamlMarkup Markup;  // a nested markup extension
        public override string ToString() => Text ?? "{" + Markup?.Name + " ...}";
    }
}
