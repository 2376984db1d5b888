// Stand-in for Xamarin.Forms (not available here): Xamarin.Forms.Internals (name scopes, IDataTemplate, alert and action-sheet arguments).
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace Xamarin.Forms.Internals
{
    /// <summary>
    /// Name scopes map x:Name strings to objects and are attached to an element through
    /// NameScopeProperty; the alert and action-sheet argument objects carry a TaskCompletionSource
    /// that the host completes to answer the request.
    /// </summary>
    public interface INameScope
    {
        object FindByName(string name);
        void RegisterName(string name, object scopedElement);
        void UnregisterName(string name);
    }

    public class NameScope : INameScope
    {
        public static readonly BindableProperty NameScopeProperty = BindableProperty.CreateAttached("NameScope", typeof(INameScope), typeof(NameScope), null);

        readonly Dictionary<string, object> names = new Dictionary<string, object>();

        public object FindByName(string name)
        {
            lock (names) return names.TryGetValue(name, out var v) ? v : null;
        }

        public void RegisterName(string name, object scopedElement)
        {
            if (name == null) throw new ArgumentNullException(nameof(name));
            lock (names)
            {
                if (names.ContainsKey(name)) throw new ArgumentException("An element with the same key already exists in NameScope", nameof(name));
                names[name] = scopedElement;
            }
        }

        public void UnregisterName(string name)
        {
            if (name == null) throw new ArgumentNullException(nameof(name));
            lock (names)
                if (!names.Remove(name)) throw new ArgumentException("The name is not registered in this NameScope", nameof(name));
        }

        public static INameScope GetNameScope(BindableObject bindable) => (INameScope)bindable.GetValue(NameScopeProperty);

        // As in Xamarin.Forms, an element keeps the first scope it is given.
        public static void SetNameScope(BindableObject bindable, INameScope value)
        {
            if (bindable.GetValue(NameScopeProperty) == null) bindable.SetValue(NameScopeProperty, value);
        }
    }

    public interface IDataTemplate
    {
        Func<object> LoadTemplate { get; set; }
    }

    // Sent by Page.DisplayAlert with MessagingCenter (Page.AlertSignalName); the host answers with SetResult.
    public class AlertArguments
    {
        public AlertArguments(string title, string message, string accept, string cancel)
        {
            Title = title;
            Message = message;
            Accept = accept;
            Cancel = cancel;
            Result = new TaskCompletionSource<bool>();
        }

        public string Accept { get; }
        public string Cancel { get; }
        public string Message { get; }
        public string Title { get; }
        public FlowDirection FlowDirection { get; set; }
        public TaskCompletionSource<bool> Result { get; }

        public void SetResult(bool result) => Result.TrySetResult(result);
    }

    // Sent by Page.DisplayActionSheet with MessagingCenter (Page.ActionSheetSignalName); the host answers with SetResult.
    public class ActionSheetArguments
    {
        public ActionSheetArguments(string title, string cancel, string destruction, IEnumerable<string> buttons)
        {
            Title = title;
            Cancel = cancel;
            Destruction = destruction;
            Buttons = buttons?.Where(b => b != null).ToList() ?? new List<string>();
            Result = new TaskCompletionSource<string>();
        }

        public IEnumerable<string> Buttons { get; }
        public string Cancel { get; }
        public string Destruction { get; }
        public string Title { get; }
        public FlowDirection FlowDirection { get; set; }
        public TaskCompletionSource<string> Result { get; }

        public void SetResult(string result) => Result.TrySetResult(result);
    }
}
