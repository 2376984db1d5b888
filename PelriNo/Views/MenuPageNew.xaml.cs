/*
 * Builds the side menu for the master/detail shell: a fixed list of seven entries, the signed-in
 * user's email and last login time, and a selection handler that routes each entry. Complaints,
 * Logout and the remaining entries are passed to the current MasterPage. Home instead replaces the
 * whole main page with a new MasterPage. The handler's RootPage calls need
 * Application.Current.MainPage to be a MasterPage at the moment an item is chosen.
 */
using PelriNo.Models;
using PelriNo.ViewModels;
using Rg.Plugins.Popup.Services;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Threading;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace PelriNo.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class MenuPageNew : ContentPage
    {
        /// <summary>
        /// This is re-read on every access, so it follows MainPage after Home replaces it. It
        /// yields null when MainPage is not a MasterPage.
        /// </summary>
        MasterPage RootPage { get => Application.Current.MainPage as MasterPage; }
        public List<HomeMenuItem> menuItems { get; private set; }

        ComplaintsViewModel vm = new ComplaintsViewModel();
        public MenuPageNew()
        {
            InitializeComponent();
            this.FlowDirection = Localization.Current.FlowDirection;
            // The chevron points right only when Messages.Culture prints as exactly "en". Any
            // other culture name, such as "en-US", gets a left chevron.
            menuItems = new List<HomeMenuItem>
            {
                new HomeMenuItem {Id = MenuItemType.Home, Title=Messages.TxtHome, ImageUrl=FontAwesome.Solid.Home,iconpath = Messages.Culture.ToString()=="en"?FontAwesome.Solid.Chevron_Right:FontAwesome.Solid.Chevron_Left},
                new HomeMenuItem {Id = MenuItemType.PatientRights, Title=Messages.TxtPatientRights,ImageUrl=FontAwesome.Solid.File_Alt,iconpath = Messages.Culture.ToString()=="en"?FontAwesome.Solid.Chevron_Right:FontAwesome.Solid.Chevron_Left },
                new HomeMenuItem {Id = MenuItemType.HealthCalculator, Title=Messages.TxtHealthCalculatorFull,ImageUrl=FontAwesome.Solid.Calculator,iconpath = Messages.Culture.ToString()=="en"?FontAwesome.Solid.Chevron_Right:FontAwesome.Solid.Chevron_Left},
                new HomeMenuItem {Id = MenuItemType.Faq, Title=Messages.TxtFAQ,ImageUrl=FontAwesome.Solid.Question_Circle,iconpath = Messages.Culture.ToString()=="en"?FontAwesome.Solid.Chevron_Right:FontAwesome.Solid.Chevron_Left },
                new HomeMenuItem {Id = MenuItemType.Complaints, Title=Messages.TxtComplaints,ImageUrl=FontAwesome.Solid.Clipboard_List,iconpath = Messages.Culture.ToString()=="en"?FontAwesome.Solid.Chevron_Right:FontAwesome.Solid.Chevron_Left },
                new HomeMenuItem {Id = MenuItemType.Setting, Title=Messages.TxtSettings,ImageUrl=FontAwesome.Solid.Cog,iconpath = Messages.Culture.ToString()=="en"?FontAwesome.Solid.Chevron_Right:FontAwesome.Solid.Chevron_Left },
                new HomeMenuItem {Id = MenuItemType.Logout, Title=Messages.TxtSignout,ImageUrl=FontAwesome.Solid.Sign_Out_Alt,iconpath = Messages.Culture.ToString()=="en"?FontAwesome.Solid.Chevron_Right:FontAwesome.Solid.Chevron_Left },
            };

            var patno = App.PATNO;
            LblEmailID.Text = App.EMAIL;
            // This sets the culture of the thread running the constructor, so later formatting on
            // that same thread also uses en-GB.
            Thread.CurrentThread.CurrentCulture = new CultureInfo("en-GB");
            // Value throws if LAST_LOGIN holds no value. The hh token gives a 12-hour clock, so a
            // 14:05 login shows as 02:05 followed by the day-half designator.
            LblLastLoginTime.Text = App.LAST_LOGIN.Value.ToString("dd/MM/yyyy hh:mm tt");

            ListViewMenu.ItemsSource = menuItems;
            // Item 0 is preselected before the handler is attached, so this initial selection does
            // not trigger navigation.
            ListViewMenu.SelectedItem = menuItems[0];
            ListViewMenu.ItemSelected += async (sender, e) =>
            {
                // A null item arrives when the selection is cleared, and there is nothing to
                // route.
                if (e.SelectedItem == null)
                    return;

                var id = ((HomeMenuItem)e.SelectedItem).Id;
                if (id == MenuItemType.Complaints)
                {
                    // The spinner is shown only for the complaints link, because that call is
                    // awaited and may take a while.
                    ShowprogressBar.IsRunning = true;
                    ShowprogressBar.IsVisible = true;
                    await RootPage.NavigatetoComplaintWebLink((int)id);
                    ShowprogressBar.IsRunning = false;
                    ShowprogressBar.IsVisible = false;
                }
                else if (id == MenuItemType.Logout)
                {
                    await RootPage.NavigatetoAccountLoginPage((int)id);
                }
                else if (id == MenuItemType.Home)
                {
                    // Home bypasses RootPage and builds a fresh MasterPage, discarding the current
                    // navigation stack.
                    Application.Current.MainPage = new MasterPage();
                }
                else
                {
                    // Every other entry passes its enum value as an int, for example Faq or
                    // Setting.
                    await RootPage.NavigateFromMenuNew((int)id);
                }
            };
        }
    }
}
