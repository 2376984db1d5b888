/*
 * Fetches a watcher report PDF by serial number, shows it in a Syncfusion viewer and lets the user
 * share it. The network check and GetWatcherReport run on every appearance. The downloaded
 * JSON-wrapped Base64 string is decoded, and on the main thread the bytes are kept in Pdfbytes and
 * loaded into the viewer. ToolbarItem_Clicked then writes those bytes to a cache file and hands it
 * to the platform share sheet.
 */
using PelriNo.CommonClass;
using Syncfusion.SfPdfViewer.XForms;
using System;
using System.IO;
using System.Net;
using System.Net.Http;
using System.Threading.Tasks;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Internals;
using Xamarin.Forms.Xaml;

namespace PelriNo.Views
{
    public partial class ViewWatcherPDF : ContentPage
    {
        CookieContainer Cookies;
        HttpClient Apiclient;
        MemoryStream PdfDocumentStream;
        /// <summary>
        /// Set only after a successful download has been posted to the main thread; the share
        /// handler uses it to tell whether a document exists.
        /// </summary>
        byte[] Pdfbytes;
        public String SERIAL_NO { get; private set; }
        public ViewWatcherPDF(string SEQID)
        {
            InitializeComponent();
            pdfViewerControl.Toolbar.SetToolbarItemVisibility("save", false);
            pdfViewerControl.Toolbar.SetToolbarItemVisibility("bookmark", false);
            Cookies = DependencyService.Get<IHttpClientService>().Cookies;
            Apiclient = DependencyService.Get<IHttpClientService>().Client;
            SERIAL_NO = SEQID;
        }
        protected async override void OnAppearing()
        {
            base.OnAppearing();
            if (NetworkCheckClass.NetworkStatus())
            {
                await GetWatcherReport();
            }
            else
            {
                await DisplayAlert(Messages.AlertMessage,
            Messages.InternetConnection, Messages.OK);
            }
        }
        protected override bool OnBackButtonPressed()
        {
            // Handles the hardware back press itself, so that button does not close this page.
            return true;
        }
        public async Task GetWatcherReport()
        {
            try
            {
                LoderClass.showloader(new MyPopupPage());
                // SERIAL_NO is appended without URL encoding, exactly as passed to the
                // constructor.
                var url = new Uri(App.BaseUrl + "/api/Common/GenerateWatcherReport_PDF?SNO="+ SERIAL_NO);
                var response = await Apiclient.GetAsync(url);
                LoderClass.closeloader(new MyPopupPage());
                if (response.IsSuccessStatusCode)
                {
                    var data = await response.Content.ReadAsStringAsync();
                    // The JSON body holds a single string; null or empty leaves both the viewer
                    // and Pdfbytes unchanged, so sharing stays unavailable.
                    string base64String = Newtonsoft.Json.JsonConvert.DeserializeObject<String>(data);
                    if (!string.IsNullOrEmpty(base64String))
                    {
                        byte[] bytes = Convert.FromBase64String(base64String);
                        Device.BeginInvokeOnMainThread(() => {
                            // Assigned inside the main-thread callback, so Pdfbytes and the viewer
                            // content are updated together.
                            Pdfbytes = bytes;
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

        private async void ToolbarItem_Clicked(object sender, EventArgs e)
        {
            // Tapping share before a report has loaded does nothing.
            if (Pdfbytes == null)
            {
                return;
            }
            // The name uses the local time to the second in yyyyMMddHHmmss form, so two taps
            // within the same second produce the same path.
            string strFileName = "filename" + DateTime.Now.ToString("yyyyMMddHHmmss") + ".pdf";
            string strFilePath = System.IO.Path.Combine(FileSystem.CacheDirectory, strFileName);
            // WriteAllBytes replaces any existing file, so a repeated name overwrites the earlier
            // copy.
            File.WriteAllBytes(strFilePath, Pdfbytes);
            var shareFileRequest = new ShareFileRequest
            {
                Title = Title,
                File = new ShareFile(strFilePath)
            };
            // The share request uses the page's Title and the cached file path.
            await Share.RequestAsync(shareFileRequest);
        }
    }
}
