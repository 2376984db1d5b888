// Stand-in for Xamarin.Forms (not available here): Device, DependencyService, MessagingCenter and the view animation extensions.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.ExceptionServices;
using System.Threading.Tasks;

namespace Xamarin.Forms
{
    public static class Device
    {
        public const string iOS = "iOS";
        public const string Android = "Android";
        public const string UWP = "UWP";
        public const string macOS = "macOS";
        public const string GTK = "GTK";
        public const string Tizen = "Tizen";
        public const string WPF = "WPF";

        static volatile string runtimePlatform = Android;

        // "Android" unless a host says otherwise.
        public static string RuntimePlatform
        {
            get => runtimePlatform;
            set => runtimePlatform = value ?? throw new ArgumentNullException(nameof(value));
        }

        /// <summary>
        /// Fixed false in this stub. Xamarin.Forms asks the platform whether the caller is off the
        /// main thread.
        /// </summary>
        public static bool IsInvokeRequired => false;

        // Queued on the main thread's context (the host's) when there is one, as a phone queues it; else run at once.
        public static void BeginInvokeOnMainThread(Action action)
        {
            if (System.Threading.SynchronizationContext.Current is { } main) main.Post(_ => action(), null);
            else action();
        }

        /// <summary>
        /// Runs the action at once on the caller's thread in this stub, even without a main-thread
        /// context. Xamarin.Forms marshals it to the main thread when called from elsewhere.
        /// </summary>
        public static Task InvokeOnMainThreadAsync(Action action)
        {
            action();
            return Task.CompletedTask;
        }

        /// <summary>
        /// The same holds for these overloads: they run on the caller's thread.
        /// </summary>
        public static Task<T> InvokeOnMainThreadAsync<T>(Func<T> func) => Task.FromResult(func());
        public static Task InvokeOnMainThreadAsync(Func<Task> funcTask) => funcTask();
        public static Task<T> InvokeOnMainThreadAsync<T>(Func<Task<T>> funcTask) => funcTask();

        // Android's sizes in device-independent units.
        public static double GetNamedSize(NamedSize size, Type targetElementType, bool useOldSizes) => GetNamedSize(size, targetElementType);
        public static double GetNamedSize(NamedSize size, Element targetElement) => GetNamedSize(size, targetElement?.GetType());

        public static double GetNamedSize(NamedSize size, Type targetElementType)
        {
            switch (size)
            {
                case NamedSize.Micro: return 10;
                case NamedSize.Small: return 14;
                case NamedSize.Medium: return 17;
                case NamedSize.Large: return 22;
                case NamedSize.Body: return 16;
                case NamedSize.Header: return 96;
                case NamedSize.Title: return 24;
                case NamedSize.Subtitle: return 16;
                case NamedSize.Caption: return 12;
                default: return 14;
            }
        }
    }

    [AttributeUsage(AttributeTargets.Assembly, AllowMultiple = true)]
    public class DependencyAttribute : Attribute
    {
        public DependencyAttribute(Type implementorType) { Implementor = implementorType; }
        public Type Implementor { get; }
    }

    public enum DependencyFetchTarget
    {
        GlobalInstance,
        NewInstance,
    }

    // Finds the classes named by [assembly: Dependency(typeof(X))] in the loaded assemblies; one shared instance per class.
    public static class DependencyService
    {
        static readonly object gate = new object();
        static readonly List<Type> types = new List<Type>();
        static readonly Dictionary<Type, Type> mappings = new Dictionary<Type, Type>();
        static readonly Dictionary<Type, object> instances = new Dictionary<Type, object>();
        static readonly HashSet<Assembly> scanned = new HashSet<Assembly>();

        public static T Get<T>(DependencyFetchTarget fetchTarget = DependencyFetchTarget.GlobalInstance) where T : class
        {
            Type impl;
            lock (gate)
            {
                impl = Find(typeof(T));
                if (impl == null && Scan()) impl = Find(typeof(T));
                if (impl == null) return null;
                if (fetchTarget == DependencyFetchTarget.GlobalInstance && instances.TryGetValue(impl, out var existing)) return (T)existing;
            }
            if (fetchTarget == DependencyFetchTarget.NewInstance) return (T)Activator.CreateInstance(impl, true);
            var created = Activator.CreateInstance(impl, true);
            lock (gate)
            {
                if (instances.TryGetValue(impl, out var raced)) return (T)raced;
                instances[impl] = created;
            }
            return (T)created;
        }

