/*
 * Lets a patient request a new medical report and view earlier requests, all through the shared
 * API client. The constructor stores the patient number, name and age in static properties. On
 * first appearance the page builds the visit-type picker locally and loads report types and
 * reasons from the server. Picking a visit type loads either out-patient or in-patient visits into
 * the matching picker, and every picker change re-runs EnableSubmitButton, which keeps submit
 * disabled until each needed choice is made. Submitting posts a MedReport_REQUEST built from those
 * choices, and the history tab fetches past requests and sets display colour and status text on
 * each one.
 */
using Newtonsoft.Json;
using PelriNo.CommonClass;
using PelriNo.Models;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using System.Threading.Tasks;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace PelriNo.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class MedicalRequestNew : ContentPage
    {
        /// <summary>
        /// Both come from the IHttpClientService dependency; Apiclient sends every request on this
        /// page, and Cookies is only stored.
        /// </summary>
        System.Net.CookieContainer Cookies; System.Net.Http.HttpClient Apiclient;
        /// <summary>
        /// These are static, so each constructor call overwrites them for every instance of the
        /// page; the request methods read PATNO from here rather than from an instance field.
        /// </summary>
        public static string PATNO { get; set; }
        public static string PatName { get; set; }
        public static string AGE { get; set; }

        /// <summary>
        /// Stays null until the history tab loads, and OnAppearing treats null as the cue to load
        /// the pickers, so once history has been fetched the pickers are not reloaded on later
        /// appearances.
        /// </summary>
        private List<MedReport_REQUEST> MedicalRecordList { get; set; }
        private List<MED_REPORT_REQ_TYPES> MRTypeList { get; set; }
        private List<MED_REPORT_REQ_REASONS> MRReasonList { get; set; }
        /// <summary>
        /// Each list backs one picker, so a picker's SelectedIndex or SelectedItem maps straight
        /// onto an entry in its list.
        /// </summary>
        private List<CVA_Admission> MRVisitIPList { get; set; }
        private List<Med_Report_CVA> MRVisitOPList { get; set; }
        private List<MED_REPORT_REQ_TYPES> MRVisitTypeList { get; set; }
        public MedicalRequestNew(string MRN, string Name, string Age)
        {
            InitializeComponent();
            this.Cookies = DependencyService.Get<IHttpClientService>().Cookies;
            this.Apiclient = DependencyService.Get<IHttpClientService>().Client;
            // The age is kept as a string and converted only when report types are filtered.
            PATNO = MRN;
            PatName = Name;
            AGE = Age;
        }
        protected override async void OnAppearing()
        {
            base.OnAppearing();
            if (NetworkCheckClass.NetworkStatus())
            {
                // Loading is skipped when App.IsDummyPat is true, or when history has already been
                // fetched.
                if (MedicalRecordList == null && App.IsDummyPat == false)
                {
                    lblName.Text = PatName;
                    // Runs synchronously with no network call, so the visit-type picker is filled
                    // even if the two server calls below fail.
                    Get_MedReq_VisitType();
                    // Types are awaited before reasons, so each call opens and closes its own
                    // loader in turn rather than two at once.
                    Device.BeginInvokeOnMainThread(async () =>
                    {
                        await Get_MedReq_Types();
                        await Get_MedReq_Reasons();

                    });
                }
            }
            else
            {
                await DisplayAlert(Messages.AlertMessage, Messages.InternetConnection, Messages.OK);
            }
        }
        /// <summary>
        /// Visit type ID 1 means out-patient and ID 2 means in-patient; the visit-type handler,
        /// EnableSubmitButton and BtnSubmitMR_Clicked all branch on ID 1.
        /// </summary>
        public void Get_MedReq_VisitType()
        {
            MRVisitTypeList = new List<MED_REPORT_REQ_TYPES>
            {
                new MED_REPORT_REQ_TYPES
                {
                    ID=1,
                    ENG_DESC="Out-Patient",
                    AR_DSC=Messages.OutPatient
                },
                new MED_REPORT_REQ_TYPES
                {
                    ID=2,
                    ENG_DESC="In-Patient",
                    AR_DSC=Messages.InPatient
                }
            };
            Device.BeginInvokeOnMainThread(() =>
            {
                SelectVisitType.ItemDisplayBinding = new Binding("ENG_DESC");
                // Any language code other than "EN" (compared case-insensitively) shows the Arabic
                // description.
                if (Messages.LanguageCheck.ToUpper() != "EN")
                {
                    SelectVisitType.ItemDisplayBinding = new Binding("AR_DSC");
                }
                // ItemsSource is cleared before it is reassigned, so the picker rebuilds its items
                // even if it holds a list already.
                SelectVisitType.ItemsSource = null;
                SelectVisitType.ItemsSource = MRVisitTypeList;
            });
        }
        public async Task Get_MedReq_Types()
        {
            if (!NetworkCheckClass.NetworkStatus())
            {
                await DisplayAlert(Messages.AlertMessage, Messages.InternetConnection, Messages.OK);
            }
            else
            {
                LoderClass.showloader(new MyPopupPage());
                Uri requestUri = new Uri(App.BaseUrl + "/api/Common/Get_MedReq_Types");
                HttpResponseMessage responsemsg;
                try
                {
                    responsemsg = await Apiclient.GetAsync(requestUri);
                }
                catch (Exception ex) when (ex is HttpRequestException || ex is TaskCanceledException)
                {
                    LoderClass.closeloader(new MyPopupPage());
                    await DisplayAlert(Messages.AlertMessage, Messages.UnexpectedError, Messages.OK);
                    return;
                }
                LoderClass.closeloader(new MyPopupPage());
                if (responsemsg.IsSuccessStatusCode)
                {
                    string resstr = await responsemsg.Content.ReadAsStringAsync();
                    // The server list is sorted by ID, so the picker shows types in ascending ID
                    // order.
                    MRTypeList = JsonConvert.DeserializeObject<List<MED_REPORT_REQ_TYPES>>(resstr).OrderBy(x=>x.ID).ToList();
                    // An empty list leaves the picker as it was, with no message.
                    if (MRTypeList.Count() > 0)
                    {
                        // Under 18 the type with ID 2 is removed: AGE "15" gives 15 and drops it,
                        // while "18" keeps it. A null AGE converts to 0 and is filtered too.
                        if (Convert.ToInt16(AGE)<18)
                        {
                            MRTypeList = MRTypeList.Where(x => x.ID != 2).ToList();
                        }
                        Device.BeginInvokeOnMainThread(() =>
                        {
                            SelectMRType.ItemDisplayBinding = new Binding("ENG_DESC");
                            if(Messages.LanguageCheck.ToUpper() != "EN")
                            {
                                SelectMRType.ItemDisplayBinding = new Binding("AR_DSC");
                            }                            
                            SelectMRType.ItemsSource = null;
                            SelectMRType.ItemsSource = MRTypeList;
                        });
                    }
                }
                else
                {
                    LoderClass.closeloader(new MyPopupPage());
                    await DisplayAlert(Messages.AlertMessage, Messages.UnexpectedError, Messages.OK);

                }
            }
        }
        /// <summary>
        /// Same flow as Get_MedReq_Types, but reasons stay in server order and are not filtered by
        /// age.
        /// </summary>
        public async Task Get_MedReq_Reasons()
        {
            if (!NetworkCheckClass.NetworkStatus())
            {
                await DisplayAlert(Messages.AlertMessage, Messages.InternetConnection, Messages.OK);
            }
            else
            {
                LoderClass.showloader(new MyPopupPage());
                Uri requestUri = new Uri(App.BaseUrl + "/api/Common/Get_MedReq_Reasons");
                HttpResponseMessage responsemsg;
                try
                {
                    responsemsg = await Apiclient.GetAsync(requestUri);
                }
                catch (Exception ex) when (ex is HttpRequestException || ex is TaskCanceledException)
                {
                    LoderClass.closeloader(new MyPopupPage());
                    await DisplayAlert(Messages.AlertMessage, Messages.UnexpectedError, Messages.OK);
                    return;
                }
                LoderClass.closeloader(new MyPopupPage());
                if (responsemsg.IsSuccessStatusCode)
                {
                    string resstr = await responsemsg.Content.ReadAsStringAsync();
                    // The picker shows reasons in the order the server returns them.
                    MRReasonList = JsonConvert.DeserializeObject<List<MED_REPORT_REQ_REASONS>>(resstr);
                    if (MRReasonList.Count() > 0)
                    {
                        Device.BeginInvokeOnMainThread(() =>
                        {
                            SelectMRReason.ItemDisplayBinding = new Binding("ENG_DESC");
                            if (Messages.LanguageCheck.ToUpper() != "EN")
                            {
                                SelectMRReason.ItemDisplayBinding = new Binding("AR_DSC");
                            }
                            SelectMRReason.ItemsSource = null;
                            SelectMRReason.ItemsSource = MRReasonList;
                        });
                    }
                }
                else
                {
                    LoderClass.closeloader(new MyPopupPage());
                    await DisplayAlert(Messages.AlertMessage, Messages.UnexpectedError, Messages.OK);

                }
            }
        }
        /// <summary>
        /// The PATNO parameter hides the static property of the same name; btnReqHistory_Clicked
        /// passes the static value in.
        /// </summary>
        public async Task getMedicalReports(string PATNO, string Name)
        {
            if (!NetworkCheckClass.NetworkStatus())
            {
                await DisplayAlert(Messages.AlertMessage, Messages.InternetConnection, Messages.OK);
            }
            else
            {
                LoderClass.showloader(new MyPopupPage());
                // The patient number is appended to the query string as is, with no encoding.
                Uri requestUri = new Uri(App.BaseUrl + "/api/Common/Get_ALL_MedRequest?PATNO=" + PATNO);
                lblName.Text = Name;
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
                if (responsemsg.IsSuccessStatusCode)
                {
                    string resstr = await responsemsg.Content.ReadAsStringAsync();
                    MedicalRecordList = JsonConvert.DeserializeObject<List<MedReport_REQUEST>>(resstr);
                    // An empty list leaves lblNoRecord and the list view as they were.
                    if (MedicalRecordList.Count >0)
                    {
                        lblNoRecord.IsVisible = false;
                        foreach (var item in MedicalRecordList)
                        {
                            item.STATUS_ID = item.STATUS_ID;
                            // Black is the default, so any status other than Completed or Rejected
                            // shows in black.
                            item.TEXTCOLOR = "Black";
                            // A completed request turns green and sets ISVIEW, the one status for
                            // which that flag is set here.
                            if (item.STATUS_ID == (long)ReportRequestStatus.Completed)
                            {
                                item.TEXTCOLOR = "Green";
                                item.ISVIEW = true;
                            }
                            if (item.STATUS_ID == (long)ReportRequestStatus.InProgress)
                            {
                                // In progress requests get fixed English text and its Arabic
                                // counterpart, overriding whatever the server sent for that
                                // status.
                                item.REP_STATUS_ENDESC = "In Progress";
                                item.REP_STATUS_ARDESC = "تحت الاجراء";
                            }
                            if (item.STATUS_ID == (long)ReportRequestStatus.Rejected)
                            {
                                item.TEXTCOLOR = "Red";
                            }
                            // REP_STATUS_ENDESC becomes the displayed text: it keeps English when
                            // Culture is exactly "en" and otherwise takes the Arabic text. The
                            // arrow points right for English and left for other languages.
                            item.REP_STATUS_ENDESC = Messages.Culture.ToString() == "en" ? item.REP_STATUS_ENDESC : item.REP_STATUS_ARDESC;
                            item.ARROW_DIR = Messages.Culture.ToString() == "en" ? FontAwesome.Solid.Chevron_Right : FontAwesome.Solid.Chevron_Left;
                        }

                        // The items are changed before the list is bound, so the view reads the
                        // final colours and text.
                        Device.BeginInvokeOnMainThread(() =>
                        {

                            ListviewReqHistory.ItemsSource = null;
                            ListviewReqHistory.ItemsSource = MedicalRecordList;
                        });

                    }
                }
                else
                {
                    LoderClass.closeloader(new MyPopupPage());
                    await DisplayAlert(Messages.AlertMessage, Messages.UnexpectedError, Messages.OK);

                }
            }
        }
        /// <summary>
        /// Loads out-patient visits for the static PATNO into SelectMRVisitsOP; it is called when
        /// visit type ID 1 is chosen.
        /// </summary>
        public async Task BindOPVisits()
        {
            if (!NetworkCheckClass.NetworkStatus())
            {
                await DisplayAlert(Messages.AlertMessage, Messages.InternetConnection, Messages.OK);
            }
            else
            {
                LoderClass.showloader(new MyPopupPage());
                Uri requestUri = new Uri(App.BaseUrl + "/api/Common/Get_OP_Visit?PATNO=" + PATNO);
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
                if (responsemsg.IsSuccessStatusCode)
                {
                    string resstr = await responsemsg.Content.ReadAsStringAsync();
                    // The list items are Med_Report_CVA, and BtnSubmitMR_Clicked casts the
                    // selected OP item back to that type.
                    MRVisitOPList = JsonConvert.DeserializeObject<List<Med_Report_CVA>>(resstr);
                    if (MRVisitOPList.Count() > 0)
                    {
                        Device.BeginInvokeOnMainThread(() =>
                        {
                            SelectMRVisitsOP.ItemsSource = null;
                            SelectMRVisitsOP.ItemsSource = MRVisitOPList;
                            // Both visit pickers lose focus once the list is bound.
                            SelectMRVisitsOP.Unfocus();
                            SelectMRVisitsIP.Unfocus();
                        });
                    }
                }
                else
                {
                    SelectMRVisitsOP.Unfocus();
                    SelectMRVisitsIP.Unfocus();
                    LoderClass.closeloader(new MyPopupPage());
                    await DisplayAlert(Messages.AlertMessage, Messages.UnexpectedError, Messages.OK);

                }
            }
        }
        /// <summary>
        /// Loads in-patient admissions into SelectMRVisitsIP; it is called when a visit type other
        /// than ID 1 is chosen.
        /// </summary>
        public async Task BindIPVisits()
        {
            if (!NetworkCheckClass.NetworkStatus())
            {
                await DisplayAlert(Messages.AlertMessage, Messages.InternetConnection, Messages.OK);
            }
            else
            {
                LoderClass.showloader(new MyPopupPage());
                Uri requestUri = new Uri(App.BaseUrl + "/api/Common/Get_IP_Visit?PATNO=" + PATNO);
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
                if (responsemsg.IsSuccessStatusCode)
                {
                    string resstr = await responsemsg.Content.ReadAsStringAsync();
                    // The items are CVA_Admission, and their EPISODE_ID later becomes the request
                    // and FIN numbers.
                    MRVisitIPList = JsonConvert.DeserializeObject<List<CVA_Admission>>(resstr);
                    if (MRVisitIPList.Count() > 0)
                    {
                        Device.BeginInvokeOnMainThread(() =>
                        {

                            SelectMRVisitsIP.ItemsSource = null;
                            SelectMRVisitsIP.ItemsSource = MRVisitIPList;
                            SelectMRVisitsIP.Unfocus();
                            SelectMRVisitsOP.Unfocus();
                        });
                    }
                }
                else
                {
                    LoderClass.closeloader(new MyPopupPage());
                    await DisplayAlert(Messages.AlertMessage, Messages.UnexpectedError, Messages.OK);

                }
            }
        }
        /// <summary>
        /// Switches to the create tab: the active button is green and the other gray, and only one
        /// frame is visible.
        /// </summary>
        private void btnCreate_Clicked(object sender, EventArgs e)
        {
            btnCreate.BackgroundColor = Color.Green;
            btnReqHistory.BackgroundColor = Color.Gray;
            FrameRegHistory.IsVisible = false;
            FrameCreate.IsVisible = true;
            FrameRegHistory.FadeTo(1, 4000, Easing.SpringOut);
        }

        /// <summary>
        /// Fetches history before switching frames, so the list is filled by the time the history
        /// frame shows.
        /// </summary>
        private async void btnReqHistory_Clicked(object sender, EventArgs e)
        {
            if (!NetworkCheckClass.NetworkStatus())
            {
                await DisplayAlert(Messages.AlertMessage, Messages.InternetConnection, Messages.OK);
            }
            else
            {
                // Passes the static patient number and name, so the label and request use the
                // values from the latest constructor call.
                await getMedicalReports(PATNO,PatName);
                btnCreate.BackgroundColor = Color.Gray;
                btnReqHistory.BackgroundColor = Color.Green;
                FrameCreate.IsVisible = false;
                FrameRegHistory.IsVisible = true;
                await FrameCreate.FadeTo(1, 4000, Easing.SpringOut);
            }
        }

        /// <summary>
        /// Each history row's button carries the request ID in CommandParameter, and this opens the
        /// PDF view for it.
        /// </summary>
        private void Button_Clicked(object sender, EventArgs e)
        {
            if (!NetworkCheckClass.NetworkStatus())
            {
                DisplayAlert(Messages.AlertMessage, Messages.InternetConnection, Messages.OK);
            }
            else
            {
                Button btn = (Button)sender;
                if (btn.CommandParameter != null)
                {
                    string Id = btn.CommandParameter.ToString();
                    // The PDF page is pushed only when it is not already on top of the stack,
                    // which stops a double tap from pushing it twice.
                    if (Navigation.NavigationStack.Count == 0 || Navigation.NavigationStack.Last().GetType() != typeof(ViewMedicalReportNewPDF))
                        Navigation.PushAsync(new ViewMedicalReportNewPDF(Id));
                }
                else
                {
                    DisplayAlert(Messages.Text_Comment, "Cannot find SEQID", Messages.OK);
                }
            }
        }

        /// <summary>
        /// The casts assume every needed picker has a selection, which EnableSubmitButton enforces
        /// by keeping the button disabled until then.
        /// </summary>
        private async void BtnSubmitMR_Clicked(object sender, EventArgs e)
        {
            if (!NetworkCheckClass.NetworkStatus())
            {
                await DisplayAlert(Messages.AlertMessage, Messages.InternetConnection, Messages.OK);
            }
            else
            {
                MED_REPORT_REQ_TYPES SelectedVisitItem = (MED_REPORT_REQ_TYPES)SelectVisitType.SelectedItem;
                MED_REPORT_REQ_TYPES SelectedMRType = (MED_REPORT_REQ_TYPES)SelectMRType.SelectedItem;
                MED_REPORT_REQ_REASONS SelectedMRReason = (MED_REPORT_REQ_REASONS)SelectMRReason.SelectedItem;
                MedReport_REQUEST MR = new MedReport_REQUEST();
                // The request is marked as coming from mobile and starts with status InProgress.
                MR.REQ_SOURCE = "MOBILE";
                MR.MRN = PATNO;
                // The English description is sent whatever the display language is.
                MR.VISIT_TYPE = SelectedVisitItem.ENG_DESC;
                MR.STATUS_ID = (long)ReportRequestStatus.InProgress;
                MR.REPORT_TYPE = SelectedMRType.ID;
                MR.REQ_REASON = SelectedMRReason.ID;
                MR.NID = null;

                // For out-patient (ID 1) the visit ID fills both REQ_NO and FINNO. For in-patient,
                // EPISODE_ID is converted to a long and fills both.
                if (SelectedVisitItem.ID == 1)
                {
                    Med_Report_CVA SelectedMRData = (Med_Report_CVA)SelectMRVisitsOP.SelectedItem;
                    MR.VISIT_DETAILS = SelectedMRData.VISITINFOMOB;
                    MR.REQ_NO = SelectedMRData.ID;
                    MR.FINNO = SelectedMRData.ID;
                }
                else
                {
                    CVA_Admission SelectedMRData = (CVA_Admission)SelectMRVisitsIP.SelectedItem;
                    MR.VISIT_DETAILS = SelectedMRData.VISITINFOMOB;
                    MR.REQ_NO = Convert.ToInt64(SelectedMRData.EPISODE_ID);
                    MR.FINNO = Convert.ToInt64(SelectedMRData.EPISODE_ID);
                }
                LoderClass.showloader(new MyPopupPage());
                Uri requestUri = new Uri(App.BaseUrl + "/api/Common/SubmitMedicalRequest");
                // Local handling writes any DateTime values in the request as local time in the
                // JSON.
                var jsonSerializerSettings = new JsonSerializerSettings()
                {
                    DateTimeZoneHandling = DateTimeZoneHandling.Local,
                };
                StringContent httpContent = new StringContent(JsonConvert.SerializeObject(MR, jsonSerializerSettings), System.Text.Encoding.UTF8, "application/json");
                HttpResponseMessage responsemsg = null;
                try
                {
                    responsemsg = await Apiclient.PostAsync(requestUri, httpContent);
                }
                catch (Exception ex) when (ex is HttpRequestException || ex is TaskCanceledException)
                {
                    LoderClass.closeloader(new MyPopupPage());
                    await DisplayAlert(Messages.AlertMessage, Messages.UnexpectedError, Messages.OK);
                    return;
                }
                LoderClass.closeloader(new MyPopupPage());
                if (responsemsg.IsSuccessStatusCode)
                {
                    // The body is a JSON string value, so it is deserialized before being compared
                    // with the fixed replies.
                    string transcode = JsonConvert.DeserializeObject<string>(await responsemsg.Content.ReadAsStringAsync());
                    if (transcode == "Success")
                    {
                        // After success every picker is reset and submit is disabled. The reset
                        // fires the change handlers, which see -1 indices and leave submit
                        // disabled.
                        SelectVisitType.SelectedIndex = -1;
                        SelectMRType.SelectedIndex = -1;
                        SelectMRReason.SelectedIndex = -1;
                        SelectMRVisitsOP.SelectedIndex = -1;
                        SelectMRVisitsIP.SelectedIndex = -1;
                        BtnSubmitMR.IsEnabled = false;
                        await DisplayAlert(Messages.successalert, Messages.MedicalReportNewSuccesMsg, Messages.OK);
                    }
                    else if (transcode == "Record already exist")
                    {
                        await DisplayAlert(Messages.successalert, Messages.MedicalReportNewExistMsg, Messages.OK);
                    }
                    else if (transcode.Contains("error"))
                    {
                        await DisplayAlert(Messages.AlertMessage, Messages.TransactionFailed, Messages.OK);
                    }
                }
            }
        }

        /// <summary>
        /// A -1 index, as set after a successful submit, is ignored so the reset does not trigger a
        /// load.
        /// </summary>
        private async void SelectVisitType_SelectedIndexChanged(object sender, EventArgs e)
        {
            if(!NetworkCheckClass.NetworkStatus())
            {
                await DisplayAlert(Messages.AlertMessage, Messages.InternetConnection, Messages.OK);
            }
            else
            {
                if (SelectVisitType.SelectedIndex != -1)
                {
                    // Both visit pickers are hidden first, so only the one for the chosen type
                    // ends up visible.
                    SelectMRVisitsOP.IsVisible = false;
                    SelectMRVisitsIP.IsVisible = false;
                    // The picker's ItemsSource is MRVisitTypeList, so SelectedIndex indexes it
                    // directly.
                    if (MRVisitTypeList[SelectVisitType.SelectedIndex].ID == 1)
                    {
                        SelectMRVisitsOP.IsVisible = true;
                        SelectMRVisitsOP.Unfocus();
                        await BindOPVisits();
                    }
                    else
                    {
                        SelectMRVisitsIP.IsVisible = true;
                        SelectMRVisitsIP.Unfocus();
                        await BindIPVisits();
                    }
                    // Runs after the visits load, because changing the visit type can leave the
                    // newly shown visit picker without a selection.
                    EnableSubmitButton();
                }
            }            
        }
        /// <summary>
        /// Starts enabled and then disables. Example: type, reason and out-patient visit type
        /// chosen but no OP visit picked gives disabled; picking an OP visit gives enabled.
        /// </summary>
        public void EnableSubmitButton()
        {
            BtnSubmitMR.IsEnabled = true;
            // Any of the three main pickers still at -1 disables submit before the visit type is
            // read.
            if (SelectMRReason.SelectedIndex < 0 || SelectMRType.SelectedIndex < 0 || SelectVisitType.SelectedIndex < 0)
            {
                BtnSubmitMR.IsEnabled = false;
            }
            else
            {
                var visitTypeId = ((MED_REPORT_REQ_TYPES)SelectVisitType.SelectedItem).ID;
                // Only the visit picker matching the chosen type is checked; a selection left in
                // the hidden picker is ignored.
                if (visitTypeId == 1)
                {
                    if (SelectMRVisitsOP.SelectedIndex < 0)
                    {
                        BtnSubmitMR.IsEnabled = false;
                    }
                }
                else
                {
                    if (SelectMRVisitsIP.SelectedIndex < 0)
                    {
                        BtnSubmitMR.IsEnabled = false;
                    }
                }
            }
        }

        /// <summary>
        /// Each picker change re-runs the same check, so the button state always reflects every
        /// current selection.
        /// </summary>
        private void SelectMRType_SelectedIndexChanged(object sender, EventArgs e)
        {
            EnableSubmitButton();
        }

        private void SelectMRReason_SelectedIndexChanged(object sender, EventArgs e)
        {
            EnableSubmitButton();
        }

        private void SelectMRVisitsOP_SelectedIndexChanged(object sender, EventArgs e)
        {
            EnableSubmitButton();
        }

        private void SelectMRVisitsIP_SelectedIndexChanged(object sender, EventArgs e)
        {
            EnableSubmitButton();
        }
    }
    
}
