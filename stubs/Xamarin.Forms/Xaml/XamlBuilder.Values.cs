// Stands in for Xamarin.Forms.Xaml's value handling: string conversion, markup extensions ({Binding}, {x:Static}, {StaticResource}, {x:Reference}, {OnPlatform}) and OnPlatform elements.
using System;
using System.Collections.Concurrent;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Xml;
using System.Xml.Linq;
using Xamarin.Forms.Internals;

namespace Xamarin.Forms.Xaml
{
    sealed partial class XamlBuilder
    {
        static readonly string[] Platforms = { "Android", "iOS", "UWP", "macOS", "GTK", "Tizen", "WPF" };

        // ---------- strings to values ----------

        object ConvertString(string s, Type target, ICustomAttributeProvider converterSource, XElement e, XamlFrame frame, IXmlLineInfo where)
        {
            if (target == typeof(string) || target == typeof(object)) return s;
            try
            {
                var conv = ConverterOf(converterSource);
                if (conv != null) return InvokeConverter(conv, s, target, frame, where);
                var under = Nullable.GetUnderlyingType(target);
                if (under != null)
                {
                    if (s.Trim().Length == 0) return null;
                    target = under;
                }
                string t = s.Trim();
                if (target.IsEnum) return ParseEnum(t, target);
                if (target == typeof(bool)) return bool.Parse(t);
                if (target.IsPrimitive || target == typeof(decimal)) return Convert.ChangeType(t, target, CultureInfo.InvariantCulture);
                if (target == typeof(DateTime)) return DateTime.Parse(t, CultureInfo.InvariantCulture);
                if (target == typeof(TimeSpan)) return TimeSpan.Parse(t, CultureInfo.InvariantCulture);
                if (target == typeof(Uri)) return new Uri(t, UriKind.RelativeOrAbsolute);
                if (target == typeof(Type)) return ResolveTypeName(t, e, where);
                conv = ConverterOf(target);
                if (conv != null) return InvokeConverter(conv, s, target, frame, where);
                // A static member of that name (Color.Red, LayoutOptions.Center, Easing.SinOut, GridLength.Auto, Keyboard.Numeric).
                foreach (var f in target.GetFields(BindingFlags.Public | BindingFlags.Static))
                    if (string.Equals(f.Name, t, StringComparison.OrdinalIgnoreCase) && target.IsAssignableFrom(f.FieldType))
                        return f.GetValue(null);
                foreach (var p in target.GetProperties(BindingFlags.Public | BindingFlags.Static))
                    if (string.Equals(p.Name, t, StringComparison.OrdinalIgnoreCase) && target.IsAssignableFrom(p.PropertyType) && p.GetIndexParameters().Length == 0)
                        return p.GetValue(null);
                // An implicit conversion from string (ImageSource from a file name).
                var op = target.GetMethods(BindingFlags.Public | BindingFlags.Static)
                    .FirstOrDefault(x => x.Name == "op_Implicit" && target.IsAssignableFrom(x.ReturnType)
                        && x.GetParameters().Length == 1 && x.GetParameters()[0].ParameterType == typeof(string));
                if (op != null) return op.Invoke(null, new object[] { s });
                var parse = target.GetMethod("Parse", BindingFlags.Public | BindingFlags.Static, null, new[] { typeof(string) }, null);
                if (parse != null && target.IsAssignableFrom(parse.ReturnType)) return parse.Invoke(null, new object[] { t });
            }
            catch (XamlParseException) { throw; }
            catch (TargetInvocationException ex) { throw Error(where, $"cannot convert \"{s}\" to {target.Name}: {ex.InnerException?.Message}", ex.InnerException); }
            catch (Exception ex) { throw Error(where, $"cannot convert \"{s}\" to {target.Name}: {ex.Message}", ex); }
            throw Error(where, $"cannot convert \"{s}\" to {target.FullName}");
        }

        static object ParseEnum(string s, Type enumType)
        {
            var parts = s.Split(new[] { ',', '|' }, StringSplitOptions.RemoveEmptyEntries);
            if (parts.Length <= 1) return Enum.Parse(enumType, s.Trim(), true);
            long bits = 0;
            foreach (var p in parts) bits |= Convert.ToInt64(Enum.Parse(enumType, p.Trim(), true), CultureInfo.InvariantCulture);
            return Enum.ToObject(enumType, bits);
        }

        static readonly ConcurrentDictionary<Type, object> converters = new ConcurrentDictionary<Type, object>();

