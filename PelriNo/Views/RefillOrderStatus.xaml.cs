/*
 * Shows one medication refill order and the drugs in it. The constructor fills the labels from the
 * given order, picking English or Arabic text by the current culture name. If the network check
 * passes, it then starts a fetch of the order's drugs by SEQID without awaiting it. The fetch
 * shows a loader popup and calls the API through the HttpClient from the dependency service. It
 * then binds the deserialized list to the list view on the main thread, sizing the view from the
 * row count.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Xamarin.Auth;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using PelriNo.Models;
using PelriNo.CommonClass;
using Newtonsoft.Json;
using System.Net;
using System.Net.Http;
using System.Net.Http.Headers;

namespace PelriNo.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class RefillOrderStatus : ContentPage
    {
        /// <summary>
        /// Cookies and Apiclient come from the IHttpClientService registered with
        /// DependencyService, so requests here use whatever client and cookie container that
        /// service holds.
        /// </summary>
        CookieContainer Cookies;
        HttpClient Apiclient;
        StringBuilder sb = new StringBuilder();
        public RefillOrderStatus(MEDICATION_REFILL_ORDER_Info Item)
        {
            InitializeComponent();
            Cookies = DependencyService.Get<IHttpClientService>().Cookies;
            Apiclient = DependencyService.Get<IHttpClientService>().Client;
            lblRequestId.Text = "";
            lblLocation.Text = "";
            lblCollectionDate.Text = "";
            lblFirstMobile.Text = "";
            lblSecondMobile.Text = "";
            lblCityName.Text = "";
            lblRequestId.Text = Item.REQUEST_ID.ToString();
            // Only the exact string "Inside Riyadh" counts as inside; any other value, including
            // null, is shown as outside.
            lblLocation.Text = Item.LOCATION == "Inside Riyadh" ? Messages.InSideRiyadh : Messages.OutSideRiyadh;
            // COLLECTION_DATE is nullable; null shows "--", otherwise the date is formatted as a
            // short date in the current culture.
            lblCollectionDate.Text = Item.COLLECTION_DATE == null ? "--" : Item.COLLECTION_DATE.Value.ToShortDateString();
            lblFirstMobile.Text = Item.MOBILE_NO_1;
            lblSecondMobile.Text = Item.MOBILE_NO_2;
            // The city stays "--" unless the outside branch below replaces it.
            lblCityName.Text = "--";
            if (Item.LOCATION == "Inside Riyadh")
            {
                // Only a culture name of exactly "en" picks English, so "ar" or even "en-US" gets
                // LOC_ARDESC.
                var PickLoc = Xamarin.Forms.Localization.Current.CurrentCultureInfo.ToString() == "en" ? Item.LOC_DESC : Item.LOC_ARDESC;
                // PICKUP_LOCATION "1" picks one message pair and any other value picks the primary
                // care pair; in each, the Ramadan text is set first and overwritten when
                // ISRAMADANTIME is false.
                if (Item.PICKUP_LOCATION == "1")
                {
                    lblFooterMsg.Text = Messages.confirmedinsideRamadan.Replace("[PickUpLoc]", PickLoc);
                    if (!Item.ISRAMADANTIME)
                    {
                        lblFooterMsg.Text = Messages.confirmedinside.Replace("[PickUpLoc]", PickLoc);
                    }
                }
                else
                {
                    lblFooterMsg.Text = Messages.confirmedinsidePrimeryCareRamadan.Replace("[PickUpLoc]", PickLoc);
                    if (!Item.ISRAMADANTIME)
                    {
                        lblFooterMsg.Text = Messages.confirmedinsidePrimeryCare.Replace("[PickUpLoc]", PickLoc);
                    }
                }
                lblFooterMsg.Text = "";
            }
            else
            {
                // Same culture rule as above: "en" gives CITY_ENG, anything else CITY_ARAB.
                lblCityName.Text = Xamarin.Forms.Localization.Current.CurrentCultureInfo.ToString() == "en" ? Item.CITY_ENG : Item.CITY_ARAB;
                lblFooterMsg.Text = Messages.confirmedoutside;
            }
            // A constructor cannot await, so the alert is fired without waiting and the drug list
            // is never requested.
            if (!NetworkCheckClass.NetworkStatus())
            {
                DisplayAlert(Messages.AlertMessage, Messages.InternetConnection, Messages.OK);
                return;
            }
            // Not awaited: the page finishes constructing while the request runs in the
            // background.
            GetAllRefillMedicationRequested(Item);
        }
        /// <summary>
        /// Is async void, so callers cannot await it. Only the GetAsync call is inside the try, so
        /// an exception in reading or deserializing the body escapes without an alert.
        /// </summary>
        public async void GetAllRefillMedicationRequested(MEDICATION_REFILL_ORDER_Info Item)
        {
            LoderClass.showloader(new MyPopupPage());
            Uri uri = new Uri(App.BaseUrl + "/api/Refill/Get_REFILL_DRUG?SEQID=" + Item.SEQID.ToString());

            HttpResponseMessage response;
            // A failed request, such as a timeout or DNS error, closes the loader, alerts and
            // returns before response is read.
            try
            {
                response = await Apiclient.GetAsync(uri);
            }
            catch (Exception)
            {
                LoderClass.closeloader(new MyPopupPage());
                await DisplayAlert(Messages.AlertMessage, Messages.UnexpectedError, Messages.OK);
                return;
            }
            LoderClass.closeloader(new MyPopupPage());
            // A non-success status code shows the generic error and leaves the list view
            // unchanged.
            if (response.IsSuccessStatusCode)
            {
                var content = await response.Content.ReadAsStringAsync();
                var drugs = Newtonsoft.Json.JsonConvert.DeserializeObject<List<REFILL_DRUG_Info>>(content);
                // A null or empty result leaves the list view as it was, with no message.
                if (drugs != null && drugs.Count > 0)
                {
                    sb.Append(@"<html><head><style>
                        table {
                          font-family: arial, sans-serif;
                          border-collapse: collapse;
                          width: 100%;
                        }
                        th {
                          border-bottom: 2px solid #999;
                          text-align: left;
                          padding: 8px;
                          font-size: 16px;
                          font-wight: bold;
                        }
                        td {
                        font-size: 14px;
                        padding: 8px;
                        border-bottom: 1px solid #999;
                          
                        }
                        tr:nth-child(even) {
                          background-color: #dddddd;
                        }
                        </style></head><body>");
                    sb.Append("<table><thead><tr><td><b> " + Messages.GenericName + "</b></td><td><b> " + Messages.RefillStatus + "</b></td><td><b> " + Messages.cancelreason + "</b></td></tr></thead><tbody>");
                    foreach (var item in drugs)
                    {
                        var cultureName = Xamarin.Forms.Localization.Current.CurrentCultureInfo.ToString();
                        // Each item's STATUS is replaced with the localized text so the bound list
                        // view shows the right language.
                        var statusText = cultureName == "en" ? item.STATUS : item.STATUS_ARABIC;
                        item.STATUS = cultureName == "en" ? item.STATUS : item.STATUS_ARABIC;
                        // DRUG_STATUS 2 gets "N.A" as its cancel reason; any other status keeps
                        // the server's CANCEL_REASON.
                        item.CANCEL_REASON = (item.DRUG_STATUS==2)?"N.A": item.CANCEL_REASON;
                        if (item.DRUG_STATUS == 2)
                        {
                            sb.Append("<tr><td>" + item.DRUG_DESC + "</td><td>" + statusText + "</td><td>N.A</td></tr>");
                            item.CANCEL_REASON = "N.A";
                        }
                        else
                         sb.Append("<tr><td>" + item.DRUG_DESC + " </td><td>" + statusText + "</td> <td>"+ item.CANCEL_REASON +"</td></tr>");

                    }
                    sb.Append("</tbody></table></body></html>");
                    // UI properties are set on the main thread because this code resumes after an
                    // await. With 5 drugs the height becomes 38 × 5 = 190.
                    Device.BeginInvokeOnMainThread(() =>
                    {
                        var rowHeight = 38;
                        ListviewRefillOrder.HeightRequest = rowHeight * drugs.Count;
                        // Clearing ItemsSource first makes the list view drop its old items before
                        // binding the new list.
                        ListviewRefillOrder.ItemsSource = null;
                        ListviewRefillOrder.ItemsSource = drugs;


                    });

                }
            }
            else
            {
                LoderClass.closeloader(new MyPopupPage());
                await DisplayAlert(Messages.AlertMessage, Messages.UnexpectedError, Messages.OK);
            }
        
        }
 

        /// <summary>
        /// Returning true marks the hardware back press as handled, so it does not close this page.
        /// </summary>
        protected override bool OnBackButtonPressed()
        {
            return true;
        }

}
}
