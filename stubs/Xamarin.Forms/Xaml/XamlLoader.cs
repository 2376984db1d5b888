// Stands in for Xamarin.Forms.Xaml's run-time XAML loader: finds a page's embedded XAML by x:Class and builds it into the page.
using System;
using System.Collections;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Xml;
using System.Xml.Linq;

namespace Xamarin.Forms.Xaml
{
    /// <summary>
    /// Load looks up the calling type's assembly in a cached table that maps each x:Class to an
    /// embedded .xaml resource name, which BuildMap fills by reading only each resource's root
    /// Class attribute and setting a class claimed twice to null. A class that is missing or
    /// claimed twice throws XamlParseException. Otherwise the resource is parsed into a
    /// XamlDocument cached per assembly and name, which records the namespaces listed in
    /// mc:Ignorable, and XamlBuilder then fills the view from it.
    /// </summary>
    static class XamlLoader
    {
        // Per assembly: x:Class -> manifest resource name (null when two resources claim one class).
        static readonly ConcurrentDictionary<Assembly, Dictionary<string, string>> maps = new ConcurrentDictionary<Assembly, Dictionary<string, string>>();
        static readonly ConcurrentDictionary<(Assembly, string), XamlDocument> docs = new ConcurrentDictionary<(Assembly, string), XamlDocument>();

        internal static void Load(object view, Type callingType)
        {
            if (view == null) throw new ArgumentNullException(nameof(view));
            if (callingType == null) throw new ArgumentNullException(nameof(callingType));
            var asm = callingType.Assembly;
            var map = maps.GetOrAdd(asm, BuildMap);
            if (!map.TryGetValue(callingType.FullName, out var resource))
                throw new XamlParseException($"No embedded XAML resource with x:Class=\"{callingType.FullName}\" in assembly {asm.GetName().Name}.", null);
            if (resource == null)
                throw new XamlParseException($"More than one embedded XAML resource has x:Class=\"{callingType.FullName}\" in assembly {asm.GetName().Name}.", null);
            var doc = docs.GetOrAdd((asm, resource), k => XamlDocument.Read(k.Item1, k.Item2));
            new XamlBuilder(doc, asm, view).LoadRoot();
        }

        static Dictionary<string, string> BuildMap(Assembly asm)
        {
            var map = new Dictionary<string, string>(StringComparer.Ordinal);
            foreach (var name in asm.GetManifestResourceNames())
            {
                if (!name.EndsWith(".xaml", StringComparison.OrdinalIgnoreCase)) continue;
                string cls = null;
                try
                {
                    using (var s = asm.GetManifestResourceStream(name))
                    using (var r = XmlReader.Create(s, new XmlReaderSettings { DtdProcessing = DtdProcessing.Ignore }))
                    {
                        r.MoveToContent();
                        cls = r.GetAttribute("Class", XamlTypeResolver.XNs) ?? r.GetAttribute("Class", XamlTypeResolver.XNs2006);
                    }
                }
                catch (XmlException) { }
                if (string.IsNullOrWhiteSpace(cls)) continue;
                cls = cls.Trim();
                map[cls] = map.ContainsKey(cls) ? null : name;
            }
            return map;
        }
    }

    sealed class XamlDocument
    {
        public string FileName;
        public XDocument Doc;
        readonly HashSet<XNamespace> ignorable = new HashSet<XNamespace>
        {
            XamlTypeResolver.DesignNs, XamlTypeResolver.McNs, XNamespace.Xml,
        };

        public static XamlDocument Read(Assembly asm, string resource)
        {
            var d = new XamlDocument { FileName = resource };
            using (var s = asm.GetManifestResourceStream(resource))
            using (var r = new StreamReader(s))
            {
                try { d.Doc = XDocument.Parse(r.ReadToEnd(), LoadOptions.SetLineInfo); }
                catch (XmlException ex) { throw new XamlParseException($"{resource}({ex.LineNumber},{ex.LinePosition}): {ex.Message}", null, ex); }
            }
            foreach (var e in d.Doc.Descendants())
            {
                var ign = e.Attribute(XName.Get("Ignorable", XamlTypeResolver.McNs));
                if (ign == null) continue;
                foreach (var prefix in ign.Value.Split(new[] { ' ', '\t', '\r', '\n' }, StringSplitOptions.RemoveEmptyEntries))
                {
                    var ns = e.GetNamespaceOfPrefix(prefix);
                    if (ns != null) d.ignorable.Add(ns);
                }
            }
            return d;
        }

        public bool IsIgnorable(XNamespace ns) => ignorable.Contains(ns);
    }

    // One object being built and its XAML element; the chain up to the root is what StaticResource and Setter look through.
    sealed class XamlFrame
    {
        public readonly object Instance;
        public readonly XElement Element;
        public readonly XamlFrame Parent;
        public XamlFrame(object instance, XElement element, XamlFrame parent) { Instance = instance; Element = element; Parent = parent; }
    }

    // A value known only at the end of the load (a forward {x:Reference}).
    sealed class XamlDeferred
    {
        public readonly Func<object> Resolve;
        public XamlDeferred(Func<object> resolve) { Resolve = resolve; }
    }

    // A member to set: a CLR property and/or a BindableProperty, or an attached property.
    sealed class XamlMember
    {
        public string Name;
        public Type Type;
        public PropertyInfo Clr;
        public BindableProperty Bp;
        public MethodInfo AttachedGetter, AttachedSetter;
        public ICustomAttributeProvider ConverterSource;
    }
}