        // The converter named by a [TypeConverter] attribute (Xamarin.Forms' or System.ComponentModel's) on a property, method or type.
        static object ConverterOf(ICustomAttributeProvider source)
        {
            if (source == null) return null;
            foreach (var a in source.GetCustomAttributes(true))
            {
                var at = a.GetType();
                if (at.Name != "TypeConverterAttribute") continue;
                var ct = at.GetProperty("ConverterType")?.GetValue(a) as Type;
                if (ct == null && at.GetProperty("ConverterTypeName")?.GetValue(a) is string name && name.Length > 0)
                    ct = Type.GetType(name) ?? typeof(Element).Assembly.GetType(name.Split(',')[0].Trim());
                if (ct != null) return converters.GetOrAdd(ct, Activator.CreateInstance);
            }
            return null;
        }

        /// <summary>
        /// The frame argument goes unused, so a converter gets only the string. Xamarin.Forms'
        /// loader hands an IExtendedTypeConverter a service provider as well, so converters that
        /// need one behave differently under this stub.
        /// </summary>
        object InvokeConverter(object conv, string s, Type target, XamlFrame frame, IXmlLineInfo where)
        {
            if (conv is System.ComponentModel.TypeConverter tc) return tc.ConvertFromInvariantString(s);
            var ct = conv.GetType();
            var plain = ct.GetMethod("ConvertFromInvariantString", new[] { typeof(string) });
            if (plain != null) return plain.Invoke(conv, new object[] { s });
            throw Error(where, $"{ct.FullName} is not a type converter");
        }

        // A value made to fit the member's type (strings converted, implicit operators, numbers).
        object Coerce(object value, Type target, XamlMember m, XElement e, XamlFrame frame, IXmlLineInfo where)
        {
            if (value == null)
            {
                if (target.IsValueType && Nullable.GetUnderlyingType(target) == null)
                    throw Error(where, $"{m?.Name ?? target.Name} cannot be null");
                return null;
            }
            if (target.IsInstanceOfType(value)) return value;
            if (value is string s) return ConvertString(s, target, m?.ConverterSource, e, frame, where);
            var under = Nullable.GetUnderlyingType(target) ?? target;
            if (under.IsInstanceOfType(value)) return value;
            var vt = value.GetType();
            var op = under.GetMethods(BindingFlags.Public | BindingFlags.Static).Concat(vt.GetMethods(BindingFlags.Public | BindingFlags.Static))
                .FirstOrDefault(x => x.Name == "op_Implicit" && under.IsAssignableFrom(x.ReturnType)
                    && x.GetParameters().Length == 1 && x.GetParameters()[0].ParameterType.IsAssignableFrom(vt));
            if (op != null) return op.Invoke(null, new[] { value });
            if (value is IConvertible && (under.IsPrimitive || under == typeof(decimal)))
                return Convert.ChangeType(value, under, CultureInfo.InvariantCulture);
            if (under.IsEnum && value is IConvertible) return Enum.ToObject(under, value);
            throw Error(where, $"cannot give a {vt.Name} to {m?.Name ?? "a value"} of type {target.Name}");
        }

        // ---------- markup extensions ----------

        object EvaluateMarkup(XamlMarkup mk, Type expected, XamlMember m, XElement e, XamlFrame frame, INameScope scope, IXmlLineInfo where)
        {
            string name = mk.Name, prefix = null;
            int colon = name.IndexOf(':');
            if (colon > 0) { prefix = name.Substring(0, colon); name = name.Substring(colon + 1); }
            var ns = prefix == null ? e.GetDefaultNamespace() : e.GetNamespaceOfPrefix(prefix);
            if (ns == null) throw Error(where, $"undeclared xmlns prefix \"{prefix}\"");
            if (name.EndsWith("Extension", StringComparison.Ordinal)) name = name.Substring(0, name.Length - "Extension".Length);
            if (XamlTypeResolver.IsX(ns.NamespaceName))
            {
                switch (name)
                {
                    case "Static": return StaticMember(Arg(mk, "Member", where), e, where);
                    case "Reference": return Reference(Arg(mk, "Name", where), scope, where);
                    case "Null": return null;
                    case "Type": return ResolveTypeName(Arg(mk, "TypeName", where), e, where);
                }
            }
            else if (ns.NamespaceName == XamlTypeResolver.FormsNs)
            {
                switch (name)
                {
                    case "Binding": return CreateBinding(mk, e, frame, scope, where);
                    case "StaticResource": return FindResource(Arg(mk, "Key", where), frame, where);
                    case "OnPlatform": return OnPlatformMarkup(mk, expected, m, e, frame, scope, where);
                }
            }
            // Here any other markup extension throws, including {DynamicResource},
            // {TemplateBinding}, {OnIdiom}, {x:Array} and custom IMarkupExtension types.
            // Xamarin.Forms' loader accepts all of these.
            throw Error(where, $"markup extension {{{mk.Name}}} is not supported");
        }

