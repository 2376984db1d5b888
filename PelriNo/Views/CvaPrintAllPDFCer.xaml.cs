/*
 * Fetches a patient's combined PDF as a base64 JSON string, decodes it and shows it in a PDF
 * viewer, with a toolbar action to share it as a file. The constructor taking a patient number
 * gets the shared HTTP client from the dependency service. OnAppearing, but only when the network
 * check passes, loads from the server or from a bundled constant depending on App.IsDummyPat. Both
 * loading paths store the decoded bytes in Pdfbytes, which the share handler writes to the cache
 * directory before opening the platform share sheet.
 */
using System;
using System.IO;
using System.Net;
using System.Net.Http;
using System.Threading.Tasks;
using Newtonsoft.Json;
using PelriNo.Models;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace PelriNo.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class CvaPrintAllPDFCer : ContentPage
    {
        CookieContainer Cookies;
        readonly HttpClient Apiclient;
        /// <summary>
        /// Used unencoded as the patno query value. It stays empty when the parameterless
        /// constructor is used.
        /// </summary>
        public string PATNUM { get; private set; } = "";
        MemoryStream PdfDocumentStream;
        /// <summary>
        /// Null until a base64 decode succeeds; the share handler does nothing while it is null.
        /// </summary>
        byte[] Pdfbytes;
        /// <summary>
        /// Leaves Apiclient unset and PATNUM empty; only the other constructor prepares the page
        /// for a server load.
        /// </summary>
        public CvaPrintAllPDFCer()
        {
            InitializeComponent();
        }
        public CvaPrintAllPDFCer(string PATNO)
        {
            InitializeComponent();

            // Hides the viewer's built-in save and bookmark buttons, so files leave the page only
            // through ToolbarItem_Clicked.
            this.pdfViewerControl.Toolbar.SetToolbarItemVisibility("save", false);
            this.pdfViewerControl.Toolbar.SetToolbarItemVisibility("bookmark", false);

            Cookies = DependencyService.Get<IHttpClientService>().Cookies;
            Apiclient = DependencyService.Get<IHttpClientService>().Client;
            PATNUM = PATNO;
        }
        /// <summary>
        /// Runs on every appearance, so returning to this page fetches and reloads the document
        /// again.
        /// </summary>
        protected async override void OnAppearing()
        {
            base.OnAppearing();
            if (NetworkCheckClass.NetworkStatus())
            {
                if (App.IsDummyPat)
                {
                    GetClinicalVisitDummy();
                }
                else
                {
                    await GetClinicalVisit();
                }
            }
            else
            {


                await DisplayAlert(Messages.AlertMessage, Messages.InternetConnection, Messages.OK);

            }

        }
        protected override bool OnBackButtonPressed()
        {
            return true;//to disable hardware back presses
        }
        public async Task GetClinicalVisit()
        {

            string base64String;

            try
            {
                PelriNo.CommonClass.LoderClass.showloader(new MyPopupPage());
                Uri webapiurl = new Uri(App.BaseUrl + "/api/Common/GetAllCVA_Print" + "?" + "patno=" + PATNUM);
                var response = await Apiclient.GetAsync(webapiurl);
                // The loader closes as soon as a response arrives, before the body is read. The
                // failure branch below closes it a second time.
                PelriNo.CommonClass.LoderClass.closeloader(new MyPopupPage());

                if (response.IsSuccessStatusCode)
                {
                    var content = await response.Content.ReadAsStringAsync();
                    // The body is a JSON-encoded string, so deserializing to string removes the
                    // quoting and escapes and yields raw base64. A null or empty result loads
                    // nothing and shows no alert.
                    base64String = JsonConvert.DeserializeObject<string>(content);
                    if (!string.IsNullOrEmpty(base64String))
                    {
                        // The viewer is a UI control, so decoding and loading run on the main
                        // thread. Errors there are swallowed. If the decode succeeds but
                        // LoadDocument fails, Pdfbytes is already set and can still be shared.
                        Device.BeginInvokeOnMainThread(() =>
                        {
                            try
                            {
                                byte[] bytes = System.Convert.FromBase64String(base64String);
                                Pdfbytes = bytes;
                                PdfDocumentStream = new MemoryStream(bytes);
                                pdfViewerControl.LoadDocument(PdfDocumentStream);
                                PdfDocumentStream.Flush();
                            }
                            catch (Exception ex)
                            {

                            }


                        });
                    }

                }
                else
                {
                    PelriNo.CommonClass.LoderClass.closeloader(new MyPopupPage());

                    await DisplayAlert(Messages.AlertMessage, Messages.UnexpectedError, Messages.OK);
                }
            }
            catch
            {
                // Any exception from the request or from reading the body ends here, including
                // timeouts and invalid JSON.
                PelriNo.CommonClass.LoderClass.closeloader(new MyPopupPage());
                await DisplayAlert(Messages.AlertMessage, Messages.connectionErrorDescr, Messages.OK);
            }

        }

        public void GetClinicalVisitDummy()
        {

            string base64String;


            // The bundled constant uses the same JSON-string form as the server response, so the
            // same decode steps apply.
            var content = PelriNo.CommonClass.Constants.cvaprint;
            base64String = JsonConvert.DeserializeObject<string>(content);
            if (!string.IsNullOrEmpty(base64String))
            {
                Device.BeginInvokeOnMainThread(() =>
                {
                    try
                    {
                        byte[] bytes = System.Convert.FromBase64String(base64String);
                        Pdfbytes = bytes;
                        PdfDocumentStream = new MemoryStream(bytes);
                        pdfViewerControl.LoadDocument(PdfDocumentStream);
                        PdfDocumentStream.Flush();
                    }
                    catch (Exception ex)
                    {

                    }


                });
            }





        }
        async void ToolbarItem_Clicked(object sender, EventArgs e)
        {
            if (Pdfbytes == null)
                return;
            // The timestamp has one-second resolution, so two shares within the same second write
            // to the same file and the second overwrites the first.
            string fileName = "filename" + DateTime.Now.ToString("yyyyMMddHHmmss") + ".pdf";
            var filePath = System.IO.Path.Combine(FileSystem.CacheDirectory, fileName);
            System.IO.File.WriteAllBytes(filePath, Pdfbytes);

            // The share sheet title comes from the page's Title.
            await Share.RequestAsync(new ShareFileRequest
            {
                Title = Title,
                File = new ShareFile(filePath)
            });
        }

    }
}
