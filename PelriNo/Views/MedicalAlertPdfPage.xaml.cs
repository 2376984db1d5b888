/*
 * Shows a medical report PDF fetched from the server for one sequence id. The constructor hides
 * some viewer toolbar items, takes the shared HTTP client from the dependency service and stores
 * the id in a static property. Each time the page appears, it checks the network and then
 * downloads the report, whose JSON body holds a Base64 string. The decoded bytes are loaded into
 * the viewer on the main thread, and failures show an alert.
 */
using PelriNo.CommonClass;
using Syncfusion.SfPdfViewer.XForms;
using System;
using System.IO;
using System.Net;
using System.Net.Http;
using System.Threading.Tasks;
using Newtonsoft.Json;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;


namespace PelriNo.Views
{

    public partial class MedicalAlertPdfPage : ContentPage
    {
        /// <summary>
        /// Static, so the value is shared by every instance of this page, and the last constructed
        /// page's id wins.
        /// </summary>
        public static string SEQID { get; set; }
        CookieContainer Cookies;
        HttpClient Apiclient;
        MemoryStream PdfDocumentStream;
        public MedicalAlertPdfPage(string SEQNUM)
        {
            InitializeComponent();

            // Users can view the document here but cannot save or bookmark it from the toolbar.
            this.pdfViewerControl.Toolbar.SetToolbarItemVisibility("save", false);
            this.pdfViewerControl.Toolbar.SetToolbarItemVisibility("bookmark", false);

            Cookies = DependencyService.Get<IHttpClientService>().Cookies;
            Apiclient = DependencyService.Get<IHttpClientService>().Client;
            SEQID = SEQNUM;
        }

        /// <summary>
        /// Runs on every appearance, so returning to the page downloads and reloads the report
        /// again.
        /// </summary>
        protected override async void OnAppearing()
        {
            base.OnAppearing();
            if (NetworkCheckClass.NetworkStatus())
            {
                await GetMedicalReports(SEQID);
            }
            else
            {
                await DisplayAlert(Messages.AlertMessage, Messages.InternetConnection, Messages.OK);
            }
        }
        protected override bool OnBackButtonPressed()
        {
            // Returning true marks the back press as handled, so the hardware back button does not
            // leave this page.
            return true;
        }


        public async Task GetMedicalReports(string SEQID)
        {
            try
            {
                LoderClass.showloader(new MyPopupPage());
                Uri UriAddress = new Uri(App.BaseUrl + "/api/Common/GetMedicalReportPDF?SEQID=" + SEQID);
                HttpResponseMessage response = await Apiclient.GetAsync(UriAddress);
                // The loader is closed as soon as the response arrives, before its status is
                // checked.
                LoderClass.closeloader(new MyPopupPage());
                if (response.IsSuccessStatusCode)
                {
                    string responseResult = await response.Content.ReadAsStringAsync();
                    // The body is a JSON string literal, so it is deserialized to strip the quotes
                    // before Base64 decoding.
                    string base64String = JsonConvert.DeserializeObject<string>(responseResult);
                    // A null or empty payload loads nothing and shows no alert.
                    if (!string.IsNullOrEmpty(base64String))
                    {
                        // Malformed Base64 throws here and falls into the catch, which shows the
                        // connection error message.
                        byte[] bytes = Convert.FromBase64String(base64String);
                        Device.BeginInvokeOnMainThread(() =>
                        {
                            PdfDocumentStream = new MemoryStream(bytes);
                            pdfViewerControl.LoadDocument(PdfDocumentStream);
                            PdfDocumentStream.Flush();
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
                LoderClass.closeloader(new MyPopupPage());
                await DisplayAlert(Messages.AlertMessage, Messages.connectionErrorDescr, Messages.OK);
            }
        }

        private void pdfViewerControl_DocumentSaveInitiated(object sender, DocumentSaveInitiatedEventArgs args)
        {
        }
    }
}
