/*
 * Drives the app end to end against a test server, through the sign-in page's login, captcha,
 * one-time-code, registration, password-restore and national sign-on paths, plus start-up with a
 * stored login. Each test opens a disposable AppSession from Start, fills entries and fires taps
 * or clicks on named page fields, then waits for the alert, label or page that should follow. The
 * server-side JallazaApi.State is read afterwards to confirm what was or was not stored or issued.
 * The partial AppSession below adds the helpers these tests share.
 */
using System.Globalization;
using PelriNo.PopupViews;
using PelriNo.Views;
using Plugin.Settings;
using Rg.Plugins.Popup.Services;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xunit;
using static PelriNo.Tests.AppSession;

namespace PelriNo.Tests;

public class StartTests
{
    /// <summary>
    /// Pins the server clock to ten o'clock on its current day before running the caller's arrange
    /// step, so a test can still override the clock or other state afterwards. Today is read once,
    /// so the clock returns the same instant on every call.
    /// </summary>
    public static Task<AppSession> Start(Action<JallazaApi.State> arrange = null) =>
        StartAsync(st => { var today = st.Today; st.Clock = () => today.AddHours(10); arrange?.Invoke(st); });

    [Fact]
    public async Task Login_opens_the_shell_with_the_session_set()
    {
        await using var s = await Start();
        // Read before logging in, because the menu shows the previous login time and the login
        // itself may change this value.
        var last = s.State.Patient("1001").LAST_LOGIN.Value;
        await s.LoginAsync();
        Assert.Equal("1001", App.PATNO);
        var menu = Assert.IsType<MenuPageNew>(Assert.IsType<MasterPage>(s.Host.App.MainPage).Master);
        Assert.Equal("ahmed@example.com", Field<Label>(menu, "LblEmailID").Text);
        // The en-GB culture with "hh:mm tt" gives a 12-hour clock, so a login at 14:30 shows as
        // "02:30 PM".
        Assert.Equal(last.ToString("dd/MM/yyyy hh:mm tt", new CultureInfo("en-GB")), Field<Label>(menu, "LblLastLoginTime").Text);
    }

    [Fact]
    public async Task A_stored_login_starts_in_the_shell()
    {
        await using var s = await Start();
        await s.LoginAsync();
        // Clearing the in-memory session first means the assertion below can only pass if the
        // restarted host restores the patient number from the stored login.
        App.PATNO = null;
        s.StartRestart();
        await s.WaitFor<FirstPage>();
        Assert.Equal("1001", App.PATNO);
    }

    [Fact]
    public async Task The_start_prints_the_page_the_app_settles_on()
    {
        await using var s = await Start();
        await s.LoginAsync();
        // The console is swapped and then restored in the finally block, so the entry point's
        // output is captured and later tests still write to the real console.
        var (console, printed) = (Console.Out, new StringWriter());
        Console.SetOut(printed);
        try { typeof(PelriNo.Example.Host).Assembly.EntryPoint.Invoke(null, new object[] { new[] { s.Server.Url } }); }
        finally { Console.SetOut(console); }
        Assert.StartsWith("== FirstPage", printed.ToString());
    }

    [Fact]
    public async Task Login_refusals_keep_the_login_page()
    {
        await using var s = await Start();
        var login = await s.StartFill("1012345678", "");
        // The empty password is refused with FillAllFields.
        s.Tap(Messages.Lbl_Login);
        await s.Alert(Messages.FillAllFields);
        var captcha = Field<Label>(login, "lblcaptchaLogin");
        var shown = captcha.Text;
        // Any shown captcha other than "1000" gets "1000", and "1000" gets "1001", so the typed
        // value never matches the one shown.
        await s.StartFill("1012345678", "Pass@123", shown == "1000" ? "1001" : "1000");
        s.Tap(Messages.Lbl_Login);
        await s.Alert(Messages.Captcha);
        // A refused captcha must be replaced with a new one.
        Assert.NotEqual(shown, captcha.Text);
        // With no captcha argument, StartFill copies the fresh captcha, so only the password is
        // wrong here.
        await s.StartFill("1012345678", "Wrong@123");
        s.Tap(Messages.Lbl_Login);
        await s.Alert(Messages.patientNIdPassword);
        Assert.Same(login, s.Shown);
        // No login code may be issued for patient 1001 after any of these refusals.
        Assert.Null(s.State.LastOtp("1001"));
    }

    [Fact]
    public async Task A_wrong_otp_shows_its_label_and_keeps_the_popup()
    {
        await using var s = await Start();
        await s.StartFill("1012345678", "Pass@123");
        s.Tap(Messages.Lbl_Login);
        var otp = await s.WaitFor<PopUpOtpPage>();
        // The same flip trick as the captcha: typing "4321" when the issued code is "1234", and
        // "1234" otherwise, guarantees a mismatch.
        Field<Entry>(otp, "OTPEntry").Text = s.State.LastOtp("1001", "login").CODE == "1234" ? "4321" : "1234";
        Field<Button>(otp, "BtnSubmit").SendClicked();
        Assert.Equal(Messages.oneTimeConfirmPasswordForgotdidMatch, await s.StartLabel(otp));
        Assert.Same(otp, s.Shown);
    }

