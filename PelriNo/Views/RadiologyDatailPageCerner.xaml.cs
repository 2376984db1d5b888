/*
 * Shows the detail rows of one radiology order in a Xamarin.Forms page. The constructor shows the
 * order's service text and placer order number, and takes the shared cookie container and
 * HttpClient from the dependency service. When the page appears and a network is present, rows
 * come either from fixed JSON constants (dummy patient mode) or from the API, queried by MRN,
 * order number and accession number. Both load paths deserialize the JSON twice. One list is
 * changed for display, and the other keeps the original observation values that the report buttons
 * read later.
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
using Xamarin.Forms;

namespace PelriNo.Views
{
    public partial class RadiologyDatailPageCerner : ContentPage
    {
        CookieContainer Cookies;
        HttpClient Apiclient;

        /// <summary>
        /// Static, so every instance shares these values, and each constructor call resets them to
        /// empty.
        /// </summary>
        public static string PATNO { get; set; }
        public static string PatName { get; set; }

        public MAIN_LAB_OBR LabratoryDetlList { get; set; }
        /// <summary>
        /// A second copy of the rows whose OBS_VALUE is never changed. The report handlers read
        /// from it because the displayed copy shows "OPEN REPORT" in place of report text. It stays
        /// null until a load finishes.
        /// </summary>
        public List<DETL_LAB_OBX> LABDETLRECEIVED { get; set; }
        public RadiologyDatailPageCerner(MAIN_LAB_OBR orderdetail)
        {
            InitializeComponent();
            Cookies = DependencyService.Get<IHttpClientService>().Cookies;
            Apiclient = DependencyService.Get<IHttpClientService>().Client;

            PATNO = "";
            PatName = "";
            LabratoryDetlList = orderdetail;
            lblListLab.Text = orderdetail.UNIVERSAL_SERV_IDEN_TEXT;
            lblListLabOrder.Text = orderdetail.PLACER_ORDNO_IDEN;
        }

        /// <summary>
        /// When offline, the page only shows an alert and loads nothing. The dummy path runs
        /// synchronously, and the API path is awaited.
        /// </summary>
        protected override async void OnAppearing()
        {
            base.OnAppearing();
            if (NetworkCheckClass.NetworkStatus() == true)
            {
                if (App.IsDummyPat == true)
                {
                    getPatientlabReportsDummy(LabratoryDetlList);
                }
                else
                {
                    await getPatientlabReports(LabratoryDetlList);
                }

            }
            else
            {
                await DisplayAlert(Messages.AlertMessage, Messages.InternetConnection, Messages.OK);
            }
        }

        /// <summary>
        /// Returning true consumes the hardware back button, so the toolbar item's PopModalAsync is
        /// the page's way out.
        /// </summary>
        protected override bool OnBackButtonPressed()
        {
            return true;
        }

        public async Task getPatientlabReports(MAIN_LAB_OBR LAB_DETLSR)
        {
            List<DETL_LAB_OBX> LAB_DETLS;
            LoderClass.showloader(new MyPopupPage());
            string patno = LAB_DETLSR.MRN;
            string ordno = LAB_DETLSR.PLACER_ORDNO_IDEN;
            string AccessionNo = LAB_DETLSR.ACCESSION_NO;

            Uri uri = new Uri(App.BaseUrl + "/api/Common/getNewPATRAD_DET_NOREQ_ID?PATNO=" + patno + "&ORDER_NO=" + ordno + "&ACCESSION_NO="+ AccessionNo);
            HttpResponseMessage response;
            // If GetAsync throws, for example on a timeout or lost connection, the loader is
            // closed and a generic error is shown. The method then returns before any response is
            // read.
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
                var jsondata = await response.Content.ReadAsStringAsync();
                // The JSON is deserialized twice to get two separate object lists. Editing
                // OBS_VALUE in LAB_DETLS below leaves LABDETLRECEIVED untouched.
                LAB_DETLS = JsonConvert.DeserializeObject<List<DETL_LAB_OBX>>(jsondata);
                LABDETLRECEIVED = JsonConvert.DeserializeObject<List<DETL_LAB_OBX>>(jsondata);
                lblNoRecord.IsVisible = false;
                foreach (DETL_LAB_OBX i in LAB_DETLS)
                {
                    // Flagged report rows get placeholder text and reveal the detail-report
                    // button. Other rows have "<br/>" tags removed, so "A<br/>B" is shown as "AB".
                    if (i.REPORT_TESTVALUE == true)
                    {
                        i.OBS_VALUE = "OPEN REPORT";
                        btnDetailReport.IsVisible = true;
                    }
                    else
                    {
                        i.OBS_VALUE = i.OBS_VALUE.Replace("<br/>", "");
                    }
                }
                // The list is rebound on the main thread. Setting it to null first makes the
                // ListView take the new list.
                Device.BeginInvokeOnMainThread(() =>
                {
                    ListviewLab.ItemsSource = null;
                    ListviewLab.ItemsSource = LAB_DETLS;
                });
            }
            else
            {
                // On a non-success status, no rows are bound and the list stays as it was.
                LoderClass.closeloader(new MyPopupPage());
                await DisplayAlert(Messages.AlertMessage, Messages.UnexpectedError, Messages.OK);
            }
        }

        public void getPatientlabReportsDummy(MAIN_LAB_OBR LAB_DETLSR)
        {
            string patno = LAB_DETLSR.MRN;
            string ordno = LAB_DETLSR.PLACER_ORDNO_IDEN;
            string AccessionNo = LAB_DETLSR.ACCESSION_NO;

            // The default dummy data is one constant. Order number "868721381" selects a different
            // constant.
            var jsondata = PelriNo.CommonClass.Constants.RadiologyCernerDetails;
            if(ordno == "868721381")
            {
                jsondata = PelriNo.CommonClass.Constants.LabCernerDetailstwo;
            }

            List<DETL_LAB_OBX> LAB_DETLS = JsonConvert.DeserializeObject<List<DETL_LAB_OBX>>(jsondata);
            LABDETLRECEIVED = JsonConvert.DeserializeObject<List<DETL_LAB_OBX>>(jsondata);
            lblNoRecord.IsVisible = false;
            foreach (DETL_LAB_OBX i in LAB_DETLS)
            {
                if (i.REPORT_TESTVALUE == true)
                {
                    i.OBS_VALUE = "OPEN REPORT";
                    btnDetailReport.IsVisible = true;
                }
                else
                {
                    i.OBS_VALUE = i.OBS_VALUE.Replace("<br/>", "");
                }
            }
            
            Device.BeginInvokeOnMainThread(() =>
            {
                ListviewLab.ItemsSource = null;
                ListviewLab.ItemsSource = LAB_DETLS;
            });           
        }

        /// <summary>
        /// The offline alert is not awaited, and the modal is popped either way.
        /// </summary>
        void ToolbarItem_Clicked(object sender, EventArgs e)
        {
            if (NetworkCheckClass.NetworkStatus() == false)
            {
                DisplayAlert(Messages.AlertMessage, Messages.InternetConnection, Messages.OK);
            }
            Navigation.PopModalAsync();
        }

        void Comment_Clicked(object sender, EventArgs e)
        {
            if (NetworkCheckClass.NetworkStatus() == false)
            {
                DisplayAlert(Messages.AlertMessage, Messages.InternetConnection, Messages.OK);
            }
            else
            {
                // The tapped button's CommandParameter carries the comment text. Its "<br/>" tags
                // become line breaks before display.
                string comment = ((Button)sender).CommandParameter.ToString();
                comment = HelperClass.ReplaceBRwithNewLine(comment);
                DisplayAlert(Messages.Text_Comment, comment, Messages.OK);
            }
        }

        void Report_Clicked(object sender, EventArgs e)
        {
            if (NetworkCheckClass.NetworkStatus() == false)
            {
                DisplayAlert(Messages.AlertMessage, Messages.InternetConnection, Messages.OK);
            }
            else
            {
                Button button = (Button)sender;
                // Finds the first unmodified row whose SET_ID, as text, equals the button's
                // CommandParameter, and shows its original OBS_VALUE.
                string Report = LABDETLRECEIVED.Where(x => x.SET_ID.ToString() == button.CommandParameter.ToString()).FirstOrDefault().OBS_VALUE;
                Report = HelperClass.ReplaceBRwithNewLine(Report);
                DisplayAlert(Messages.Report, Report, Messages.OK);
            }
        }

        /// <summary>
        /// Joins the OBS_VALUE of every flagged row from the unmodified list, ending each with
        /// "&lt;br/&gt;". For example, rows "X" and "Y" give "X&lt;br/&gt;Y&lt;br/&gt;", which
        /// becomes two lines. Unlike the other handlers, it does not check the network.
        /// </summary>
        void DetailReport_Clicked(object sender, EventArgs e)
        {            
            var Report = "";
            foreach (DETL_LAB_OBX i in LABDETLRECEIVED)
            {
                if (i.REPORT_TESTVALUE == true)
                {
                    Report += i.OBS_VALUE + "<br/>";
                }
            }

            Report = HelperClass.ReplaceBRwithNewLine(Report);
            DisplayAlert(Messages.Report, Report, Messages.OK);
        }
    }
}
