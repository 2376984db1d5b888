// Stands in for Xamarin.Forms.Xaml's object-tree builder: elements, attributes, property elements, content, names, templates, events.
using System;
using System.Collections;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Xml;
using System.Xml.Linq;
using Xamarin.Forms.Internals;

namespace Xamarin.Forms.Xaml
{
    sealed partial class XamlBuilder
    {
        readonly XamlDocument doc;
        readonly Assembly asm;
        readonly object root;
        readonly List<Action> fixups = new List<Action>();

        public XamlBuilder(XamlDocument doc, Assembly asm, object root)
        {
            this.doc = doc;
            this.asm = asm;
            this.root = root;
        }

        public void LoadRoot()
        {
            var e = doc.Doc.Root;
            var type = ResolveElementType(e);
            if (!type.IsInstanceOfType(root))
                throw Error(e, $"the root element {e.Name.LocalName} is not a base of {root.GetType().FullName}");
            var scope = new NameScope();
            if (root is BindableObject bo) NameScope.SetNameScope(bo, scope);
            // As Xamarin.Forms' compiled XAML does: every object is created and named, and the page's fields are
            // filled, before any property is set or handler wired (a handler raised while loading finds its fields).
            RegisterName(e, root, scope);
            PrecreateChildren(e, scope);
            // The stub fills the generated x:Name fields itself, partway through loading. With
            // Xamarin.Forms' run-time loading, the generated InitializeComponent sets those fields
            // by FindByName only after LoadFromXaml returns.
            FillFields(scope);
            Fill(root, e, new XamlFrame(root, e, null), scope, null);
            RunFixups();
        }

        // Objects created ahead of their properties, with the scope their own children use.
        readonly Dictionary<XElement, (object Instance, HashSet<string> Consumed, INameScope ChildScope)> created =
            new Dictionary<XElement, (object, HashSet<string>, INameScope)>();

        void PrecreateChildren(XElement e, INameScope scope)
        {
            foreach (var c in e.Elements())
            {
                if (doc.IsIgnorable(c.Name.Namespace)) continue;
                if (IsPropertyElement(c)) { PrecreateChildren(c, scope); continue; }
                Precreate(c, scope);
            }
        }

        void Precreate(XElement e, INameScope scope)
        {
            // OnPlatform values, x: primitives and templates are made when their value is needed (templates in their own scope).
            if (e.Name.NamespaceName == XamlTypeResolver.FormsNs && e.Name.LocalName == "OnPlatform") return;
            if (XamlTypeResolver.IsX(e.Name.NamespaceName)) return;
            var type = ResolveElementType(e);
            if (type == typeof(DataTemplate)) return;
            if (XAttr(e, "TypeArguments") != null)
                throw Error(e, $"x:TypeArguments is supported on OnPlatform only, not on {e.Name.LocalName}");
            var obj = Instantiate(type, e, null, scope, out var consumed);
            RegisterName(e, obj, scope);
            // What a Style holds is shared, not part of the page: names inside it go to a scope of their own.
            var childScope = obj is Style ? new NameScope() : scope;
            created[e] = (obj, consumed, childScope);
            PrecreateChildren(e, childScope);
        }

        // The generated x:Name fields of the page (marked by the XAML build step).
        void FillFields(INameScope scope)
        {
            for (var t = root.GetType(); t != null && t != typeof(object); t = t.BaseType)
                foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    var gen = f.GetCustomAttribute<System.CodeDom.Compiler.GeneratedCodeAttribute>();
                    if (gen == null || gen.Tool != "Xamarin.Forms.Build") continue;
                    var v = scope.FindByName(f.Name);
                    if (v != null && f.FieldType.IsInstanceOfType(v)) f.SetValue(root, v);
                }
        }

        void RunFixups()
        {
            // A fix-up may add another (a deferred value inside a deferred value).
            for (int i = 0; i < fixups.Count; i++) fixups[i]();
            fixups.Clear();
        }

        // ---------- elements ----------

