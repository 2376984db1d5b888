/*
 * Runs a page for booking a general appointment. The constructor fills in the patient and clinic
 * labels and three date choices, shows the slots it was given, then loads the health-center and
 * clinic pickers from the API. The labels lblAppDate, lblRabetCode and lblClinicCode hold the
 * current date, health-center code and clinic code, and LoadAppointmentList reads them to build
 * its slot query. Changing the date radio buttons or either picker reloads the slots through that
 * method. Picking an available slot asks for confirmation, posts the booking through
 * BookAppointMent and then reloads the slots.
 */
using PelriNo.CommonClass;
using PelriNo.Models;
using Newtonsoft.Json;
using Syncfusion.Licensing;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace PelriNo.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class GeneralAppointmentPageAllOnline : ContentPage
    {
        public List<Slot> SlotList { get; private set; }
        public string PATNUMBER { get; private set; }
        public string AGE { get; private set; }
        /// <summary>
        /// The slot list currently bound to Viewbookingslots; each loader replaces it and sets
        /// every slot's Color from Available before binding.
        /// </summary>
        public List<SCHEDULING> ApptSlots_Bussinesses { get; private set; }
        /// <summary>
        /// Filled by GetHealthCenters; HealthCenter_SelectedIndexChanged indexes it with the
        /// picker's SelectedIndex, so it must stay in the same order as the picker's ItemsSource.
        /// </summary>
        public List<HEALTH_CENTERS_INFO> HealthCenterList { get; private set; }
        /// <summary>
        /// Sorted by ABBREVIATION_CODE and, for ages over 14, filtered by GetClinics;
        /// clinicType_SelectedIndexChanged indexes it by picker position, so it must match the
        /// picker's ItemsSource.
        /// </summary>
        public List<APPT_TYPES_ABBREVIATIONS> ClinicList { get; private set; }
        public string SelectedRABETCODE { get; private set; }
        public string SelectedRABETCOD { get; private set; }

        System.Net.CookieContainer Cookies;
        System.Net.Http.HttpClient Apiclient;
        /// <summary>
        /// Stays empty until clinicType_SelectedIndexChanged has run once, so the selections made
        /// while the pickers are first filled do not start a slot reload.
        /// </summary>
        public string flag = "";
        /// <summary>
        /// AppointmentInfo must not be null, because its ClinicInfoList, slot and ServerDateTime
        /// are read before the later null check. Age must hold text that Convert.ToInt16 can parse
        /// once GetClinics runs.
        /// </summary>
        public GeneralAppointmentPageAllOnline(GeneralApptSlotsSechedule AppointmentInfo, string Name, string PATNO,string Age)
        {
            InitializeComponent();

            // Both objects come from the DependencyService registration of IHttpClientService, so
            // every request on this page goes through that one client.
            Cookies = DependencyService.Get<IHttpClientService>().Cookies;
            Apiclient = DependencyService.Get<IHttpClientService>().Client;

            ApptSlots_Bussinesses = new List<SCHEDULING>();

            lblName.Text = Name;
            PATNUMBER = PATNO;
            AGE = Age;
            // Any language other than EN replaces the date-chooser caption with a fixed Arabic
            // text.
            if (Messages.LanguageCheck.ToUpper() != "EN")
            {
                lblChoseDate.Text = "النفاذ الوطني الموحد";
            }
            // Only the first clinic entry fills the labels. A null name becomes an empty string,
            // and in AR mode the Arabic name is used only when it is not null, so the English text
            // stays as a fallback.
            if (AppointmentInfo.ClinicInfoList.Count > 0)
            {
                lblHC.Text = AppointmentInfo.ClinicInfoList[0].HEALTH_CNTR_NAME == null?"": AppointmentInfo.ClinicInfoList[0].HEALTH_CNTR_NAME.Trim();
                lblClinicName.Text = AppointmentInfo.ClinicInfoList[0].CLINIC_NAME == null ? "" : AppointmentInfo.ClinicInfoList[0].CLINIC_NAME.Trim();
                if (Messages.LanguageCheck == "AR")
                {
                    lblHC.Text= AppointmentInfo.ClinicInfoList[0].HEALTH_CNTR_ARAB == null ? lblHC.Text : AppointmentInfo.ClinicInfoList[0].HEALTH_CNTR_ARAB.Trim();
                    lblClinicName.Text = AppointmentInfo.ClinicInfoList[0].CLINIC_NAME_ARAB == null ? lblClinicName.Text : AppointmentInfo.ClinicInfoList[0].CLINIC_NAME_ARAB.Trim();
                }
            }
            if (AppointmentInfo.slot.Count > 0)
            {
                lblAppDate.Text = AppointmentInfo.slot[0].APPT_DATE.Value.ToShortDateString();
            }
            // The date label ends up holding the server's tomorrow date in dd/MM/yyyy, and this is
            // the value every later convertoDate call parses with that same format.
            lblAppDate.Text = HelperClass.GetStringDateddMMYYYY(AppointmentInfo.ServerDateTime.TomorrowDate);
            RadioDayOne.Text = lblAppDate.Text;
            // DayOfWeek.ToString gives the English enum name whatever the device culture, so the
            // upper-case comparisons below hold in both languages.
            string day = HelperClass.convertoDate(lblAppDate.Text, "dd/MM/yyyy").DayOfWeek.ToString().ToUpper();
            // Days two and three skip Fridays and Saturdays. If tomorrow is Wednesday, they are
            // Thursday (+1) and Sunday (+4). If it is Thursday, they are Sunday (+3) and Monday
            // (+4). If it is Friday, they are Sunday (+2) and Monday (+3). On any other day they
            // are the next two days; for example, Saturday gives Sunday and Monday.
            if (day == "WEDNESDAY")
            {
                RadioDayTwo.Text = HelperClass.convertoDate(lblAppDate.Text, "dd/MM/yyyy").AddDays(1).ToString("dd/MM/yyyy");
                RadioDayThree.Text = HelperClass.convertoDate(lblAppDate.Text, "dd/MM/yyyy").AddDays(4).ToString("dd/MM/yyyy");
            }
            else if(day == "THURSDAY")
            {
                RadioDayTwo.Text = HelperClass.convertoDate(lblAppDate.Text, "dd/MM/yyyy").AddDays(3).ToString("dd/MM/yyyy");
                RadioDayThree.Text = HelperClass.convertoDate(lblAppDate.Text, "dd/MM/yyyy").AddDays(4).ToString("dd/MM/yyyy");
            }
            else if(day == "FRIDAY")
            {
                RadioDayTwo.Text = HelperClass.convertoDate(lblAppDate.Text, "dd/MM/yyyy").AddDays(2).ToString("dd/MM/yyyy");
                RadioDayThree.Text = HelperClass.convertoDate(lblAppDate.Text, "dd/MM/yyyy").AddDays(3).ToString("dd/MM/yyyy");
            }
            else
            {
                RadioDayTwo.Text = HelperClass.convertoDate(lblAppDate.Text, "dd/MM/yyyy").AddDays(1).ToString("dd/MM/yyyy");
                RadioDayThree.Text = HelperClass.convertoDate(lblAppDate.Text, "dd/MM/yyyy").AddDays(2).ToString("dd/MM/yyyy");
            }

            // The initial slots passed in are bound without a network request. The pickers need
            // the API, so they are loaded only when the network check passes.
            if (NetworkCheckClass.NetworkStatus())
            {
                if (AppointmentInfo != null)
                {
                    GetAppointmentSlots(AppointmentInfo.slot, PATNO);
                }
                
                // GetHealthCenters is awaited before GetClinics, so the health-center code is set
                // before the clinic picker's first change sets flag. Any exception from either
                // call, such as a failed request or an Age that does not parse, ends in the
                // generic error alert.
                Device.BeginInvokeOnMainThread(async () =>
                {
                    try
                    {
                        await GetHealthCenters();
                        await GetClinics();
                    }
                    catch (Exception)
                    {
                        LoderClass.closeloader(new MyPopupPage());
                        await DisplayAlert(Messages.AlertMessage, Messages.UnexpectedError, Messages.OK);
                    }

                });
            }
            else
            {
                // The constructor cannot await, so this alert is started without waiting for it to
                // close.
                DisplayAlert(Messages.AlertMessage, Messages.InternetConnection, Messages.OK);
            }
        }

        /// <summary>
        /// Fetches every clinic type, sorts it by ABBREVIATION_CODE and binds it to the clinic
        /// picker with the first entry selected, which also sets lblClinicCode. On an empty list
        /// the picker and label are left unchanged.
        /// </summary>
        public async Task GetClinics()
        {
            if (!NetworkCheckClass.NetworkStatus())
            {
                await DisplayAlert(Messages.AlertMessage, Messages.InternetConnection, Messages.OK);
                return ;
            }
            LoderClass.showloader(new MyPopupPage());
            // The loader popup covers only the request itself and is closed before the response is
            // read.
            Uri uri = new Uri(App.BaseUrl + "/api/Common/GET_APPT_TYPES_ABBREVIATIONS");
            HttpResponseMessage response = await Apiclient.GetAsync(uri);
            LoderClass.closeloader(new MyPopupPage());
            if (response.IsSuccessStatusCode)
            {
                string content = await response.Content.ReadAsStringAsync();
                var clinics = JsonConvert.DeserializeObject<List<APPT_TYPES_ABBREVIATIONS>>(content);
                // Sorting here fixes the picker order that clinicType_SelectedIndexChanged depends
                // on when it indexes ClinicList.
                ClinicList = clinics.OrderBy(x => x.ABBREVIATION_CODE).ToList();
                if (ClinicList.Count() > 0)
                {
                    // Patients older than 14 do not see the WBVC entry; the comparison is on the
                    // upper-cased code, so a lower-case code is removed as well.
                    if (Convert.ToInt16(AGE) > 14)
                    {
                        ClinicList = ClinicList.Where(x => x.ABBREVIATION_CODE.ToUpper() != "WBVC").ToList();
                    }
                    // UI controls are updated on the main thread, because the code after the await
                    // may not be running there.
                    Device.BeginInvokeOnMainThread(() =>
                    {
                        clinicType.ItemDisplayBinding = new Binding("CLINIC_TYPE_EN");
                        if (Messages.LanguageCheck.ToUpper() != "EN")
                        {
                            clinicType.ItemDisplayBinding = new Binding("CLINIC_TYPE_AR");
                        }
                        clinicType.ItemsSource = null;
                        clinicType.ItemsSource = ClinicList;
                        // This selection can raise clinicType_SelectedIndexChanged, and its first
                        // run only sets flag. Setting lblClinicCode directly makes sure the label
                        // holds the first code either way.
                        clinicType.SelectedIndex = 0;
                        lblClinicCode.Text = ClinicList[0].ABBREVIATION_CODE;

                    });
                }

            }
            else
            {
                LoderClass.closeloader(new MyPopupPage());
                await DisplayAlert(Messages.AlertMessage, Messages.UnexpectedError, Messages.OK);
                
            }
        }
        /// <summary>
        /// Loads the health centers for this patient number and binds them to the HealthCenter
        /// picker with the first entry selected, copying its RABET_CODE into lblRabetCode for later
        /// slot queries.
        /// </summary>
        public async Task GetHealthCenters()
        {
            if (!NetworkCheckClass.NetworkStatus())
            {
                await DisplayAlert(Messages.AlertMessage, Messages.InternetConnection, Messages.OK);
                return;
            }
            LoderClass.showloader(new MyPopupPage());
            // PATNUMBER is appended to the query string without URL encoding.
            Uri uri = new Uri(App.BaseUrl + "/api/Common/GetHealthCenter_Group?PATNO=" + PATNUMBER);
            HttpResponseMessage response = await Apiclient.GetAsync(uri);
            LoderClass.closeloader(new MyPopupPage());
            if (response.IsSuccessStatusCode)
            {
                string content = await response.Content.ReadAsStringAsync();
                HealthCenterList = JsonConvert.DeserializeObject<List<HEALTH_CENTERS_INFO>>(content);

                if (HealthCenterList.Count() > 0)
                {
                    Device.BeginInvokeOnMainThread(() =>
                    {
                        HealthCenter.ItemDisplayBinding = new Binding("HEALTH_CNTR_NAME");
                        if (Messages.LanguageCheck.ToUpper() != "EN")
                        {
                            HealthCenter.ItemDisplayBinding = new Binding("HEALTH_CNTR_ARAB");
                        }
                        HealthCenter.ItemsSource = null;
                        HealthCenter.ItemsSource = HealthCenterList;
                        HealthCenter.SelectedIndex = 0;
                        // The first center's code is set here because flag is still empty at this
                        // point, so the picker handler will not copy it.
                        lblRabetCode.Text = HealthCenterList[0].RABET_CODE;

                    });
                }

            }
            else
            {
                LoderClass.closeloader(new MyPopupPage());
                await DisplayAlert(Messages.AlertMessage, Messages.UnexpectedError, Messages.OK);
            }
        }
        /// <summary>
        /// Colors each slot Green when Available is true and Gray otherwise, then binds the list
        /// with available slots first. The PATNO parameter is not read.
        /// </summary>
        public void GetAppointmentSlots(List<SCHEDULING> _ApptSlots_Bussinesses,string PATNO)
        {
            foreach (var i in _ApptSlots_Bussinesses)
            {
                if (i.Available)
                {
                    i.Color = "Green";
                }
                else
                {
                    i.Color = "Gray";
                }
            }
          
            // OrderByDescending on a bool puts true before false, so bookable slots are listed at
            // the top.
            ApptSlots_Bussinesses = _ApptSlots_Bussinesses.OrderByDescending(x => x.Available).ToList();
            Viewbookingslots.ItemsSource = "";
            Viewbookingslots.ItemsSource = ApptSlots_Bussinesses;
        }
       
        /// <summary>
        /// Books the tapped slot after checking the network, rejecting an unavailable slot and
        /// getting the user's confirmation. The network is checked again after the dialog, because
        /// the dialog can stay open for any length of time.
        /// </summary>
        private async void Viewbookingslots_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (NetworkCheckClass.NetworkStatus())
            {
                SCHEDULING Slot = new SCHEDULING();
                // With single selection, the last item in CurrentSelection is the one tapped.
                foreach (var item in e.CurrentSelection)
                {
                    Slot = item as SCHEDULING;
                }
                // Slots already taken are refused here, before any confirmation is shown.
                if (!Slot.Available)
                {
                    await DisplayAlert(Messages.AlertMessage, Messages.SlotAlreadyBooked, Messages.OK);
                    return;
                }


                string customMessage = Messages.AppointmentTiming;
                // START_TIME is expected as four digits; inserting a colon at index 2 turns "0930"
                // into "09:30", and a shorter string would throw.
                customMessage = customMessage.Replace("[datetime]", lblAppDate.Text + " "+  Slot.START_TIME.Insert(2,":"));
                StringBuilder strMessage = new StringBuilder();
                strMessage.Append(Messages.BookGeneralAppointment);
                strMessage.AppendLine("");
                strMessage.AppendLine(customMessage);
                // DisplayAlert with two buttons returns true only for the ConfirmButton choice, so
                // cancelling does nothing.
                if (await DisplayAlert(Messages.AlertMessage, strMessage.ToString(), Messages.ConfirmButton, Messages.Lbl_Cancel))
                {
                    if (NetworkCheckClass.NetworkStatus())
                    {
                        await BookAppointMent(Slot);
                    }
                    else
                    {
                        await DisplayAlert(Messages.AlertMessage, Messages.InternetConnection, Messages.OK);
                        return;
                    }

                }

            }
            else
            {
                await DisplayAlert(Messages.AlertMessage, Messages.InternetConnection, Messages.OK);
            }
        }

        /// <summary>
        /// Builds an APPOINTMENT from the slot plus the page's patient number and current clinic
        /// code, posts it as JSON and branches on the status string the server returns. Each
        /// outcome shows a matching alert, and booked, failed and already-booked outcomes reload
        /// the slots for the shown date.
        /// </summary>
        public async Task BookAppointMent(SCHEDULING slot)
        {
            APPOINTMENT appointment = new APPOINTMENT();
            appointment.MRN = PATNUMBER;
            appointment.SCHED_ID = slot.SCHED_ID;
            appointment.APPT_DATE = slot.APPT_DATE;
            appointment.APPT_TIME = slot.START_TIME;
            // APPT_MADE_BY is always sent as this fixed value.
            appointment.APPT_MADE_BY = "MOBMGR";
            appointment.CLINIC_CODE = slot.CLINIC_CODE;
            appointment.DAILY_DOCTOR_SES = slot.DAILY_DOCTOR_SES;
            appointment.DOCTOR_CODE = slot.DOCTOR_CODE;
            // The clinic type comes from the label that holds the current clinic picker choice,
            // not from the slot.
            appointment.CLINIC_TYPE = lblClinicCode.Text;
            Uri uri = new Uri(App.BaseUrl + "/api/Cerner/Submit_APPOINTMENT_RABET");
            LoderClass.showloader(new MyPopupPage());
            try
            {
                // DateTimeZoneHandling.Utc makes Json.NET convert DateTime values such as
                // APPT_DATE to UTC when writing them.
                var json = JsonConvert.SerializeObject(appointment, new JsonSerializerSettings
                {
                    DateTimeZoneHandling = DateTimeZoneHandling.Utc
                });
                StringContent stringContent = new StringContent(json, Encoding.UTF8, "application/json");
                HttpResponseMessage response = null;
                response = await Apiclient.PostAsync(uri, stringContent);
                LoderClass.closeloader(new MyPopupPage());
                if (response.IsSuccessStatusCode)
                {
                    var content = await response.Content.ReadAsStringAsync();
                    // The body is a JSON string literal, so it is deserialized to string before
                    // the comparisons, which upper-case and trim it.
                    var status = JsonConvert.DeserializeObject<string>(content);

                    // An existing future appointment with this clinic returns without a reload,
                    // because the slot list has not changed.
                    if (status.ToUpper().Trim() == "YOU ALREADY HAVE A FUTURE APPOINTMENT WITH THIS CLINIC")
                    {
                        await DisplayAlert(Messages.AlertMessage, Messages.HasFutureAppointment, Messages.OK);
                        return;
                    }

                    if (status.ToUpper().Trim() == "APPOINTMENT BOOKED SUCCESSFULLY")
                    {
                        // Clinic codes that contain VR get their own success message.
                        if (lblClinicCode.Text.Contains("VR"))
                            await DisplayAlert(Messages.successalert, Messages.GeneralVRApptMsg, Messages.OK);
                        else
                            await DisplayAlert(Messages.successalert, Messages.SuccessBookedMsg, Messages.OK);

                        // lblAppDate holds dd/MM/yyyy, and the slot API takes yyyyMMdd, so the
                        // date is reformatted before the reload.
                        string apptDate = HelperClass.convertoDate(lblAppDate.Text, "dd/MM/yyyy").ToString("yyyyMMdd");
                        await LoadAppointmentList(apptDate);
                        return;
                    }

                    if (status.ToUpper().Trim() == "FAILED TO BOOK AN APPOINTMENT")
                    {
                        await DisplayAlert(Messages.warningalert, Messages.TransactionFailed, Messages.OK);
                        string apptDate = HelperClass.convertoDate(lblAppDate.Text, "dd/MM/yyyy").ToString("yyyyMMdd");
                        await LoadAppointmentList(apptDate);
                        return;
                    }
                    if (status.ToUpper().Trim() == "THIS SLOT IS ALREADY BOOKED.TRY BOOKING ANOTHER AVAILABLE SLOT")
                    {
                        await DisplayAlert(Messages.warningalert, Messages.SlotAlreadyBooked, Messages.OK);
                        string apptDate = HelperClass.convertoDate(lblAppDate.Text, "dd/MM/yyyy").ToString("yyyyMMdd");
                        await LoadAppointmentList(apptDate);
                        return;
                    }
                    // Any status text not matched above falls through to the generic error alert.
                    await DisplayAlert(Messages.warningalert, Messages.UnexpectedError, Messages.OK);
                    
                }
                else
                {
                    LoderClass.closeloader(new MyPopupPage());
                    await DisplayAlert(Messages.AlertMessage, Messages.UnexpectedError, Messages.OK);
                }
            }
            catch (Exception)
            {
                LoderClass.closeloader(new MyPopupPage());
                await DisplayAlert(Messages.AlertMessage, Messages.UnexpectedError, Messages.OK);
            }
        }
        /// <summary>
        /// Reloads the patient's full general schedule without the date, center or clinic filters.
        /// It recolors the slots and binds them on the main thread.
        /// </summary>
        public async Task RefreshAppointmentList()
        {
            if (!NetworkCheckClass.NetworkStatus())
            {
                await DisplayAlert(Messages.AlertMessage, Messages.InternetConnection, Messages.OK);
                return ;
            }
            LoderClass.showloader(new MyPopupPage());
            // Unlike LoadAppointmentList, this request is not wrapped in a try, so a thrown
            // request error goes to the caller.
            Uri uri = new Uri(App.BaseUrl + "/api/Cerner/Get_SCHEDULING_SLOTS_GENERAL_APPT?PATNO=" + PATNUMBER);
            HttpResponseMessage response = await Apiclient.GetAsync(uri);
            LoderClass.closeloader(new MyPopupPage());
            if (response.IsSuccessStatusCode)
            {
                string content = await response.Content.ReadAsStringAsync();
                GeneralApptSlotsSechedule schedule = JsonConvert.DeserializeObject<GeneralApptSlotsSechedule>(content);
                
               
                // The deserialized schedule's slot list replaces the bound list even when it is
                // empty. In that case the view keeps its old items, because the rebinding below
                // runs only for a non-empty list.
                ApptSlots_Bussinesses = schedule.slot;

                if (ApptSlots_Bussinesses.Count() > 0)
                {
                    
                    foreach (var i in ApptSlots_Bussinesses)
                    {
                        if (i.Available)
                        {
                            i.Color = "Green";
                        }
                        else
                        {
                            i.Color = "Gray";
                        }
                    }
                   
                    Device.BeginInvokeOnMainThread(() =>
                    {
                        // Ascending order on Available puts slots with false before slots with
                        // true.
                        ApptSlots_Bussinesses = ApptSlots_Bussinesses.OrderBy(x => x.Available).ToList();
                        Viewbookingslots.ItemsSource = "";
                        Viewbookingslots.ItemsSource = ApptSlots_Bussinesses;
                    });
                }


            }
            else
            {
                LoderClass.closeloader(new MyPopupPage());
                await DisplayAlert(Messages.AlertMessage, Messages.UnexpectedError, Messages.OK);
            }
        }
        /// <summary>
        /// Takes a yyyyMMdd date and fetches the slots for it, filtered by the current
        /// health-center and clinic codes from their labels. It colors and binds the result, or
        /// clears the view when the list is empty or the request fails.
        /// </summary>
        public async Task LoadAppointmentList(string ApptDate)
        {
            if (!NetworkCheckClass.NetworkStatus())
            {
                await DisplayAlert(Messages.AlertMessage, Messages.InternetConnection, Messages.OK);
                return;
            }
            string ClinicType = "";
            string RebetCode = "";
            // These labels are the page's record of the current picker choices; the picker
            // handlers and GetHealthCenters/GetClinics write them.
            ClinicType = lblClinicCode.Text;
            RebetCode = lblRabetCode.Text;

            LoderClass.showloader(new MyPopupPage());
            // HOSPITAL is always sent empty, and the other values are concatenated without
            // encoding.
            Uri uri = new Uri(App.BaseUrl + "/api/Cerner/Get_SCHEDULING_SLOTS_GENERAL_APPT_BYFILTER?HOSPITAL=&APPDATEYYYYMMDD=" + ApptDate + "&REBETCODE=" + RebetCode+ "&CLINICTYPE=" + ClinicType);
            HttpResponseMessage response;
            // A thrown request error closes the loader, shows the generic alert and returns
            // without touching the current slot list.
            try
            {
                response = await Apiclient.GetAsync(uri);
            }
            catch (Exception)
            {
                LoderClass.closeloader(new MyPopupPage());
                await DisplayAlert(Messages.AlertMessage, Messages.UnexpectedError, Messages.OK);
                return;
            }
            LoderClass.closeloader(new MyPopupPage());
            if (response.IsSuccessStatusCode)
            {
                string content = await response.Content.ReadAsStringAsync();
                ApptSlots_Bussinesses = JsonConvert.DeserializeObject<List<SCHEDULING>>(content);
                // Deserializing a JSON null gives a null list, and Count() would then throw out of
                // this method.
                if (ApptSlots_Bussinesses.Count() > 0)
                {
                    foreach (var i in ApptSlots_Bussinesses)
                    {
                        if (i.Available)
                        {
                            i.Color = "Green";
                        }
                        else
                        {
                            i.Color = "Gray";
                        }
                    }
                   
                    Device.BeginInvokeOnMainThread(() =>
                    {
                        ApptSlots_Bussinesses = ApptSlots_Bussinesses.OrderByDescending(x => x.Available).ToList();
                        Viewbookingslots.ItemsSource = "";
                        Viewbookingslots.ItemsSource = ApptSlots_Bussinesses;
                    });
                }
                else
                {
                    // An empty result clears the view, so slots from the previous filter are not
                    // left on screen.
                    Viewbookingslots.ItemsSource = "";

                }

            }
            else
            {
                Viewbookingslots.ItemsSource = "";
                LoderClass.closeloader(new MyPopupPage());
                await DisplayAlert(Messages.AlertMessage, Messages.UnexpectedError, Messages.OK);
            }
        }

        /// <summary>
        /// A radio button's click handler is also reached when it is unchecked, so the IsChecked
        /// test lets only the newly chosen day update the date label and reload. The same pattern
        /// is used for days two and three.
        /// </summary>
        private async void RadioDayOne_Clicked(object sender, EventArgs e)
        {
            if (RadioDayOne.IsChecked)
            {
                string apptDate = HelperClass.convertoDate(RadioDayOne.Text, "dd/MM/yyyy").ToString("yyyyMMdd");
                lblAppDate.Text = RadioDayOne.Text;
                await LoadAppointmentList(apptDate);
            }
        }

        private async void RadioDayTwo_Clicked(object sender, EventArgs e)
        {
            if (RadioDayTwo.IsChecked)
            {
                string apptDate = HelperClass.convertoDate(RadioDayTwo.Text, "dd/MM/yyyy").ToString("yyyyMMdd");
                lblAppDate.Text = RadioDayTwo.Text;
                await LoadAppointmentList(apptDate);
            }
        }

        private async void RadioDayThree_Clicked(object sender, EventArgs e)
        {
            if (RadioDayThree.IsChecked)
            {
                string apptDate = HelperClass.convertoDate(RadioDayThree.Text, "dd/MM/yyyy").ToString("yyyyMMdd");
                lblAppDate.Text = RadioDayThree.Text;
                await LoadAppointmentList(apptDate);
            }
        }

        /// <summary>
        /// Ignored until flag is set and while nothing is selected. After that, it copies the
        /// chosen center's code into lblRabetCode and reloads the slots for the shown date.
        /// </summary>
        private async void HealthCenter_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (!string.IsNullOrEmpty(flag) && HealthCenter.SelectedIndex != -1)
            {
                lblRabetCode.Text = HealthCenterList[HealthCenter.SelectedIndex].RABET_CODE;


                string apptDate = HelperClass.convertoDate(lblAppDate.Text, "dd/MM/yyyy").ToString("yyyyMMdd");
                // Unfocus closes the picker before the reload starts.
                HealthCenter.Unfocus();
                await LoadAppointmentList(apptDate);
            }
        }

        /// <summary>
        /// The first run, when flag is still empty, only marks the page as loaded. Later runs copy
        /// the selected clinic's code into lblClinicCode and reload the slots for the current date.
        /// </summary>
        private async void clinicType_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (!string.IsNullOrEmpty(flag))
            {
                Picker currentPicker = (Picker)sender;
                int currentSelection = currentPicker.SelectedIndex;
                // SelectedIndex is -1 when the selection is cleared, for example while ItemsSource
                // is being replaced, and indexing ClinicList with it would throw.
                if (currentSelection != -1)
                {
                    lblClinicCode.Text = ClinicList[currentSelection].ABBREVIATION_CODE;
                    string apptDate = HelperClass.convertoDate(lblAppDate.Text, "dd/MM/yyyy").ToString("yyyyMMdd");
                    clinicType.Unfocus();
                    await LoadAppointmentList(apptDate);
                }
            }
            // Setting flag after the branch means the first selection made while the picker is
            // filled never triggers a reload; every later change does, for both pickers.
            flag = "pageloaded";
        }
    }
}
