// Stand-in for Xamarin.Forms (not available here): Application, pages and navigation (stacks kept, OnAppearing/OnDisappearing raised, nothing animated).
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Xamarin.Forms.Internals;

namespace Xamarin.Forms
{
    public interface INavigation
    {
        IReadOnlyList<Page> ModalStack { get; }
        IReadOnlyList<Page> NavigationStack { get; }
        void InsertPageBefore(Page page, Page before);
        Task<Page> PopAsync();
        Task<Page> PopAsync(bool animated);
        Task<Page> PopModalAsync();
        Task<Page> PopModalAsync(bool animated);
        Task PopToRootAsync();
        Task PopToRootAsync(bool animated);
        Task PushAsync(Page page);
        Task PushAsync(Page page, bool animated);
        Task PushModalAsync(Page page);
        Task PushModalAsync(Page page, bool animated);
        void RemovePage(Page page);
    }

    public interface IPageContainer<out T> where T : Page
    {
        T CurrentPage { get; }
    }

    public class NavigationEventArgs : EventArgs
    {
        public NavigationEventArgs(Page page) { Page = page ?? throw new ArgumentNullException(nameof(page)); }
        public Page Page { get; }
    }

    public class ModalPushedEventArgs : EventArgs
    {
        public ModalPushedEventArgs(Page modal) { Modal = modal; }
        public Page Modal { get; }
    }

    public class ModalPoppedEventArgs : EventArgs
    {
        public ModalPoppedEventArgs(Page modal) { Modal = modal; }
        public Page Modal { get; }
    }

    public class Application : Element
    {
        static volatile Application current;
        static readonly ModalStack orphanModals = new ModalStack(null);

        Page mainPage;
        ResourceDictionary resources;

        public Application()
        {
            Modals = new ModalStack(this);
            Current = this;
        }

        public static Application Current
        {
            get => current;
            set => current = value;
        }

        // Setting it shows the page: the pages shown before (modals included) disappear, the new page's current page appears.
        public Page MainPage
        {
            get => mainPage;
            set
            {
                // A null value is accepted here: the old page disappears and MainPage becomes
                // null. Xamarin.Forms throws ArgumentNullException for a null MainPage.
                if (ReferenceEquals(mainPage, value)) return;
                OnPropertyChanging();
                Modals.Clear();
                var old = mainPage;
                if (old != null)
                {
                    old.SendDisappearing();
                    RemoveLogicalChild(old);
                }
                mainPage = value;
                if (value != null)
                {
                    AddLogicalChild(value);
                    value.SendAppearing();
                }
                OnPropertyChanged();
            }
        }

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
        internal ModalStack Modals { get; }
        internal static ModalStack OrphanModals => orphanModals;

        public event EventHandler<ModalPushedEventArgs> ModalPushed;
        public event EventHandler<ModalPoppedEventArgs> ModalPopped;

        protected virtual void OnStart()
        {
        }

        protected virtual void OnSleep()
        {
        }

        protected virtual void OnResume()
        {
        }

        // Host hooks: the app starts, goes to the background, comes back.
        public void SendStart() => OnStart();
        public void SendSleep() => OnSleep();
        public void SendResume() => OnResume();

        internal void RaiseModalPushed(Page modal) => ModalPushed?.Invoke(this, new ModalPushedEventArgs(modal));
        internal void RaiseModalPopped(Page modal) => ModalPopped?.Invoke(this, new ModalPoppedEventArgs(modal));

        void OnResourcesValuesChanged(object sender, EventArgs e) => RefreshStylesDeep();
    }

    // The app-wide modal stack (pages pushed with PushModalAsync), shown over MainPage.
    internal sealed class ModalStack
    {
        readonly Application app;
        readonly List<Page> pages = new List<Page>();

        internal ModalStack(Application app) { this.app = app; }

        internal IReadOnlyList<Page> Pages
        {
            get { lock (pages) return pages.ToArray(); }
        }

        Page Top
        {
            get { lock (pages) return pages.Count > 0 ? pages[pages.Count - 1] : app?.MainPage; }
        }

        internal Task Push(Page page)
        {
            if (page == null) throw new ArgumentNullException(nameof(page));
            var below = Top;
            lock (pages)
            {
                if (pages.Contains(page)) throw new InvalidOperationException("The page is already on the modal stack");
                pages.Add(page);
            }
            below?.SendDisappearing();
            app?.AddLogicalChild(page);
            page.SendAppearing();
            app?.RaiseModalPushed(page);
            return Task.CompletedTask;
        }

