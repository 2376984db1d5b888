/*
 * Shows a clinical visit PDF in the same way as ClionicalVisitPDF, but takes a CVA_ClinicalVisit
 * and uses a different endpoint. The page hides the viewer's save and bookmark items, checks
 * connectivity in OnAppearing and then calls GetClinicalVisit. That method shows a loader and
 * fetches a JSON-wrapped base64 string. It decodes the string into a MemoryStream and loads it
 * into the viewer on the main thread. A non-success status or an exception closes the loader and
 * shows an alert.
 */
using PelriNo.CommonClass;
using PelriNo.Models;
using Rg.Plugins.Popup.Services;
using Syncfusion.SfPdfViewer.XForms;
using System;
using System.IO;
using System.Net;
using System.Net.Http;
using System.Threading.Tasks;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace PelriNo.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ClionicalVisitPDFCer : ContentPage
    {
        /// <summary>
        /// This constructor sets only the XAML components; DATA and Apiclient stay null, so
        /// GetClinicalVisit fails at the URI step and ends in the connection-error alert.
        /// </summary>
        public ClionicalVisitPDFCer()
        {
            InitializeComponent();
        }
        CookieContainer Cookies;
        HttpClient Apiclient;
        MemoryStream PdfDocumentStream;
        public CVA_ClinicalVisit DATA { get; private set; }
        public string PATNUM { get; private set; }

        /// <summary>
        /// Used when a visit record is available: it hides the toolbar items and stores the shared
        /// client, cookies, visit and patient number that GetClinicalVisit reads.
        /// </summary>
        public ClionicalVisitPDFCer(CVA_ClinicalVisit Data, string PATNO)
        {
            InitializeComponent();
            pdfViewerControl.Toolbar.SetToolbarItemVisibility("save", false);
            pdfViewerControl.Toolbar.SetToolbarItemVisibility("bookmark", false);
            Cookies = DependencyService.Get<IHttpClientService>().Cookies;
            Apiclient = DependencyService.Get<IHttpClientService>().Client;
            DATA = Data;
            PATNUM = PATNO;
        }
        protected async override void OnAppearing()
        {
            base.OnAppearing();
            if (NetworkCheckClass.NetworkStatus())
            {
                await GetClinicalVisit();
            }
            else
            {
                await DisplayAlert(Messages.AlertMessage, Messages.InternetConnection, Messages.OK);
            }
        }
        protected override bool OnBackButtonPressed()
        {
            // Returning true consumes the hardware back press, so Android does not navigate back
            // from this page.
            return true;
        }
        public async Task GetClinicalVisit()
        {
            try
            {
                LoderClass.showloader(new MyPopupPage());
                // The visit ID is placed in the path and the patient number in the query, for
                // example "/api/Common/GetClinicalVisitsPDF/42?patno=P1" for ID 42 and patient P1.
                var uri = new Uri(App.BaseUrl + "/api/Common/GetClinicalVisitsPDF/" + DATA.ID.ToString() + "?patno=" + PATNUM);
                var response = await Apiclient.GetAsync(uri);
                LoderClass.closeloader(new MyPopupPage());
                if (response.IsSuccessStatusCode)
                {
                    var data = await response.Content.ReadAsStringAsync();
                    // A JSON null or an empty string in the body leaves the viewer empty and shows
                    // no alert.
                    var base64String = Newtonsoft.Json.JsonConvert.DeserializeObject<string>(data);
                    if (!string.IsNullOrEmpty(base64String))
                    {
                        // The decoding and loading are posted to the main thread because the
                        // viewer is a UI control; errors thrown there never reach the outer catch.
                        Device.BeginInvokeOnMainThread(() =>
                        {
                            try
                            {
                                byte[] bytes = Convert.FromBase64String(base64String);
                                PdfDocumentStream = new MemoryStream(bytes);
                                pdfViewerControl.LoadDocument(PdfDocumentStream);
                                PdfDocumentStream.Flush();
                            }
                            catch (Exception e)
                            {

                            }

                        });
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
                // A failure before the first closeloader call would leave the loader open, so it
                // is closed here before the connection-error alert.
                LoderClass.closeloader(new MyPopupPage());
                await DisplayAlert(Messages.AlertMessage, Messages.connectionErrorDescr, Messages.OK);
            }
        }
    }
}
