// Stand-in for Xamarin.Forms (not available here): the element tree (Element, NavigableElement, VisualElement, View), name scopes, styles.
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using Xamarin.Forms.Internals;

namespace Xamarin.Forms
{
    /// <summary>
    /// Keeps an element tree. Setting Parent passes the parent's binding context down and looks up
    /// explicit or implicit styles again for the whole subtree. ElementCollection adds and removes
    /// logical children. Name and resource lookups walk up through Parent, and resource lookups end
    /// at Application.Current. A static field tracks the one focused VisualElement.
    /// </summary>
    [AttributeUsage(AttributeTargets.Class)]
    public sealed class ContentPropertyAttribute : Attribute
    {
        public ContentPropertyAttribute(string name) { Name = name; }
        public string Name { get; }
    }

    [AttributeUsage(AttributeTargets.Parameter)]
    public sealed class ParameterAttribute : Attribute
    {
        public ParameterAttribute(string name) { Name = name; }
        public string Name { get; }
    }

    // x:Name on such a type also sets the named property (VisualState, VisualStateGroup).
    [AttributeUsage(AttributeTargets.Class)]
    public sealed class RuntimeNamePropertyAttribute : Attribute
    {
        public RuntimeNamePropertyAttribute(string name) { Name = name; }
        public string Name { get; }
    }

    public class ElementEventArgs : EventArgs
    {
        public ElementEventArgs(Element element) { Element = element ?? throw new ArgumentNullException(nameof(element)); }
        public Element Element { get; }
    }

    public class FocusEventArgs : EventArgs
    {
        public FocusEventArgs(VisualElement visualElement, bool isFocused)
        {
            VisualElement = visualElement ?? throw new ArgumentNullException(nameof(visualElement));
            IsFocused = isFocused;
        }

        public bool IsFocused { get; }
        public VisualElement VisualElement { get; }
    }

    public abstract class Element : BindableObject
    {
        readonly List<Element> logicalChildren = new List<Element>();
        Element parent;

        public string StyleId { get; set; }

        public Element Parent
        {
            get => parent;
            set
            {
                if (parent == value) return;
                OnPropertyChanging();
                parent = value;
                SetInheritedBindingContext(this, value?.BindingContext);
                OnParentSet();
                RefreshStylesDeep();
                OnPropertyChanged();
            }
        }

        // The children the element holds (content, layout children, pages, toolbar items, gesture recognizers...), in order.
        public ReadOnlyCollection<Element> LogicalChildren
        {
            get { lock (logicalChildren) return new ReadOnlyCollection<Element>(logicalChildren.ToArray()); }
        }

        public event EventHandler<ElementEventArgs> ChildAdded;
        public event EventHandler<ElementEventArgs> ChildRemoved;

        public object FindByName(string name)
        {
            var scope = GetNameScope();
            if (scope == null) throw new InvalidOperationException("this element is not in a namescope");
            return scope.FindByName(name);
        }

        internal INameScope GetNameScope()
        {
            for (Element e = this; e != null; e = e.Parent)
            {
                var scope = NameScope.GetNameScope(e);
                if (scope != null) return scope;
            }
            return null;
        }

        protected virtual void OnChildAdded(Element child)
        {
            child.Parent = this;
            ChildAdded?.Invoke(this, new ElementEventArgs(child));
        }

        protected virtual void OnChildRemoved(Element child)
        {
            if (child.Parent == this) child.Parent = null;
            ChildRemoved?.Invoke(this, new ElementEventArgs(child));
        }

        protected virtual void OnParentSet()
        {
        }

        protected override void OnBindingContextChanged()
        {
            var context = BindingContext;
            foreach (var child in LogicalChildren) SetInheritedBindingContext(child, context);
            base.OnBindingContextChanged();
        }

        internal void AddLogicalChild(Element child, int index = -1)
        {
            if (child == null) return;
            lock (logicalChildren)
            {
                if (logicalChildren.Contains(child)) return;
                if (index < 0 || index > logicalChildren.Count) logicalChildren.Add(child);
                else logicalChildren.Insert(index, child);
            }
            OnChildAdded(child);
        }

        internal void RemoveLogicalChild(Element child)
        {
            if (child == null) return;
            bool removed;
            lock (logicalChildren) removed = logicalChildren.Remove(child);
            if (removed) OnChildRemoved(child);
        }

        internal void ReplaceLogicalChild(Element oldChild, Element newChild)
        {
            if (ReferenceEquals(oldChild, newChild)) return;
            RemoveLogicalChild(oldChild);
            AddLogicalChild(newChild);
        }

