// Test harness: the API stand-in in-process on a free loopback port, and the app started by the example's host.
using System.Reflection;
using JallazaApi;
using PelriNo.Example;
using Plugin.Settings;
using Rg.Plugins.Popup.Services;
using Xamarin.Forms;
using Xamarin.Forms.Internals;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace PelriNo.Tests;

public sealed partial class AppSession : IAsyncDisposable
{
    public static readonly TimeSpan Timeout = TimeSpan.FromSeconds(15);
    public RunningServer Server { get; private set; }
    public State State => Server.State;
    public Host Host { get; private set; }
    public Page Shown => Host.Shown;

    /// <summary>Starts a fresh API stand-in (arrange may pin its clock or change its data), then the app.
    /// Not async: the host's main-thread context set here stays on the test's thread, so the test's own awaits
    /// and the app's handlers run in it (an exception the app leaves unhandled is reported, not fatal).</summary>
    public static Task<AppSession> StartAsync(Action<State> arrange = null)
    {
        MessagingCenter.ClearSubscribers();
        CrossSettings.Current.Clear();
        Xamarin.Essentials.Connectivity.SetNetworkAccess(Xamarin.Essentials.NetworkAccess.Internet);
        if (PopupNavigation.Instance.PopupStack.Count > 0) PopupNavigation.Instance.PopAllAsync(false);
        var session = new AppSession { Server = Task.Run(() => Api.StartAsync()).GetAwaiter().GetResult() };
        arrange?.Invoke(session.State);
        session.Host = Host.Start(session.Server.Url);
        return Task.FromResult(session);
    }

    /// <summary>Waits until the app is idle (nothing to run, no request open, for a while), so that nothing it left
    /// running reaches the next test; the API stand-in stays up until the test process ends.</summary>
    public async ValueTask DisposeAsync()
    {
        if (Host != null) await Host.SettleAsync(DateTime.UtcNow + Timeout);
        Host?.Stop();
    }

    /// <summary>The app runs nothing (but the test itself) and no request is open.</summary>
    public bool Idle => Host.Idle;

    /// <summary>Waits until the app is idle and the page on screen is a T (and the condition holds).</summary>
    public Task<T> WaitFor<T>(Func<T, bool> condition = null) where T : Page =>
        Until(() => Idle && Shown is T page && (condition == null || condition(page)) ? page : null, typeof(T).Name);

    /// <summary>Polls a condition until it gives a value, within the timeout.</summary>
    public static async Task<T> Until<T>(Func<T> probe, string what) where T : class
    {
        var end = DateTime.UtcNow + Timeout;
        while (true)
        {
            var value = probe();
            if (value != null) return value;
            if (DateTime.UtcNow > end) throw new TimeoutException("waited for " + what);
            await Task.Delay(20);
        }
    }

    /// <summary>The next alert or action sheet the app shows (unanswered).</summary>
    public async Task<T> Next<T>() where T : class
    {
        using var cts = new CancellationTokenSource(Timeout);
        var dialog = await Host.Dialogs.Reader.ReadAsync(cts.Token);
        return dialog as T ?? throw new Xunit.Sdk.XunitException("expected " + typeof(T).Name + ", got " + Describe(dialog));
    }

    /// <summary>Waits for the next alert, checks its message and answers it.</summary>
    public async Task<AlertArguments> Alert(string message, bool answer = true)
    {
        var alert = await Next<AlertArguments>();
        Assert.Equal(message, alert.Message);
        alert.SetResult(answer);
        return alert;
    }

    static string Describe(object dialog) => dialog is AlertArguments a ? "alert '" + a.Message + "'" : dialog is ActionSheetArguments s ? "action sheet '" + s.Title + "'" : "nothing";

    /// <summary>A control of a page by its field name (XAML x:Name or a field of a page built in C#).</summary>
    public static T Field<T>(object page, string name)
    {
        for (var type = page.GetType(); type != null; type = type.BaseType)
            if (type.GetField(name, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public) is { } field)
                return (T)field.GetValue(page);
        throw new MissingFieldException(page.GetType().Name, name);
    }

    /// <summary>The first element under root (depth first) that is a T and matches.</summary>
    public static T Find<T>(Element root, Func<T, bool> match = null) where T : Element
    {
        if (root is T hit && (match == null || match(hit))) return hit;
        foreach (var child in root.LogicalChildren)
            if (Find(child, match) is { } found) return found;
        return null;
    }

    /// <summary>Taps the visible, enabled button with this text on the page on screen, in the app's main-thread context.</summary>
    public void Tap(string text)
    {
        var button = Find<Button>(Shown, b => b.Text == text && b.IsVisible) ?? throw new Xunit.Sdk.XunitException("no button '" + text + "' on " + Shown.GetType().Name);
        Host.MainThread.Send(_ => button.SendClicked(), null);
    }

    /// <summary>Logs in through the login page and the OTP popup; returns the dashboard once it has bound the family list.</summary>
    public async Task<PelriNo.Views.FirstPage> LoginAsync(string nationalId = "1012345678", string password = "Pass@123")
    {
        var login = await WaitFor<PelriNo.Views.AccountLoginPage>();
        Field<Entry>(login, "IqamaNo").Text = nationalId;
        Field<Entry>(login, "Password").Text = password;
        Field<Entry>(login, "ForgotCaptchaLogin").Text = Field<Label>(login, "lblcaptchaLogin").Text;
        Tap(Messages.Lbl_Login);
        var otp = await WaitFor<PelriNo.PopupViews.PopUpOtpPage>();
        var patno = State.Patients.First(p => p.P_ID_NO == nationalId).PATNO;
        Field<Entry>(otp, "OTPEntry").Text = State.LastOtp(patno, "login").CODE;
        Field<Button>(otp, "BtnSubmit").SendClicked();
        return await WaitFor<PelriNo.Views.FirstPage>(f => PopupNavigation.Instance.PopupStack.Count == 0 && Field<string>(f, "Flag") == "1");
    }
}
