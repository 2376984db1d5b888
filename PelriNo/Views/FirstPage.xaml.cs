/*
 * Shows a patient's family details on a landing page and opens feature pages for whichever family
 * member is picked. Each time the page appears it checks the network, then loads either a built-in
 * demo list or the server's family list. It fills the detail labels from the first entry and sets
 * Flag so that later picker changes refill them. The labels are then the page's shared state:
 * navigation handlers read the selected patient's number, name, age, hospital code and file expiry
 * back from them. Health-center selection shows a localized action sheet and sends the chosen code
 * through one of two update methods.
 */
using PelriNo.Animations;
using PelriNo.CommonClass;
using PelriNo.Models;
using Newtonsoft.Json;
using Rg.Plugins.Popup.Extensions;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Threading.Tasks;
using Xamarin.Forms;
using Xamarin.Forms.Internals;
using Xamarin.Forms.Xaml;

namespace PelriNo.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class FirstPage : ContentPage
    {
        System.Net.CookieContainer Cookies;
        /// <summary>
        /// Shared client from the dependency service. Every request here uses an absolute Uri built
        /// from App.BaseUrl, so no base address is needed.
        /// </summary>
        HttpClient Apiclient;
        MasterPage RootPage => Application.Current.MainPage as MasterPage;
        public List<PatientDetail> PatientInfo { get; private set; }
        /// <summary>
        /// Family list from the server or the demo JSON. The first entry is shown first, and the
        /// picker's text is matched back to an entry through FullName.
        /// </summary>
        public List<PI_PAT_DETL_1_AND_2> PatientList { get; private set; }
        /// <summary>
        /// Entries whose PATNO differs from App.PATNO, which is also the value every caller here
        /// passes. It is recomputed on each load.
        /// </summary>
        public List<PI_PAT_DETL_1_AND_2> DependentList { get; private set; }
        public Get_Available_ApptSlots_Bussiness AppointmentInfo { get; private set; }
        public GeneralApptSlotsSechedule AppointmentInfoCerner { get; private set; }
        public DentalPatient DentalPatientInfo { get; private set; }
        public string Gender { get; }
        /// <summary>
        /// Stays "0" until the first load has filled the labels. The picker handler ignores changes
        /// while it is "0", so the SelectedIndex = 0 set during that first load does not trigger a
        /// second fill.
        /// </summary>
        private string Flag = "0";
        public static string PATNO { get; set; }
        /// <summary>
        /// Replaced on each health-center selection with a copy of the offered centers. The
        /// action-sheet labels are taken from it.
        /// </summary>
        public ObservableCollection<APS_HEALTH_CENTER_M_OM> HealthCenterList { get; set; }
        public FirstPage()
        {
            InitializeComponent();
            Cookies = DependencyService.Get<IHttpClientService>().Cookies;
            Apiclient = DependencyService.Get<IHttpClientService>().Client;
            PatientInfo = new List<PatientDetail>();
        }

        /// <summary>
        /// Runs every time the page appears, so coming back from a pushed page reloads the list and
        /// checks the report flag again. Offline, only the slide-in animations and an alert run,
        /// and the labels keep their previous values.
        /// </summary>
        protected override async void OnAppearing()
        {
            base.OnAppearing();
            if (NetworkCheckClass.NetworkStatus())
            {
                if (App.IsDummyPat)
                {
                    // Demo patients lose these three buttons and get offline data.
                    BtnWatcher.IsVisible = false;
                    BtnMedicalReport.IsVisible = false;
                    BtnPrintCvaAll.IsVisible = false;
                    // Synchronous: the labels are filled from embedded JSON with no loader or
                    // request.
                    BindPatientListDummy(App.PATNO);
                }
                else
                {
                    await BindPatientList(App.PATNO);
                    // Runs only after the list call has finished. It starts by hiding the report
                    // button.
                    await IsMedicalREportLive();
                   
                }
            }
            else
            {
                await ViewAnimations.SlideInX(PatDetail);
                await ViewAnimations.SlideInX(grid);
                await DisplayAlert(Messages.AlertMessage, Messages.InternetConnection, Messages.OK);
            }
        }
        protected override bool OnBackButtonPressed()
        {
            return true; // Always returns true to override back-button press

        }
        /// <summary>
        /// Hides the report button, then shows it only when the body is exactly the text 1. A body
        /// of "1" with JSON quotes would not match. An exception or failed status leaves the button
        /// hidden, with no alert.
        /// </summary>
        public async Task IsMedicalREportLive()
        {
            BtnMedicalReport.IsVisible = false;
            Uri uriSchedule = new Uri(string.Format(App.BaseUrl + "/api/Cerner/IsMedicalReportLive"));
            HttpResponseMessage respnseSchedule;
            try
            {
                respnseSchedule = await Apiclient.GetAsync(uriSchedule);
            }
            catch (Exception)
            {
                return;
            }
            if (respnseSchedule.IsSuccessStatusCode)
            {
                var result = await respnseSchedule.Content.ReadAsStringAsync();
                if (result == "1")
                {
                    BtnMedicalReport.IsVisible = true;
                }
            }
        }
        /// <summary>
        /// Loads the family of PATNO and shows the first entry. Every exit path closes the loader
        /// opened here before any alert. An empty list closes the loader and changes nothing on
        /// screen, with no alert.
        /// </summary>
        public async Task BindPatientList(string PATNO)
        {
            LoderClass.showloader(new MyPopupPage());
            Uri uri = new Uri(string.Format(App.BaseUrl + "/api/Jallaza/PATIENT_INFO__Get_Patient_Family_Head_Child?PATNO=" + PATNO));
            HttpResponseMessage respnse;
            try
            {
                respnse = await Apiclient.GetAsync(uri);
            }
            catch (Exception)
            {
                LoderClass.closeloader(new MyPopupPage());
                await DisplayAlert(Messages.AlertMessage, Messages.UnexpectedError, Messages.OK);
                return;
            }
            if (respnse.IsSuccessStatusCode)
            {
                LoderClass.closeloader(new MyPopupPage());
                var content = await respnse.Content.ReadAsStringAsync();
                // A body of JSON null would leave PatientList null, and the Where on the next line
                // needs a list.
                PatientList = JsonConvert.DeserializeObject<List<PI_PAT_DETL_1_AND_2>>(content);
                DependentList = PatientList.Where(x => x.PATNO != App.PATNO).ToList();
                // With zero entries the labels, picker and animations are left untouched.
                if (PatientList.Count > 0)
                {
                    DateTime dob = new DateTime();
                    // Requires DATE_OF_BIRTH to have a value. The same holds for ELIG_EXPIRY_DATE
                    // below.
                    dob = PatientList[0].DATE_OF_BIRTH.Value;

                    // The label and picker updates are posted to the main thread and not awaited.
                    // The method can return, including to an awaiting caller, before the labels
                    // change.
                    Device.BeginInvokeOnMainThread(() =>
                {
                    lblName.Text = PatientList[0].P_GIVEN + " " + PatientList[0].P_FATHER + " " + PatientList[0].P_FAM_NAME;
                    lblMRN.Text = PatientList[0].PATNO;
                    // Any value other than "F", including null, is shown as male.
                    lblSex.Text = PatientList[0].P_SEX == "F" ? Messages.Text_Female : Messages.Text_Male;
                    // Age is measured against the server's date in App.TODAYSERVERDATE, not the
                    // device clock.
                    lblAge.Text = HelperClass.CalculateAgeCorrect(dob, App.TODAYSERVERDATE).ToString();
                    lblDob.Text = PatientList[0].DATE_OF_BIRTH.Value.ToString("dd/MM/yyyy");
                    // The expiry checks parse this label back with the same dd/MM/yyyy pattern, so
                    // the two formats must stay the same. For example, the 5th day of the 3rd
                    // month shows as 05/03 followed by the year.
                    lblFileExpiry.Text = PatientList[0].ELIG_EXPIRY_DATE.Value.ToString("dd/MM/yyyy");
                    lblNationalityCode.Text = PatientList[0].P_NAT_CODE;
                    lblHosptalCode.Text = PatientList[0].P_REG_HOSP;
                    lblPRIME_HC_CODE.Text = PatientList[0].PRIME_HC_CODE;
                    lblRABET_LIVE.Text = PatientList[0].RABET_LIVE;
                    lblCLINIC_CODE.Text = PatientList[0].CLINIC_CODE;
                    lblRABET_CODE.Text = PatientList[0].RABET_CODE;
                    lblHIS_CODE.Text = PatientList[0].HIS_CODE;
                    // Exposes the page's public properties, such as PatientList, to the XAML
                    // bindings.
                    BindingContext = this;
                    // On the first load the handler skips this change because Flag is still "0".
                    // On later reloads Flag is "1", so the handler refills the labels from the
                    // entry whose FullName matches.
                    PickerPatient.SelectedIndex = 0;
                    Flag = "1";
                    // The two slide-ins run one after the other on a worker task. The UI code does
                    // not wait for them.
                    Task.Run(async () =>
                    {
                        await ViewAnimations.SlideInX(PatDetail);
                        await ViewAnimations.SlideInX(grid);
                    });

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
        /// Same flow as BindPatientList, but the data comes from the JSON text in
        /// Constants.PatientList.
        /// </summary>
        public void BindPatientListDummy(string PATNO)
        {
            var datanew = Constants.PatientList;
            PatientList = JsonConvert.DeserializeObject<List<PI_PAT_DETL_1_AND_2>>(datanew);
            DependentList = PatientList.Where(x => x.PATNO != App.PATNO).ToList();
            if (PatientList.Count > 0)
            {
                DateTime dob = new DateTime();
                dob = PatientList[0].DATE_OF_BIRTH.Value;

                Device.BeginInvokeOnMainThread(() =>
            {
                lblName.Text = PatientList[0].P_GIVEN + " " + PatientList[0].P_FATHER + " " + PatientList[0].P_FAM_NAME;
                lblMRN.Text = PatientList[0].PATNO;
                lblSex.Text = PatientList[0].P_SEX == "F" ? Messages.Text_Female : Messages.Text_Male;
                lblAge.Text = HelperClass.CalculateAgeCorrect(dob, App.TODAYSERVERDATE).ToString();
                lblDob.Text = PatientList[0].DATE_OF_BIRTH.Value.ToString("dd/MM/yyyy");
                lblFileExpiry.Text = PatientList[0].ELIG_EXPIRY_DATE.Value.ToString("dd/MM/yyyy");
                lblNationalityCode.Text = PatientList[0].P_NAT_CODE;
                lblHosptalCode.Text = PatientList[0].P_REG_HOSP;
                lblPRIME_HC_CODE.Text = PatientList[0].PRIME_HC_CODE;
                lblRABET_LIVE.Text = PatientList[0].RABET_LIVE;
                lblCLINIC_CODE.Text = PatientList[0].CLINIC_CODE;
                lblRABET_CODE.Text = PatientList[0].RABET_CODE;
                BindingContext = this;
                PickerPatient.SelectedIndex = 0;
                Flag = "1";
                Task.Run(async () =>
                {
                    await ViewAnimations.SlideInX(PatDetail);
                    await ViewAnimations.SlideInX(grid);
                });

            });
            }
        }

        private void ToolbarItem_Clicked(object sender, EventArgs e)
        {
            DisplayAlert(Messages.AlertMessage, "You have selected login Icon", "Cancel");
        }

        private void ListviewPatinfo_ItemTapped(object sender, ItemTappedEventArgs e)
        {
            var item = e.Item as PatientDetail;
            DisplayAlert(Messages.AlertMessage, "You have selected " + item.Name + " having Gender :  " + item.Gender, "Cancel");
        }

        public async void OnActionSheetSimpleClicked(Get_Available_ApptSlots_Bussiness AppointmentInfo, string PATNO)
        {
            if (!NetworkCheckClass.NetworkStatus())
            {
                await DisplayAlert(Messages.AlertMessage, Messages.InternetConnection, Messages.OK);
                return;
            }

            var action = await DisplayActionSheet("One Time Health Center Selection.", "Cancel", null, "Al Maroj", "Al Manar", "Al kharj");
            switch (action)
            {
                case "Al Maroj":
                    break;
                case "Al Manar":
                    break;
                case "Al kharj":
                    break;
            }
        }
        /// <summary>
        /// Refills every label from the picked member. Because the match is on FullName and
        /// SingleOrDefault throws when two entries match, full names must be unique in the list.
        /// </summary>
        private void PickerPatient_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (this.Flag != "0")
            {
                // Needs a current selection: a SelectedIndex of -1 cannot index Items.
                var selectedValue = PickerPatient.Items[PickerPatient.SelectedIndex];
                // If nothing matches, data is null and reading its fields throws. The picker text
                // and FullName must agree.
                var item = PatientList.Where(x => x.FullName == selectedValue.ToString()).ToList();
                var data = item.SingleOrDefault();
                DateTime dob = new DateTime();
                dob = data.DATE_OF_BIRTH.Value;
                lblName.Text = data.P_GIVEN + " " + data.P_FATHER + " " + data.P_FAM_NAME;
                lblMRN.Text = data.PATNO;
                lblSex.Text = data.P_SEX == "F" ? Messages.Text_Female : Messages.Text_Male;
                lblAge.Text = HelperClass.CalculateAgeCorrect(dob, App.TODAYSERVERDATE).ToString();
                lblDob.Text = data.DATE_OF_BIRTH.Value.ToString("dd/MM/yyyy");
                lblFileExpiry.Text = data.ELIG_EXPIRY_DATE.Value.ToString("dd/MM/yyyy");
                lblNationalityCode.Text = data.P_NAT_CODE;
                lblHosptalCode.Text = data.P_REG_HOSP;
                lblPRIME_HC_CODE.Text = data.PRIME_HC_CODE;
                lblRABET_LIVE.Text = data.RABET_LIVE;
                lblCLINIC_CODE.Text = data.CLINIC_CODE;
                lblRABET_CODE.Text = data.RABET_CODE;
                lblHIS_CODE.Text = data.HIS_CODE;
            }
        }

        /// <summary>
        /// Returns true unless a successful response body deserializes to false. For example, a
        /// body of false returns false, while a 500 status or a network exception returns true and
        /// lets the refill go ahead.
        /// </summary>
        public async Task<bool> IsRefillTiming()
        {
            bool IstimeOK = true;
            Uri uriSchedule = new Uri(string.Format(App.BaseUrl + "/api/Common/IsRefillTiming"));
            HttpResponseMessage respnseSchedule;
            try
            {
                respnseSchedule = await Apiclient.GetAsync(uriSchedule);
            }
            catch (Exception)
            {
                return IstimeOK;
            }
            if (respnseSchedule.IsSuccessStatusCode)
            {
                var content = await respnseSchedule.Content.ReadAsStringAsync();
                IstimeOK = JsonConvert.DeserializeObject<bool>(content);
            }
            return IstimeOK;
        }

        /// <summary>
        /// Gated by RefillAllowed, which shows its own alert on each refusal.
        /// </summary>
        private async void BtnRefillMatrix_Clicked(object sender, EventArgs e)
        {
            if (!await RefillAllowed())
                return;
            // Pushes only when the top page is not already this type, so a quick double tap does
            // not stack two copies. The other navigation handlers use the same test.
            if (Navigation.NavigationStack.Count == 0 || Navigation.NavigationStack.Last().GetType() != typeof(RefillMasterPageMatrix))
            {
                await Navigation.PushAsync(new RefillMasterPageMatrix(lblMRN.Text, lblName.Text), true);
            }
        }
        /// <summary>
        /// Opens the same page as BtnFutureAppt_Clicked, but without the network and file-expiry
        /// checks.
        /// </summary>
        private void BtnFutureApptnew_Clicked(object sender, EventArgs e)
        {
            if (Navigation.NavigationStack.Count == 0 || Navigation.NavigationStack.Last().GetType() != typeof(FutureApptPageCer))
            {
                Navigation.PushAsync(new FutureApptPageCer(lblMRN.Text, lblName.Text, lblHosptalCode.Text, lblRABET_CODE.Text), true);
            }
        }
        private void BtnFutureAppt_Clicked(object sender, EventArgs e)
        {
            if (!NetworkCheckClass.NetworkStatus())
            {
                DisplayAlert(Messages.AlertMessage, Messages.InternetConnection, Messages.OK);
                return;
            }
            // Blocks when the server's date is on or after the expiry date. Expiry equal to today
            // gives 0 days and is refused. Today one day before expiry gives -1 and is allowed.
            if (App.TODAYSERVERDATE.Date.Subtract(HelperClass.convertoDate(lblFileExpiry.Text, "dd/MM/yyyy").Date).TotalDays >= 0)
            {
                DisplayAlert(Messages.AlertMessage, Messages.PatientFileExpiry, Messages.OK);
                return;
            }
            if (Navigation.NavigationStack.Count == 0 || Navigation.NavigationStack.Last().GetType() != typeof(FutureApptPageCer))
            {
                Navigation.PushAsync(new FutureApptPageCer(lblMRN.Text, lblName.Text, lblHosptalCode.Text, lblRABET_CODE.Text), true);
            }
        }
        /// <summary>
        /// Same checks and target page as BtnFutureAppt_Clicked.
        /// </summary>
        private void BtnFutureApptCer_Clicked(object sender, EventArgs e)
        {
            if (!NetworkCheckClass.NetworkStatus())
            {
                DisplayAlert(Messages.AlertMessage, Messages.InternetConnection, Messages.OK);
                return;
            }
            if (App.TODAYSERVERDATE.Date.Subtract(HelperClass.convertoDate(lblFileExpiry.Text, "dd/MM/yyyy").Date).TotalDays >= 0)
            {
                DisplayAlert(Messages.AlertMessage, Messages.PatientFileExpiry, Messages.OK);
                return;
            }
            if (Navigation.NavigationStack.Count == 0 || Navigation.NavigationStack.Last().GetType() != typeof(FutureApptPageCer))
            {
                Navigation.PushAsync(new FutureApptPageCer(lblMRN.Text, lblName.Text, lblHosptalCode.Text, lblRABET_CODE.Text), true);
            }
        }
        /// <summary>
        /// Checks the network, then pushes only if the top page is not already a T. The factory is
        /// called only when pushing, so the page constructor, which reads the labels, runs only
        /// then.
        /// </summary>
        private async Task OpenPatientPage<T>(Func<T> page) where T : Page
        {
            if (!NetworkCheckClass.NetworkStatus())
            {
                await DisplayAlert(Messages.AlertMessage, Messages.InternetConnection, Messages.OK);
                return;
            }
            if (Navigation.NavigationStack.Count == 0 || Navigation.NavigationStack.Last().GetType() != typeof(T))
            {
                await Navigation.PushAsync(page(), true);
            }
        }
        private void BtnDependent_Clicked(object sender, EventArgs e)
        {
            PickerPatient.Focus();
        }
        private async void BtnChildVacination_Clicked(object sender, EventArgs e)
        {
            // Passes the full record whose PATNO equals the shown MRN. FirstOrDefault gives null
            // when no entry has that number.
            await OpenPatientPage(() => new ChildVaccination(PatientList.Where(x => x.PATNO == lblMRN.Text).FirstOrDefault()));
        }
        private async void BtnRadiologyCerner_Clicked(object sender, EventArgs e)
        {
            await OpenPatientPage(() => new RadiologyPageCerner(lblMRN.Text, lblName.Text));
        }
        private async void BtnMedicationCer_Clicked(object sender, EventArgs e)
        {
            await OpenPatientPage(() => new MedicationPageCer(lblMRN.Text, lblName.Text));
        }
        private async void BtnNewLab_Clicked(object sender, EventArgs e)
        {
            await OpenPatientPage(() => new NewLabPage(lblMRN.Text, lblName.Text));
        }
        private async void BtnSickleaveON_Clicked(object sender, EventArgs e)
        {
            await OpenPatientPage(() => new SickleaveON(lblMRN.Text, lblName.Text));
        }
        private async void BtnClinicalON_Clicked(object sender, EventArgs e)
        {
            await OpenPatientPage(() => new ClinicalON(lblMRN.Text, lblName.Text));
        }
        private async void BtnAdmission_Clicked(object sender, EventArgs e)
        {
            await OpenPatientPage(() => new AdmissionON(lblMRN.Text, lblName.Text));
        }
        private async void BtnPrintCvaAll_Clicked(object sender, EventArgs e)
        {
            await OpenPatientPage(() => new CvaPrintAllPDFCer(lblMRN.Text));
        }
        private async void BtnWatcher_Clicked(object sender, EventArgs e)
        {
            await OpenPatientPage(() => new Watcher(lblMRN.Text, lblName.Text, lblAge.Text));
        }
        private async void BtnMedicalReport_Clicked(object sender, EventArgs e)
        {
            await OpenPatientPage(() => new MedicalRequestNew(lblMRN.Text, lblName.Text, lblAge.Text));
        }
        private async void BtnTransportForm_Clicked(object sender, EventArgs e)
        {
            await OpenPatientPage(() => new TransportForm(lblMRN.Text, lblName.Text));
        }
        /// <summary>
        /// Fetches every report request for the shown patient and opens the PDF page for the latest
        /// completed one.
        /// </summary>
        private async void BtnMedicalAlert_Clicked(object sender, EventArgs e)
        {
            if (!NetworkCheckClass.NetworkStatus())
            {
                await DisplayAlert(Messages.AlertMessage, Messages.InternetConnection, Messages.OK);
                return;
            }
            LoderClass.showloader(new MyPopupPage());
            Uri requestUri = new Uri(App.BaseUrl + "/api/Common/Get_ALL_MedRequest?PATNO=" + lblMRN.Text);
            HttpResponseMessage responsemsg;
            try
            {
                responsemsg = await Apiclient.GetAsync(requestUri);
            }
            catch (Exception)
            {
                LoderClass.closeloader(new MyPopupPage());
                await DisplayAlert(Messages.AlertMessage, Messages.UnexpectedError, Messages.OK);
                return;
            }
            LoderClass.closeloader(new MyPopupPage());
            if (!responsemsg.IsSuccessStatusCode)
            {
                await DisplayAlert(Messages.AlertMessage, Messages.UnexpectedError, Messages.OK);
                return;
            }
            // A body of JSON null becomes an empty list, so the lookup below finds nothing and
            // shows the blank-data alert.
            var reports = JsonConvert.DeserializeObject<List<MedReport_REQUEST>>(await responsemsg.Content.ReadAsStringAsync()) ?? new List<MedReport_REQUEST>();
            // Latest by REQ_DATE, with SEQID breaking ties. For example, two completed requests on
            // the same date with SEQID 7 and 9 give 9.
            var report = reports.Where(x => x.STATUS_ID == (long)ReportRequestStatus.Completed).OrderByDescending(x => x.REQ_DATE).ThenByDescending(x => x.SEQID).FirstOrDefault();
            if (report == null)
            {
                await DisplayAlert(Messages.AlertMessage, Messages.BlankData, Messages.OK);
                return;
            }
            // Only the SEQID of the chosen request is passed, as text.
            if (Navigation.NavigationStack.Count == 0 || Navigation.NavigationStack.Last().GetType() != typeof(MedicalAlertPdfPage))
            {
                await Navigation.PushAsync(new MedicalAlertPdfPage(report.SEQID.ToString()), true);
            }
        }
        // The checks in front of the refill pages: network, demo patient, service hours, hospital, file expiry.
        private async Task<bool> RefillAllowed()
        {
            // The checks run in order and stop at the first refusal. The server call for service
            // hours comes only after the local network and demo checks.
            if (!NetworkCheckClass.NetworkStatus())
            {
                await DisplayAlert(Messages.AlertMessage, Messages.InternetConnection, Messages.OK);
                return false;
            }
            if (App.IsDummyPat)
            {
                await DisplayAlert(Messages.AlertMessage, Messages.BlankData, Messages.OK);
                return false;
            }
            if (!await IsRefillTiming())
            {
                await DisplayAlert(Messages.AlertMessage, "This service is available between 8:00 AM to 11:59 PM only", Messages.OK);
                return false;
            }
            // Only the hospital code "50" passes. Any other value, including an empty label before
            // any load, is refused.
            if (lblHosptalCode.Text != "50")
            {
                await DisplayAlert(Messages.AlertMessage, Messages.DentalAlkharjNotAllow, Messages.OK);
                return false;
            }
            // Same expiry rule as the appointment buttons: expiry on or before today's server date
            // refuses.
            if (App.TODAYSERVERDATE.Date.Subtract(HelperClass.convertoDate(lblFileExpiry.Text, "dd/MM/yyyy").Date).TotalDays >= 0)
            {
                await DisplayAlert(Messages.AlertMessage, Messages.PatientFileExpiry, Messages.OK);
                return false;
            }
            return true;
        }
        /// <summary>
        /// Same gate as BtnRefillMatrix_Clicked, leading to a different refill page.
        /// </summary>
        private async void BtnRefillMatrixCer_Clicked(object sender, EventArgs e)
        {
            if (!await RefillAllowed())
                return;
            if (Navigation.NavigationStack.Count == 0 || Navigation.NavigationStack.Last().GetType() != typeof(RefillMasterPageMatrixCer))
            {
                await Navigation.PushAsync(new RefillMasterPageMatrixCer(lblMRN.Text, lblName.Text), true);
            }
        }
        /// <summary>
        /// Wraps this schedule's HealthCenterList in a new Get_Available_ApptSlots_Bussiness so
        /// that the shared method can be used, and routes the choice to UpdateHealthCenterCerner.
        /// </summary>
        public Task HealthCenterSelection(GeneralApptSlotsSechedule AppointmentInfo, string PATNO) => HealthCenterSelection(new Get_Available_ApptSlots_Bussiness { HealthCenterList = AppointmentInfo.HealthCenterList }, PATNO, UpdateHealthCenterCerner);
        /// <summary>
        /// Routes the choice to UpdateHealthCenter.
        /// </summary>
        public Task HealthCenterSelection(Get_Available_ApptSlots_Bussiness AppointmentInfo, string PATNO) => HealthCenterSelection(AppointmentInfo, PATNO, UpdateHealthCenter);
        /// <summary>
        /// Shows center names, maps the picked label back to that center's HEALTH_CENTER code and
        /// awaits the given update. Pressing Cancel returns the text "Cancel", which normally
        /// matches no center, so health is null and nothing is sent.
        /// </summary>
        private async Task HealthCenterSelection(Get_Available_ApptSlots_Bussiness AppointmentInfo, string PATNO, Func<string, string, Task> update)
        {
            if (!NetworkCheckClass.NetworkStatus())
            {
                await DisplayAlert(Messages.AlertMessage, Messages.InternetConnection, Messages.OK);
                return;
            }
            var health = new APS_HEALTH_CENTER_M_OM();
            HealthCenterList = new ObservableCollection<APS_HEALTH_CENTER_M_OM>(AppointmentInfo.HealthCenterList);
            var selectedHealthcenter = "";
            var action = "";
            // Only the exact culture name "en" shows English names. "en-US" or any other culture
            // shows the Arabic names instead.
            if (Messages.Culture.ToString() == "en")
            {
                action = await DisplayActionSheet(Messages.OneTimeHealthCenter, "Cancel", null, HealthCenterList.Select(centre => centre.HEALTH_CNTR_NAME).ToArray());
                if (!string.IsNullOrEmpty(action))
                {
                    // Duplicate display names would make SingleOrDefault throw, so names must be
                    // unique per language.
                    health = AppointmentInfo.HealthCenterList.Where(x => x.HEALTH_CNTR_NAME == action).SingleOrDefault();
                    if (health != null)
                    {
                        selectedHealthcenter = health.HEALTH_CENTER;
                        await update(PATNO, selectedHealthcenter);
                    }
                }
            }
            else
            {
                action = await DisplayActionSheet(Messages.OneTimeHealthCenter, "Cancel", null, HealthCenterList.Select(centre => centre.HEALTH_CNTR_ARAB).ToArray());
                if (!string.IsNullOrEmpty(action))
                {
                    health = AppointmentInfo.HealthCenterList.Where(x => x.HEALTH_CNTR_ARAB == action).SingleOrDefault();
                    if (health != null)
                    {
                        selectedHealthcenter = health.HEALTH_CENTER;
                        await update(PATNO, selectedHealthcenter);
                    }
                }
            }
        }
        /// <summary>
        /// Sends the patient number and center code as query values of a GET request. A failed
        /// status closes the loader with no alert.
        /// </summary>
        public async Task UpdateHealthCenterCerner(string PATNO, string HEALTH_CENTER)
        {
            if (!NetworkCheckClass.NetworkStatus())
            {
                await DisplayAlert(Messages.AlertMessage, Messages.InternetConnection, Messages.OK);
                return;
            }
            LoderClass.showloader(new MyPopupPage());
            Uri uri = new Uri(string.Format(App.BaseUrl + "/api/Common/UpdateHealthCenterCerner?PATNUM=" + PATNO + "&HC=" + HEALTH_CENTER));
            HttpResponseMessage respnse;
            try
            {
                respnse = await Apiclient.GetAsync(uri);
            }
            catch (Exception)
            {
                LoderClass.closeloader(new MyPopupPage());
                await DisplayAlert(Messages.AlertMessage, Messages.UnexpectedError, Messages.OK);
                return;
            }
            LoderClass.closeloader(new MyPopupPage());
            if (respnse.IsSuccessStatusCode)
            {
                var content = await respnse.Content.ReadAsStringAsync();
                // The body must be a JSON string. A quoted Success deserializes to Success, and
                // anything else counts as a failure.
                var Msg = JsonConvert.DeserializeObject<string> (content);
                if (Msg == "Success")
                {
                    await DisplayAlert(Messages.successalert, Messages.Lbl_HealthCenterUpdateSuccess, Messages.Lbl_Cancel);
                    // Reloads the family list for App.PATNO so the labels show the new center
                    // codes. The labels update only after the posted main-thread work runs.
                    await BindPatientList(App.PATNO);

                }
                else
                {
                    await DisplayAlert(Messages.AlertMessage, Messages.Lbl_HealthCenterUpdateFailed, Messages.Lbl_Cancel);
                }
                
            }
        }
        /// <summary>
        /// Same request flow as UpdateHealthCenterCerner, but with no reload after success. The
        /// labels keep the old center until the page appears again.
        /// </summary>
        public async Task UpdateHealthCenter(string PATNO, string HEALTH_CENTER)
        {
            if (!NetworkCheckClass.NetworkStatus())
            {
                await DisplayAlert(Messages.AlertMessage, Messages.InternetConnection, Messages.OK);
                return;
            }
            LoderClass.showloader(new MyPopupPage());
            Uri uri = new Uri(string.Format(App.BaseUrl + "/api/Common/UpdateHealthCenter?PATNUM="+ PATNO+"&HC="+ HEALTH_CENTER));
            HttpResponseMessage respnse;
            try
            {
                respnse = await Apiclient.GetAsync(uri);
            }
            catch (Exception)
            {
                LoderClass.closeloader(new MyPopupPage());
                await DisplayAlert(Messages.AlertMessage, Messages.UnexpectedError, Messages.OK);
                return;
            }
            LoderClass.closeloader(new MyPopupPage());
            if (respnse.IsSuccessStatusCode)
            {
                var content = await respnse.Content.ReadAsStringAsync();
                var Msg = JsonConvert.DeserializeObject<string> (content);
                if (Msg == "Success")
                {
                    await DisplayAlert(Messages.successalert, Messages.Lbl_HealthCenterUpdateSuccess, Messages.Lbl_Cancel);
                }
                else
                {
                    await DisplayAlert(Messages.AlertMessage, Messages.Lbl_HealthCenterUpdateFailed, Messages.Lbl_Cancel);
                }
            }
        }
    }
}
