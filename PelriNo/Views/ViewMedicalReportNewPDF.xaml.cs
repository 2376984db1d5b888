/*
 * Displays a medical report PDF identified by SEQ_ID and offers it for sharing. Each time the page
 * appears and the device is online, it either downloads the report or, if App.IsDummyPat is true,
 * uses a constant bundled in Constants. Either source yields a JSON-quoted base64 string, which is
 * decoded on the main thread. The bytes are kept in Pdfbytes and wrapped in a MemoryStream for the
 * viewer. ToolbarItem_Clicked writes Pdfbytes to the cache directory and hands that file to the
 * platform share sheet.
 */
using PelriNo.CommonClass;
using PelriNo.Models;
using Syncfusion.SfPdfViewer.XForms;
using System;
using System.IO;
using System.Net;
using System.Net.Http;
using System.Threading.Tasks;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace PelriNo.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ViewMedicalReportNewPDF : ContentPage
    {
        CookieContainer Cookies;
        HttpClient Apiclient;
        MemoryStream PdfDocumentStream;
        byte[] Pdfbytes;
        public string SEQ_ID { get; private set; }
        /// <summary>
        /// The viewer's built-in save and bookmark items are hidden, so exporting goes through
        /// ToolbarItem_Clicked. The HTTP client is obtained once here from the dependency service.
        /// </summary>
        public ViewMedicalReportNewPDF(string SEQID)
        {
            InitializeComponent();
            this.pdfViewerControl.Toolbar.SetToolbarItemVisibility("save", false);
            this.pdfViewerControl.Toolbar.SetToolbarItemVisibility("bookmark", false);
            IHttpClientService service = DependencyService.Get<IHttpClientService>();
            Cookies = service.Cookies;
            Apiclient = service.Client;
            SEQ_ID = SEQID;
        }
        /// <summary>
        /// Because this runs whenever the page appears, the report is fetched again on each return
        /// to it. Without connectivity, even the dummy data is skipped.
        /// </summary>
        protected async override void OnAppearing()
        {
            base.OnAppearing();
            if (NetworkCheckClass.NetworkStatus())
            {
                if (App.IsDummyPat)
                {
                    GetMedicalREportNewDummy();
                }
                else
                {
                    await GetMedicalREportNew();
                }
            }
            else
            {
                await DisplayAlert(Messages.AlertMessage, Messages.InternetConnection, Messages.OK);
            }
        }
        

        public async Task GetMedicalREportNew()
        {
            try
            {
                // The loader must be closed on every exit. It is closed here after the response,
                // and again in the catch for a failed request.
                LoderClass.showloader(new MyPopupPage());
                var uri = new Uri(App.BaseUrl + "/api/Common/GetMedicalReportPDF?SEQID=" + this.SEQ_ID);
                var response = await Apiclient.GetAsync(uri);
                LoderClass.closeloader(new MyPopupPage());
                if (response.IsSuccessStatusCode)
                {
                    var content = await response.Content.ReadAsStringAsync();
                    // Expects a quoted JSON string such as "..." as the body. An empty or null
                    // result skips loading, so the viewer stays empty.
                    string base64String = Newtonsoft.Json.JsonConvert.DeserializeObject<string>(content);
                    if (!string.IsNullOrEmpty(base64String))
                    {
                        // Runs later on the main thread, after GetMedicalREportNew has returned. A
                        // decode failure leaves Pdfbytes null. A viewer failure happens after
                        // Pdfbytes is set.
                        Device.BeginInvokeOnMainThread(() =>
                        {
                            try
                            {
                                byte[] bytes = Convert.FromBase64String(base64String);
                                this.Pdfbytes = bytes;
                                this.PdfDocumentStream = new MemoryStream(bytes);
                                this.pdfViewerControl.LoadDocument(this.PdfDocumentStream);
                                this.PdfDocumentStream.Flush();
                            }
                            catch (Exception ex)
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
                LoderClass.closeloader(new MyPopupPage());
                await DisplayAlert(Messages.AlertMessage, Messages.connectionErrorDescr, Messages.OK);
            }
        }

        public void GetMedicalREportNewDummy()
        {
            // Uses the same constant as the appointment slip page. It must deserialize to a base64
            // string for anything to load.
            var Data = CommonClass.Constants.cvaprint;
            string base64String = Newtonsoft.Json.JsonConvert.DeserializeObject<string>(Data);
            if (!string.IsNullOrEmpty(base64String))
            {
                Device.BeginInvokeOnMainThread(() =>
                {
                    try
                    {
                        byte[] bytes = Convert.FromBase64String(base64String);
                        this.Pdfbytes = bytes;
                        this.PdfDocumentStream = new MemoryStream(bytes);
                        this.pdfViewerControl.LoadDocument(this.PdfDocumentStream);
                        this.PdfDocumentStream.Flush();
                    }
                    catch (Exception ex)
                    {


                    }
                });
            }
        }
        /// <summary>
        /// Consumes the hardware back press, so this page stays open.
        /// </summary>
        protected override bool OnBackButtonPressed()
        {
            return true;
        }
        private async void ToolbarItem_Clicked(object sender, EventArgs e)
        {
            if (Pdfbytes == null)
                return;

            // Names use a seconds timestamp, so a second share in the same second overwrites the
            // earlier cached file.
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
