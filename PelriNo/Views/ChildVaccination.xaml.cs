/*
 * Shows a selected patient's names and mobile number, loads district and vaccination-month choices
 * from the API, and posts a child vaccination request. OnAppearing fills the text boxes from the
 * static PATINFO and then fetches the picker lists. Each text edit, picker change and mobile check
 * calls EnableOrderButton, which decides whether PlaceOrder can be tapped. PlaceOrder_Clicked
 * reads the pickers' SelectedIndex values into Districts and VaccationMonths, so those lists must
 * be loaded before an order is sent.
 */
using Newtonsoft.Json;
using PelriNo.CommonClass;
using PelriNo.Models;
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace PelriNo.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ChildVaccination : ContentPage
    {
        System.Net.CookieContainer Cookies;
        /// <summary>
        /// Static, so every instance of this page reads the patient passed to the most recently
        /// constructed one.
        /// </summary>
        public static PI_PAT_DETL_1_AND_2 PATINFO { get; set; }
        private HttpClient Apiclient;
        public CHILD_VACCINATION_INFO CHILD_VACCINATION_INFO { get; private set; }
        public List<DISTRICT> Districts { get; private set; }
        public List<VACCINATION_MONTHS> VaccationMonths { get; private set; }

        /// <summary>
        /// The HTTP client and cookie container come from the IHttpClientService registered with
        /// DependencyService, so this page uses that shared instance instead of creating its own.
        /// </summary>
        public ChildVaccination(PI_PAT_DETL_1_AND_2 SelectedPatient)
        {
            InitializeComponent();
            Cookies = DependencyService.Get<IHttpClientService>().Cookies;
            Apiclient = DependencyService.Get<IHttpClientService>().Client;
            PATINFO = SelectedPatient;
        }

        /// <summary>
        /// Runs each time the page appears, so the text boxes are reset from PATINFO and the lookup
        /// lists are fetched again on every return to the page. Without a connection only an alert
        /// is shown and nothing is bound.
        /// </summary>
        protected override async void OnAppearing()
        {
            base.OnAppearing();
            if (NetworkCheckClass.NetworkStatus() == true)
            {
                BindPatientList();
                await BindChildVaccinationDDL();
            }
            else
            {
                await DisplayAlert(Messages.AlertMessage, Messages.InternetConnection, Messages.OK);
            }
        }
        /// <summary>
        /// GETs the lookup data. A thrown exception or a non-success status shows a generic error
        /// and leaves Districts and VaccationMonths unchanged. The JSON body is deserialized into
        /// CHILD_VACCINATION_INFO, whose DISTRICT and VACCINATION_MONTHS lists feed the two
        /// pickers.
        /// </summary>
        public async Task BindChildVaccinationDDL()
        {
            LoderClass.showloader(new MyPopupPage());
            var uri = new Uri(App.BaseUrl + "/api/Common/CHILD_VACCINATION_INFO");
            HttpResponseMessage response;
            try
            {
                response = await Apiclient.GetAsync(uri);
            }
            catch
            {
                LoderClass.closeloader(new MyPopupPage());
                await DisplayAlert(Messages.AlertMessage, Messages.UnexpectedError, Messages.OK);
                return;
            }
            LoderClass.closeloader(new MyPopupPage());
            if (response.IsSuccessStatusCode)
            {
                var Result = await response.Content.ReadAsStringAsync();
                CHILD_VACCINATION_INFO = JsonConvert.DeserializeObject<CHILD_VACCINATION_INFO>(Result);
                Districts = CHILD_VACCINATION_INFO.DISTRICT;
                VaccationMonths = CHILD_VACCINATION_INFO.VACCINATION_MONTHS;
                // A picker is rebound only when its list has items. Binding is posted to the main
                // thread because the picker is a UI element.
                if (Districts.Count > 0)
                    Device.BeginInvokeOnMainThread(() =>
                    {
                        // Only the exact culture name "en" keeps the display binding set
                        // elsewhere. Any other name, including a regional one such as "en-US",
                        // switches the picker to DISTRICT_DESC.
                        if (Localization.Current.CurrentCultureInfo.ToString() != "en")
                        {
                            PickerDistrict.ItemDisplayBinding = new Binding("DISTRICT_DESC");
                        }
                        // ItemsSource is cleared before the list is assigned, so the picker
                        // reloads its items even when it already held a list.
                        PickerDistrict.ItemsSource = null;
                        PickerDistrict.ItemsSource = Districts;
                    });
                if (VaccationMonths.Count > 0)
                    Device.BeginInvokeOnMainThread(() =>
                    {
                        if (Localization.Current.CurrentCultureInfo.ToString() != "en")
                        {
                            PickeVaccinationMonths.ItemDisplayBinding = new Binding("NAME_AR");
                        }
                        PickeVaccinationMonths.ItemsSource = null;
                        PickeVaccinationMonths.ItemsSource = VaccationMonths;
                    });
            }
            else
            {
                LoderClass.closeloader(new MyPopupPage());
                await DisplayAlert(Messages.AlertMessage, Messages.UnexpectedError, Messages.OK);
            }
        }

        /// <summary>
        /// Null patient fields become empty strings, so the later IsNullOrWhiteSpace checks and
        /// Trim calls always get a string.
        /// </summary>
        public void BindPatientList()
        {
            TxtFirstName.Text = "";
            TxtFatherName.Text = "";
            TxtGrandFather.Text = "";
            TxtFamilyName.Text = "";
            TxtMob1.Text = "";
            TxtFirstName.Text = PATINFO.P_GIVEN == null ? "" : PATINFO.P_GIVEN;
            TxtFatherName.Text = PATINFO.P_FATHER == null ? "" : PATINFO.P_FATHER;
            TxtGrandFather.Text = PATINFO.P_GFATHER == null ? "" : PATINFO.P_GFATHER;
            TxtFamilyName.Text = PATINFO.P_FAM_NAME == null ? "" : PATINFO.P_FAM_NAME;
            TxtMob1.Text = PATINFO.MOBILE_NO ==null?"": PATINFO.MOBILE_NO;
        }
        /// <summary>
        /// A number is valid only when it is exactly 10 characters long and starts with "05". For
        /// example, "0512345678" passes, while "512345678" (9 characters) and "0612345678" fail.
        /// The other characters are not checked for digits.
        /// </summary>
        public bool IsMobile_Valid(string mob)
        {
            if (mob.IndexOf("05") == 0 && mob.Length == 10)
                return true;
            return false;
        }
        public bool HasArabicCharacters(string text)
        {
            return HelperClass.HasArabicCharacters(text);
        }
        /// <summary>
        /// When entry is completed, an invalid number is erased, focus goes back to the box and the
        /// error label is shown. The button state is then recomputed, so it ends up disabled after
        /// an invalid entry.
        /// </summary>
        private void TxtMob1_Completed(object sender, EventArgs e)
        {
            ErrorMob1.IsVisible = false;
            if (!IsMobile_Valid(TxtMob1.Text))
            {
                TxtMob1.Text = "";
                TxtMob1.Focus();
                ErrorMob1.IsVisible = true;
            }
            EnableOrderButton();
        }

        /// <summary>
        /// Does the same check as the Completed handler, except that focus is not moved back to the
        /// box.
        /// </summary>
        private void TxtMob1_Unfocused(object sender, FocusEventArgs e)
        {
            ErrorMob1.IsVisible = false;
            if (!IsMobile_Valid(TxtMob1.Text))
            {
                TxtMob1.Text = "";
                ErrorMob1.IsVisible = true;
            }
            EnableOrderButton();
        }

        /// <summary>
        /// Starts by disabling the button. It is enabled only when both pickers have a selection,
        /// the mobile number passes IsMobile_Valid and all five text fields (first, father,
        /// grandfather, family name and home location) hold non-whitespace text.
        /// </summary>
        public void EnableOrderButton()
        {
            PlaceOrder.IsEnabled = false;
            if (PickerDistrict.SelectedIndex != -1 && PickeVaccinationMonths.SelectedIndex != -1 && IsMobile_Valid(TxtMob1.Text) && !string.IsNullOrWhiteSpace(TxtFirstName.Text) && !string.IsNullOrWhiteSpace(TxtFatherName.Text) && !string.IsNullOrWhiteSpace(TxtGrandFather.Text) && !string.IsNullOrWhiteSpace(TxtFamilyName.Text) && !string.IsNullOrWhiteSpace(TxtHomeLocation.Text))
            {
                PlaceOrder.IsEnabled = true;
            }

        }

        /// <summary>
        /// English names and the ID come from PATINFO, with null turned into "". The Arabic name
        /// fields, the contact number and the home location come from the trimmed text boxes.
        /// VACC_ID 0, CLINIC_ID "N/A" and STATUS "Request" are fixed values. The picker indices
        /// select MONTH_ID and DISTRICT_ID from the lists bound by BindChildVaccinationDDL.
        /// </summary>
        private async void PlaceOrder_Clicked(object sender, EventArgs e)
        {
            if (NetworkCheckClass.NetworkStatus() == true)
            {
                LoderClass.showloader(new MyPopupPage());
                var uri = new Uri(App.BaseUrl + "/api/Common/INSERT_REQUEST_VACCINATION");
                try
                {
                    // Any exception while building the payload or posting it, for example a null
                    // DATE_OF_BIRTH or DISTRICT_ID reached through .Value, is handled by the catch
                    // below, which closes the loader and shows the generic error.
                    var json = JsonConvert.SerializeObject(new VACCINATION_REQUEST()
                    {
                        VACC_ID = 0,
                        MRN = PATINFO.PATNO,
                        ID_NO = PATINFO.P_ID_NO == null ? "" : PATINFO.P_ID_NO,
                        FAMILY_NAME = PATINFO.P_FAM_NAME == null ? "" : PATINFO.P_FAM_NAME,
                        GIVEN_NAME = PATINFO.P_GIVEN == null ? "" : PATINFO.P_GIVEN,
                        FATHER_NAME = PATINFO.P_FATHER == null ? "" : PATINFO.P_FATHER,
                        GFATHER_NAME = PATINFO.P_GFATHER == null ? "" : PATINFO.P_GFATHER,
                        FAMILY_NAME_AR = TxtFamilyName.Text.Trim(),
                        GIVEN_NAME_AR = TxtFirstName.Text.Trim(),
                        FATHER_NAME_AR = TxtFatherName.Text.Trim(),
                        GFATHER_NAME_AR = TxtGrandFather.Text.Trim(),
                        PAT_AGE = HelperClass.calculateAgeYMD(PATINFO.DATE_OF_BIRTH.Value),
                        PAT_CONTACT = TxtMob1.Text.Trim(),
                        CLINIC_ID = "N/A",
                        HOME_LOCATION = TxtHomeLocation.Text.Trim(),
                        VACCINATION_INFO = VaccationMonths[PickeVaccinationMonths.SelectedIndex].MONTH_ID,
                        STATUS = "Request",
                        DISTRICT = Districts[PickerDistrict.SelectedIndex].DISTRICT_ID.Value
                    });
                    var content = new StringContent(json, Encoding.UTF8, "application/json");
                    HttpResponseMessage response = null;

                    response = await Apiclient.PostAsync(uri, content);
                    LoderClass.closeloader(new MyPopupPage());
                    if (response.IsSuccessStatusCode)
                    {
                        var Result = await response.Content.ReadAsStringAsync();
                        // The response body is a JSON-encoded string. Only the exact value
                        // "Success" shows VacSuccess; any other value shows TransactionFailed
                        // under the same alert title.
                        var OrderRes= JsonConvert.DeserializeObject<string>(Result);
                        if (OrderRes == "Success")
                        {
                            await DisplayAlert(Messages.successalert, Messages.VacSuccess, Messages.OK);
                        }
                        else
                        {
                            await DisplayAlert(Messages.successalert, Messages.TransactionFailed, Messages.OK);
                        }
                    }
                    else
                    {
                        LoderClass.closeloader(new MyPopupPage());
                        await DisplayAlert(Messages.AlertMessage, Messages.UnexpectedError, Messages.OK);
                    }
                }
                catch
                {
                    LoderClass.closeloader(new MyPopupPage());
                    await DisplayAlert(Messages.AlertMessage, Messages.UnexpectedError, Messages.OK);
                }
            }
            else
            {
                await DisplayAlert(Messages.AlertMessage, Messages.InternetConnection, Messages.OK);
            }
        }
        /// <summary>
        /// A picker selection changes whether the order can be placed, so the button state is
        /// recomputed.
        /// </summary>
        private void PickerDistrict_SelectedIndexChanged(object sender, EventArgs e)
        {
            EnableOrderButton();
        }
        private void PickeVaccinationMonths_SelectedIndexChanged(object sender, EventArgs e)
        {
            EnableOrderButton();
        }

        /// <summary>
        /// One shared handler for text changes keeps the button state in step with every keystroke.
        /// </summary>
        private void Txt_TextChanged(object sender, TextChangedEventArgs e)
        {
            EnableOrderButton();
        }
    }
}
