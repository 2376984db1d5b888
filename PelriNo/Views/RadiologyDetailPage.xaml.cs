/*
 * Loads the text of one radiology report and shows it in lblDose. The constructor takes the HTTP
 * client and cookies from the shared IHttpClientService. It then picks a source: canned JSON when
 * App.IsDummyPat is set, or otherwise a GET to the Common API with PATNO and REPORT_KEY. Both
 * paths deserialize a list of RadTestResultsText and join each row's BEFUND_ASCII_TEXT into the
 * label on the main thread. The toolbar handler closes this modal page.
 */
using PelriNo.CommonClass;
using PelriNo.Models;
using Rg.Plugins.Popup.Services;
using System;
using System.Collections.Generic;
using System.Net;
using System.Net.Http;
using System.Text;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace PelriNo.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class RadiologyDetailPage : ContentPage
    {
        /// <summary>
        /// Cookie container from the same IHttpClientService instance that supplies Apiclient.
        /// </summary>
        CookieContainer Cookies;
        System.Net.Http.HttpClient Apiclient;

        /// <summary>
        /// Rows from the most recent load by either loader; null until one has deserialized a
        /// response.
        /// </summary>
        public List<RadTestResultsText> resultTexts { get; private set; }

        public RadiologyDetailPage(RadioResult radResults, string PATNO)
        {
            InitializeComponent();
            Cookies = DependencyService.Get<IHttpClientService>().Cookies;
            Apiclient = DependencyService.Get<IHttpClientService>().Client;
            // Starts blank, so the label stays empty if no rows arrive or the request fails.
            lblDose.Text = "";
            if (NetworkCheckClass.NetworkStatus())
            {
                if (App.IsDummyPat == true)
                {
                    GetRadTestResultTextDummy(radResults.REPORT_KEY, PATNO);
                }
                else
                {
                    GetRadTestResultText(radResults.REPORT_KEY, PATNO);
                }
            }
            else
            {
                // The constructor cannot await, so the alert is shown without waiting for it to
                // close.
                DisplayAlert(Messages.AlertMessage, Messages.InternetConnection, Messages.OK);
            }
        }

        /// <summary>
        /// Follows the same steps as GetRadTestResultText but reads Constants.RadiologyDetailsOld
        /// instead of calling the server; REPORT_KEY and PATNO are not read here.
        /// </summary>
        public async void GetRadTestResultTextDummy(string REPORT_KEY, string PATNO)
        {
            if (NetworkCheckClass.NetworkStatus())
            {
                StringBuilder sb = new StringBuilder();
                string strJson = Constants.RadiologyDetailsOld;
                resultTexts = Newtonsoft.Json.JsonConvert.DeserializeObject<List<RadTestResultsText>>(strJson);
                // With zero rows the label keeps the blank text set in the constructor.
                if (resultTexts.Count > 0)
                {
                    foreach (RadTestResultsText item in resultTexts)
                    {
                        // Each row goes on its own line, so rows "A" and "B" give "A", newline,
                        // "B", newline.
                        sb.AppendLine(item.BEFUND_ASCII_TEXT);
                    }
                    Device.BeginInvokeOnMainThread(() =>
                    {
                        lblDose.Text = sb.ToString();
                    });
                }
            }
            else
            {
                await DisplayAlert(Messages.AlertMessage, Messages.InternetConnection, Messages.OK);
            }
        }

        public async void GetRadTestResultText(string REPORT_KEY, string PATNO)
        {
            if (NetworkCheckClass.NetworkStatus())
            {
                StringBuilder sb = new StringBuilder();
                LoderClass.showloader(new MyPopupPage());
                // Values are concatenated as given, so PATNO 123 and REPORT_KEY 9 give
                // ".../getRadTestResultsText?PATNO=123&REPORT_KEY=9".
                var jsonUri = new Uri(App.BaseUrl + "/api/Common/getRadTestResultsText?PATNO=" + PATNO + "&REPORT_KEY=" + REPORT_KEY);
                HttpResponseMessage response;
                try
                {
                    response = await Apiclient.GetAsync(jsonUri);
                }
                catch (Exception)
                {
                    // Any exception from GetAsync closes the loader, shows the generic error and
                    // returns without changing the label.
                    LoderClass.closeloader(new MyPopupPage());
                    await DisplayAlert(Messages.AlertMessage, Messages.UnexpectedError, Messages.OK);
                    return;
                }
                // Closed before the status check, so the loader disappears on both success and
                // failure.
                LoderClass.closeloader(new MyPopupPage());
                // A non-success status skips reading the body and goes to the error alert.
                if (response.IsSuccessStatusCode)
                {
                    string strJson = await response.Content.ReadAsStringAsync();
                    resultTexts = Newtonsoft.Json.JsonConvert.DeserializeObject<List<RadTestResultsText>>(strJson);
                    if (resultTexts.Count > 0)
                    {
                        foreach (RadTestResultsText item in resultTexts)
                        {
                            sb.AppendLine(item.BEFUND_ASCII_TEXT);
                        }
                        Device.BeginInvokeOnMainThread(() =>
                        {
                            lblDose.Text = sb.ToString();
                        });
                      
                    }
                }
                else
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
        /// Both branches pop the modal page; when offline, the alert is awaited first, so the page
        /// closes only after it is dismissed.
        /// </summary>
        private async void ToolbarItem_Clicked(object sender, EventArgs e)
        {
            if (NetworkCheckClass.NetworkStatus())
            {
                await Navigation.PopModalAsync();
            }
            else
            {
                await DisplayAlert(Messages.AlertMessage, Messages.InternetConnection, Messages.OK);
                await Navigation.PopModalAsync();
            }

        }
    }
}
