/*
 * Hosts the app's slide-out menu and swaps the detail area when a menu item is chosen, starting on
 * FirstPage with the menu closed and overlaying the content. NavigateFromMenuNew builds one
 * NavigationPage per menu id on first use and caches it, so going back to an item reuses its
 * existing navigation stack. Two other handlers cover items that leave the detail area alone: one
 * closes the menu and opens the complaint URL externally, the other closes the menu and broadcasts
 * a request to show the login page. Both of those act only for their own id, and only while that
 * id is not in the cache.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using PelriNo.CommonClass;
using PelriNo.Models;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace PelriNo.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class MasterPage : MasterDetailPage
    {
        /// <summary>
        /// Keyed by MenuItemType values cast to int and filled lazily; entries are never removed
        /// here, so each item keeps its pages across visits.
        /// </summary>
        private Dictionary<int, NavigationPage> MenuPage = new Dictionary<int, NavigationPage>();

        public MasterPage()
        {
            InitializeComponent();
            // Takes the flow direction from Localization.Current so the whole page follows its
            // left-to-right or right-to-left setting.
            FlowDirection = Xamarin.Forms.Localization.Current.FlowDirection;
            // Popover makes the menu slide over the detail instead of sitting beside it.
            MasterBehavior = Xamarin.Forms.MasterBehavior.Popover;
            // This first FirstPage is not stored in MenuPage, so the first choice of home builds a
            // separate FirstPage instance.
            Detail = new NavigationPage(new FirstPage());
            IsPresented = false;
           
        }

        public async Task NavigateFromMenuNew(int id)
        {
            
            NavigationPage page;
            // Pages are created only the first time an id is requested.
            if (!MenuPage.ContainsKey(id))
            {
                switch (id)
                {
                    case (int)MenuItemType.home:
                        MenuPage.Add(id, new NavigationPage(new FirstPage()));
                        break;
                    case (int)MenuItemType.fquestion:
                        MenuPage.Add(id, new NavigationPage(new FrequentlyAskQuestion()));
                        break;
                    case (int)MenuItemType.wltools:
                        MenuPage.Add(id, new NavigationPage(new HealthCalculator()));
                        break;
                    case (int)MenuItemType.ContactUs:
                        MenuPage.Add(id, new NavigationPage(new Faqs()));
                        break;
                    case (int)MenuItemType.Complaint:
                        MenuPage.Add(id, new NavigationPage(new HealthCalculator()));
                        break;
                    case (int)MenuItemType.language:
                        MenuPage.Add(id, new NavigationPage(new LanguagePage()));
                        break;
                    // Ids without a case store nothing, so TryGetValue below yields null and
                    // neither Detail nor the menu state changes.
                    default:
                        break;
                }
            }
            MenuPage.TryGetValue(id, out page);

            // Reference comparison: choosing the item already shown skips this block, so the menu
            // is not closed in that case.
            if (page != null && Detail != page)
            {
                Detail = page;
                // On Android it waits 100 ms after replacing Detail before hiding the menu; other
                // platforms hide it at once.
                if (Device.RuntimePlatform == "Android")
                    await Task.Delay(100);
                IsPresented = false;
            }
        }

        public async Task NavigatetoComplaintWebLink(int id)
        {
            if (!MenuPage.ContainsKey(id))
            {
                if (id == (int)MenuItemType.Complaints)
                {
                    await Task.Delay(100);
                    // The menu page may be the app's MainPage itself or the current page of a root
                    // NavigationPage, so both layouts are checked to close the drawer.
                    if (Application.Current.MainPage is MasterDetailPage)
                    {
                        (Application.Current.MainPage as MasterDetailPage).IsPresented = false;
                    }
                    else if (Application.Current.MainPage is NavigationPage)
                    {
                        var nav = Application.Current.MainPage as NavigationPage;
                        if (nav.CurrentPage is MasterDetailPage)
                        {
                            var master = nav.CurrentPage as MasterDetailPage;
                            master.IsPresented = false;
                        }
                    }
                    await Launcher.TryOpenAsync(App.ComplaintUrl);
                }
            }
        }
        public async Task NavigatetoAccountLoginPage(int id)
        {
            if (!MenuPage.ContainsKey(id))
            {
                if (id == (int)MenuItemType.Logout)
                {
                    await Task.Delay(100);
                    if (Application.Current.MainPage is MasterDetailPage)
                    {
                        (Application.Current.MainPage as MasterDetailPage).IsPresented = false;
                    }
                    else if (Application.Current.MainPage is NavigationPage)
                    {
                        var nav = Application.Current.MainPage as NavigationPage;
                        if (nav.CurrentPage is MasterDetailPage)
                        {
                            var master = nav.CurrentPage as MasterDetailPage;
                            master.IsPresented = false;
                        }
                    }
                    // The logout redirect URL is opened only on Android when the user signed in
                    // with SSO; in every other case the code goes straight to the message below.
                    if (Device.RuntimePlatform == "Android")
                    {
                        if (App.SIGNEDBY == "SSO")
                        {
                            await Launcher.TryOpenAsync(App.LogoutRedirectUrl);
                        }
                    }

                    // Sends an empty AUTHENTICATION_RESPONSE under the EVENT_LAUNCH_LOGIN_PAGE
                    // key; whatever subscribes to that key shows the login page.
                    MessagingCenter.Send(new Models.AUTHENTICATION_RESPONSE(), App.EVENT_LAUNCH_LOGIN_PAGE);
                }
            }

        }
    }
}