        object CreateValue(XElement e, XamlFrame parent, INameScope scope)
        {
            if (e.Name.NamespaceName == XamlTypeResolver.FormsNs && e.Name.LocalName == "OnPlatform")
                return EvaluateOnPlatform(e, parent, scope, null);
            var type = ResolveElementType(e);
            if (XamlTypeResolver.IsX(e.Name.NamespaceName))
                return CreatePrimitive(e, type, parent);
            if (type == typeof(DataTemplate))
                return CreateDataTemplate(e, parent, scope);
            if (!created.TryGetValue(e, out var c))
            {
                Precreate(e, scope);
                c = created[e];
            }
            Fill(c.Instance, e, new XamlFrame(c.Instance, e, parent), c.ChildScope, c.Consumed);
            return c.Instance;
        }

        object CreatePrimitive(XElement e, Type type, XamlFrame parent)
        {
            if (e.HasElements) throw Error(e, $"x:{e.Name.LocalName} takes text content only");
            string text = e.Value;
            return type == typeof(string) ? text : ConvertString(text.Trim(), type, null, e, parent, e);
        }

        object CreateDataTemplate(XElement e, XamlFrame parent, INameScope outerScope)
        {
            foreach (var a in e.Attributes())
            {
                if (a.IsNamespaceDeclaration || doc.IsIgnorable(a.Name.Namespace)) continue;
                if (XamlTypeResolver.IsX(a.Name.NamespaceName) && (a.Name.LocalName == "Key" || a.Name.LocalName == "Name" || a.Name.LocalName == "DataType")) continue;
                throw Error(a, $"attribute {a.Name.LocalName} is not supported on DataTemplate");
            }
            var content = ContentElements(e).ToList();
            if (content.Count != 1) throw Error(e, "a DataTemplate must hold exactly one element");
            var template = content[0];
            // Each call builds the content anew from the XAML, in a name scope of its own; handlers bind to the page.
            var dt = new DataTemplate(() =>
            {
                var b = new XamlBuilder(doc, asm, root);
                var scope = new NameScope();
                b.Precreate(template, scope);
                var v = b.CreateValue(template, parent, scope);
                if (v is BindableObject bo) NameScope.SetNameScope(bo, scope);
                b.RunFixups();
                return v;
            });
            RegisterName(e, dt, outerScope);
            return dt;
        }

        IEnumerable<XElement> ContentElements(XElement e) =>
            e.Elements().Where(c => !doc.IsIgnorable(c.Name.Namespace) && !IsPropertyElement(c));

        static bool IsPropertyElement(XElement e) => e.Name.LocalName.IndexOf('.') > 0;

        object Instantiate(Type type, XElement e, XamlFrame parent, INameScope scope, out HashSet<string> consumed)
        {
            consumed = null;
            if (type.IsAbstract || type.IsInterface) throw Error(e, $"{type.FullName} is abstract and cannot be created");
            try
            {
                if (type.IsValueType || type.GetConstructor(Type.EmptyTypes) != null)
                    return Activator.CreateInstance(type);
                // No parameterless constructor: match the constructor's parameters to attributes ([Parameter] names or parameter names).
                foreach (var ctor in type.GetConstructors().OrderByDescending(c => c.GetParameters().Length))
                {
                    var ps = ctor.GetParameters();
                    var args = new object[ps.Length];
                    var used = new HashSet<string>();
                    bool ok = true;
                    for (int i = 0; i < ps.Length && ok; i++)
                    {
                        string pname = ParameterName(ps[i]);
                        var attr = e.Attributes().FirstOrDefault(a => a.Name.Namespace == XNamespace.None
                            && string.Equals(a.Name.LocalName, pname, StringComparison.OrdinalIgnoreCase));
                        if (attr == null)
                        {
                            if (ps[i].HasDefaultValue) args[i] = ps[i].DefaultValue;
                            else ok = false;
                            continue;
                        }
                        var v = XamlMarkup.IsMarkup(attr.Value)
                            ? EvaluateMarkup(ParseMarkup(attr), ps[i].ParameterType, null, e, parent, scope, attr)
                            : ConvertString(Literal(attr.Value), ps[i].ParameterType, ps[i], e, parent, attr);
                        if (v is XamlDeferred) throw Error(attr, "a constructor argument cannot be a forward reference");
                        args[i] = Coerce(v, ps[i].ParameterType, null, e, parent, attr);
                        used.Add(attr.Name.LocalName);
                    }
                    if (!ok) continue;
                    consumed = used;
                    return ctor.Invoke(args);
                }
            }
            catch (XamlParseException) { throw; }
            catch (TargetInvocationException ex) { throw Error(e, $"creating {type.FullName} failed: {ex.InnerException?.Message}", ex.InnerException); }
            catch (Exception ex) { throw Error(e, $"creating {type.FullName} failed: {ex.Message}", ex); }
            throw Error(e, $"{type.FullName} has no public parameterless constructor, nor one whose parameters its attributes give");
        }