        public static void Register<T>() where T : class
        {
            lock (gate)
                if (!types.Contains(typeof(T))) types.Add(typeof(T));
        }

        public static void Register<T, TImpl>() where T : class where TImpl : class, T
        {
            lock (gate)
            {
                mappings[typeof(T)] = typeof(TImpl);
                if (!types.Contains(typeof(TImpl))) types.Add(typeof(TImpl));
            }
        }

        public static void RegisterSingleton<T>(T instance) where T : class
        {
            if (instance == null) throw new ArgumentNullException(nameof(instance));
            lock (gate)
            {
                mappings[typeof(T)] = instance.GetType();
                if (!types.Contains(instance.GetType())) types.Add(instance.GetType());
                instances[instance.GetType()] = instance;
            }
        }

        static Type Find(Type wanted)
        {
            if (mappings.TryGetValue(wanted, out var mapped)) return mapped;
            return types.FirstOrDefault(t => wanted.IsAssignableFrom(t));
        }

        // Reads [assembly: Dependency] of assemblies not seen yet; true when something new was found.
        static bool Scan()
        {
            bool found = false;
            foreach (var asm in AppDomain.CurrentDomain.GetAssemblies())
            {
                if (!scanned.Add(asm) || asm.IsDynamic) continue;
                IEnumerable<DependencyAttribute> attrs;
                try { attrs = asm.GetCustomAttributes<DependencyAttribute>().ToList(); }
                catch (Exception) { continue; }
                foreach (var a in attrs)
                    if (a.Implementor != null && !types.Contains(a.Implementor))
                    {
                        types.Add(a.Implementor);
                        found = true;
                    }
            }
            return found;
        }
    }

    // Delivers at once, on the sender's thread, to the subscribers of a message whose sender (and argument) types fit.
    public static class MessagingCenter
    {
        sealed class Subscription
        {
            public string Message;
            public Type SenderType;
            public Type ArgsType;
            public WeakReference Subscriber;
            public object Source;
            public Delegate Callback;
            public MethodInfo Method;
            public WeakReference Target;

            public bool Invoke(object sender, object args, bool withArgs)
            {
                object[] parameters = withArgs ? new[] { sender, args } : new[] { sender };
                if (Callback != null)
                {
                    Callback.DynamicInvoke(parameters);
                    return true;
                }
                var target = Target?.Target;
                if (target == null && Method != null && !Method.IsStatic) return false;
                try { Method.Invoke(target, parameters); }
                catch (TargetInvocationException ex) when (ex.InnerException != null) { ExceptionDispatchInfo.Capture(ex.InnerException).Throw(); }
                return true;
            }
        }

        static readonly List<Subscription> subscriptions = new List<Subscription>();

        public static void Subscribe<TSender, TArgs>(object subscriber, string message, Action<TSender, TArgs> callback, TSender source = null) where TSender : class =>
            Add(subscriber, message, typeof(TSender), typeof(TArgs), callback, source);

        public static void Subscribe<TSender>(object subscriber, string message, Action<TSender> callback, TSender source = null) where TSender : class =>
            Add(subscriber, message, typeof(TSender), null, callback, source);

        public static void Send<TSender, TArgs>(TSender sender, string message, TArgs args) where TSender : class
        {
            if (sender == null) throw new ArgumentNullException(nameof(sender));
            Deliver(sender, typeof(TSender), message, typeof(TArgs), args, true);
        }

        public static void Send<TSender>(TSender sender, string message) where TSender : class
        {
            if (sender == null) throw new ArgumentNullException(nameof(sender));
            Deliver(sender, typeof(TSender), message, null, null, false);
        }

        public static void Unsubscribe<TSender, TArgs>(object subscriber, string message) where TSender : class =>
            Remove(subscriber, message, typeof(TSender), typeof(TArgs));

        public static void Unsubscribe<TSender>(object subscriber, string message) where TSender : class =>
            Remove(subscriber, message, typeof(TSender), null);