    [Fact]
    public async Task Register_creates_the_account_after_the_otp_and_it_logs_in()
    {
        await using var s = await Start();
        var login = await s.StartRegister("1098765432", "New@1234", "New@1234", true);
        var otp = await s.WaitFor<PopUpOtpPageReg>();
        // The server state files the new national ID under patient number 1004, with a code issued
        // for the "register" purpose.
        Field<Entry>(otp, "OTPEntry").Text = s.State.LastOtp("1004", "register").CODE;
        Field<Button>(otp, "BtnSubmit").SendClicked();
        await s.Alert(Messages.registrationsuccess);
        // Waits for the popup stack to empty, so the login page is really back in front and not
        // just underneath the popup.
        await s.WaitFor<AccountLoginPage>(p => PopupNavigation.Instance.PopupStack.Count == 0);
        // Switches the page from its registration form back to the sign-in form before logging in.
        StartTap(Field<Label>(login, "lblSignIn"));
        await s.LoginAsync("1098765432", "New@1234");
        Assert.Equal("1004", App.PATNO);
    }

    [Fact]
    public async Task Register_refuses_a_mismatch_unchecked_terms_and_a_registered_id()
    {
        await using var s = await Start();
        var login = await s.StartRegister("1098765432", "New@1234", "New@9999", true);
        await s.Alert(Messages.PasswordConfirmPasswordMismatch);
        await s.StartRegister("1098765432", "New@1234", "New@1234", false);
        await s.Alert(Messages.checktermcondition);
        await s.StartRegister("1012345678", "New@1234", "New@1234", true);
        await s.Alert(Messages.registrationexist);
        // Every refusal must happen before any registration code is issued for the new patient.
        Assert.Null(s.State.LastOtp("1004"));
        StartTap(Field<Label>(login, "lblViewTnc"));
        var terms = await s.WaitFor<TermsAndConditionPage>();
        Assert.Contains("<li>", ((HtmlWebViewSource)Field<WebView>(terms, "Browser").Source).Html);
        // The page's first toolbar item leaves the terms page and returns to the login page.
        terms.ToolbarItems[0].Activate();
        await s.WaitFor<AccountLoginPage>();
    }

    [Fact]
    public async Task Restore_password_with_the_otp_then_only_the_new_password_logs_in()
    {
        await using var s = await Start();
        var popup = await s.StartRestore("1001", "1012345678");
        Field<Entry>(popup, "OTPEntry").Text = s.State.LastOtp("1001", "restore").CODE;
        Field<Entry>(popup, "ForgotPassword").Text = Field<Entry>(popup, "ForgotPasswordConfirm").Text = "Fresh@321";
        Field<Button>(popup, "BtnSubmit").SendClicked();
        await s.Alert(Messages.successfullyresetpassword);
        await s.WaitFor<AccountLoginPage>(p => PopupNavigation.Instance.PopupStack.Count == 0);
        // After the reset, the old password must be refused.
        await s.StartFill("1012345678", "Pass@123");
        s.Tap(Messages.Lbl_Login);
        await s.Alert(Messages.patientNIdPassword);
        await s.LoginAsync("1012345678", "Fresh@321");
    }

    [Fact]
    public async Task Restore_without_otp_refuses_the_same_password_then_takes_a_new_one()
    {
        await using var s = await Start();
        var popup = await s.StartRestore("1005", "1055555555");
        // For patient 1005 the restore popup hides the code entry, so only the new password fields
        // are filled.
        Assert.False(Field<Entry>(popup, "OTPEntry").IsVisible);
        Field<Entry>(popup, "ForgotPassword").Text = Field<Entry>(popup, "ForgotPasswordConfirm").Text = "Pass@123";
        Field<Button>(popup, "BtnSubmit").SendClicked();
        Assert.Equal(Messages.NewPasswordPreviousPasswordSame, await s.StartLabel(popup));
        Field<Entry>(popup, "ForgotPassword").Text = Field<Entry>(popup, "ForgotPasswordConfirm").Text = "Other@321";
        Field<Button>(popup, "BtnSubmit").SendClicked();
        await s.Alert(Messages.successfullyresetpassword);
        // Only the second, different password reaches the server's stored record.
        Assert.Equal("Other@321", s.State.Patient("1005").PASSWORD);
    }

