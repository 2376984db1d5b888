// The phone host's part (what Xamarin.Forms on a device does around the app): settings, the version service,
// the app's start, alerts and action sheets, and reading what the current page shows.
using System.Collections.Concurrent;
using System.Diagnostics;
using System.Threading.Channels;
using Plugin.Settings;
using Rg.Plugins.Popup.Services;
using Xamarin.Forms;
using Xamarin.Forms.Internals;

namespace PelriNo.Example;

/// <summary>The phone's version service, as the Android/iOS host registers it.</summary>
public class AppVersionAndBuild : IAppVersionAndBuild
{
    public string GetVersionNumber() => typeof(App).Assembly.GetName().Version.ToString(2);
}

/// <summary>The main thread's context, as a phone host has one: the app's async work runs on it, and an exception
/// that escapes an event handler is reported (Errors) instead of ending the process.</summary>
public sealed class MainThreadContext : SynchronizationContext
{
    readonly Host host;
    readonly BlockingCollection<(SendOrPostCallback, object)> queue = new();
    readonly Thread thread;
    public MainThreadContext(Host host)
    {
        this.host = host;
        thread = new Thread(() => { foreach (var (d, s) in queue.GetConsumingEnumerable()) Run(d, s); }) { IsBackground = true };
        thread.Start();
    }

    /// <summary>Callbacks posted and not yet finished (0 = the app has nothing to run).</summary>
    public int Pending => pending;
    int pending;

    public override void Post(SendOrPostCallback d, object state)
    {
        Interlocked.Increment(ref pending);
        queue.Add((d, state));
    }

    /// <summary>Runs the callback on the main thread and waits for it (at once when called there).</summary>
    public override void Send(SendOrPostCallback d, object state)
    {
        if (Thread.CurrentThread == thread)
        {
            Interlocked.Increment(ref pending);
            Run(d, state);
            return;
        }
        using var done = new ManualResetEventSlim();
        Post(_ => { try { d(state); } finally { done.Set(); } }, null);
        done.Wait();
    }

    void Run(SendOrPostCallback d, object state)
    {
        var previous = Current;
        SetSynchronizationContext(this);
        try { d(state); }
        catch (Exception e) { host.Report(e); }
        finally { SetSynchronizationContext(previous); Interlocked.Decrement(ref pending); }
    }
}

/// <summary>Counts the app's HTTP requests that have no answer yet (from the HTTP handler's diagnostic events).</summary>
sealed class OpenRequests : IObserver<DiagnosticListener>, IObserver<KeyValuePair<string, object>>
{
    public static readonly OpenRequests Instance = Start();
    public int Open;

    static OpenRequests Start()
    {
        var counter = new OpenRequests();
        DiagnosticListener.AllListeners.Subscribe(counter);
        return counter;
    }

    public void OnNext(DiagnosticListener listener)
    {
        if (listener.Name == "HttpHandlerDiagnosticListener") listener.Subscribe(this);
    }

    public void OnNext(KeyValuePair<string, object> e)
    {
        if (e.Key == "System.Net.Http.HttpRequestOut.Start") Interlocked.Increment(ref Open);
        else if (e.Key == "System.Net.Http.HttpRequestOut.Stop") Interlocked.Decrement(ref Open);
    }

    public void OnCompleted() { }
    public void OnError(Exception error) { }
}

public sealed class Host
{
    readonly object subscriber = new object();

    /// <summary>Exceptions that escaped the app's handlers.</summary>
    public List<Exception> Errors { get; } = new();

    internal void Report(Exception e)
    {
        lock (Errors) Errors.Add(e);
        Console.Error.WriteLine("APP ERROR: " + e.GetBaseException().Message);
    }

    /// <summary>Alerts and action sheets as they come (AlertArguments or ActionSheetArguments), unanswered.</summary>
    public Channel<object> Dialogs { get; } = Channel.CreateUnbounded<object>();
    public App App { get; private set; }
    public MainThreadContext MainThread { get; private set; }

    /// <summary>The app runs nothing (but the caller itself) and waits for no answer of the API.</summary>
    public bool Idle => MainThread.Pending <= 1 && Volatile.Read(ref OpenRequests.Instance.Open) == 0;