        string Arg(XamlMarkup mk, string key, IXmlLineInfo where)
        {
            XamlMarkupValue v = mk.Positional.Count == 1 && mk.Named.Count == 0 ? mk.Positional[0]
                : mk.Positional.Count == 0 && mk.Named.Count == 1 && mk.Named[0].Key == key ? mk.Named[0].Value
                : null;
            if (v == null || v.Text == null) throw Error(where, $"{{{mk.Name}}} takes one {key}");
            return v.Text;
        }

        object StaticMember(string member, XElement e, IXmlLineInfo where)
        {
            int dot = member.LastIndexOf('.');
            if (dot <= 0) throw Error(where, $"x:Static needs Type.Member, not \"{member}\"");
            var type = ResolveTypeName(member.Substring(0, dot), e, where);
            string name = member.Substring(dot + 1);
            const BindingFlags flags = BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.FlattenHierarchy;
            try
            {
                var f = type.GetField(name, flags);
                if (f != null) return f.GetValue(null);
                var p = type.GetProperty(name, flags);
                if (p != null && p.GetIndexParameters().Length == 0) return p.GetValue(null);
            }
            catch (TargetInvocationException ex) { throw Error(where, $"x:Static {member} failed: {ex.InnerException?.Message}", ex.InnerException); }
            throw Error(where, $"x:Static: {type.FullName} has no static field or property {name}");
        }

        object Reference(string name, INameScope scope, IXmlLineInfo where)
        {
            var found = scope.FindByName(name);
            if (found != null) return found;
            // Named later in the file: resolved when the whole tree is built.
            return new XamlDeferred(() => scope.FindByName(name) ?? throw Error(where, $"x:Reference: no element is named \"{name}\""));
        }

        // WPF-only Binding settings some files carry; Xamarin.Forms has no such thing and nothing here needs them.
        static readonly string[] IgnoredBindingSettings = { "NotifyOnSourceUpdated", "UpdateSourceEventName" };

        object CreateBinding(XamlMarkup mk, XElement e, XamlFrame frame, INameScope scope, IXmlLineInfo where)
        {
            var b = new Binding();
            if (mk.Positional.Count > 1) throw Error(where, "{Binding} takes one path");
            if (mk.Positional.Count == 1)
            {
                if (mk.Positional[0].Text == null) throw Error(where, "a Binding path must be text");
                b.Path = mk.Positional[0].Text;
            }
            XamlDeferred pendingSource = null;
            foreach (var kv in mk.Named)
            {
                var v = kv.Value;
                if (IgnoredBindingSettings.Contains(kv.Key)) continue;
                object value = v.Markup != null ? EvaluateMarkup(v.Markup, typeof(object), null, e, frame, scope, where) : v.Text;
                switch (kv.Key)
                {
                    case "Path": b.Path = v.Text; break;
                    case "Mode": b.Mode = (BindingMode)ParseEnum(v.Text, typeof(BindingMode)); break;
                    case "StringFormat": b.StringFormat = v.Text; break;
                    case "Source":
                        if (value is XamlDeferred d) pendingSource = d;
                        else b.Source = value;
                        break;
                    default:
                        var p = typeof(Binding).GetProperty(kv.Key, BindingFlags.Public | BindingFlags.Instance);
                        if (p == null || !p.CanWrite) throw Error(where, $"Binding has no setting {kv.Key}");
                        if (value is XamlDeferred) throw Error(where, $"Binding {kv.Key} cannot be a forward reference");
                        p.SetValue(b, Coerce(value, p.PropertyType, null, e, frame, where));
                        break;
                }
            }
            if (pendingSource != null)
                return new XamlDeferred(() => { b.Source = pendingSource.Resolve(); return b; });
            return b;
        }

        object FindResource(string key, XamlFrame frame, IXmlLineInfo where)
        {
            for (var f = frame; f != null; f = f.Parent)
            {
                var rd = f.Instance as ResourceDictionary ?? (f.Instance as VisualElement)?.Resources ?? (f.Instance as Application)?.Resources;
                if (rd != null && rd.TryGetValue(key, out var v)) return v;
            }
            var app = Application.Current?.Resources;
            if (app != null && app.TryGetValue(key, out var av)) return av;
            throw Error(where, $"StaticResource not found for key {key}");
        }