        internal Task<Page> Pop()
        {
            Page page;
            lock (pages)
            {
                if (pages.Count == 0) throw new InvalidOperationException("PopModalAsync failed because modal stack is currently empty.");
                page = pages[pages.Count - 1];
                pages.RemoveAt(pages.Count - 1);
            }
            page.SendDisappearing();
            app?.RemoveLogicalChild(page);
            Top?.SendAppearing();
            app?.RaiseModalPopped(page);
            return Task.FromResult(page);
        }

        internal void Clear()
        {
            Page[] all;
            lock (pages)
            {
                all = pages.ToArray();
                pages.Clear();
            }
            foreach (var page in all.Reverse())
            {
                page.SendDisappearing();
                app?.RemoveLogicalChild(page);
            }
        }
    }

    // Page.Navigation: the NavigationPage the page is in (if any) for push/pop; the app-wide modal stack.
    internal sealed class PageNavigation : INavigation
    {
        readonly Page owner;
        readonly List<Page> pending = new List<Page>();

        internal PageNavigation(Page owner) { this.owner = owner; }

        NavigationPage Host
        {
            get
            {
                for (Element e = owner; e != null; e = e.Parent)
                    if (e is NavigationPage np) return np;
                return null;
            }
        }

        Application App
        {
            get
            {
                for (Element e = owner; e != null; e = e.Parent)
                    if (e is Application a) return a;
                return null;
            }
        }

        ModalStack Modals => (App ?? Application.Current)?.Modals ?? Application.OrphanModals;

        public IReadOnlyList<Page> ModalStack => Modals.Pages;

        public IReadOnlyList<Page> NavigationStack
        {
            get
            {
                var host = Host;
                if (host != null) return host.Stack;
                lock (pending) return pending.ToArray();
            }
        }

        public Task PushAsync(Page page) => PushAsync(page, true);

        // Outside a NavigationPage: on a shown page this fails as on Android; a page not shown anywhere keeps the page pending, as Xamarin.Forms does.
        public Task PushAsync(Page page, bool animated)
        {
            if (page == null) throw new ArgumentNullException(nameof(page));
            var host = Host;
            if (host != null) return host.PushAsync(page, animated);
            if (App != null) throw new InvalidOperationException("PushAsync is not supported globally on Android, please use a NavigationPage.");
            lock (pending) pending.Add(page);
            return Task.CompletedTask;
        }

        public Task<Page> PopAsync() => PopAsync(true);

        public Task<Page> PopAsync(bool animated)
        {
            var host = Host;
            if (host != null) return host.PopAsync(animated);
            if (App != null) throw new InvalidOperationException("PopAsync is not supported globally on Android, please use a NavigationPage.");
            lock (pending)
            {
                if (pending.Count == 0) return Task.FromResult<Page>(null);
                var last = pending[pending.Count - 1];
                pending.RemoveAt(pending.Count - 1);
                return Task.FromResult(last);
            }
        }

        public Task PopToRootAsync() => PopToRootAsync(true);

        public Task PopToRootAsync(bool animated)
        {
            var host = Host;
            if (host != null) return host.PopToRootAsync(animated);
            if (App != null) throw new InvalidOperationException("PopToRootAsync is not supported globally on Android, please use a NavigationPage.");
            lock (pending) if (pending.Count > 1) pending.RemoveRange(1, pending.Count - 1);
            return Task.CompletedTask;
        }

        public Task PushModalAsync(Page page) => PushModalAsync(page, true);
        public Task PushModalAsync(Page page, bool animated) => Modals.Push(page);
        public Task<Page> PopModalAsync() => PopModalAsync(true);
        public Task<Page> PopModalAsync(bool animated) => Modals.Pop();

        public void InsertPageBefore(Page page, Page before)
        {
            var host = Host ?? throw new InvalidOperationException("InsertPageBefore is not supported globally on Android, please use a NavigationPage.");
            host.InsertPageBeforeCore(page, before);
        }

        public void RemovePage(Page page)
        {
            var host = Host ?? throw new InvalidOperationException("RemovePage is not supported globally on Android, please use a NavigationPage.");
            host.RemovePageCore(page);
        }
    }