    /// <summary>Waits until the app has been idle for a while (ten readings 20 ms apart), or until the end.</summary>
    public async Task SettleAsync(DateTime end)
    {
        for (int idle = 0; idle < 10 && DateTime.UtcNow < end; idle = Idle ? idle + 1 : 0)
            await Task.Delay(20);
    }

    /// <summary>Points the app at the API, registers the host services and starts the app as the phone would.</summary>
    public static Host Start(string baseUrl)
    {
        _ = OpenRequests.Instance;
        var host = new Host();
        host.MainThread = new MainThreadContext(host);
        SynchronizationContext.SetSynchronizationContext(host.MainThread);
        CrossSettings.Current.AddOrUpdateValue("BaseUrl", baseUrl.TrimEnd('/'));
        DependencyService.Register<IAppVersionAndBuild, AppVersionAndBuild>();
        MessagingCenter.Subscribe<Page, AlertArguments>(host.subscriber, Page.AlertSignalName, (p, a) => host.Dialogs.Writer.TryWrite(a));
        MessagingCenter.Subscribe<Page, ActionSheetArguments>(host.subscriber, Page.ActionSheetSignalName, (p, a) => host.Dialogs.Writer.TryWrite(a));
        host.MainThread.Send(_ => { host.App = new App(); host.App.SendStart(); }, null);
        return host;
    }

    public void Stop()
    {
        MessagingCenter.Unsubscribe<Page, AlertArguments>(subscriber, Page.AlertSignalName);
        MessagingCenter.Unsubscribe<Page, ActionSheetArguments>(subscriber, Page.ActionSheetSignalName);
    }

    /// <summary>The page on screen: the top popup, else the top modal page, else the main page's current page.</summary>
    public Page Shown
    {
        get
        {
            var popups = PopupNavigation.Instance.PopupStack;
            if (popups.Count > 0) return popups[popups.Count - 1];
            var modals = App.MainPage?.Navigation.ModalStack;
            return Current(modals?.Count > 0 ? modals[modals.Count - 1] : App.MainPage);
        }
    }

    static Page Current(Page page) => page switch
    {
        NavigationPage n => Current(n.CurrentPage),
        MasterDetailPage m => Current(m.Detail),
        TabbedPage t when t.CurrentPage != null => Current(t.CurrentPage),
        _ => page,
    };

    /// <summary>What a page shows: its title and the visible labels, entries, pickers, buttons and list rows.</summary>
    public static List<string> Describe(Page page)
    {
        var lines = new List<string> { "== " + page.GetType().Name + (string.IsNullOrEmpty(page.Title) ? "" : ": " + page.Title) };
        Walk(page, lines, "  ");
        return lines;
    }

    static void Walk(Element element, List<string> lines, string indent)
    {
        if (element is VisualElement v && !v.IsVisible) return;
        switch (element)
        {
            case Label l:
                var text = l.FormattedText != null ? string.Concat(l.FormattedText.Spans.Select(s => s.Text)) : l.Text;
                if (!string.IsNullOrWhiteSpace(text)) lines.Add(indent + text.Trim());
                return;
            case Entry e:
                lines.Add(indent + "[" + e.Placeholder + ": " + (e.IsPassword && !string.IsNullOrEmpty(e.Text) ? "****" : e.Text) + "]");
                return;
            case Picker p:
                lines.Add(indent + "<" + p.Title + ": " + (p.SelectedIndex >= 0 && p.SelectedIndex < p.Items.Count ? p.Items[p.SelectedIndex] : "") + ">");
                return;
            case Button b:
                lines.Add(indent + "(" + b.Text + ")" + (b.IsEnabled ? "" : " disabled"));
                return;
            case ListView list when list.ItemsSource != null:
                foreach (var item in list.ItemsSource)
                {
                    lines.Add(indent + "- row");
                    if (list.CreateCell(item) is ViewCell cell) Walk(cell.View, lines, indent + "    ");
                }
                return;
        }
        foreach (var child in element.LogicalChildren)
            if (child is not Page) Walk(child, lines, indent);
    }
}