        static string ParameterName(ParameterInfo p)
        {
            foreach (var a in p.GetCustomAttributes(true))
                if (a.GetType().Name == "ParameterAttribute" && a.GetType().GetProperty("Name")?.GetValue(a) is string n) return n;
            return p.Name;
        }

        void RegisterName(XElement e, object obj, INameScope scope)
        {
            var nameAttr = XAttr(e, "Name");
            if (nameAttr == null) return;
            string name = nameAttr.Value.Trim();
            try { scope.RegisterName(name, obj); }
            catch (ArgumentException ex) { throw Error(nameAttr, $"x:Name \"{name}\" is used more than once", ex); }
            if (obj is Element el && string.IsNullOrEmpty(el.StyleId)) el.StyleId = name;
            // [RuntimeNameProperty] (VisualState, VisualStateGroup): x:Name also sets that property.
            foreach (var a in obj.GetType().GetCustomAttributes(true))
                if (a.GetType().Name == "RuntimeNamePropertyAttribute" && a.GetType().GetProperty("Name")?.GetValue(a) is string prop)
                    obj.GetType().GetProperty(prop)?.SetValue(obj, name);
        }

        static XAttribute XAttr(XElement e, string local) =>
            e.Attribute(XName.Get(local, XamlTypeResolver.XNs)) ?? e.Attribute(XName.Get(local, XamlTypeResolver.XNs2006));

        // ---------- attributes and children ----------

        static readonly HashSet<string> XDirectives = new HashSet<string> { "Name", "Key", "Class", "TypeArguments", "FieldModifier", "ClassModifier", "DataType" };

        void Fill(object obj, XElement e, XamlFrame frame, INameScope scope, HashSet<string> consumed)
        {
            var setter = obj as Setter;
            foreach (var attr in e.Attributes())
            {
                if (attr.IsNamespaceDeclaration || doc.IsIgnorable(attr.Name.Namespace)) continue;
                if (XamlTypeResolver.IsX(attr.Name.NamespaceName))
                {
                    // x:Arguments and x:FactoryMethod are missing from this list, so they throw
                    // here, although Xamarin.Forms accepts both. Instead, the stub builds objects
                    // that lack a parameterless constructor by matching constructor parameters to
                    // plain attributes.
                    if (XDirectives.Contains(attr.Name.LocalName)) continue;
                    throw Error(attr, $"x:{attr.Name.LocalName} is not supported");
                }
                if (attr.Name.Namespace == XNamespace.None && consumed != null && consumed.Contains(attr.Name.LocalName)) continue;
                if (setter != null && attr.Name.Namespace == XNamespace.None && (attr.Name.LocalName == "Property" || attr.Name.LocalName == "Value")) continue;
                ApplyAttribute(obj, e, attr, frame, scope);
            }

            var content = new List<KeyValuePair<object, XElement>>();
            string text = null;
            foreach (var node in e.Nodes())
            {
                if (node is XElement c)
                {
                    if (doc.IsIgnorable(c.Name.Namespace)) continue;
                    if (IsPropertyElement(c)) ApplyPropertyElement(obj, c, frame, scope);
                    else content.Add(new KeyValuePair<object, XElement>(CreateValue(c, frame, scope), c));
                }
                else if (node is XText t && !string.IsNullOrWhiteSpace(t.Value))
                    text = (text ?? "") + t.Value;
            }
            if (text != null && content.Count > 0) throw Error(e, "an element cannot hold both text and elements");

            if (setter != null) { FillSetter(setter, e, frame, scope, content, text); return; }
            if (content.Count > 0 || text != null) SetContent(obj, e, content, text?.Trim(), frame, scope);
        }

