/*
 * Shows one patient's transport form PDF in a viewer page that ignores the hardware back button.
 * The constructor saves the patient number and name in static properties shared by all instances,
 * and every time the page appears OnAppearing checks the network and passes them to
 * GetTransportForm. That method fetches a JSON string of base64 text, decodes it and loads the
 * bytes into the viewer on the main thread, turning any failure into an alert.
 */
using Newtonsoft.Json;
using PelriNo.CommonClass;
using System;
using System.Net;
using System.Net.Http;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Syncfusion.SfPdfViewer.XForms;
using System.IO;
using System.Threading.Tasks;

namespace PelriNo.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class TransportForm : ContentPage
    {
        CookieContainer Cookies;
        HttpClient Apiclient;
        MemoryStream PdfDocumentStream;
        public static string PATNUM { get; set; }
        public static string PATNAME { get; set; }
        public TransportForm(string PATNO, string NAME)
        {
            InitializeComponent();
            // Hides the viewer's save and bookmark toolbar items.
            pdfViewerControl.Toolbar.SetToolbarItemVisibility("save", false);
            pdfViewerControl.Toolbar.SetToolbarItemVisibility("bookmark", false);
            Cookies = DependencyService.Get<IHttpClientService>().Cookies;
            Apiclient = DependencyService.Get<IHttpClientService>().Client;
            PATNUM = PATNO;
            PATNAME= NAME;

        }
        protected override async void OnAppearing()
        {
            base.OnAppearing();
            if (NetworkCheckClass.NetworkStatus())
            {
                await GetTransportForm(PATNUM, PATNAME);
            }
            else
            {
                await DisplayAlert(Messages.AlertMessage, Messages.InternetConnection, Messages.OK);
            }
        }

        protected override bool OnBackButtonPressed()
        {
            // Returning true consumes the back press, so the page stays open.
            return true;
        }
        public async Task GetTransportForm(string PATNUM,string PATNAME)
        {
            try
            {

                LoderClass.showloader(new MyPopupPage());
                Uri requestUri = new Uri(App.BaseUrl + "/api/Common/GetTransportFormPDF?patno=" + PATNUM + "&PatEnName="+PATNAME);
                    HttpResponseMessage response = await Apiclient.GetAsync(requestUri);
                    // The loader is closed once a response arrives, whatever its status; if
                    // GetAsync throws, this line is skipped and the catch closes the loader
                    // instead.
                    LoderClass.closeloader(new MyPopupPage());
                    if (response.IsSuccessStatusCode)
                    {
                        string content = await response.Content.ReadAsStringAsync();
                       // The body is a JSON string literal, so this yields the base64 text; a null
                       // or empty result skips loading and shows no alert.
                       string base64String = JsonConvert.DeserializeObject<string>(content);
                        if (!string.IsNullOrEmpty(base64String))
                        {
                            byte[] bytes = Convert.FromBase64String(base64String);
                            // The viewer is updated only on the main thread.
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
            catch (Exception ex)
            {
                // Network failures, bad JSON and invalid base64 all end here.
                LoderClass.closeloader(new MyPopupPage());
                await DisplayAlert(Messages.AlertMessage, Messages.connectionErrorDescr, Messages.OK);
            }
        }
    }
}
