using System;
using System.IO;
using System.Net;
using System.Net.Http;
using System.Threading.Tasks;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using PelriNo.CommonClass;
using Newtonsoft.Json;
using PelriNo.Models;

namespace PelriNo.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ViewRefilPDF : ContentPage
    {
        CookieContainer Cookies;
        HttpClient Apiclient;
        MemoryStream PdfDocumentStream;
        byte[] Pdfbytes;
        public string SERIAL_NO { get; private set; }
        /// <summary>
        /// Hides the viewer's save and bookmark toolbar items and takes the cookie container and
        /// HTTP client from the registered IHttpClientService, so requests reuse whatever session
        /// that service holds.
        /// </summary>
        public ViewRefilPDF(string SEQID)
        {
            InitializeComponent();
            this.pdfViewerControl.Toolbar.SetToolbarItemVisibility("save", false);
            this.pdfViewerControl.Toolbar.SetToolbarItemVisibility("bookmark", false);
            IHttpClientService service = DependencyService.Get<IHttpClientService>();
            Cookies = service.Cookies;
            Apiclient = service.Client;
            SERIAL_NO = SEQID;
        }
        /// <summary>
        /// Runs every time the page appears, so the report is fetched again on each return to the
        /// page; without a network it only shows an alert and loads nothing.
        /// </summary>
        protected async override void OnAppearing()
        {
            base.OnAppearing();
            if (NetworkCheckClass.NetworkStatus())
            {
                await GetReport();
            }
            else
            {
                await DisplayAlert(Messages.AlertMessage, Messages.InternetConnection, Messages.OK);
            }
        }

        /// <summary>
        /// Returning true marks the back press as handled, so the hardware back button does not
        /// leave this page.
        /// </summary>
        protected override bool OnBackButtonPressed()
        {
            return true;
        }
        /// <summary>
        /// Fetches the refill PDF for SERIAL_NO. The body is read as a JSON string holding Base64
        /// text, which is decoded to bytes and loaded into the viewer.
        /// </summary>
        public async Task GetReport()
        {
            try
            {
                LoderClass.showloader(new MyPopupPage());
                var uri = new Uri(App.BaseUrl + "/api/Common/GetREFILLPDF?SEQID=" + SERIAL_NO);
                var response = await Apiclient.GetAsync(uri);
                LoderClass.closeloader(new MyPopupPage());

                if (response.IsSuccessStatusCode)
                {
                    var content = await response.Content.ReadAsStringAsync();
                    // A null or empty result leaves the viewer empty and shows no alert.
                    string base64String = JsonConvert.DeserializeObject<string>(content);
                    if (!string.IsNullOrEmpty(base64String))
                    {
                        byte[] bytes = Convert.FromBase64String(base64String);
                        // The viewer is updated on the main thread because it is a UI control.
                        Device.BeginInvokeOnMainThread(() =>
                        {
                            // Setting Pdfbytes enables the share handler, which returns early
                            // until a document has loaded.
                            this.Pdfbytes = bytes;
                            this.PdfDocumentStream = new MemoryStream(bytes);
                            this.pdfViewerControl.LoadDocument(this.PdfDocumentStream);
                            this.PdfDocumentStream.Flush();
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
                // Any exception, including a FormatException from invalid Base64, closes the
                // loader and shows the connection error.
                LoderClass.closeloader(new MyPopupPage());
                await DisplayAlert(Messages.AlertMessage, Messages.connectionErrorDescr, Messages.OK);
            }
        }

        private async void ToolbarItem_Clicked(object sender, EventArgs e)
        {
            if (Pdfbytes == null)
                return;

            // The timestamp runs from year to second, so a second share within the same second
            // overwrites the same cache file.
            string fileName = "filename" + DateTime.Now.ToString("yyyyMMddHHmmss") + ".pdf";
            var filePath = Path.Combine(FileSystem.CacheDirectory, fileName);
            File.WriteAllBytes(filePath, Pdfbytes);
            await Share.RequestAsync(new ShareFileRequest
            {
                Title = this.Title,
                File = new ShareFile(filePath)
            });
        }
    }
}