        void ApplyAttribute(object obj, XElement e, XAttribute attr, XamlFrame frame, INameScope scope)
        {
            string local = attr.Name.LocalName;
            XamlMember m;
            int dot = local.IndexOf('.');
            if (dot > 0)
            {
                var ownerNs = attr.Name.Namespace == XNamespace.None ? e.GetDefaultNamespace() : attr.Name.Namespace;
                var owner = ResolveTypeOrThrow(ownerNs.NamespaceName, local.Substring(0, dot), attr);
                string prop = local.Substring(dot + 1);
                m = owner.IsInstanceOfType(obj) ? FindMember(obj.GetType(), prop, attr) : FindAttached(owner, prop, attr);
            }
            else
            {
                var ev = obj.GetType().GetEvent(local, BindingFlags.Public | BindingFlags.Instance);
                if (ev != null) { WireEvent(obj, ev, attr.Value, attr); return; }
                m = FindMember(obj.GetType(), local, attr);
            }
            SetFromString(obj, m, attr.Value, e, frame, scope, attr);
        }

        void ApplyPropertyElement(object obj, XElement pe, XamlFrame frame, INameScope scope)
        {
            string local = pe.Name.LocalName;
            int dot = local.IndexOf('.');
            var owner = ResolveTypeOrThrow(pe.Name.NamespaceName, local.Substring(0, dot), pe);
            string prop = local.Substring(dot + 1);
            var m = owner.IsInstanceOfType(obj) ? FindMember(obj.GetType(), prop, pe) : FindAttached(owner, prop, pe);
            foreach (var a in pe.Attributes())
                if (!a.IsNamespaceDeclaration && !doc.IsIgnorable(a.Name.Namespace))
                    throw Error(a, "a property element takes no attributes");

            var children = pe.Elements().Where(c => !doc.IsIgnorable(c.Name.Namespace)).ToList();
            if (children.Count == 0)
            {
                string text = string.Concat(pe.Nodes().OfType<XText>().Select(t => t.Value)).Trim();
                if (text.Length > 0) SetFromString(obj, m, text, pe, frame, scope, pe);
                return;
            }
            if (children.Any(IsPropertyElement)) throw Error(pe, "a property element cannot hold another property element");
            var values = children.Select(c => new KeyValuePair<object, XElement>(CreateValue(c, frame, scope), c)).ToList();
            AssignChildren(obj, m, values, pe, frame);
        }

        void SetContent(object obj, XElement e, List<KeyValuePair<object, XElement>> values, string text, XamlFrame frame, INameScope scope)
        {
            if (obj is ResourceDictionary rd && text == null)
            {
                foreach (var v in values) AddResource(rd, v.Key, v.Value);
                return;
            }
            string cp = ContentPropertyName(obj.GetType());
            if (cp != null)
            {
                var m = FindMember(obj.GetType(), cp, e);
                if (text != null) SetFromString(obj, m, text, e, frame, scope, e);
                else AssignChildren(obj, m, values, e, frame);
                return;
            }
            if (text == null && IsCollection(obj.GetType()))
            {
                foreach (var v in values) AddToCollection(obj, v.Key, v.Value);
                return;
            }
            throw Error(e, $"{obj.GetType().FullName} has no content property to hold its {(text != null ? "text" : "child elements")}");
        }

        // Children given to a member (property element or content property): set one value, or add to a collection.
        void AssignChildren(object obj, XamlMember m, List<KeyValuePair<object, XElement>> values, XElement where, XamlFrame frame)
        {
            if (typeof(ResourceDictionary).IsAssignableFrom(m.Type))
            {
                if (values.Count == 1 && values[0].Key is ResourceDictionary given)
                {
                    Assign(obj, m, given, where, frame, where);
                    return;
                }
                var dict = GetCurrent(obj, m) as ResourceDictionary;
                if (dict == null)
                {
                    dict = new ResourceDictionary();
                    Assign(obj, m, dict, where, frame, where);
                }
                foreach (var v in values) AddResource(dict, v.Key, v.Value);
                return;
            }
            if (values.Count == 1 && (values[0].Key == null || values[0].Key is XamlDeferred || m.Type.IsInstanceOfType(values[0].Key) || !IsCollection(m.Type)))
            {
                Assign(obj, m, values[0].Key, values[0].Value, frame, values[0].Value);
                return;
            }
            if (!IsCollection(m.Type))
                throw Error(where, $"{m.Name} takes one value, not {values.Count}");
            var coll = GetCurrent(obj, m);
            if (coll == null)
            {
                if (m.Type.IsAbstract || m.Type.IsInterface || m.Type.GetConstructor(Type.EmptyTypes) == null)
                    throw Error(where, $"{m.Name} is null and of a type that cannot be created");
                coll = Activator.CreateInstance(m.Type);
                Assign(obj, m, coll, where, frame, where);
            }
            foreach (var v in values) AddToCollection(coll, v.Key, v.Value);
        }