    [Fact]
    public async Task Sign_on_with_the_current_version_reaches_the_sign_in_and_stops_quietly()
    {
        await using var s = await Start();
        var login = await s.WaitFor<AccountLoginPage>();
        // Requests is locked around each use in these tests, so the list is cleared under the same
        // lock before the flow starts.
        lock (WebAuthenticator.Requests) WebAuthenticator.Requests.Clear();
        // the body of the button's handler, awaited so that the flow has ended
        await login.AuthenticateAppVersionNafath().WaitAsync(AppSession.Timeout);
        Assert.EndsWith("/api/Jallaza/NafathLogin", WebAuthenticator.Requests.Single().Url.ToString());
        // No dialog may be queued, so the flow ends quietly on the login page.
        Assert.False(s.Host.Dialogs.Reader.TryPeek(out _));
        Assert.Same(login, s.Shown);
    }

    [Fact]
    public async Task Sign_on_with_an_old_version_offers_the_store_link()
    {
        // Sets the server's Android current version to "2.0" before the app starts.
        await using var s = await Start(st => st.Account.CurrentVersion["Android"] = "2.0");
        var login = await s.WaitFor<AccountLoginPage>();
        lock (Launcher.Opened) Launcher.Opened.Clear();
        lock (WebAuthenticator.Requests) WebAuthenticator.Requests.Clear();
        Field<Button>(login, "nafath").SendClicked();
        await s.Alert(Messages.VersionUpdate);
        // The store link is opened some time after the alert, so the test polls the opened list
        // until an entry appears.
        await Until(() => { lock (Launcher.Opened) return Launcher.Opened.FirstOrDefault(); }, "store link");
        Assert.Equal("market://search?q=PelriNo", Launcher.Opened.Single());
        // An outdated version must not reach the sign-on request.
        Assert.Empty(WebAuthenticator.Requests);
    }
}

public sealed partial class AppSession
{
    public void StartRestart()
    {
        // The new host is started against the same server URL, so the server state, including the
        // account just used, outlives the restart.
        Host.Stop();
        Host = PelriNo.Example.Host.Start(Server.Url);
    }

    /// <summary>
    /// Fires the view's first tap recognizer; First throws if the view has none.
    /// </summary>
    public static void StartTap(View view) => view.GestureRecognizers.OfType<TapGestureRecognizer>().First().SendTapped(view);

    /// <summary>
    /// Polls the popup's error label and resolves with its text once it is non-empty.
    /// </summary>
    public Task<string> StartLabel(Page popup) => Until(() => Field<Label>(popup, "LblErrorMsg").Text is { Length: > 0 } t ? t : null, "label");

    /// <summary>
    /// When captcha is null the shown captcha label is copied into the entry, so the check passes;
    /// passing a value forces a chosen answer. The button is not pressed here.
    /// </summary>
    public async Task<AccountLoginPage> StartFill(string nationalId, string password, string captcha = null)
    {
        var login = await WaitFor<AccountLoginPage>();
        Field<Entry>(login, "IqamaNo").Text = nationalId;
        Field<Entry>(login, "Password").Text = password;
        Field<Entry>(login, "ForgotCaptchaLogin").Text = captcha ?? Field<Label>(login, "lblcaptchaLogin").Text;
        return login;
    }

    /// <summary>
    /// Opens the registration form through the label that reads Lbl_RegisterNow, fills it with a
    /// fixed e-mail address and submits. It returns without waiting, so callers await whichever
    /// alert or popup they expect.
    /// </summary>
    public async Task<AccountLoginPage> StartRegister(string nationalId, string password, string confirm, bool terms)
    {
        var login = await WaitFor<AccountLoginPage>();
        StartTap(Find<Label>(login, l => l.Text == Messages.Lbl_RegisterNow));
        Field<Entry>(login, "RegIquamaNo").Text = nationalId;
        Field<Entry>(login, "RegEmail").Text = "new@example.com";
        Field<Entry>(login, "RegPassword").Text = password;
        Field<Entry>(login, "RegPasswordConfirm").Text = confirm;
        Field<CheckBox>(login, "chktnc").IsChecked = terms;
        Field<Button>(login, "BtnRegister").SendClicked();
        return login;
    }

    /// <summary>
    /// Opens the restore form, copies the shown captcha so it passes, submits the patient number
    /// and national ID, then waits for the restore popup.
    /// </summary>
    public async Task<PopUpRestorePassword> StartRestore(string patno, string nationalId)
    {
        var login = await WaitFor<AccountLoginPage>();
        StartTap(Field<Label>(login, "lblRestorePassword"));
        Field<Entry>(login, "ForgotPatno").Text = patno;
        Field<Entry>(login, "ForgotIquamaNo").Text = nationalId;
        Field<Entry>(login, "ForgotCaptcha").Text = Field<Label>(login, "lblcaptcha").Text;
        Field<Button>(login, "BtnForgotSubmit").SendClicked();
        return await WaitFor<PopUpRestorePassword>();
    }
}