        // Implicit styles depend on the resources up the tree: look again after the tree or its resources change.
        internal void RefreshStylesDeep()
        {
            (this as NavigableElement)?.RefreshStyle();
            foreach (var child in LogicalChildren) child.RefreshStylesDeep();
        }

        internal static bool TryFindResource(Element start, string key, out object value)
        {
            bool reachedApp = false;
            for (Element e = start; e != null; e = e.Parent)
            {
                ResourceDictionary rd = e is VisualElement ve ? ve.ResourcesIfCreated : e is Application app ? app.ResourcesIfCreated : null;
                if (e is Application) reachedApp = true;
                if (rd != null && rd.TryGetValue(key, out value)) return true;
            }
            var current = Application.Current?.ResourcesIfCreated;
            if (!reachedApp && current != null && current.TryGetValue(key, out value)) return true;
            value = null;
            return false;
        }
    }

    public static class NameScopeExtensions
    {
        public static T FindByName<T>(this Element element, string name)
        {
            if (element == null) throw new ArgumentNullException(nameof(element));
            var found = element.FindByName(name);
            try { return (T)found; }
            catch (InvalidCastException ex)
            {
                throw new InvalidCastException($"The element named '{name}' is a {found?.GetType().FullName}, not a {typeof(T).FullName}", ex);
            }
        }
    }

    public class NavigableElement : Element
    {
        public static readonly BindableProperty StyleProperty = BindableProperty.Create(nameof(Style), typeof(Style), typeof(NavigableElement), null,
            propertyChanged: (b, o, n) => ((NavigableElement)b).RefreshStyle());

        Style appliedStyle;

        public Style Style
        {
            get => (Style)GetValue(StyleProperty);
            set => SetValue(StyleProperty, value);
        }

        public INavigation Navigation
        {
            get
            {
                for (Element e = this; e != null; e = e.Parent)
                    if (e is Page page) return page.PageNavigation;
                return new PageNavigation(null);
            }
        }

        internal void RefreshStyle()
        {
            var target = Style ?? FindImplicitStyle();
            if (ReferenceEquals(target, appliedStyle)) return;
            var old = appliedStyle;
            appliedStyle = target;
            if (old != null)
                foreach (var setter in old.AllSetters())
                    if (setter.Property != null) ClearStyleValue(setter.Property);
            if (target != null)
                foreach (var setter in target.AllSetters())
                    if (setter.Property != null) SetStyleValue(setter.Property, setter.Value);
        }

        Style FindImplicitStyle()
        {
            var own = GetType();
            for (var t = own; t != null && typeof(NavigableElement).IsAssignableFrom(t); t = t.BaseType)
                if (TryFindResource(this, t.FullName, out var v) && v is Style s && s.TargetType != null && s.TargetType.IsAssignableFrom(own)
                    && (t == own || s.ApplyToDerivedTypes))
                    return s;
            return null;
        }
    }

    public class VisualElement : NavigableElement
    {
        public static readonly BindableProperty IsVisibleProperty = BindableProperty.Create(nameof(IsVisible), typeof(bool), typeof(VisualElement), true);
        public static readonly BindableProperty IsEnabledProperty = BindableProperty.Create(nameof(IsEnabled), typeof(bool), typeof(VisualElement), true);
        public static readonly BindableProperty BackgroundColorProperty = BindableProperty.Create(nameof(BackgroundColor), typeof(Color), typeof(VisualElement), Color.Default);
        public static readonly BindableProperty BackgroundProperty = BindableProperty.Create(nameof(Background), typeof(Brush), typeof(VisualElement), null);
        public static readonly BindableProperty HeightRequestProperty = BindableProperty.Create(nameof(HeightRequest), typeof(double), typeof(VisualElement), -1d);
        public static readonly BindableProperty WidthRequestProperty = BindableProperty.Create(nameof(WidthRequest), typeof(double), typeof(VisualElement), -1d);
        public static readonly BindableProperty MinimumHeightRequestProperty = BindableProperty.Create(nameof(MinimumHeightRequest), typeof(double), typeof(VisualElement), -1d);
        public static readonly BindableProperty MinimumWidthRequestProperty = BindableProperty.Create(nameof(MinimumWidthRequest), typeof(double), typeof(VisualElement), -1d);
        public static readonly BindableProperty OpacityProperty = BindableProperty.Create(nameof(Opacity), typeof(double), typeof(VisualElement), 1d,
            coerceValue: (b, v) => Math.Min(1d, Math.Max(0d, (double)v)));
        public static readonly BindableProperty TranslationXProperty = BindableProperty.Create(nameof(TranslationX), typeof(double), typeof(VisualElement), 0d);
        public static readonly BindableProperty TranslationYProperty = BindableProperty.Create(nameof(TranslationY), typeof(double), typeof(VisualElement), 0d);
        public static readonly BindableProperty RotationProperty = BindableProperty.Create(nameof(Rotation), typeof(double), typeof(VisualElement), 0d);
        public static readonly BindableProperty ScaleProperty = BindableProperty.Create(nameof(Scale), typeof(double), typeof(VisualElement), 1d);
        public static readonly BindableProperty InputTransparentProperty = BindableProperty.Create(nameof(InputTransparent), typeof(bool), typeof(VisualElement), false);
        public static readonly BindableProperty FlowDirectionProperty = BindableProperty.Create(nameof(FlowDirection), typeof(FlowDirection), typeof(VisualElement), FlowDirection.MatchParent);
        public static readonly BindableProperty VisualProperty = BindableProperty.Create(nameof(Visual), typeof(IVisual), typeof(VisualElement), VisualMarker.MatchParent);
        /// <summary>
        /// IsFocused is an ordinary bindable property here, so SetValue on it from outside is
        /// accepted; in Xamarin.Forms it is read-only and changed only through a private key.
        /// </summary>
        public static readonly BindableProperty IsFocusedProperty = BindableProperty.Create(nameof(IsFocused), typeof(bool), typeof(VisualElement), false,
            propertyChanged: OnIsFocusedChanged);