        void AddResource(ResourceDictionary dict, object value, XElement e)
        {
            var key = XAttr(e, "Key");
            try
            {
                if (key != null) dict.Add(key.Value, value);
                else if (value is Style style) dict.Add(style);
                else throw Error(e, $"a resource of type {value?.GetType().Name} needs an x:Key");
            }
            catch (XamlParseException) { throw; }
            catch (ArgumentException ex) { throw Error(e, ex.Message, ex); }
        }

        void AddToCollection(object coll, object item, IXmlLineInfo where)
        {
            var itemType = item?.GetType();
            foreach (var i in coll.GetType().GetInterfaces())
            {
                if (!i.IsGenericType || i.GetGenericTypeDefinition() != typeof(ICollection<>)) continue;
                var t = i.GetGenericArguments()[0];
                if (item == null ? !t.IsValueType : t.IsAssignableFrom(itemType))
                {
                    i.GetMethod("Add").Invoke(coll, new[] { item });
                    return;
                }
            }
            if (coll is IList list)
            {
                try { list.Add(item); return; }
                catch (Exception ex) when (ex is ArgumentException || ex is InvalidCastException || ex is NotSupportedException)
                { throw Error(where, $"cannot add {itemType?.Name ?? "null"} to {coll.GetType().Name}: {ex.Message}", ex); }
            }
            throw Error(where, $"cannot add {itemType?.Name ?? "null"} to {coll.GetType().Name}");
        }

        static bool IsCollection(Type t) =>
            t != typeof(string) && (typeof(IList).IsAssignableFrom(t)
                || (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(ICollection<>))
                || t.GetInterfaces().Any(i => i.IsGenericType && i.GetGenericTypeDefinition() == typeof(ICollection<>)));

        static readonly ConcurrentDictionary<Type, string> contentProperties = new ConcurrentDictionary<Type, string>();

        static string ContentPropertyName(Type type) => contentProperties.GetOrAdd(type, t =>
        {
            for (; t != null; t = t.BaseType)
                foreach (var a in t.GetCustomAttributes(false))
                    if (a.GetType().Name == "ContentPropertyAttribute" && a.GetType().GetProperty("Name")?.GetValue(a) is string n)
                        return n;
            return null;
        });

        // ---------- Setter ----------

        void FillSetter(Setter setter, XElement e, XamlFrame frame, INameScope scope, List<KeyValuePair<object, XElement>> content, string text)
        {
            var propAttr = e.Attribute("Property");
            if (propAttr == null) throw Error(e, "a Setter needs a Property");
            var m = ResolveSetterProperty(propAttr.Value.Trim(), e, frame, propAttr);
            setter.Property = m.Bp;
            var valueAttr = e.Attribute("Value");
            object value;
            if (valueAttr != null)
            {
                if (content.Count > 0 || text != null) throw Error(e, "a Setter has both a Value attribute and content");
                value = XamlMarkup.IsMarkup(valueAttr.Value)
                    ? EvaluateMarkup(ParseMarkup(valueAttr), m.Type, m, e, frame, scope, valueAttr)
                    : ConvertString(Literal(valueAttr.Value), m.Type, m.ConverterSource, e, frame, valueAttr);
            }
            else if (content.Count == 1) value = content[0].Key;
            else if (text != null) value = ConvertString(text.Trim(), m.Type, m.ConverterSource, e, frame, e);
            else if (e.Elements().Any(c => c.Name.LocalName == "Setter.Value")) value = setter.Value;   // set by the property element
            else throw Error(e, "a Setter needs a Value");
            if (value is XamlDeferred d) { fixups.Add(() => setter.Value = Coerce(d.Resolve(), m.Type, m, e, frame, e)); return; }
            setter.Value = value is BindingBase ? value : Coerce(value, m.Type, m, e, frame, e);
        }