    public class Page : VisualElement
    {
        public const string AlertSignalName = "Xamarin.SendAlert";
        public const string ActionSheetSignalName = "Xamarin.ShowActionSheet";
        public const string BusySetSignalName = "Xamarin.BusySet";

        public static readonly BindableProperty BackgroundImageSourceProperty = BindableProperty.Create(nameof(BackgroundImageSource), typeof(ImageSource), typeof(Page), default(ImageSource));
        public static readonly BindableProperty IconImageSourceProperty = BindableProperty.Create(nameof(IconImageSource), typeof(ImageSource), typeof(Page), default(ImageSource));
        /// <summary>
        /// No propertyChanged callback is set, so changing IsBusy sends no BusySetSignalName
        /// message, and SendAppearing and SendDisappearing send none either. In Xamarin.Forms the
        /// page sends that message through MessagingCenter while it has appeared.
        /// </summary>
        public static readonly BindableProperty IsBusyProperty = BindableProperty.Create(nameof(IsBusy), typeof(bool), typeof(Page), false);
        public static readonly BindableProperty PaddingProperty = BindableProperty.Create(nameof(Padding), typeof(Thickness), typeof(Page), default(Thickness));
        public static readonly BindableProperty TitleProperty = BindableProperty.Create(nameof(Title), typeof(string), typeof(Page), null);

        readonly ElementCollection<ToolbarItem> toolbarItems;
        PageNavigation navigation;
        volatile bool hasAppeared;

        public Page()
        {
            toolbarItems = new ElementCollection<ToolbarItem>(this);
        }

        public ImageSource BackgroundImageSource { get => (ImageSource)GetValue(BackgroundImageSourceProperty); set => SetValue(BackgroundImageSourceProperty, value); }
        public ImageSource IconImageSource { get => (ImageSource)GetValue(IconImageSourceProperty); set => SetValue(IconImageSourceProperty, value); }
        public bool IsBusy { get => (bool)GetValue(IsBusyProperty); set => SetValue(IsBusyProperty, value); }
        public Thickness Padding { get => (Thickness)GetValue(PaddingProperty); set => SetValue(PaddingProperty, value); }
        public string Title { get => (string)GetValue(TitleProperty); set => SetValue(TitleProperty, value); }
        public IList<ToolbarItem> ToolbarItems => toolbarItems;

        // True between SendAppearing and SendDisappearing: the page is on screen.
        public bool HasAppeared => hasAppeared;

        internal PageNavigation PageNavigation => navigation ?? (navigation = new PageNavigation(this));

        public event EventHandler Appearing;
        public event EventHandler Disappearing;

        public Task DisplayAlert(string title, string message, string cancel) => DisplayAlert(title, message, null, cancel);

        // As Xamarin.Forms: MessagingCenter.Send<Page, AlertArguments>(this, AlertSignalName, args); the host answers args.SetResult(bool).
        public Task<bool> DisplayAlert(string title, string message, string accept, string cancel)
        {
            if (string.IsNullOrEmpty(cancel)) throw new ArgumentNullException(nameof(cancel));
            var args = new AlertArguments(title, message, accept, cancel) { FlowDirection = FlowDirection };
            MessagingCenter.Send(this, AlertSignalName, args);
            return args.Result.Task;
        }

        // As Xamarin.Forms: MessagingCenter.Send<Page, ActionSheetArguments>(this, ActionSheetSignalName, args); the host answers args.SetResult(string).
        public Task<string> DisplayActionSheet(string title, string cancel, string destruction, params string[] buttons)
        {
            var args = new ActionSheetArguments(title, cancel, destruction, buttons) { FlowDirection = FlowDirection };
            MessagingCenter.Send(this, ActionSheetSignalName, args);
            return args.Result.Task;
        }

        protected virtual void OnAppearing()
        {
        }

        protected virtual void OnDisappearing()
        {
        }

        // Default: a modal page closes itself; anything else is left to the host (false).
        protected virtual bool OnBackButtonPressed()
        {
            if (!(Parent is Application app) || ReferenceEquals(this, app.MainPage)) return false;
            app.Modals.Pop();
            return true;
        }

        // Host hooks: the page comes on screen / leaves it; a container passes it on to the page(s) it shows.
        public void SendAppearing()
        {
            if (hasAppeared) return;
            hasAppeared = true;
            OnAppearing();
            Appearing?.Invoke(this, EventArgs.Empty);
            foreach (var child in ShownPages().ToList()) child?.SendAppearing();
        }

