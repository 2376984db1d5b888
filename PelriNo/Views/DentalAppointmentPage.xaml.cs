/*
 * Lets a patient pick a dental clinic and a date, fetches that clinic's free slots from the API
 * and books a tapped slot. The constructor fills the clinic picker by age and sets up the
 * calendar. After that, changing the clinic or clicking a calendar date both run BtnNextFunction,
 * which builds ClinicID from clinic and gender and calls LoadDentalApptSlot. LoadDentalApptSlot
 * first checks for conflicts with related patients, then fetches slots into DentalSlots and
 * DentalApptSlotsMobile. Tapping a slot later reuses DentalApptSlotsMobile and posts the booking,
 * then replaces this page with the future-appointments page.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Threading.Tasks;
using Newtonsoft.Json;
using PelriNo.CommonClass;
using PelriNo.Models;
using XamForms.Controls;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace PelriNo.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class DentalAppointmentPage : ContentPage
    {
        /// <summary>
        /// Cookies and Apiclient come from the shared IHttpClientService, so requests here use the
        /// same client and cookie store as the rest of the app.
        /// </summary>
        CookieContainer Cookies;
        HttpClient Apiclient;
        /// <summary>
        /// ClinicID is set by BtnNextFunction and kept between calls, so a gender label that
        /// matches no branch leaves the previous value in place.
        /// </summary>
        string ClinicID = "";
        /// <summary>
        /// listHeight is the list's pixel height, recomputed from the slot count each time the list
        /// is rebound.
        /// </summary>
        int listHeight =5;
        /// <summary>
        /// RABET_CODE and HOSPITAL are static, so every new page overwrites them for all instances;
        /// they are passed on to FutureApptPageCer after a successful booking.
        /// </summary>
        public static string RABET_CODE { get; set; }
        public static string HOSPITAL { get; set; }
        public DentalBookingResponse DentalBookingResponse { get; private set; }
        /// <summary>
        /// DentalApptSlotsMobile holds the last slot response; ListViewDental_ItemTapped reads its
        /// OLPC_STATUS, so a slot can only be booked after a fetch has filled it.
        /// </summary>
        public DentalApptSlotsMobile DentalApptSlotsMobile { get; private set; }
        public List<DENTALCLINICS> DentalClinicList { get; private set; }
        public List<AppointmentSchedule> DentalSlots { get; private set; }
        public DentalPatient DentalPatientInfo { get; private set; }
        /// <summary>
        /// DoAsyncTask only keeps the task started from the event handlers; nothing awaits it.
        /// </summary>
        Task DoAsyncTask;
        /// <summary>
        /// Takes the patient details as display strings; AGE must parse as an integer, because
        /// BindDentalClinics converts it.
        /// </summary>
        public DentalAppointmentPage(DentalPatient dentalPatient,string PATNO,string PATNAME,string AGE,string GENDER,string HospitalCode,string RabetCode)
        {
            InitializeComponent();
            HOSPITAL = HospitalCode;
            RABET_CODE = RabetCode;
            Cookies = DependencyService.Get<IHttpClientService>().Cookies;
            Apiclient = DependencyService.Get<IHttpClientService>().Client;
            DentalPatientInfo = dentalPatient;
            // The loader is shown and closed within the same synchronous constructor run, around
            // the clinic and calendar setup.
            LoderClass.showloader(new MyPopupPage());  
            // Binding the clinics may select the pediatric entry, which fires
            // SelectedIndexChanged; BtnNextFunction then stops early because the date text is
            // still empty.
            BindDentalClinics(AGE);
            lblName.Text = PATNAME;
            lblMRN.Text = PATNO;
            lblAge.Text = AGE;
            lblGender.Text = GENDER;
            TxtApptDate.Text = "";
            ListViewDental.HeightRequest = listHeight;
            if (Messages.LanguageCheck.ToUpper() != "EN")
            {
                TxtApptDate.Placeholder = "الرجاء إختيار تاريخ الموعد"; 
            }
            BindDentalAppointmentDate();
            LoderClass.closeloader(new MyPopupPage());
        }
        /// <summary>
        /// Filters the fixed clinic list by age so children only see the pediatric clinic and older
        /// patients see the other two.
        /// </summary>
        public void BindDentalClinics(string AGE)
        {
            DentalClinicList = new List<DENTALCLINICS>
            {
                new DENTALCLINICS{ ClinicValue="R", ClinicName=Messages.ChooseApptTypeResto, },
                new DENTALCLINICS{ ClinicValue="H", ClinicName=Messages.ChooseApptTypeHygienist, },
                new DENTALCLINICS{ ClinicValue="P", ClinicName="Pedriatic Clinic", },
            };
            // Convert.ToInt32 throws FormatException for non-numeric text and returns 0 for null,
            // so a null age falls into the pediatric branch. For example, age 11 keeps only "P",
            // while age 12 keeps "R" and "H".
            if (Convert.ToInt32(AGE) < 12)
            {
                DentalClinicList = DentalClinicList.Where(x => x.ClinicValue == "P").ToList();
                SelectDentalClinic.ItemsSource = DentalClinicList;
                // With a single entry it is selected at once, so the user only has to pick a date.
                SelectDentalClinic.SelectedItem = DentalClinicList.FirstOrDefault();
            }
            else
            {
                DentalClinicList = DentalClinicList.Where(x => x.ClinicValue != "P").ToList();
                // Clearing ItemsSource first forces the picker to rebind. SelectedIndex -1 then
                // makes the user choose between the two adult clinics explicitly.
                SelectDentalClinic.ItemsSource = null;
                SelectDentalClinic.ItemsSource = DentalClinicList;
                SelectDentalClinic.SelectedIndex = -1;
            }
        }
        /// <summary>
        /// Limits the calendar to tomorrow through twelve days ahead and greys out weekend days.
        /// </summary>
        public void BindDentalAppointmentDate()
        {
            try
            {
                PickDentalApptDate.StartDate = App.TODAYSERVERDATE.AddDays(1);
                PickDentalApptDate.MinDate = App.TODAYSERVERDATE.AddDays(1);
                PickDentalApptDate.MaxDate = App.TODAYSERVERDATE.AddDays(12);
                // Walks 14 days starting today and marks every Friday and Saturday as not
                // selectable. Days outside MinDate..MaxDate are still limited by the calendar's
                // own range.
                for (DateTime date = App.TODAYSERVERDATE; date < App.TODAYSERVERDATE.AddDays(14); date = date.AddDays(1))
                {
                    if (date.DayOfWeek == DayOfWeek.Friday || date.DayOfWeek ==  DayOfWeek.Saturday)
                    {
                        PickDentalApptDate.SpecialDates.Add(new SpecialDate(date)
                        {
                            TextColor = Color.Gray,
                            Selectable=false,
                            FontSize=10,
                            BackgroundPattern = new BackgroundPattern(1)
                            {
                                Pattern = new List<Pattern>
                                {
                                    new Pattern
                                    {
                                        WidthPercent = 1,
                                        HightPercent= 1,
                                        Color = Color.Transparent,
                                        Text="",
                                        TextSize = 11,
                                        TextAlign= TextAlign.CenterBottom
                                    }
                                }
                            }

                        });
                    }   
                }
            }
            catch (Exception ex)
            {
                // Exceptions from the calendar setup are swallowed, so the page still opens with
                // whatever dates were configured.
                ex.ToString();
            }
        }
        /// <summary>
        /// Shared entry point for the button, the clinic picker and the date click; it needs both a
        /// date and a clinic before it fetches anything.
        /// </summary>
        public async Task BtnNextFunction()
        {
            TxtApptDate.IsVisible = true;
            // Without a date it only focuses the date field and returns, so picking a clinic first
            // waits for the date.
            if (string.IsNullOrEmpty(TxtApptDate.Text))
            {
                TxtApptDate.Focus();
                return;
            }
            if (SelectDentalClinic.SelectedIndex == -1)
            {
                await DisplayAlert(Messages.AlertMessage, "Kindly select the Dental Clinic", Messages.OK);
                return;
            }

            // The index is used on DentalClinicList, which works because the picker's ItemsSource
            // is that same list in the same order.
            string ClinicValue = DentalClinicList[SelectDentalClinic.SelectedIndex].ClinicValue;

            bool IsPrevApptSuspended = false;
            // Only hygienist bookings are blocked by a suspended previous hygienist appointment;
            // the null check on DentalPatientInfo lets a page without patient info skip this rule.
            if (ClinicValue == "H" && DentalPatientInfo !=null && DentalPatientInfo.PreviosDentalHygienistApptInfo.Suspended)
            {
                IsPrevApptSuspended = DentalPatientInfo.PreviosDentalHygienistApptInfo.Suspended;
            }

            // Gender is read back from the label text, so both the short codes, the full English
            // words, the Arabic form and the localized Messages values are accepted.
            if (lblGender.Text == "M" || lblGender.Text == "Male" || lblGender.Text == "ذكر" || lblGender.Text==Messages.Text_Male)
            {
                if (ClinicValue == "R")
                {
                    // ClinicID is a fixed prefix plus the clinic letter plus a gender digit; for
                    // example, a male patient at clinic R gets "34OLR3", and a female patient at
                    // clinic H gets "34OLH1".
                    ClinicID = "34OL" + ClinicValue + "3";
                }
                else if (ClinicValue == "H")
                {
                    ClinicID = "34OL" + ClinicValue + "2";
                }
            }
            else if (lblGender.Text == "F" || lblGender.Text == "Female" || lblGender.Text.Contains("أنثى") || lblGender.Text == Messages.Text_Female)
            {
                if (ClinicValue == "R")
                {
                    ClinicID = "34OL" + ClinicValue + "1";
                }
                else if (ClinicValue == "H")
                {
                    ClinicID = "34OL" + ClinicValue + "1";
                }
            }
            // The pediatric clinic ignores gender and always uses one fixed ID, overriding
            // anything set above.
            if (ClinicValue == "P")
            {
                ClinicID = "34OLPD";
            }
            // For a suspended hygienist patient the slot list is emptied and the header shows the
            // no-appointment text. The alert then puts MessageMj into the [ApptDate] placeholder.
            if (IsPrevApptSuspended)
            {
                DentalSlots = new List<AppointmentSchedule>();
                Device.BeginInvokeOnMainThread(delegate
                {
                    lbllistHeader.Text = Messages.dentalnoavailableappt;
                    if (DentalSlots.Count > 0)
                    {
                        lbllistHeader.Text = Messages.GenApptHeader;
                    }
                    // Each row gets 55 pixels, so an empty list has zero height.
                    listHeight = DentalSlots.Count * 55;
                    ListViewDental.HeightRequest = listHeight;
                    ListViewDental.ItemsSource = null;
                    ListViewDental.ItemsSource = DentalSlots;
                });
                await DisplayAlert(Messages.AlertMessage,Messages.DentalPrevHygienistAppt.Replace("[ApptDate]",DentalPatientInfo.PreviosDentalHygienistApptInfo.MessageMj), Messages.OK);
            }
            else
            {
                string ApptDate = ""; 
                if (!string.IsNullOrEmpty(TxtApptDate.Text))
                {
                    // The displayed dd/MM/yyyy text is converted to the YYYYMMDD form that
                    // LoadDentalApptSlot and the API expect.
                    ApptDate = HelperClass.GetStringDateYYYYMMDD(TxtApptDate.Text);
                }
                // LoadDentalApptSlot is async void, so this call is not awaited and
                // BtnNextFunction completes before the slots arrive.
                LoadDentalApptSlot(ClinicID, ApptDate, lblMRN.Text.Trim());
            }
        }
        private async void BtnNext_Clicked(object sender, EventArgs e)
        {
             await BtnNextFunction();
        }

        private void BtnBack_Clicked(object sender, EventArgs e)
        {
        }
        /// <summary>
        /// Toggles the calendar. Hiding it also clears the chosen date and empties the slot list,
        /// so stale slots are not left visible for a date that is no longer chosen.
        /// </summary>
        private void TxtApptDate_Tapped(object sender, EventArgs e)
        {
         
            if (PickDentalApptDate.IsVisible == true)
            {
                PickDentalApptDate.IsVisible = false;
                TxtApptDate.Text = "";
                DentalSlots = new List<AppointmentSchedule>();
                Device.BeginInvokeOnMainThread(delegate
                {
                    lbllistHeader.Text = Messages.dentalnoavailableappt;
                    if (DentalSlots.Count > 0)
                    {
                        lbllistHeader.Text = Messages.GenApptHeader;
                    }
                    listHeight = DentalSlots.Count * 55;
                    ListViewDental.HeightRequest = listHeight;
                    ListViewDental.ItemsSource = null;
                    ListViewDental.ItemsSource = DentalSlots;
                });
            }
            else
            {
                PickDentalApptDate.IsVisible = true;
            }
        }

        private void SelectDentalClinic_SelectedIndexChanged(object sender, EventArgs e)
        {
            // SelectedIndex becomes -1 when the adult list is bound with no selection; that case
            // does not trigger a fetch.
            if (SelectDentalClinic.SelectedIndex != -1)
            {
                DoAsyncTask= BtnNextFunction();
            }
        }
        /// <summary>
        /// Returns the patient's related appointments on the given YYYYMMDD day. An empty list
        /// means no conflict.
        /// </summary>
        public List<Appointment> CheckRelatedAppointment(string APPDATE)
        {
            List<Appointment> relatedapptlist = new List<Appointment>();
            if (DentalPatientInfo != null)
            {
                if (DentalPatientInfo.RelatedAppt.Count > 0)
                {
                    foreach (Appointment related in DentalPatientInfo.RelatedAppt)
                    {
                        // Characters 6 to 13 of DATE_ID are compared with the requested YYYYMMDD
                        // date. Substring throws if DATE_ID is shorter than 14 characters.
                        if (related.Appointments.DATE_ID.Substring(6, 8) == APPDATE) 
                        {
                            relatedapptlist.Add(related);
                        }
                    }
                }

            }

            return relatedapptlist;
        }
        /// <summary>
        /// Same day-matching filter as CheckRelatedAppointment, applied to RelatedSpecialAppt
        /// instead.
        /// </summary>
        public List<Appointment> CheckRelatedSpecialAppointment(string APPDATE)
        {
            List<Appointment> relatedapptlist = new List<Appointment>();
            if (DentalPatientInfo != null)
            {
                if (DentalPatientInfo.RelatedSpecialAppt.Count > 0)
                {
                    foreach (Appointment related in DentalPatientInfo.RelatedSpecialAppt)
                    {
                        if (related.Appointments.DATE_ID.Substring(6, 8) == APPDATE) 
                        {
                            relatedapptlist.Add(related);
                        }
                    }
                }
            
            }

            return relatedapptlist;
        }
        /// <summary>
        /// Runs the checks in order: network, related appointment, related special appointment. It
        /// only calls the slot API when all three pass, and each failing check shows an alert and
        /// stops.
        /// </summary>
        public async void LoadDentalApptSlot(string ClinicID,string APPDATE,string PATNO)
        {
            // APPDATE should be YYYYMMDD
            List<Appointment> relatedapptlist = new List<Appointment>();
            List<Appointment> relatedspecialapptlist = new List<Appointment>();

            if (NetworkCheckClass.NetworkStatus()==false)
            {
                await DisplayAlert(Messages.AlertMessage, Messages.InternetConnection, Messages.OK);
                return;
            }
            relatedapptlist = CheckRelatedAppointment(APPDATE);
            if (relatedapptlist.Count>0)
            {
                // Only the first conflicting related appointment is shown, with its patient
                // number, name, YYYYMMDD date and time.
                string RelatedMessage = Messages.existfordependent + "\n\n" +
                    Messages.relatedfound + "\n" + "PATIENT NO: "+ relatedapptlist[0].PatientNo +"\n"+ "PATIENT NAME: "+relatedapptlist[0].PatientName+"\n" +"DATE: "+ relatedapptlist[0].Appointments.DATE_ID.Substring(6, 8) + "\n" + "TIME: " +relatedapptlist[0].Appointments.APPT_TIME;
                await DisplayAlert(Messages.warningalert, RelatedMessage,Messages.OK);
                return;
            }
            // Check if related patient has an special appointment on the same day.
            relatedspecialapptlist = CheckRelatedSpecialAppointment(APPDATE);
            if (relatedspecialapptlist.Count>0)
            {
                string RelatedMessage = Messages.RelatedSepcialAppt + "\n";
                await DisplayAlert(Messages.warningalert, RelatedMessage, Messages.OK);
                return;
            }
            // The exception is kept so the catch block itself stays free of awaits; the alert is
            // shown after the try/catch, based on flag.
            int flag = 0;
            Exception exception = null;
            try
            {
               
                LoderClass.showloader(new MyPopupPage());
                // The clinic, date and patient number are joined into the query string exactly as
                // given.
                Uri uri = new Uri(PelriNo.App.BaseUrl + "/api/Common/Get_Available_DentalApptSlots_Mobile?ClinicID=" + ClinicID + "&AppDateYYYYMMDD=" + APPDATE + "&PATNO=" + PATNO);
                var Response = await Apiclient.GetAsync(uri);
                // The loader is closed right after the response arrives, before the status is
                // checked, so it does not stay open on either path.
                LoderClass.closeloader(new MyPopupPage());
                if (Response.IsSuccessStatusCode)
                {
                    DentalApptSlotsMobile = JsonConvert.DeserializeObject<DentalApptSlotsMobile>(await Response.Content.ReadAsStringAsync());
                    // DentalSlots is replaced with the server's list and the UI is updated on the
                    // main thread.
                    DentalSlots = DentalApptSlotsMobile.slot;
                    Device.BeginInvokeOnMainThread(delegate
                    {
                        lbllistHeader.Text = Messages.dentalnoavailableappt;
                        if (DentalSlots.Count > 0)
                        {
                            lbllistHeader.Text = Messages.GenApptHeader;
                        }
                        listHeight = DentalSlots.Count * 55;
                        // Longer lists use a smaller height per row, for example 8 slots give 8 ×
                        // 55 = 440 while 9 slots give 9 × 36 = 324.
                        if (DentalSlots.Count > 8)
                        {
                            listHeight = DentalSlots.Count * 36;
                        }
                        ListViewDental.HeightRequest = listHeight;
                        // ItemsSource is reset before the new list is assigned so the ListView
                        // rebinds even when the same list object comes back.
                        ListViewDental.ItemsSource = "";
                        ListViewDental.ItemsSource = DentalSlots;
                        // Continuity of Care
                        if (DentalApptSlotsMobile.OLPC_STATUS.IS_FOLLOWUP && DentalApptSlotsMobile.OLPC_STATUS.AVAILABLESESSIONS.Count == 0)
                        {
                            string DentistMsg = Messages.NoSlotSameDoctor.Replace("[DOCTOR NAME]", DentalApptSlotsMobile.OLPC_STATUS.LAST_ATT_DOCTOR_NAME);
                            DisplayAlert(Messages.AlertMessage, DentistMsg, Messages.OK);
                        }
                        // End - Continuity of care
                    });
                }
                else
                {
                    LoderClass.closeloader(new MyPopupPage());
                    await DisplayAlert(Messages.AlertMessage, Messages.UnexpectedError, Messages.OK);
                }
            }
            catch (Exception ex)
            {
                exception = ex;
                flag = 1;
            }


            if (flag == 1)
            {
                // The full exception text, including the stack trace, is shown to the user.
                string errorMessage = exception.ToString();
                LoderClass.closeloader(new MyPopupPage());
                await DisplayAlert(Messages.AlertMessage, errorMessage, Messages.OK);
                return;
            }
        }
        /// <summary>
        /// Shows the selected date as dd/MM/yyyy, hides the calendar and starts the slot fetch
        /// without awaiting it.
        /// </summary>
        private void Calender_DateClicked(object sender, DateTimeEventArgs e)
        {
            TxtApptDate.Text = PickDentalApptDate.SelectedDate.Value.ToString("dd/MM/yyyy");
            PickDentalApptDate.IsVisible = false;
            DoAsyncTask = BtnNextFunction();
        }

        private void ListViewDental_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
           
        }

        private void CalendarButton_Clicked(object sender, EventArgs e)
        {
           
        }

        /// <summary>
        /// Books the tapped slot after checking the network, the slot's Available flag and a yes/no
        /// confirmation.
        /// </summary>
        private async void ListViewDental_ItemTapped(object sender, ItemTappedEventArgs e)
        {
            AppointmentSchedule AppointmentSlot = e.Item as AppointmentSchedule;
            // The patient number from the label is written into the slot object, which is then
            // serialized as the booking request body.
            AppointmentSlot.PATNO = lblMRN.Text.Trim();
            if (NetworkCheckClass.NetworkStatus() == false)
            {
                await DisplayAlert(Messages.AlertMessage, Messages.InternetConnection, Messages.OK);
                return;
            }
            if (AppointmentSlot.Available == false)
            {
                await DisplayAlert(Messages.AlertMessage, "This slot is already booked", Messages.OK);
                return;
            }
            bool ask = await DisplayAlert(Messages.AlertMessage, "Are you sure you want to book this slot", "Yes", "No");
            if (ask)
            {
                if (NetworkCheckClass.NetworkStatus())
                {
                    // ISFOLLOWUP is copied from the last slot response so the server knows whether
                    // this booking continues care with the same doctor.
                    AppointmentSlot.ISFOLLOWUP = DentalApptSlotsMobile.OLPC_STATUS.IS_FOLLOWUP;
                    Uri uri = new Uri(PelriNo.App.BaseUrl + "/api/Common/DentalBookAppointment");
                    LoderClass.showloader(new MyPopupPage());
                    try
                    {
                        StringContent stringContent = new StringContent(JsonConvert.SerializeObject(AppointmentSlot), System.Text.Encoding.UTF8, "application/json");
                        HttpResponseMessage httpResponseMessage = null;
                        httpResponseMessage = await Apiclient.PostAsync(uri, stringContent);
                         // remove loader 
                        LoderClass.closeloader(new MyPopupPage());
                        if (httpResponseMessage.IsSuccessStatusCode)
                        {
                            DentalBookingResponse = JsonConvert.DeserializeObject<DentalBookingResponse>(await httpResponseMessage.Content.ReadAsStringAsync());
                            if (DentalBookingResponse != null)
                            {
                                // Success is detected by matching the exact status text; any other
                                // text is shown as-is in an alert.
                                if (DentalBookingResponse.Status == "Appointment booked successfully")
                                {
                                    await DisplayAlert(Messages.successalert, Messages.SuccessBookedMsg, Messages.OK);
                                    await Navigation.PushAsync(new FutureApptPageCer(lblMRN.Text,lblName.Text,HOSPITAL,RABET_CODE), true);
                                    // The current page is removed after the new one is pushed, so
                                    // going back skips this booking page.
                                    Navigation.RemovePage(this);
                                }
                                else
                                {
                                    // Both branches show the same status alert, whatever the value
                                    // of IsFutureAppointment.
                                    if (DentalBookingResponse.IsFutureAppointment)
                                    {
                                        await DisplayAlert(Messages.successalert, DentalBookingResponse.Status, Messages.OK);
                                    }
                                    else
                                    {
                                        await DisplayAlert(Messages.successalert, DentalBookingResponse.Status, Messages.OK);
                                    }
                          
                                }
                            }
                        }
                        else
                        {
                            LoderClass.closeloader(new MyPopupPage());
                            await DisplayAlert(Messages.AlertMessage, Messages.UnexpectedError, Messages.OK);
                        }
                    }
                    catch (Exception ex)
                    {
                        // Any failure during the post or the parsing closes the loader and shows
                        // the generic error text, not the exception.
                        LoderClass.closeloader(new MyPopupPage());
                        await DisplayAlert(Messages.AlertMessage, Messages.UnexpectedError, Messages.OK);
                    }

                }
                else
                {
                    await DisplayAlert(Messages.AlertMessage, Messages.InternetConnection, Messages.OK);
                }
            }
        }
    }
}