        XamlMember ResolveSetterProperty(string name, XElement e, XamlFrame frame, IXmlLineInfo where)
        {
            XamlMember m;
            int dot = name.IndexOf('.');
            if (dot > 0)
            {
                var owner = ResolveTypeName(name.Substring(0, dot), e, where);
                string prop = name.Substring(dot + 1);
                var target = SetterTargetType(frame);
                m = target != null && owner.IsAssignableFrom(target) ? FindMember(owner, prop, where) : FindAttached(owner, prop, where);
            }
            else
            {
                var target = SetterTargetType(frame);
                if (target == null) throw Error(where, $"Setter Property \"{name}\": no Style TargetType or element to look it up on");
                m = FindMember(target, name, where);
            }
            if (m.Bp == null) throw Error(where, $"Setter Property \"{name}\" is not a bindable property");
            return m;
        }

        static Type SetterTargetType(XamlFrame frame)
        {
            for (var f = frame; f != null; f = f.Parent)
            {
                if (f.Instance is Style st) return st.TargetType;
                if (f.Instance is Element) return f.Instance.GetType();
            }
            return null;
        }

        // ---------- members ----------

        XamlMember FindMember(Type type, string name, IXmlLineInfo where)
        {
            var m = new XamlMember { Name = name };
            for (var t = type; t != null && m.Clr == null; t = t.BaseType)
                m.Clr = t.GetProperties(BindingFlags.Public | BindingFlags.Instance | BindingFlags.DeclaredOnly)
                    .FirstOrDefault(p => p.Name == name && p.GetIndexParameters().Length == 0);
            m.Bp = BindablePropertyField(type, name);
            if (m.Clr == null && m.Bp == null)
                throw Error(where, $"No property, bindable property, or event found for '{name}' on {type.FullName}");
            m.Type = m.Clr?.PropertyType ?? m.Bp.ReturnType;
            m.ConverterSource = m.Clr;
            return m;
        }

        XamlMember FindAttached(Type owner, string name, IXmlLineInfo where)
        {
            var m = new XamlMember { Name = owner.Name + "." + name };
            m.Bp = BindablePropertyField(owner, name);
            m.AttachedGetter = owner.GetMethods(BindingFlags.Public | BindingFlags.Static | BindingFlags.FlattenHierarchy)
                .FirstOrDefault(x => x.Name == "Get" + name && x.GetParameters().Length == 1);
            m.AttachedSetter = owner.GetMethods(BindingFlags.Public | BindingFlags.Static | BindingFlags.FlattenHierarchy)
                .FirstOrDefault(x => x.Name == "Set" + name && x.GetParameters().Length == 2);
            if (m.Bp == null && m.AttachedSetter == null)
                throw Error(where, $"No attached property {name} found on {owner.FullName}");
            m.Type = m.Bp?.ReturnType ?? m.AttachedGetter?.ReturnType ?? m.AttachedSetter.GetParameters()[1].ParameterType;
            m.ConverterSource = m.AttachedGetter;
            return m;
        }

        static BindableProperty BindablePropertyField(Type type, string name)
        {
            var f = type.GetField(name + "Property", BindingFlags.Public | BindingFlags.Static | BindingFlags.FlattenHierarchy);
            return f != null && typeof(BindableProperty).IsAssignableFrom(f.FieldType) ? (BindableProperty)f.GetValue(null) : null;
        }

        object GetCurrent(object obj, XamlMember m)
        {
            if (m.Clr != null && m.Clr.GetGetMethod() != null) return m.Clr.GetValue(obj);
            if (m.Bp != null && obj is BindableObject bo) return bo.GetValue(m.Bp);
            if (m.AttachedGetter != null) return m.AttachedGetter.Invoke(null, new[] { obj });
            return null;
        }

        void SetFromString(object obj, XamlMember m, string raw, XElement e, XamlFrame frame, INameScope scope, IXmlLineInfo where)
        {
            object value = XamlMarkup.IsMarkup(raw)
                ? EvaluateMarkup(ParseMarkup(raw, where), m.Type, m, e, frame, scope, where)
                : ConvertString(Literal(raw), m.Type, m.ConverterSource, e, frame, where);
            Assign(obj, m, value, e, frame, where);
        }