        public void SendDisappearing()
        {
            if (!hasAppeared) return;
            foreach (var child in ShownPages().ToList()) child?.SendDisappearing();
            hasAppeared = false;
            OnDisappearing();
            Disappearing?.Invoke(this, EventArgs.Empty);
        }

        // Host hook: the device back button; true when the app handled it.
        public bool SendBackButtonPressed() => OnBackButtonPressed();

        internal virtual IEnumerable<Page> ShownPages() => Enumerable.Empty<Page>();
    }

    [ContentProperty("Content")]
    public class ContentPage : Page
    {
        public static readonly BindableProperty ContentProperty = BindableProperty.Create(nameof(Content), typeof(View), typeof(ContentPage), null,
            propertyChanged: (b, o, n) => ((Element)b).ReplaceLogicalChild((Element)o, (Element)n));

        public View Content { get => (View)GetValue(ContentProperty); set => SetValue(ContentProperty, value); }
    }

    public class NavigationPage : Page, IPageContainer<Page>
    {
        public static readonly BindableProperty HasNavigationBarProperty = BindableProperty.CreateAttached("HasNavigationBar", typeof(bool), typeof(Page), true);
        public static readonly BindableProperty HasBackButtonProperty = BindableProperty.CreateAttached("HasBackButton", typeof(bool), typeof(NavigationPage), true);
        public static readonly BindableProperty BackButtonTitleProperty = BindableProperty.CreateAttached("BackButtonTitle", typeof(string), typeof(Page), null);
        public static readonly BindableProperty BarBackgroundColorProperty = BindableProperty.Create(nameof(BarBackgroundColor), typeof(Color), typeof(NavigationPage), Color.Default);
        public static readonly BindableProperty BarTextColorProperty = BindableProperty.Create(nameof(BarTextColor), typeof(Color), typeof(NavigationPage), Color.Default);
        public static readonly BindableProperty CurrentPageProperty = BindableProperty.Create(nameof(CurrentPage), typeof(Page), typeof(NavigationPage), null);
        public static readonly BindableProperty RootPageProperty = BindableProperty.Create(nameof(RootPage), typeof(Page), typeof(NavigationPage), null);

        readonly List<Page> stack = new List<Page>();

        public NavigationPage()
        {
        }

        public NavigationPage(Page root)
        {
            if (root == null) throw new ArgumentNullException(nameof(root));
            lock (stack) stack.Add(root);
            AddLogicalChild(root);
            SetValue(RootPageProperty, root);
            SetValue(CurrentPageProperty, root);
        }

        public Color BarBackgroundColor { get => (Color)GetValue(BarBackgroundColorProperty); set => SetValue(BarBackgroundColorProperty, value); }
        public Color BarTextColor { get => (Color)GetValue(BarTextColorProperty); set => SetValue(BarTextColorProperty, value); }
        public Page CurrentPage => (Page)GetValue(CurrentPageProperty);
        public Page RootPage => (Page)GetValue(RootPageProperty);

        internal IReadOnlyList<Page> Stack
        {
            get { lock (stack) return stack.ToArray(); }
        }

        public event EventHandler<NavigationEventArgs> Pushed;
        public event EventHandler<NavigationEventArgs> Popped;
        public event EventHandler<NavigationEventArgs> PoppedToRoot;

        public static bool GetHasNavigationBar(BindableObject page) => (bool)page.GetValue(HasNavigationBarProperty);
        public static void SetHasNavigationBar(BindableObject page, bool value) => page.SetValue(HasNavigationBarProperty, value);
        public static bool GetHasBackButton(Page page) => (bool)page.GetValue(HasBackButtonProperty);
        public static void SetHasBackButton(Page page, bool value) => page.SetValue(HasBackButtonProperty, value);
        public static string GetBackButtonTitle(BindableObject page) => (string)page.GetValue(BackButtonTitleProperty);
        public static void SetBackButtonTitle(BindableObject page, string value) => page.SetValue(BackButtonTitleProperty, value);

        public Task PushAsync(Page page) => PushAsync(page, true);