        static readonly object focusLock = new object();
        static VisualElement focused;
        ResourceDictionary resources;

        public bool IsVisible { get => (bool)GetValue(IsVisibleProperty); set => SetValue(IsVisibleProperty, value); }
        public bool IsEnabled { get => (bool)GetValue(IsEnabledProperty); set => SetValue(IsEnabledProperty, value); }
        public Color BackgroundColor { get => (Color)GetValue(BackgroundColorProperty); set => SetValue(BackgroundColorProperty, value); }
        public Brush Background { get => (Brush)GetValue(BackgroundProperty); set => SetValue(BackgroundProperty, value); }
        public double HeightRequest { get => (double)GetValue(HeightRequestProperty); set => SetValue(HeightRequestProperty, value); }
        public double WidthRequest { get => (double)GetValue(WidthRequestProperty); set => SetValue(WidthRequestProperty, value); }
        public double MinimumHeightRequest { get => (double)GetValue(MinimumHeightRequestProperty); set => SetValue(MinimumHeightRequestProperty, value); }
        public double MinimumWidthRequest { get => (double)GetValue(MinimumWidthRequestProperty); set => SetValue(MinimumWidthRequestProperty, value); }
        public double Opacity { get => (double)GetValue(OpacityProperty); set => SetValue(OpacityProperty, value); }
        public double TranslationX { get => (double)GetValue(TranslationXProperty); set => SetValue(TranslationXProperty, value); }
        public double TranslationY { get => (double)GetValue(TranslationYProperty); set => SetValue(TranslationYProperty, value); }
        public double Rotation { get => (double)GetValue(RotationProperty); set => SetValue(RotationProperty, value); }
        public double Scale { get => (double)GetValue(ScaleProperty); set => SetValue(ScaleProperty, value); }
        public bool InputTransparent { get => (bool)GetValue(InputTransparentProperty); set => SetValue(InputTransparentProperty, value); }
        public FlowDirection FlowDirection { get => (FlowDirection)GetValue(FlowDirectionProperty); set => SetValue(FlowDirectionProperty, value); }

        [System.ComponentModel.TypeConverter(typeof(VisualTypeConverter))]
        public IVisual Visual { get => (IVisual)GetValue(VisualProperty); set => SetValue(VisualProperty, value); }

        public bool IsFocused => (bool)GetValue(IsFocusedProperty);

        // Nothing is laid out: sizes stay unknown.
        public double Width => -1;
        /// <summary>
        /// Width and Height are fixed at -1 in this stub; in Xamarin.Forms they are read-only
        /// bindable properties that layout sets to the measured size.
        /// </summary>
        public double Height => -1;

        public ResourceDictionary Resources
        {
            get
            {
                if (resources == null)
                {
                    resources = new ResourceDictionary();
                    resources.ValuesChanged += OnResourcesValuesChanged;
                }
                return resources;
            }
            set
            {
                if (ReferenceEquals(resources, value)) return;
                OnPropertyChanging();
                if (resources != null) resources.ValuesChanged -= OnResourcesValuesChanged;
                resources = value;
                if (resources != null) resources.ValuesChanged += OnResourcesValuesChanged;
                OnPropertyChanged();
                RefreshStylesDeep();
            }
        }