        void Assign(object obj, XamlMember m, object value, XElement e, XamlFrame frame, IXmlLineInfo where)
        {
            if (value is XamlDeferred d)
            {
                fixups.Add(() => Assign(obj, m, d.Resolve(), e, frame, where));
                return;
            }
            try
            {
                // A Binding binds the property, unless the property itself holds bindings (Picker.ItemDisplayBinding).
                if (value is BindingBase binding && !typeof(BindingBase).IsAssignableFrom(m.Type))
                {
                    if (m.Bp == null || !(obj is BindableObject target))
                        throw Error(where, $"{m.Name} is not a bindable property: it cannot take a Binding");
                    target.SetBinding(m.Bp, binding);
                    return;
                }
                value = Coerce(value, m.Type, m, e, frame, where);
                var setMethod = m.Clr?.GetSetMethod();
                if (setMethod != null && m.AttachedSetter == null) m.Clr.SetValue(obj, value);
                else if (m.Bp != null && obj is BindableObject bo) bo.SetValue(m.Bp, value);
                else if (m.AttachedSetter != null) m.AttachedSetter.Invoke(null, new[] { obj, value });
                else throw Error(where, $"{m.Name} is read-only");
            }
            catch (XamlParseException) { throw; }
            catch (TargetInvocationException ex) { throw Error(where, $"setting {m.Name} failed: {ex.InnerException?.Message}", ex.InnerException); }
            catch (Exception ex) when (ex is ArgumentException || ex is InvalidCastException || ex is InvalidOperationException)
            { throw Error(where, $"setting {m.Name} failed: {ex.Message}", ex); }
        }

        // ---------- events ----------

        void WireEvent(object obj, EventInfo ev, string handler, IXmlLineInfo where)
        {
            handler = handler.Trim();
            if (XamlMarkup.IsMarkup(handler)) throw Error(where, $"event {ev.Name} takes a method name, not a markup extension");
            Delegate d = null;
            for (var t = root.GetType(); t != null && d == null; t = t.BaseType)
                foreach (var mi in t.GetMethods(BindingFlags.Instance | BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (mi.Name != handler) continue;
                    d = mi.IsStatic
                        ? Delegate.CreateDelegate(ev.EventHandlerType, mi, false)
                        : Delegate.CreateDelegate(ev.EventHandlerType, root, mi, false);
                    if (d != null) break;
                }
            if (d == null)
                throw Error(where, $"No method {handler} with correct signature found on type {root.GetType().FullName} (for event {ev.Name})");
            ev.GetAddMethod(true).Invoke(obj, new object[] { d });
        }

        // ---------- helpers ----------

        static string Literal(string raw) => raw.StartsWith("{}", StringComparison.Ordinal) ? raw.Substring(2) : raw;

        XamlMarkup ParseMarkup(XAttribute attr) => ParseMarkup(attr.Value, attr);

        XamlMarkup ParseMarkup(string raw, IXmlLineInfo where)
        {
            try { return XamlMarkup.Parse(raw.Trim()); }
            catch (FormatException ex) { throw Error(where, $"bad markup extension \"{raw}\": {ex.Message}", ex); }
        }

        Type ResolveElementType(XElement e)
        {
            if (e.Name.LocalName.IndexOf('.') > 0) throw Error(e, $"unexpected property element {e.Name.LocalName}");
            return ResolveTypeOrThrow(e.Name.NamespaceName, e.Name.LocalName, e);
        }

        Type ResolveTypeOrThrow(string xmlns, string name, IXmlLineInfo where)
        {
            return XamlTypeResolver.Resolve(xmlns, name, asm)
                ?? throw Error(where, $"Type {name} not found in xmlns {xmlns}");
        }

        // "prefix:Name" or "Name" (default xmlns of e).
        Type ResolveTypeName(string qname, XElement e, IXmlLineInfo where)
        {
            qname = qname.Trim();
            int colon = qname.IndexOf(':');
            XNamespace ns;
            string name;
            if (colon > 0)
            {
                ns = e.GetNamespaceOfPrefix(qname.Substring(0, colon));
                if (ns == null) throw Error(where, $"undeclared xmlns prefix \"{qname.Substring(0, colon)}\"");
                name = qname.Substring(colon + 1);
            }
            else
            {
                ns = e.GetDefaultNamespace();
                name = qname;
            }
            return ResolveTypeOrThrow(ns.NamespaceName, name, where);
        }

        Exception Error(IXmlLineInfo where, string message, Exception inner = null)
        {
            string pos = where != null && where.HasLineInfo() ? $"({where.LineNumber},{where.LinePosition})" : "";
            return new XamlParseException($"{doc.FileName}{pos}: {message}", where, inner);
        }
    }
}