        public Task PushAsync(Page page, bool animated)
        {
            if (page == null) throw new ArgumentNullException(nameof(page));
            Page below;
            lock (stack)
            {
                if (stack.Contains(page)) throw new InvalidOperationException("Page must not already be present on the navigation stack");
                below = stack.LastOrDefault();
                stack.Add(page);
            }
            bool shown = HasAppeared;
            if (shown) below?.SendDisappearing();
            AddLogicalChild(page);
            if (RootPage == null) SetValue(RootPageProperty, page);
            SetValue(CurrentPageProperty, page);
            if (shown) page.SendAppearing();
            Pushed?.Invoke(this, new NavigationEventArgs(page));
            return Task.CompletedTask;
        }

        public Task<Page> PopAsync() => PopAsync(true);

        public Task<Page> PopAsync(bool animated)
        {
            Page page, below;
            lock (stack)
            {
                if (stack.Count <= 1) return Task.FromResult<Page>(null);
                page = stack[stack.Count - 1];
                stack.RemoveAt(stack.Count - 1);
                below = stack[stack.Count - 1];
            }
            bool shown = HasAppeared;
            if (shown) page.SendDisappearing();
            SetValue(CurrentPageProperty, below);
            RemoveLogicalChild(page);
            if (shown) below.SendAppearing();
            Popped?.Invoke(this, new NavigationEventArgs(page));
            return Task.FromResult(page);
        }

        public Task PopToRootAsync() => PopToRootAsync(true);

        public Task PopToRootAsync(bool animated)
        {
            Page[] removed;
            Page root;
            lock (stack)
            {
                if (stack.Count <= 1) return Task.CompletedTask;
                root = stack[0];
                removed = stack.Skip(1).ToArray();
                stack.RemoveRange(1, stack.Count - 1);
            }
            bool shown = HasAppeared;
            if (shown) removed[removed.Length - 1].SendDisappearing();
            SetValue(CurrentPageProperty, root);
            foreach (var p in removed) RemoveLogicalChild(p);
            if (shown) root.SendAppearing();
            PoppedToRoot?.Invoke(this, new NavigationEventArgs(root));
            return Task.CompletedTask;
        }

        internal void InsertPageBeforeCore(Page page, Page before)
        {
            if (page == null) throw new ArgumentNullException(nameof(page));
            if (before == null) throw new ArgumentNullException(nameof(before));
            lock (stack)
            {
                int i = stack.IndexOf(before);
                if (i < 0) throw new ArgumentException("before must be a child of the NavigationPage", nameof(before));
                if (stack.Contains(page)) throw new ArgumentException("Cannot insert page which is already in the navigation stack");
                stack.Insert(i, page);
            }
            AddLogicalChild(page);
            SetValue(RootPageProperty, Stack[0]);
        }

        internal void RemovePageCore(Page page)
        {
            if (page == null) throw new ArgumentNullException(nameof(page));
            // When the page is both current and root, the stack holds one page, so PopAsync(false)
            // returns null and the page stays with nothing thrown. Xamarin.Forms throws
            // InvalidOperationException in that case.
            if (ReferenceEquals(page, CurrentPage))
            {
                PopAsync(false);
                return;
            }
            lock (stack)
                if (!stack.Remove(page)) throw new ArgumentException("Page to remove must be contained on this Navigation Page");
            RemoveLogicalChild(page);
            SetValue(RootPageProperty, Stack[0]);
        }

        internal override IEnumerable<Page> ShownPages()
        {
            yield return CurrentPage;
        }

        protected override bool OnBackButtonPressed()
        {
            var current = CurrentPage;
            if (current != null && current.SendBackButtonPressed()) return true;
            if (Stack.Count > 1)
            {
                PopAsync();
                return true;
            }
            return base.OnBackButtonPressed();
        }
    }

    [ContentProperty("Children")]
    public abstract class MultiPage<T> : Page, IPageContainer<T> where T : Page
    {
        readonly ElementCollection<T> children;
        T current;

        protected MultiPage()
        {
            children = new ElementCollection<T>(this, true);
            children.CollectionChanged += (s, e) =>
            {
                if (current == null || !children.Contains(current)) CurrentPage = children.FirstOrDefault();
            };
        }

        public IList<T> Children => children;

        public T CurrentPage
        {
            get => current;
            set
            {
                if (ReferenceEquals(current, value)) return;
                var old = current;
                OnPropertyChanging();
                current = value;
                OnPropertyChanged();
                if (HasAppeared)
                {
                    old?.SendDisappearing();
                    value?.SendAppearing();
                }
                OnCurrentPageChanged();
            }
        }

        public event EventHandler CurrentPageChanged;

