/*
 * Shows the result text of one lab order on a modal page. The constructor takes the shared cookie
 * container and HTTP client from the dependency service and, if the network is up, starts a fetch
 * for the selected order and patient; otherwise it only alerts. The fetch shows a loader,
 * deserializes the returned list into resultTexts and joins each entry's TEXT into the label. The
 * toolbar item closes the page.
 */
using Newtonsoft.Json;
using PelriNo.CommonClass;
using PelriNo.Models;
using System;
using System.Collections.Generic;
using System.Net;
using System.Net.Http;
using System.Text;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace PelriNo.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class LabDetailPage : ContentPage
    {
        public List<getLabTestResultText> resultTexts{ get; private set; }
        CookieContainer Cookies;
        HttpClient Apiclient;
        public LabDetailPage(OBR_CDR SelectedLab)
        {
            InitializeComponent();
            Cookies = DependencyService.Get<IHttpClientService>().Cookies;
            Apiclient = DependencyService.Get<IHttpClientService>().Client;
            // The label stays empty until a fetch returns at least one line.
            lblDose.Text = "";
            if (NetworkCheckClass.NetworkStatus())
            {
                // The constructor does not wait for this async void call, so the page appears
                // while the loader covers the request.
                GetLabTestResultText(SelectedLab.ORDER_NO, SelectedLab.PATIENT_NO);
            }
            else
            {
                DisplayAlert(Messages.AlertMessage, Messages.InternetConnection, Messages.OK);
            }
        }

        public async void GetLabTestResultText(string ORDER_NO, string PATNO)
        {
            StringBuilder builder = new StringBuilder();
            LoderClass.showloader(new MyPopupPage());
            // Patient and order numbers go into the query string as given.
            Uri callUri = new Uri(App.BaseUrl + "/api/Common/getLabTestResultText?PATNO="+ PATNO + "&ORDER_NO="+ ORDER_NO);
            HttpResponseMessage response;
            try
            {
                response = await Apiclient.GetAsync(callUri);
            }
            catch (Exception)
            {
                LoderClass.closeloader(new MyPopupPage());
                await DisplayAlert(Messages.AlertMessage, Messages.UnexpectedError, Messages.OK);
                return;
            }
            LoderClass.closeloader(new MyPopupPage());
            if (response.IsSuccessStatusCode)
            {
                var result = await response.Content.ReadAsStringAsync();

                resultTexts = JsonConvert.DeserializeObject<List<getLabTestResultText>>(result);
                // An empty list leaves the label blank, with no alert.
                if(resultTexts.Count>0)
                {
               foreach (var line in resultTexts)
               {
                 // Each TEXT gets its own line, so entries "A" and "B" give "A", a line break,
                 // "B", a line break.
                 builder.AppendLine(line.TEXT);
               }
                    // The label is set on the UI thread.
                    Device.BeginInvokeOnMainThread(() =>
                    {
                     lblDose.Text = builder.ToString();
                    });
                }
            }
            else
            {
                LoderClass.closeloader(new MyPopupPage());
                await DisplayAlert(Messages.AlertMessage, Messages.UnexpectedError, Messages.OK);
            }
        }

        private async void ToolbarItem_Clicked(object sender, EventArgs e)
        {
            if (!NetworkCheckClass.NetworkStatus())
            {
                await DisplayAlert(Messages.AlertMessage, Messages.InternetConnection, Messages.OK);
            }
            // The page is popped whether or not the network check passed; the alert only informs.
            await Navigation.PopModalAsync();
        }
    }
}
