/*
 * Shows a sick-leave certificate PDF in a Syncfusion viewer, picking the API endpoint from the
 * eligibility code. The constructor stores the ID and code and takes the shared HttpClient from
 * IHttpClientService. On each appearance, if the network check passes, GetSickLeave requests the
 * PDF by ID alone. The response is a JSON-wrapped Base64 string, which is decoded and loaded into
 * the viewer on the main thread; failures end in an alert.
 */
using PelriNo.CommonClass;
using Syncfusion.SfPdfViewer.XForms;
using System;
using System.IO;
using System.Net;
using System.Net.Http;
using System.Threading.Tasks;
using Xamarin.Forms;
using Xamarin.Forms.Internals;
using Xamarin.Forms.Xaml;

namespace PelriNo.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ViewSickLeavePDFCer : ContentPage
    {
        CookieContainer Cookies;
        HttpClient Apiclient;
        MemoryStream PdfDocumentStream;
        public String MRN { get; private set; }
        public long SICKLEAVEIDS { get; private set; }
        public String ELIG_CODE { get; private set; }
        public ViewSickLeavePDFCer(string PATNO, string SickLeaveID, string ECODE)
        {
            InitializeComponent();
            pdfViewerControl.Toolbar.SetToolbarItemVisibility("save", false);
            pdfViewerControl.Toolbar.SetToolbarItemVisibility("bookmark", false);
            Cookies = DependencyService.Get<IHttpClientService>().Cookies;
            Apiclient = DependencyService.Get<IHttpClientService>().Client;
            // Throws for text that is not a valid Int64, so a malformed ID stops the page from
            // being built.
            SICKLEAVEIDS = Convert.ToInt64(SickLeaveID);
            MRN = PATNO;
            ELIG_CODE = ECODE;
        }
        /// <summary>
        /// Fires on every appearance, so each return to the page repeats the download.
        /// </summary>
        protected async override void OnAppearing()
        {
            base.OnAppearing();
            if (NetworkCheckClass.NetworkStatus())
            {
                await GetSickLeave(ELIG_CODE);
            }
            else
            {
                await DisplayAlert(Messages.AlertMessage,
            Messages.InternetConnection, Messages.OK);
            }
        }
        protected override bool OnBackButtonPressed()
        {
            // Consumes the hardware back press, so that button never leaves this page.
            return true;
        }
        public async Task GetSickLeave(string ECODE)
        {
            try
            {
                LoderClass.showloader(new MyPopupPage());
                var url = new Uri(App.BaseUrl + "/api/Common/GetSickLeavePDF?ID=" + SICKLEAVEIDS);
                // Exact, case-sensitive match: ECODE "01" with ID 42 requests
                // GetMilitarySickLeavePDF?ID=42, while "1", " 01" or null fall back to
                // GetSickLeavePDF?ID=42.
                if(ECODE== "01")
                {
                    url = new Uri(App.BaseUrl + "/api/Common/GetMilitarySickLeavePDF?ID=" + SICKLEAVEIDS);
                }
                var response = await Apiclient.GetAsync(url);
                // The loader is closed right after the request, before the status is checked, so
                // it is dismissed on both the success and failure paths.
                LoderClass.closeloader(new MyPopupPage());
                if (response.IsSuccessStatusCode)
                {
                    var data = await response.Content.ReadAsStringAsync();
                    // Deserializing unwraps the JSON string; an empty or null value skips loading
                    // silently.
                    string base64String = Newtonsoft.Json.JsonConvert.DeserializeObject<String>(data);
                    if (!string.IsNullOrEmpty(base64String))
                    {
                        byte[] bytes = Convert.FromBase64String(base64String);
                        // Loading touches the viewer control, so it is marshalled to the main
                        // thread with the decoded bytes captured.
                        Device.BeginInvokeOnMainThread(() => {
                            PdfDocumentStream = new MemoryStream(bytes);
                            pdfViewerControl.LoadDocument(PdfDocumentStream);
                            PdfDocumentStream.Flush();
                        });
                    }
                }
                else
                {
                    LoderClass.closeloader(new MyPopupPage());
                    await DisplayAlert(Messages.AlertMessage,
                    Messages.UnexpectedError, Messages.OK);
                }
            }
            catch (Exception)
            {
                LoderClass.closeloader(new MyPopupPage());
                await DisplayAlert(Messages.AlertMessage,
                       Messages.connectionErrorDescr, Messages.OK);
            }
        }
    }
}