        internal ResourceDictionary ResourcesIfCreated => resources;

        public event EventHandler<FocusEventArgs> Focused;
        public event EventHandler<FocusEventArgs> Unfocused;

        // One element has the focus at a time; Focus() takes it from the previous one (which gets Unfocused).
        public bool Focus()
        {
            // No platform is involved here: this returns true and sets IsFocused itself, clearing
            // it on the previous holder; in Xamarin.Forms Focus raises a request to the renderer
            // and returns false when nothing handles it.
            if (IsFocused) return true;
            VisualElement previous;
            lock (focusLock)
            {
                previous = focused;
                focused = this;
            }
            if (previous != null && previous != this) previous.SetValueCore(IsFocusedProperty, false, ValueSource.Local, false);
            SetValueCore(IsFocusedProperty, true, ValueSource.Local, false);
            return true;
        }

        public void Unfocus()
        {
            // This also clears IsFocused directly, where Xamarin.Forms sends an unfocus request to
            // the renderer.
            lock (focusLock)
                if (focused == this) focused = null;
            if (IsFocused) SetValueCore(IsFocusedProperty, false, ValueSource.Local, false);
        }

        static void OnIsFocusedChanged(BindableObject bindable, object oldValue, object newValue)
        {
            var e = (VisualElement)bindable;
            bool isFocused = (bool)newValue;
            if (isFocused) e.Focused?.Invoke(e, new FocusEventArgs(e, true));
            else e.Unfocused?.Invoke(e, new FocusEventArgs(e, false));
        }

        void OnResourcesValuesChanged(object sender, EventArgs e) => RefreshStylesDeep();
    }

    public class View : VisualElement
    {
        public static readonly BindableProperty HorizontalOptionsProperty = BindableProperty.Create(nameof(HorizontalOptions), typeof(LayoutOptions), typeof(View), LayoutOptions.Fill);
        public static readonly BindableProperty VerticalOptionsProperty = BindableProperty.Create(nameof(VerticalOptions), typeof(LayoutOptions), typeof(View), LayoutOptions.Fill);
        public static readonly BindableProperty MarginProperty = BindableProperty.Create(nameof(Margin), typeof(Thickness), typeof(View), default(Thickness));

        readonly ElementCollection<IGestureRecognizer> gestureRecognizers;

        public View()
        {
            gestureRecognizers = new ElementCollection<IGestureRecognizer>(this);
        }

        public LayoutOptions HorizontalOptions { get => (LayoutOptions)GetValue(HorizontalOptionsProperty); set => SetValue(HorizontalOptionsProperty, value); }
        public LayoutOptions VerticalOptions { get => (LayoutOptions)GetValue(VerticalOptionsProperty); set => SetValue(VerticalOptionsProperty, value); }
        public Thickness Margin { get => (Thickness)GetValue(MarginProperty); set => SetValue(MarginProperty, value); }
        public IList<IGestureRecognizer> GestureRecognizers => gestureRecognizers;
    }

    // A get-only collection whose Element items become logical children of the owner (in collection order when ordered).
    internal class ElementCollection<T> : ObservableCollection<T>
    {
        readonly Element owner;
        readonly bool ordered;

        internal ElementCollection(Element owner, bool ordered = false)
        {
            this.owner = owner;
            this.ordered = ordered;
        }

        protected override void InsertItem(int index, T item)
        {
            if (item == null) throw new ArgumentNullException(nameof(item));
            base.InsertItem(index, item);
            if (item is Element e) owner.AddLogicalChild(e, ordered ? index : -1);
        }

        protected override void RemoveItem(int index)
        {
            var item = this[index];
            base.RemoveItem(index);
            if (item is Element e) owner.RemoveLogicalChild(e);
        }

        protected override void SetItem(int index, T item)
        {
            if (item == null) throw new ArgumentNullException(nameof(item));
            var old = this[index];
            base.SetItem(index, item);
            if (old is Element o) owner.RemoveLogicalChild(o);
            if (item is Element e) owner.AddLogicalChild(e, ordered ? index : -1);
        }

        protected override void ClearItems()
        {
            var items = this.ToList();
            base.ClearItems();
            foreach (var item in items)
                if (item is Element e) owner.RemoveLogicalChild(e);
        }
    }
}
