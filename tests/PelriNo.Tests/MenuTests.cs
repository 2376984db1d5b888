/*
 * Exercises the side menu of the master page, tapping rows of its ListViewMenu by MenuItemType:
 * patient rights, the health calculator, the FAQ, the complaints link, home, logout and the
 * language setting. Each test logs in through a fresh session. The language test restarts the app
 * to check that the chosen language is read back from settings.
 */
using System.Globalization;
using PelriNo.Models;
using PelriNo.Views;
using Plugin.Settings;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xunit;
using static PelriNo.Tests.AppSession;

namespace PelriNo.Tests;

public class MenuTests
{
    [Fact]
    public async Task Menu_opens_its_pages_the_complaint_link_home_and_logs_out()
    {
        await using var s = await StartTests.Start();
        await s.LoginAsync();
        s.MenuTap(MenuItemType.PatientRights);
        var rights = await s.WaitFor<FrequentlyAskQuestion>();
        Assert.Equal(21, Field<ListView>(rights, "ListviewPatinfo").ItemsSource.Cast<PatientRights>().Count());

        s.MenuTap(MenuItemType.HealthCalculator);
        var calc = await s.WaitFor<HealthCalculator>();
        // With 70 kg and 170 cm, the BMI is 70 / (1.70 × 1.70) = 24.22.
        Field<Slider>(calc, "sliderAge").Value = 30;
        Field<Slider>(calc, "sliderHeight").Value = 170;
        Field<Slider>(calc, "sliderWeight").Value = 70;
        Field<Picker>(calc, "PickerGender").SelectedIndex = 0;
        Field<Button>(calc, "BtnCalculate").SendClicked();
        Assert.Equal("24.22", Field<Label>(calc, "lblBMIResult").Text);
        Assert.Equal("1671", Field<Label>(calc, "lblBMRResult").Text);
        Assert.Equal(Messages.NormalWeight, Field<Label>(calc, "lblCommentResult").Text);
        // Clearing the height must blank the BMI result instead of computing it from an empty
        // value.
        Field<Entry>(calc, "TxtHeight").Text = "";
        Field<Button>(calc, "BtnCalculate").SendClicked();
        Assert.Equal("", Field<Label>(calc, "lblBMIResult").Text);

        s.MenuTap(MenuItemType.Faq);
        var faq = await s.WaitFor<Faqs>();
        Assert.Contains("What can I do with the patient portal?", ((HtmlWebViewSource)Field<WebView>(faq, "webView").Source).Html);

        // The URL is set before the tap, and the launcher must receive exactly this URL.
        CrossSettings.Current.AddOrUpdateValue("ComplaintUrl", "http://127.0.0.1/complaints");
        // Launcher.Opened is read under a lock because the launch may happen on another thread.
        // Clearing it first makes sure that only this tap's link is counted.
        lock (Launcher.Opened) Launcher.Opened.Clear();
        s.MenuTap(MenuItemType.Complaints);
        await Until(() => { lock (Launcher.Opened) return Launcher.Opened.FirstOrDefault(); }, "complaint link");
        Assert.Equal("http://127.0.0.1/complaints", Launcher.Opened.Single());

        var shell = s.Host.App.MainPage;
        s.MenuTap(MenuItemType.Home);
        await s.WaitFor<FirstPage>();
        // Going home replaces MainPage with a new instance instead of reusing the previous shell.
        Assert.NotSame(shell, s.Host.App.MainPage);

        s.MenuTap(MenuItemType.Logout);
        await s.WaitFor<AccountLoginPage>();
        Assert.Null(App.PATNO);
        // After a restart, the login page must appear again, so logout is not only kept in memory.
        s.StartRestart();
        await s.WaitFor<AccountLoginPage>();
    }

    [Fact]
    public async Task Language_setting_switches_culture_and_direction_and_is_kept()
    {
        await using var s = await StartTests.Start();
        await s.LoginAsync();
        s.MenuTap(MenuItemType.Setting);
        await s.WaitFor<LanguagePage>();
        s.Tap("English");
        await s.WaitFor<FirstPage>();
        Assert.Equal("en", Messages.Culture.Name);
        Assert.Equal(FlowDirection.LeftToRight, s.Host.App.MainPage.FlowDirection);
        s.MenuTap(MenuItemType.Setting);
        await s.WaitFor<LanguagePage>();
        s.Tap("Arabic");
        await s.WaitFor<FirstPage>();
        Assert.Equal("ar", CrossSettings.Current.GetValueOrDefault("SelectedLang", ""));
        Assert.Equal(FlowDirection.RightToLeft, s.Host.App.MainPage.FlowDirection);
        CultureInfo.CurrentUICulture = Messages.Culture = CultureInfo.InvariantCulture; // as in a new process
        // The restart has to restore Arabic and right-to-left from the saved SelectedLang, because
        // the in-memory culture was reset.
        s.StartRestart();
        await s.WaitFor<FirstPage>();
        Assert.Equal("ar", Messages.Culture.Name);
        Assert.Equal(FlowDirection.RightToLeft, s.Host.App.MainPage.FlowDirection);
    }
}

public sealed partial class AppSession
{
    /// <summary>
    /// The enum value is used directly as the row index, so the order of MenuItemType must match
    /// the order of the menu list.
    /// </summary>
    public void MenuTap(MenuItemType item) =>
        Field<ListView>(((MasterPage)Host.App.MainPage).Master, "ListViewMenu").NotifyRowTapped((int)item);
}
