// Stands in for Xamarin.Forms.Xaml's type resolution: XAML element names and xmlns to CLR types, by reflection.
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace Xamarin.Forms.Xaml
{
    /// <summary>
    /// Maps an XML namespace and element name to a CLR type, caching each result, including a null
    /// miss, per calling assembly, xmlns and name: the x: namespaces give only a fixed set of
    /// primitives, the Forms namespace is searched in the Forms assembly, and clr-namespace: or
    /// using: values build a full name that is tried in the calling assembly, then the named
    /// assembly, the plug-in assembly, Forms, the caller's references and finally every loaded
    /// non-dynamic assembly.
    /// </summary>
    static class XamlTypeResolver
    {
        internal const string FormsNs = "http://xamarin.com/schemas/2014/forms";
        internal const string XNs = "http://schemas.microsoft.com/winfx/2009/xaml";
        internal const string XNs2006 = "http://schemas.microsoft.com/winfx/2006/xaml";
        internal const string DesignNs = "http://xamarin.com/schemas/2014/forms/design";
        internal const string McNs = "http://schemas.openxmlformats.org/markup-compatibility/2006";

        // The plug-in stand-ins all live in one assembly, whatever assembly= the xmlns names.
        const string PluginAssembly = "HostPlugins";

        static readonly Dictionary<string, Type> XPrimitives = new Dictionary<string, Type>
        {
            ["String"] = typeof(string), ["Object"] = typeof(object), ["Boolean"] = typeof(bool),
            ["Byte"] = typeof(byte), ["Int16"] = typeof(short), ["Int32"] = typeof(int), ["Int64"] = typeof(long),
            ["Single"] = typeof(float), ["Double"] = typeof(double), ["Decimal"] = typeof(decimal),
            ["Char"] = typeof(char), ["TimeSpan"] = typeof(TimeSpan), ["DateTime"] = typeof(DateTime), ["Uri"] = typeof(Uri),
        };

        static readonly ConcurrentDictionary<(Assembly, string, string), Type> cache = new ConcurrentDictionary<(Assembly, string, string), Type>();

        internal static bool IsX(string ns) => ns == XNs || ns == XNs2006;

        // Null when not found.
        internal static Type Resolve(string xmlns, string name, Assembly callingAssembly)
        {
            return cache.GetOrAdd((callingAssembly, xmlns ?? "", name), k => Lookup(k.Item2, k.Item3, k.Item1));
        }

        static Type Lookup(string xmlns, string name, Assembly calling)
        {
            if (IsX(xmlns))
                return XPrimitives.TryGetValue(name, out var p) ? p : null;
            if (xmlns == FormsNs)
            {
                var forms = typeof(Element).Assembly;
                return forms.GetType("Xamarin.Forms." + name) ?? forms.GetType("Xamarin.Forms.Shapes." + name);
            }
            string ns = null, asmName = null;
            if (xmlns.StartsWith("clr-namespace:", StringComparison.Ordinal))
            {
                foreach (var part in xmlns.Substring("clr-namespace:".Length).Split(';'))
                {
                    var p = part.Trim();
                    if (p.StartsWith("assembly=", StringComparison.Ordinal)) asmName = p.Substring("assembly=".Length).Trim();
                    else if (ns == null) ns = p;
                }
            }
            else if (xmlns.StartsWith("using:", StringComparison.Ordinal))
                ns = xmlns.Substring("using:".Length).Trim();
            else
                return null;
            string full = string.IsNullOrEmpty(ns) ? name : ns + "." + name;
            foreach (var asm in Candidates(calling, asmName))
            {
                var t = asm.GetType(full);
                if (t != null) return t;
            }
            return null;
        }

        static IEnumerable<Assembly> Candidates(Assembly calling, string asmName)
        {
            yield return calling;
            if (!string.IsNullOrEmpty(asmName))
            {
                var named = TryLoad(asmName);
                if (named != null) yield return named;
            }
            var plugins = TryLoad(PluginAssembly);
            if (plugins != null) yield return plugins;
            yield return typeof(Element).Assembly;
            foreach (var r in calling.GetReferencedAssemblies())
            {
                var a = TryLoad(r);
                if (a != null) yield return a;
            }
            foreach (var a in AppDomain.CurrentDomain.GetAssemblies().Where(a => !a.IsDynamic))
                yield return a;
        }

        static Assembly TryLoad(string name)
        {
            try { return Assembly.Load(name); }
            catch (Exception) { return null; }
        }

        static Assembly TryLoad(AssemblyName name)
        {
            try { return Assembly.Load(name); }
            catch (Exception) { return null; }
        }
    }
}