        // Host/test hook: forget every subscription.
        public static void ClearSubscribers()
        {
            lock (subscriptions) subscriptions.Clear();
        }

        static void Add(object subscriber, string message, Type senderType, Type argsType, Delegate callback, object source)
        {
            if (subscriber == null) throw new ArgumentNullException(nameof(subscriber));
            if (message == null) throw new ArgumentNullException(nameof(message));
            if (callback == null) throw new ArgumentNullException(nameof(callback));
            var s = new Subscription
            {
                Message = message,
                SenderType = senderType,
                ArgsType = argsType,
                Subscriber = new WeakReference(subscriber),
                Source = source,
            };
            // A callback on the subscriber itself does not keep the subscriber alive (as in Xamarin.Forms).
            if (ReferenceEquals(callback.Target, subscriber))
            {
                s.Method = callback.GetMethodInfo();
                s.Target = new WeakReference(subscriber);
            }
            else s.Callback = callback;
            lock (subscriptions) subscriptions.Add(s);
        }

        static void Remove(object subscriber, string message, Type senderType, Type argsType)
        {
            if (subscriber == null) throw new ArgumentNullException(nameof(subscriber));
            if (message == null) throw new ArgumentNullException(nameof(message));
            lock (subscriptions)
                subscriptions.RemoveAll(s => s.Message == message && s.SenderType == senderType && s.ArgsType == argsType
                    && ReferenceEquals(s.Subscriber.Target, subscriber));
        }

        static void Deliver(object sender, Type senderType, string message, Type argsType, object args, bool withArgs)
        {
            if (message == null) throw new ArgumentNullException(nameof(message));
            List<Subscription> matches;
            lock (subscriptions)
            {
                subscriptions.RemoveAll(s => !s.Subscriber.IsAlive);
                // A subscriber for a base sender or argument type also gets the message in this
                // stub. Xamarin.Forms matches the sender and argument types exactly.
                matches = subscriptions.Where(s => s.Message == message
                    && (s.SenderType.IsAssignableFrom(senderType) || s.SenderType.IsInstanceOfType(sender))
                    && (withArgs
                        ? s.ArgsType != null && (s.ArgsType.IsAssignableFrom(argsType) || (args != null && s.ArgsType.IsInstanceOfType(args)))
                        : s.ArgsType == null)
                    && (s.Source == null || ReferenceEquals(s.Source, sender))).ToList();
            }
            foreach (var s in matches)
            {
                bool stillThere;
                lock (subscriptions) stillThere = subscriptions.Contains(s);
                if (!stillThere || !s.Subscriber.IsAlive) continue;
                try { s.Invoke(sender, args, withArgs); }
                catch (TargetInvocationException ex) when (ex.InnerException != null) { ExceptionDispatchInfo.Capture(ex.InnerException).Throw(); }
            }
        }
    }

    // Nothing is animated: each call sets the final value and completes (false: not cancelled).
    public static class ViewExtensions
    {
        public static Task<bool> FadeTo(this VisualElement view, double opacity, uint length = 250, Easing easing = null)
        {
            if (view == null) throw new ArgumentNullException(nameof(view));
            view.Opacity = opacity;
            return Task.FromResult(false);
        }

        public static Task<bool> TranslateTo(this VisualElement view, double x, double y, uint length = 250, Easing easing = null)
        {
            if (view == null) throw new ArgumentNullException(nameof(view));
            view.TranslationX = x;
            view.TranslationY = y;
            return Task.FromResult(false);
        }

        public static Task<bool> ScaleTo(this VisualElement view, double scale, uint length = 250, Easing easing = null)
        {
            if (view == null) throw new ArgumentNullException(nameof(view));
            view.Scale = scale;
            return Task.FromResult(false);
        }

        public static Task<bool> RotateTo(this VisualElement view, double rotation, uint length = 250, Easing easing = null)
        {
            if (view == null) throw new ArgumentNullException(nameof(view));
            view.Rotation = rotation;
            return Task.FromResult(false);
        }

        /// <summary>
        /// Empty, and not an extension method, in this stub. Xamarin.Forms aborts the element's
        /// running animations.
        /// </summary>
        public static void CancelAnimations(VisualElement view)
        {
        }
    }
}
