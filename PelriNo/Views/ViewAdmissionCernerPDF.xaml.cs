/*
 * Shows an admission PDF, chosen by patient number and episode id, in a viewer page that the
 * hardware back button cannot close. The constructor fixes both values in properties with private
 * setters, and each appearance of the page rechecks the network and runs GetAdmission.
 * GetAdmission builds the query from those properties, reads a JSON-wrapped base64 string, decodes
 * it and hands a memory stream of the bytes to the viewer on the main thread. Any error becomes an
 * alert.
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
    public partial class ViewAdmissionCernerPDF : ContentPage
    {
        CookieContainer Cookies;
        HttpClient Apiclient;
        MemoryStream PdfDocumentStream;
        public string MRN { get; private set; }
        public string  EPISODE_ID { get; private set; }
        public ViewAdmissionCernerPDF(string PATNO, string EPISODEID)
        {
            InitializeComponent();
            pdfViewerControl.Toolbar.SetToolbarItemVisibility("save", false);
            pdfViewerControl.Toolbar.SetToolbarItemVisibility("bookmark", false);
            // Both values come from the IHttpClientService registered with DependencyService.
            Cookies = DependencyService.Get<IHttpClientService>().Cookies;
            Apiclient = DependencyService.Get<IHttpClientService>().Client;
            MRN = PATNO;
            EPISODE_ID = EPISODEID;
           
        }
        protected override async void OnAppearing()
        {
            base.OnAppearing();
            if (NetworkCheckClass.NetworkStatus())
            {
                // This runs on every appearance, so returning to this page fetches the PDF again.
                await GetAdmission();
            }
            else
            {
                await DisplayAlert(Messages.AlertMessage, Messages.InternetConnection, Messages.OK);
            }
        }

        protected override bool OnBackButtonPressed()
        {
            return true;
        }
        public async Task GetAdmission()
        {
            try
            {
                LoderClass.showloader(new MyPopupPage());
                Uri requestUri = new Uri(App.BaseUrl + "/api/Common/GetAdmissionsPDF?patno="+MRN+"&EPISODE_ID="+ EPISODE_ID);
                HttpResponseMessage response = await Apiclient.GetAsync(requestUri);
                // This line is reached only when GetAsync returns; a thrown request error skips
                // it, which is why the catch also closes the loader.
                LoderClass.closeloader(new MyPopupPage());
                if (response.IsSuccessStatusCode)
                {
                string content = await response.Content.ReadAsStringAsync();
                // Deserializing the quoted JSON body gives plain base64 text; a null or empty
                // result loads nothing and shows no alert.
                string base64String = JsonConvert.DeserializeObject<string>(content);
                if (!string.IsNullOrEmpty(base64String))
                {
                    // Malformed base64 throws FormatException here, and the catch reports it as a
                    // connection error.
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
            catch (Exception ex)
            {
                LoderClass.closeloader(new MyPopupPage());
                await DisplayAlert(Messages.AlertMessage, Messages.connectionErrorDescr, Messages.OK);
            }
        }
    }
}
