/*
 * Shows the result rows of one lab order and lets the user open comments and report text for
 * individual rows. The constructor stores the chosen order and shows its name and number. Each
 * time the page appears, results are fetched from the API, or taken from canned JSON when
 * App.IsDummyPat is set. The JSON is deserialized twice: one copy is rewritten for the list, and
 * LABDETLRECEIVED keeps the untouched values that the report buttons read. The hardware back
 * button is blocked, so the toolbar item is the way out of the page.
 */
using System;
using System.Net.Http;
using Xamarin.Forms;
using System.Linq;
using System.Threading.Tasks;
using System.Net;
using PelriNo.Models;
using Newtonsoft.Json;
using System.Collections.Generic;
using PelriNo.CommonClass;

namespace PelriNo.Views
{
    public partial class NewLabDetlPage : ContentPage
    {
        CookieContainer Cookies;
        HttpClient Apiclient;
        public static String PATNO { get;set; }
        public static String PatName { get; set; }
        public MAIN_LAB_OBR LabratoryDetlList { get; set; }
        /// <summary>
        /// Second copy of the results, deserialized separately, so its OBS_VALUE keeps the full
        /// report text after the displayed list overwrites those values with "OPEN REPORT".
        /// </summary>
        public List<DETL_LAB_OBX> LABDETLRECEIVED { get; set; }
        public NewLabDetlPage(MAIN_LAB_OBR orderdetail)
        {
            InitializeComponent();
            Cookies = DependencyService.Get<IHttpClientService>().Cookies;
            Apiclient = DependencyService.Get<IHttpClientService>().Client;
            // These are static, so resetting them here clears them for every instance of the page.
            NewLabDetlPage.PATNO = "";
            NewLabDetlPage.PatName = "";
            LabratoryDetlList = orderdetail;
            lblListLab.Text = orderdetail.UNIVERSAL_SERV_IDEN_TEXT;
            lblListLabOrder.Text = orderdetail.PLACER_ORDNO_IDEN;
        }
        /// <summary>
        /// Runs on every appearance, so returning to the page loads the results again.
        /// </summary>
        protected override async void OnAppearing()
        {
            base.OnAppearing();
            if (NetworkCheckClass.NetworkStatus())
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
        /// Returning true swallows the hardware back button; ToolbarItem_Clicked closes the page
        /// with PopModalAsync instead.
        /// </summary>
        protected override Boolean OnBackButtonPressed()
        {
            return true;
        }
        /// <summary>
        /// Builds the query from the order's MRN, placer order number and accession number, shows a
        /// loader around the GET, and fills ListviewLab on success.
        /// </summary>
        public async Task getPatientlabReports(MAIN_LAB_OBR LAB_DETLSR)
        {
            LoderClass.showloader(new MyPopupPage());
            var MRN = LAB_DETLSR.MRN;
            var ORDERNO = LAB_DETLSR.PLACER_ORDNO_IDEN;
            var ACCESSIONNO = LAB_DETLSR.ACCESSION_NO;
            Uri labResultUri = new Uri(App.BaseUrl + "/api/Common/getNewPATLAB_DET_NOREQ_ID?"
                + "PATNO=" + MRN + "&" + "ORDER_NO=" + ORDERNO + "&" + "ACCESSION_NO=" + ACCESSIONNO);
            HttpResponseMessage response;
            try
            {
                response = await Apiclient.GetAsync(labResultUri);
            }
            catch (Exception ex) when (ex is HttpRequestException || ex is TaskCanceledException)
            {
                // Closes the loader before the alert so the popup does not cover the alert; covers
                // network failures and timeouts.
                LoderClass.closeloader(new MyPopupPage());
                await DisplayAlert(Messages.AlertMessage, Messages.UnexpectedError, Messages.OK);
                return;
            }
            LoderClass.closeloader(new MyPopupPage());

            if (response.IsSuccessStatusCode)
            {
                var json = await response.Content.ReadAsStringAsync();
                List<DETL_LAB_OBX> LAB_DETLS;
                LAB_DETLS = JsonConvert.DeserializeObject<List<DETL_LAB_OBX>>(json);
                LABDETLRECEIVED = JsonConvert.DeserializeObject<List<DETL_LAB_OBX>>(json);
                lblNoRecord.IsVisible = false;
                foreach (var obx in LAB_DETLS)
                {
                    // A flagged row shows the placeholder "OPEN REPORT" and reveals
                    // btnDetailReport. Any other row has "<br/>" removed, so "5.2<br/>" displays
                    // as "5.2".
                    if (obx.REPORT_TESTVALUE)
                    {
                        obx.OBS_VALUE = "OPEN REPORT";
                        btnDetailReport.IsVisible = true;
                    }
                    else {
                        obx.OBS_VALUE = obx.OBS_VALUE.Replace("<br/>","");
                    }
                }
                    Device.BeginInvokeOnMainThread(() =>
                {
                    // Clearing ItemsSource before assigning it makes the ListView rebind to the
                    // new list.
                    ListviewLab.ItemsSource = null;
                    ListviewLab.ItemsSource = LAB_DETLS;
                });
            }
            else
            {
                LoderClass.closeloader(new MyPopupPage());
                await DisplayAlert(Messages.AlertMessage, Messages.UnexpectedError, Messages.OK);
            }
        }
        /// <summary>
        /// Same processing as getPatientlabReports, but reads JSON from Constants with no request
        /// and no loader.
        /// </summary>
        public void getPatientlabReportsDummy(MAIN_LAB_OBR LAB_DETLSR)
        {
            var MRN = LAB_DETLSR.MRN;
            var ORDERNO = LAB_DETLSR.PLACER_ORDNO_IDEN;
            var ACCESSIONNO = LAB_DETLSR.ACCESSION_NO;
            
            string json=Constants.LabCernerDetails;
			// An order number equal to this literal selects the second canned payload; every other
			// order gets the first.
			if(ORDERNO== "868721381")
			{
				json = Constants.LabCernerDetailstwo;
			}
            
            List<DETL_LAB_OBX> LAB_DETLS;
            LAB_DETLS = JsonConvert.DeserializeObject<List<DETL_LAB_OBX>>(json);
            LABDETLRECEIVED = JsonConvert.DeserializeObject<List<DETL_LAB_OBX>>(json);
            lblNoRecord.IsVisible = false;
            foreach (var obx in LAB_DETLS)
            {
                if (obx.REPORT_TESTVALUE)
                {
                    obx.OBS_VALUE = "OPEN REPORT";
                    btnDetailReport.IsVisible = true;
                }
                else {
                    obx.OBS_VALUE = obx.OBS_VALUE.Replace("<br/>","");
                }
            }
            Device.BeginInvokeOnMainThread(() =>
            {
                ListviewLab.ItemsSource = null;
                ListviewLab.ItemsSource = LAB_DETLS;
            });
        }
        /// <summary>
        /// The offline alert is not awaited and does not return early, so the page still closes
        /// when offline.
        /// </summary>
        void ToolbarItem_Clicked(object sender, EventArgs e)
        {
            if (!NetworkCheckClass.NetworkStatus())
            {
                DisplayAlert(Messages.AlertMessage, Messages.InternetConnection, Messages.OK);
            }

            Navigation.PopModalAsync();
        }
        void Comment_Clicked(object sender, EventArgs e)
        {
            if (!NetworkCheckClass.NetworkStatus())
            {
                DisplayAlert(Messages.AlertMessage, Messages.InternetConnection, Messages.OK);
                return;
            }

            // The button's CommandParameter carries the comment text itself, and its "<br/>"
            // markers are turned into line breaks for the alert.
            Xamarin.Forms.Button item = (Xamarin.Forms.Button)sender;
            var comment = HelperClass.ReplaceBRwithNewLine(item.CommandParameter.ToString());
            DisplayAlert(Messages.Text_Comment, comment, Messages.OK);
        }
        void Report_Clicked(object sender, EventArgs e)
        {
            if (!NetworkCheckClass.NetworkStatus())
            {
                DisplayAlert(Messages.AlertMessage, Messages.InternetConnection, Messages.OK);
                return;
            }

            Xamarin.Forms.Button item = (Xamarin.Forms.Button)sender;
            // Matches CommandParameter to a row by comparing SET_ID as text, then reads that row's
            // OBS_VALUE from LABDETLRECEIVED rather than from the displayed list.
            var report = HelperClass.ReplaceBRwithNewLine(LABDETLRECEIVED.Where(x => x.SET_ID.ToString() == item.CommandParameter.ToString()).FirstOrDefault().OBS_VALUE);
            DisplayAlert(Messages.Report, report, Messages.OK);
        }
        void DetailReport_Clicked(object sender, EventArgs e)
        {
            // Joins the OBS_VALUE of every flagged row, each followed by "<br/>", then turns the
            // markers into line breaks. For example, rows "A" and "B" become "A<br/>B<br/>" before
            // conversion. There is no network check here.
            var report = "";
            foreach (var obx in LABDETLRECEIVED)
            {
                if (obx.REPORT_TESTVALUE)
                {
                    report = report + obx.OBS_VALUE + "<br/>";
                }
            }
            report = HelperClass.ReplaceBRwithNewLine(report);
            DisplayAlert(Messages.Report, report, Messages.OK);
        }

    }
}