        protected virtual void OnCurrentPageChanged() => CurrentPageChanged?.Invoke(this, EventArgs.Empty);

        internal override IEnumerable<Page> ShownPages()
        {
            yield return current;
        }

        protected override bool OnBackButtonPressed()
        {
            if (current != null && current.SendBackButtonPressed()) return true;
            return base.OnBackButtonPressed();
        }
    }

    public class TabbedPage : MultiPage<Page>
    {
        public static readonly BindableProperty BarBackgroundColorProperty = BindableProperty.Create(nameof(BarBackgroundColor), typeof(Color), typeof(TabbedPage), Color.Default);
        public static readonly BindableProperty BarTextColorProperty = BindableProperty.Create(nameof(BarTextColor), typeof(Color), typeof(TabbedPage), Color.Default);
        public static readonly BindableProperty SelectedTabColorProperty = BindableProperty.Create(nameof(SelectedTabColor), typeof(Color), typeof(TabbedPage), Color.Default);
        public static readonly BindableProperty UnselectedTabColorProperty = BindableProperty.Create(nameof(UnselectedTabColor), typeof(Color), typeof(TabbedPage), Color.Default);

        public Color BarBackgroundColor { get => (Color)GetValue(BarBackgroundColorProperty); set => SetValue(BarBackgroundColorProperty, value); }
        public Color BarTextColor { get => (Color)GetValue(BarTextColorProperty); set => SetValue(BarTextColorProperty, value); }
        public Color SelectedTabColor { get => (Color)GetValue(SelectedTabColorProperty); set => SetValue(SelectedTabColorProperty, value); }
        public Color UnselectedTabColor { get => (Color)GetValue(UnselectedTabColorProperty); set => SetValue(UnselectedTabColorProperty, value); }
    }

    public class MasterDetailPage : Page
    {
        public static readonly BindableProperty IsPresentedProperty = BindableProperty.Create(nameof(IsPresented), typeof(bool), typeof(MasterDetailPage), false, BindingMode.TwoWay,
            propertyChanged: (b, o, n) => ((MasterDetailPage)b).IsPresentedChanged?.Invoke(b, EventArgs.Empty));
        public static readonly BindableProperty IsGestureEnabledProperty = BindableProperty.Create(nameof(IsGestureEnabled), typeof(bool), typeof(MasterDetailPage), true);
        public static readonly BindableProperty MasterBehaviorProperty = BindableProperty.Create(nameof(MasterBehavior), typeof(MasterBehavior), typeof(MasterDetailPage), MasterBehavior.Default);

        Page master;
        Page detail;

        public bool IsPresented { get => (bool)GetValue(IsPresentedProperty); set => SetValue(IsPresentedProperty, value); }
        public bool IsGestureEnabled { get => (bool)GetValue(IsGestureEnabledProperty); set => SetValue(IsGestureEnabledProperty, value); }
        public MasterBehavior MasterBehavior { get => (MasterBehavior)GetValue(MasterBehaviorProperty); set => SetValue(MasterBehaviorProperty, value); }

        public Page Master
        {
            get => master;
            // The page's Title is not checked here. Xamarin.Forms throws InvalidOperationException
            // when a master page with a null Title is set.
            set => Replace(ref master, value);
        }

        // Setting it while shown: the old detail disappears, the new one appears.
        public Page Detail
        {
            get => detail;
            set => Replace(ref detail, value);
        }

        public event EventHandler IsPresentedChanged;

        void Replace(ref Page field, Page value, [System.Runtime.CompilerServices.CallerMemberName] string name = null)
        {
            if (field != null && value == null) throw new ArgumentNullException(nameof(value));
            if (ReferenceEquals(field, value)) return;
            OnPropertyChanging(name);
            var old = field;
            field = value;
            bool shown = HasAppeared;
            if (old != null)
            {
                if (shown) old.SendDisappearing();
                RemoveLogicalChild(old);
            }
            AddLogicalChild(value);
            OnPropertyChanged(name);
            if (shown) value.SendAppearing();
        }

        internal override IEnumerable<Page> ShownPages()
        {
            yield return master;
            yield return detail;
        }

        protected override bool OnBackButtonPressed()
        {
            if (IsPresented && MasterBehavior == MasterBehavior.Popover)
            {
                IsPresented = false;
                return true;
            }
            if (detail != null && detail.SendBackButtonPressed()) return true;
            return base.OnBackButtonPressed();
        }
    }
}
