/*
 * Handles the refill-order part of the tabbed page: it decides when Place Order may be pressed,
 * submits the order, and opens a refill PDF. EnableOrderButton re-checks the location pickers, the
 * selected medications and both mobile numbers, and each mobile entry handler calls it after
 * validating its field. PlaceOrder_Clicked first asks the server through IsRefillTiming whether
 * refills are allowed now. It then builds a MEDICATION_REFILL_ORDER_OM and a REFILL_DRUG_OM list
 * from selectedList and posts them as JSON. On a "Success" reply it clears the selection and
 * reloads the refill data. The two Visibility methods switch which inputs are shown for the inside
 * and outside location choices.
 */
using Newtonsoft.Json;
using PelriNo.CommonClass;
using PelriNo.Models;
using PelriNo.Services;
using Rg.Plugins.Popup.Contracts;
using Rg.Plugins.Popup.Extensions;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Net.Http;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace PelriNo.Views
{
    public partial class RefillMasterPageMatrixCer : Xamarin.Forms.TabbedPage
    {
        /// <summary>
        /// This Function Enable Place Order button
        /// </summary>
        public void EnableOrderButton()
        {
            // Starts disabled, so any check that fails simply leaves it off; only a branch whose
            // every condition holds turns it back on.
            PlaceOrder.IsEnabled = false;

            // Nothing is enabled until a location is chosen and at least one medication is in
            // selectedList.
            if (PickerLocation.SelectedIndex != -1)
            {
                if (selectedList.Count > 0)
                {
                    #region Inside of Riyadh
                    if (LocationList[PickerLocation.SelectedIndex].LocationName == Messages.InSideRiyadh)
                    {
                        // VisibilityInsideRiyadh sets this picker to index 0 while hiding it, so
                        // after that call this check passes without user input.
                        if (PickerPickupLocation.SelectedIndex != -1)
                        {
                            // Because of this early return, both branches below end up needing the
                            // same things: a primary-care choice and two valid mobile numbers.
                            if (PickerPrimarycare.SelectedIndex == -1)
                            {
                                return;
                            }

                            if (PrimarycareList[PickerPickupLocation.SelectedIndex].LOC_ID.ToString() == "2")
                            {
                                if (PickerPrimarycare.SelectedIndex != -1)
                                {
                                    CollectionDate.Date.ToString("dd MMMM yyyy");
                                    if (IsMobile_Valid(TxtMob1.Text) && IsMobile_Valid(TxtMob2.Text))
                                    {
                                        PlaceOrder.IsEnabled = true;
                                    }
                                }
                            }
                            else
                            {
                                CollectionDate.Date.ToString("dd MMMM yyyy");
                                if (IsMobile_Valid(TxtMob1.Text) && IsMobile_Valid(TxtMob2.Text) && PickerPrimarycare.SelectedIndex != -1)
                                {
                                    PlaceOrder.IsEnabled = true;
                                }
                            }
                        }
                    }
                    #endregion

                    #region Outside of Riyadh
                    // The outside case needs only a city choice and two valid mobile numbers;
                    // collection date and pickup pickers are not consulted.
                    if (LocationList[PickerLocation.SelectedIndex].LocationName == Messages.OutSideRiyadh)
                    {
                        if (PickeSamsaCity.SelectedIndex != -1 && IsMobile_Valid(TxtMob1.Text) && IsMobile_Valid(TxtMob2.Text))
                        {
                            PlaceOrder.IsEnabled = true;
                        }
                    }
                    #endregion
                }
            }
        }

        private async void PlaceOrder_Clicked(object sender, EventArgs e)
        {
            // The connectivity check comes first; when offline, no server call is made and only
            // the InternetConnection alert is shown.
            if (NetworkCheckClass.NetworkStatus())
            {
                // IsRefillTiming also returns true when the call throws or the status is not a
                // success, so only an explicit false from the server blocks the order here.
                var IstimeOK = await IsRefillTiming();

                if (!IstimeOK)
                {
                    await this.DisplayAlert(Messages.AlertMessage, Messages.RefillTimeC, Messages.OK);
                    return;
                }
                LoderClass.showloader(new MyPopupPage());
                var SubmitRefillOrder_URL = new Uri(App.BaseUrl + "/api/Common/SubmitRefillOrder");
                try
                {
                    // Sets en-GB on the current thread before any date text is built below, so the
                    // "/" separators in the formats come out as slashes.
                    Thread.CurrentThread.CurrentCulture = new CultureInfo("en-GB");

                    DateTime? Collectiondate = null;

                    Submit_Medication_OrderandDrug submit = new Submit_Medication_OrderandDrug();
                    MEDICATION_REFILL_ORDER_OM Odr = new MEDICATION_REFILL_ORDER_OM();

                    List<REFILL_DRUG_OM> DrugList = new List<REFILL_DRUG_OM>();
                    // An eight-digit yyyyMMdd string that Convert.ToInt64 later turns into
                    // REQUEST_ID, so all orders placed on the same day carry the same value.
                    var reqID = DateTime.Now.ToString("yyyyMMdd");
                    var CurrentTime = DateTime.Now.ToString("dd/MM/yyyy hh:mm:ss");

                    // Each selected medication becomes one drug row: RX_ID as the prescription,
                    // RX_ITEM_ID as the item and FORMULARY_NAME as the description.
                    DrugList = selectedList.Select(x => new REFILL_DRUG_OM()
                    {
                        PRESCRIPTION_ID = x.RX_ID,
                        DRUG_CODE = x.DRUG_CODE,
                        ITEM_ID = x.RX_ITEM_ID,
                        DRUG_RABET_DESCRIPTION = x.FORMULARY_NAME
                    }).ToList();


                    Odr.PATNO = this.PATNO;
                    Odr.ORDER_STATUS = 1;
                    // The date picker is visible only in the inside mode, so outside orders send a
                    // null collection date.
                    Odr.COLLECTION_DATE = CollectionDate.IsVisible ? CollectionDate.Date : Collectiondate;
                    // Carries the same picked date as yyyyMMdd text, or an empty string when the
                    // picker is hidden.
                    Odr.PHARMACY_NAME = CollectionDate.IsVisible ? CollectionDate.Date.ToString("yyyyMMdd") : "";
                    Odr.MOBILE_NO_1 = TxtMob1.Text;
                    Odr.MOBILE_NO_2 = TxtMob2.Text;
                    // Sends 0 when no city is picked, which is the normal case for inside orders
                    // because VisibilityInsideRiyadh hides the city picker.
                    Odr.CITY = PickeSamsaCity.SelectedIndex == -1 ? 0 : (long?)LookupCityList[PickeSamsaCity.SelectedIndex].CITY_ID;

                    // LocationValue "1" maps to the inside text; any other value maps to the
                    // outside text.
                    Odr.LOCATION = LocationList[PickerLocation.SelectedIndex].LocationValue == "1" ? "Inside Riyadh" : "Outside Riyadh";

                    string PickupLocationID = "0";

                    // Only the inside choice sets a pickup location, taken from PickupLocationList
                    // at the primary-care picker's index; outside orders keep "0".
                    if (PickerLocation.Items[PickerLocation.SelectedIndex] == Messages.InSideRiyadh)
                    {
                        PickupLocationID = PickupLocationList[PickerPrimarycare.SelectedIndex].LOC_ID;
                    }

                    Odr.PICKUP_LOCATION = PickupLocationID;

                    Odr.REQUEST_ID = Convert.ToInt64(reqID);
                    Odr.SOURCE_REFILL = 2;

                    submit.REFILL_DRUG = DrugList;
                    submit.MEDICATION_REFILL_ORDER = Odr;

                    // Local handling writes the DateTime values as local time with the device's
                    // offset.
                    var Settings = new JsonSerializerSettings
                    {
                        DateTimeZoneHandling = DateTimeZoneHandling.Local
                    };
                    var content = new StringContent(JsonConvert.SerializeObject(submit, Settings), Encoding.UTF8, "application/json");

                    LoderClass.closeloader(new MyPopupPage());

                    HttpResponseMessage response = null;

                    response = await Apiclient.PostAsync(SubmitRefillOrder_URL, content);

                    LoderClass.closeloader(new MyPopupPage());
                    if (response.IsSuccessStatusCode)
                    {
                        string result = await response.Content.ReadAsStringAsync();
                        // The body is expected to be a JSON string literal, which is deserialized
                        // and compared with "Success".
                        var status = JsonConvert.DeserializeObject<string>(result);
                        if (status == "Success")
                        {
                            // Clears the selection by assigning a fresh collection, so the next
                            // order starts with no medications chosen.
                            selectedList = new System.Collections.ObjectModel.ObservableCollection<PharmacyMedication>();
                            // The App.ISCORONA flag only decides which success message appears;
                            // both paths then reload the refills, disable the button and refresh
                            // the order list.
                            if (App.ISCORONA == "true")
                            {
                                await DisplayAlert(Messages.successalert, Messages.CoronaMsg, Messages.OK);

                                Load_Refill(PATNO, "");
                                this.PlaceOrder.IsEnabled = false;
                                GetRefillOrderList(PATNO);

                            }
                            else
                            {
                                await DisplayAlert(Messages.successalert, Messages.TransactionSuccess, Messages.OK);
                                Load_Refill(PATNO, "");
                                this.PlaceOrder.IsEnabled = false;
                                GetRefillOrderList(PATNO);
                            }


                        }
                        else
                        {
                            // Reached when the server answers with a success status but a body
                            // other than "Success".
                            await DisplayAlert(Messages.successalert, Messages.TransactionFailed, Messages.OK);
                        }
                    }
                    else
                    {
                        LoderClass.closeloader(new MyPopupPage());
                        await this.DisplayAlert(Messages.AlertMessage, Messages.UnexpectedError, Messages.OK);
                    }
                }
                catch (Exception ex)
                {
                    // Any exception thrown while building the order, posting it or reading the
                    // reply ends here with the generic error alert.
                    LoderClass.closeloader(new MyPopupPage());
                    await this.DisplayAlert(Messages.AlertMessage, Messages.UnexpectedError, Messages.OK);
                }
            }
            else
            {
                await this.DisplayAlert(Messages.AlertMessage, Messages.InternetConnection, Messages.OK);
            }
        }


        /// <summary>
        /// show Outside riyadh secttion
        /// </summary>
        public void VisibilityOutsideRiyadh()
        {
            // Resetting the city to -1 makes the user choose again, so EnableOrderButton keeps the
            // button off until a city is picked.
            PickeSamsaCity.IsVisible = true;
            PickeSamsaCity.SelectedIndex = -1;
            CollectionDate.IsVisible = false;
            PickerPickupLocation.IsVisible = false;
            PickerPrimarycare.IsVisible = false;

        }

        /// <summary>
        /// Show the Inside Riyadh Section
        /// </summary>
        public void VisibilityInsideRiyadh()
        {
            CollectionDate.IsVisible = true;
            PickerPickupLocation.IsVisible = false;
            PickerPickupLocation.SelectedIndex = 0;
            PickeSamsaCity.IsVisible = false;
            PickerPrimarycare.IsVisible = true;
        }

        /// <summary>
        /// Mobile number validation
        /// </summary>
        /// <param name="mob"></param>
        /// <returns></returns>
        public bool IsMobile_Valid(string mob)
        {

            // Only the prefix and the length are checked; for example, "0512345678" passes, while
            // "512345678" (no leading 0) and "05123456789" (11 characters) fail.
            return (mob != null && mob.IndexOf("05") == 0 && mob.Length == 10);
        }     

        /// <summary>
        /// Leaving the field with an invalid number wipes it and shows the error label; the button
        /// state is then recomputed, and an empty field keeps it disabled.
        /// </summary>
        private void TxtMob1_Unfocused(object sender, FocusEventArgs e)
        {
            ErrorMob1.IsVisible = false;


            if (!IsMobile_Valid(TxtMob1.Text))
            {
                TxtMob1.Text = "";
                ErrorMob1.IsVisible = true;

            }

            EnableOrderButton();
        }

        private void TxtMob2_Unfocused(object sender, FocusEventArgs e)
        {
            ErrorMob2.IsVisible = false;
            if (!IsMobile_Valid(TxtMob2.Text))
            {
                TxtMob2.Text = "";
                ErrorMob2.IsVisible = true;

            }

            EnableOrderButton();
        }

        /// <summary>
        /// Unlike the unfocus handler, pressing the completion key on an invalid number also puts
        /// the focus back into the field so it can be re-entered.
        /// </summary>
        private void TxtMob1_Completed(object sender, EventArgs e)
        {
            ErrorMob1.IsVisible = false;


            if (!IsMobile_Valid(TxtMob1.Text))
            {
                TxtMob1.Text = "";
                TxtMob1.Focus();
                ErrorMob1.IsVisible = true;
            }
            EnableOrderButton();
        }

        private void TxtMob2_Completed(object sender, EventArgs e)
        {
            ErrorMob2.IsVisible = false;
            if (!IsMobile_Valid(TxtMob2.Text))
            {

                TxtMob2.Text = "";
                TxtMob2.Focus();
                ErrorMob2.IsVisible = true;
            }

            EnableOrderButton();
        }

        public async Task<bool> IsRefillTiming()
        {
            // Starts as true, so a failed request is treated as "allowed" rather than blocking the
            // order.
            bool IstimeOK = true;
            var refillTimingUri = new Uri(App.BaseUrl + "/api/Common/IsRefillTiming");
            HttpResponseMessage response;
            try
            {
                response = await Apiclient.GetAsync(refillTimingUri);
            }
            catch (Exception)
            {
                return IstimeOK;
            }
            if (response.IsSuccessStatusCode)
            {
                // The reply body is read as a JSON boolean; a non-success status skips this and
                // keeps true.
                IstimeOK = JsonConvert.DeserializeObject<bool>(await response.Content.ReadAsStringAsync());

            }
            return IstimeOK;
        }

        /// <summary>
        /// The button's CommandParameter carries the sequence id that ViewRefilPDF is opened with.
        /// </summary>
        private void Button_Clicked(object sender, EventArgs e)
        {
            if (!NetworkCheckClass.NetworkStatus())
            {
                DisplayAlert(Messages.AlertMessage, Messages.InternetConnection, Messages.OK);
                return;
            }
            Button button = (Button)sender;
            if (button.CommandParameter != null)
            {
                string seqid = button.CommandParameter.ToString();
                // Pushes the PDF page only when a ViewRefilPDF is not already on top of the stack,
                // so repeated taps do not stack duplicate pages.
                if (Navigation.NavigationStack.Count == 0 || Navigation.NavigationStack.Last().GetType() != typeof(ViewRefilPDF))
                {
                    Navigation.PushAsync(new ViewRefilPDF(seqid));
                }
            }
            else
            {
                DisplayAlert(Messages.Text_Comment, "Cannot find SEQID", Messages.OK);
            }


        }
    }
}