        object OnPlatformMarkup(XamlMarkup mk, Type expected, XamlMember m, XElement e, XamlFrame frame, INameScope scope, IXmlLineInfo where)
        {
            XamlMarkupValue chosen = null, fallback = mk.Positional.FirstOrDefault();
            string platform = Device.RuntimePlatform;
            foreach (var kv in mk.Named)
            {
                if (kv.Key == "Default") fallback = kv.Value;
                else if (!Platforms.Contains(kv.Key)) throw Error(where, $"OnPlatform has no setting {kv.Key}");
                else if (kv.Key == platform) chosen = kv.Value;
            }
            chosen = chosen ?? fallback;
            if (chosen == null) return DefaultOf(expected, m);
            if (chosen.Markup != null) return EvaluateMarkup(chosen.Markup, expected, m, e, frame, scope, where);
            return ConvertString(chosen.Text, expected, m?.ConverterSource, e, frame, where);
        }

        static object DefaultOf(Type t, XamlMember m)
        {
            if (m?.Bp != null) return m.Bp.DefaultValue;
            return t.IsValueType ? Activator.CreateInstance(t) : null;
        }

        // <OnPlatform x:TypeArguments="T" Android=".." iOS=".." Default=".."> with <On Platform="Android, iOS" Value=".."/> or <OnPlatform.Android> children.
        object EvaluateOnPlatform(XElement e, XamlFrame frame, INameScope scope, Type fallbackType)
        {
            var typeArg = XAttr(e, "TypeArguments");
            Type t = typeArg != null ? ResolveTypeName(typeArg.Value, e, typeArg) : fallbackType;
            if (t == null) throw Error(e, "OnPlatform needs x:TypeArguments");
            string platform = Device.RuntimePlatform;
            XAttribute defaultAttr = null, platformAttr = null;
            foreach (var a in e.Attributes())
            {
                if (a.IsNamespaceDeclaration || doc.IsIgnorable(a.Name.Namespace)) continue;
                if (XamlTypeResolver.IsX(a.Name.NamespaceName))
                {
                    if (a.Name.LocalName == "TypeArguments" || a.Name.LocalName == "Key") continue;
                    throw Error(a, $"x:{a.Name.LocalName} is not supported on OnPlatform");
                }
                if (a.Name.LocalName == "Default") defaultAttr = a;
                else if (!Platforms.Contains(a.Name.LocalName)) throw Error(a, $"OnPlatform has no attribute {a.Name.LocalName}");
                else if (a.Name.LocalName == platform) platformAttr = a;
            }
            XElement defaultElement = null;
            foreach (var c in e.Elements().Where(c => !doc.IsIgnorable(c.Name.Namespace)))
            {
                string local = c.Name.LocalName;
                if (local == "On")
                {
                    var p = c.Attribute("Platform") ?? throw Error(c, "On needs a Platform");
                    if (p.Value.Split(',').Select(x => x.Trim()).Contains(platform))
                        return OnValue(c, t, frame, scope);
                }
                else if (local == "OnPlatform." + platform) return OnValue(c, t, frame, scope);
                else if (local == "OnPlatform.Default") defaultElement = c;
                else if (local.StartsWith("OnPlatform.", StringComparison.Ordinal) && Platforms.Contains(local.Substring("OnPlatform.".Length))) { }
                else throw Error(c, $"OnPlatform cannot hold {local}");
            }
            if (platformAttr != null) return AttributeValue(platformAttr, t, e, frame, scope);
            if (defaultElement != null) return OnValue(defaultElement, t, frame, scope);
            if (defaultAttr != null) return AttributeValue(defaultAttr, t, e, frame, scope);
            return t.IsValueType ? Activator.CreateInstance(t) : null;
        }

        object AttributeValue(XAttribute a, Type t, XElement e, XamlFrame frame, INameScope scope) =>
            XamlMarkup.IsMarkup(a.Value)
                ? EvaluateMarkup(ParseMarkup(a), t, null, e, frame, scope, a)
                : ConvertString(Literal(a.Value), t, null, e, frame, a);

        // The value of an <On> element (Value attribute or content) or of an <OnPlatform.X> property element.
        object OnValue(XElement c, Type t, XamlFrame frame, INameScope scope)
        {
            var valueAttr = c.Attribute("Value");
            if (valueAttr != null) return AttributeValue(valueAttr, t, c, frame, scope);
            var children = c.Elements().Where(x => !doc.IsIgnorable(x.Name.Namespace)).ToList();
            if (children.Count == 1) return Coerce(CreateValue(children[0], frame, scope), t, null, c, frame, c);
            if (children.Count > 1) throw Error(c, "an OnPlatform value must be one element");
            return ConvertString(c.Value.Trim(), t, null, c, frame, c);
        }
    }
}
