using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using System.Text;
using Newtonsoft.Json;
using PelriNo.Models;
using Xamarin.Essentials;
using Xamarin.Forms;

namespace PelriNo.Views
{
    public partial class RefillMasterPage : TabbedPage
    {
        private async void PlaceOrder_Clicked(object sender, System.EventArgs e)
        {
            if (NetworkCheckClass.NetworkStatus())
            {
                CommonClass.LoderClass.showloader(new MyPopupPage());
                Uri url = new Uri(App.BaseUrl + "/api/Common/SubmitRefillOrder");

                try
                {
                    DateTime? Collectiondate = null;
                    Submit_Medication_OrderandDrug Order_ = new Submit_Medication_OrderandDrug();
                    MEDICATION_REFILL_ORDER_OM MedicationRefillOrder = new MEDICATION_REFILL_ORDER_OM();
                    List<REFILL_DRUG_OM> lstRefillDrug = new List<REFILL_DRUG_OM>();

                    var RequestID = DateTime.Now.ToString("yyyyMMdd");
                    var Date_Time = DateTime.Now.ToString("dd/MM/yyyy hh:mm:ss");
                    lstRefillDrug = selectedList.Select(x => new REFILL_DRUG_OM()
                    {
                        PRESCRIPTION_ID = x.RX_ID,
                        DRUG_CODE = x.DRUG_CODE,
                        ITEM_ID = x.RX_ITEM_ID,
                    }).ToList();
                    MedicationRefillOrder.PATNO = PATNO;
                    MedicationRefillOrder.ORDER_STATUS = 1;
                    MedicationRefillOrder.COLLECTION_DATE = CollectionDate.IsVisible ? (DateTime?)CollectionDate.Date : Collectiondate;
                    MedicationRefillOrder.MOBILE_NO_1 = TxtMob1.Text;
                    MedicationRefillOrder.MOBILE_NO_2 = TxtMob2.Text;
                    MedicationRefillOrder.CITY = (PickeSamsaCity.SelectedIndex == -1) ? (int?)0 : (int?)LookupCityList[PickeSamsaCity.SelectedIndex].CITY_ID;
                    MedicationRefillOrder.LOCATION = LocationList[PickerLocation.SelectedIndex].LocationName;

                    var pickupLId = "0";
                    if (PickerLocation.Items[PickerLocation.SelectedIndex] == "Inside Riyadh")
                    {
                        pickupLId = PrimarycareList[PickerPickupLocation.SelectedIndex].LOC_ID.ToString() == "2" ?
                            PickupLocationList[PickerPickupLocation.SelectedIndex].LOC_ID :
                            PrimarycareList[PickerPickupLocation.SelectedIndex].LOC_ID.ToString();
                    }
                    MedicationRefillOrder.PICKUP_LOCATION = pickupLId;
                    MedicationRefillOrder.REQUEST_ID = Convert.ToInt64(RequestID);
                    MedicationRefillOrder.SOURCE_REFILL = 2;
                    Order_.REFILL_DRUG = lstRefillDrug;
                    Order_.MEDICATION_REFILL_ORDER = MedicationRefillOrder;
                    var json_ = new JsonSerializerSettings
                    {
                        DateTimeZoneHandling = DateTimeZoneHandling.Utc
                    };
                    var json = new StringContent(JsonConvert.SerializeObject(Order_, json_), Encoding.UTF8, "application/json");

                    HttpResponseMessage result = null;                    
                    result = await Apiclient.PostAsync(url, json);
                    {
                        CommonClass.LoderClass.closeloader(new MyPopupPage());

                        if (result.IsSuccessStatusCode)
                        {
                            var clientResponse = await result.Content.ReadAsStringAsync();
                            var response = JsonConvert.DeserializeObject<string>(clientResponse);

                            if (response == "Success")
                            {
                                await DisplayAlert("Successful Message", "Order Placed Successfully", Messages.OK);

                                if(MedicationRefillOrder.LOCATION == "Outside Riyadh")
                                {
                                    Load_Refill(PATNO, "");
                                }
                                else if (PickerPrimarycare.SelectedIndex != -1)
                                {
                                    var pickupLid = PickupLocationList[PickerPrimarycare.SelectedIndex].LOC_ID;
                                    var locId = PrimarycareList[PickerPickupLocation.SelectedIndex].LOC_ID;
                                    if (pickupLid == "9")
                                        Load_Refill(PATNO, pickupLid);                                   
                                    else
                                        Load_Refill(PATNO, locId);                                    
                                    EnableOrderButton();
                                }

                                PlaceOrder.IsEnabled = false;
                                GetRefillOrderList(PATNO);
                            }
                            else
                            {
                                await DisplayAlert(Messages.successalert, "Order failed to Submit.Try again later...", Messages.OK);
                            }
                        }
                        else
                        {
                            CommonClass.LoderClass.closeloader(new MyPopupPage());
                            await DisplayAlert(Messages.AlertMessage, Messages.UnexpectedError, Messages.OK);
                        }

                    }
                }
                catch (Exception ex)
                {
                    await DisplayAlert(Messages.AlertMessage, ex.ToString(), Messages.OK);
                }
            }
            else
            {
                await DisplayAlert(Messages.AlertMessage, Messages.InternetConnection, Messages.OK);
            }
        }

        public bool IsMobile_Valid(string mob)
        {
            return (mob != null && mob.IndexOf("05") == 0 && mob.Length == 10);
        }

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

        private void TxtMob1_Completed(object sender, System.EventArgs e)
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

        private void TxtMob2_Completed(object sender, System.EventArgs e)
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

        #region "Pickup Location Methods"

        public void VisibilityOutsideRiyadh() {
            PickeSamsaCity.IsVisible = true;
            PickeSamsaCity.SelectedIndex = -1;
            CollectionDate.IsVisible = false;
            PickerPickupLocation.IsVisible = false;
            PickerPrimarycare.IsVisible = false;
        }

        public void VisibilityInsideRiyadh() {
            CollectionDate.IsVisible = true;
            PickerPickupLocation.IsVisible = true;
            PickerPickupLocation.SelectedIndex = -1;
            PickeSamsaCity.IsVisible = false;
            PickerPrimarycare.IsVisible = false;
        }

        #endregion

        private void ListviewRefill_ItemSelected(object sender, SelectedItemChangedEventArgs e)
        {
            (e.SelectedItem as OP_RX_DETL).IsChecked = true;
            RefillList[e.SelectedItemIndex].IsChecked = true;
            ListviewRefill.BeginRefresh();
            ListviewRefill.ItemsSource = RefillList;
            ListviewRefill.EndRefresh();
        }

        private void CheckBox_CheckedChanged_1(object sender, CheckedChangedEventArgs e)
        {
        }

        private void CollectionRefillOrder_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            var lastselectedItem = new OP_RX_DETL();
            lastselectedItem = e.PreviousSelection.FirstOrDefault() as OP_RX_DETL;

            var selectedItem = e.CurrentSelection.FirstOrDefault() as OP_RX_DETL;
            if (selectedItem != null && selectedItem.ExpiredWithBalance == "1")
            {
                DisplayAlert(Messages.AlertMessage, "Expired with balance", Messages.OK);
                return;
            }
        }

        private void lDemandView_Scrolled(object sender, ScrolledEventArgs e)
        {

        }
    }
}
