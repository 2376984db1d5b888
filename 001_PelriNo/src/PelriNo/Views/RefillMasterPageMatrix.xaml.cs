using PelriNo.CommonClass;
using PelriNo.Converters;
using PelriNo.Models;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Net.Http;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace PelriNo.Views
{
    public partial class RefillMasterPageMatrix : TabbedPage
    {
        public void SetDropdownLIst(string FLAG, string PRIMARYCARERX_START_DISTINCT_CODE)
        {
            if (FLAG == "0001")
            {
                PrimarycareList = PrimarycareListAll;
                PickerPickupLocation.ItemsSource = null;
                PickerPickupLocation.ItemsSource = PrimarycareList;
                PickupLocationList = PickupLocationListAll.Where(x => x.LOC_ID != "9" && x.LOC_ID != "3").ToList();
                PickerPrimarycare.ItemsSource = null;
                PickerPrimarycare.ItemsSource = PickupLocationList;

            }
            else if (FLAG == "0010")
            {
                PrimarycareList = PrimarycareListAll.Where(x => x.LOC_ID == "2").ToList();
                PickerPickupLocation.ItemsSource = null;
                PickerPickupLocation.ItemsSource = PrimarycareList;
                if (!string.IsNullOrEmpty(PRIMARYCARERX_START_DISTINCT_CODE))
                {
                    PickupLocationList = PickupLocationListAll.Where(x => x.LOC_ID == PRIMARYCARERX_START_DISTINCT_CODE).ToList();
                    PickerPrimarycare.ItemsSource = null;
                    PickerPrimarycare.ItemsSource = PickupLocationList;
                }
                else
                {
                    PickupLocationList = PickupLocationListAll.Where(x => x.LOC_ID != "3" && x.LOC_ID != "9").ToList();
                    PickerPrimarycare.ItemsSource = null;
                    PickerPrimarycare.ItemsSource = PickupLocationList;
                }
            }
            else if (FLAG == "0011")
            {
                PrimarycareList = PrimarycareListAll;
                PickerPickupLocation.ItemsSource = null;
                PickerPickupLocation.ItemsSource = PrimarycareList;
                PickupLocationList = PickupLocationListAll.Where(x => x.LOC_ID != "3" && x.LOC_ID != "9").ToList();
                PickerPrimarycare.ItemsSource = null;
                PickerPrimarycare.ItemsSource = PickupLocationList;
            }
            else if (FLAG == "0100")
            {
                PrimarycareList = PrimarycareListAll.Where(x => x.LOC_ID == "2").ToList();
                PickerPickupLocation.ItemsSource = null;
                PickerPickupLocation.ItemsSource = PrimarycareList;
                PickupLocationList = PickupLocationListAll.Where(x => x.LOC_ID != "3").ToList();
                PickerPrimarycare.ItemsSource = null;
                PickerPrimarycare.ItemsSource = PickupLocationList;
            }
            else if (FLAG == "0101")
            {
                PrimarycareList = PrimarycareListAll;
                PickerPickupLocation.ItemsSource = null;
                PickerPickupLocation.ItemsSource = PrimarycareList;
                PickupLocationList = PickupLocationListAll.Where(x => x.LOC_ID != "3").ToList();
                PickerPrimarycare.ItemsSource = null;
                PickerPrimarycare.ItemsSource = PickupLocationList;
            }
            else if (FLAG == "0110")
            {
                PrimarycareList = PrimarycareListAll;
                PickerPickupLocation.ItemsSource = null;
                PickerPickupLocation.ItemsSource = PrimarycareList;
                PickupLocationList = PickupLocationListAll.Where(x => x.LOC_ID != "3").ToList();
                PickerPrimarycare.ItemsSource = null;
                PickerPrimarycare.ItemsSource = PickupLocationList;
            }
            else if (FLAG == "0111")
            {
                PrimarycareList = PrimarycareListAll;
                PickerPickupLocation.ItemsSource = null;
                PickerPickupLocation.ItemsSource = PrimarycareList;
                PickupLocationList = PickupLocationListAll.Where(x => x.LOC_ID != "3").ToList();
                PickerPrimarycare.ItemsSource = null;
                PickerPrimarycare.ItemsSource = PickupLocationList;
            }
            else if (FLAG == "1000")
            {
                PrimarycareList = PrimarycareListAll.Where(x => x.LOC_ID == "2").ToList();
                PickerPickupLocation.ItemsSource = null;
                PickerPickupLocation.ItemsSource = PrimarycareList;
                PickupLocationList = PickupLocationListAll.Where(x => x.LOC_ID != "9").ToList();
                PickerPrimarycare.ItemsSource = null;
                PickerPrimarycare.ItemsSource = PickupLocationList;
            }
            else if (FLAG == "1001")
            {
                PrimarycareList = PrimarycareListAll;
                PickerPickupLocation.ItemsSource = null;
                PickerPickupLocation.ItemsSource = PrimarycareList;
                PickupLocationList = PickupLocationListAll.Where(x => x.LOC_ID != "9").ToList();
                PickerPrimarycare.ItemsSource = null;
                PickerPrimarycare.ItemsSource = PickupLocationList;
            }
            else if (FLAG == "1010")
            {
                PrimarycareList = PrimarycareListAll.Where(x => x.LOC_ID == "2").ToList();
                PickerPickupLocation.ItemsSource = null;
                PickerPickupLocation.ItemsSource = PrimarycareList;
                PickupLocationList = PickupLocationListAll.Where(x => x.LOC_ID != "9").ToList();
                PickerPrimarycare.ItemsSource = null;
                PickerPrimarycare.ItemsSource = PickupLocationList;
            }
            else if (FLAG == "1011")
            {
                PrimarycareList = PrimarycareListAll;
                PickerPickupLocation.ItemsSource = null;
                PickerPickupLocation.ItemsSource = PrimarycareList;
                PickupLocationList = PickupLocationListAll.Where(x => x.LOC_ID != "9").ToList();
                PickerPrimarycare.ItemsSource = null;
                PickerPrimarycare.ItemsSource = PickupLocationList;
            }
            else if (FLAG == "1100")
            {
                PrimarycareList = PrimarycareListAll.Where(x => x.LOC_ID == "2").ToList();
                PickerPickupLocation.ItemsSource = null;
                PickerPickupLocation.ItemsSource = PrimarycareList;
                PickupLocationList = PickupLocationListAll;
                PickerPrimarycare.ItemsSource = null;
                PickerPrimarycare.ItemsSource = PickupLocationList;
            }
            else if (FLAG == "1101")
            {
                PrimarycareList = PrimarycareListAll;
                PickerPickupLocation.ItemsSource = null;
                PickerPickupLocation.ItemsSource = PrimarycareList;
                PickupLocationList = PickupLocationListAll;
                PickerPrimarycare.ItemsSource = null;
                PickerPrimarycare.ItemsSource = PickupLocationList;
            }
            else if (FLAG == "1110")
            {
                PrimarycareList = PrimarycareListAll.Where(x => x.LOC_ID == "2").ToList();
                PickerPickupLocation.ItemsSource = null;
                PickerPickupLocation.ItemsSource = PrimarycareList;
                PickupLocationList = PickupLocationListAll;
                PickerPrimarycare.ItemsSource = null;
                PickerPrimarycare.ItemsSource = PickupLocationList;
            }
            else if (FLAG == "1111")
            {
                PrimarycareList = PrimarycareListAll;
                PickerPickupLocation.ItemsSource = null;
                PickerPickupLocation.ItemsSource = PrimarycareList;
                PickupLocationList = PickupLocationListAll;
                PickerPrimarycare.ItemsSource = null;
                PickerPrimarycare.ItemsSource = PickupLocationList;
            }
        }
        public void BindRefillLocation()
        {
            LocationList = new List<INSIDEOUTSIDELOCATION>
            {
                new INSIDEOUTSIDELOCATION(){LocationValue="1",LocationName=Messages.InSideRiyadh},
                new INSIDEOUTSIDELOCATION(){LocationValue="2",LocationName=Messages.OutSideRiyadh},
            };
            PickerLocation.ItemsSource = null;
            PickerLocation.ItemsSource = LocationList;
        }
        public async void BindRefillCity()
        {
            LoderClass.showloader(new MyPopupPage());

            Uri uri = new Uri(string.Concat(App.BaseUrl, "/api/Refill/getLOOKUP_CITY"));
            HttpResponseMessage response = await Apiclient.GetAsync(uri);
            LoderClass.closeloader(new MyPopupPage());
            if (response.IsSuccessStatusCode)
            {
                string content = await response.Content.ReadAsStringAsync();
                LookupCityList = JsonConvert.DeserializeObject<List<LOOKUP_CITY_OM>>(content);
                if (LookupCityList.Count > 0)
                {
                    Device.BeginInvokeOnMainThread(() =>
                    {
                        if (Xamarin.Forms.Localization.Current.CurrentCultureInfo.ToString() != "en")
                        {
                            PickeSamsaCity.ItemDisplayBinding = new Binding("CITY_ARAB");
                        }

                        PickeSamsaCity.ItemsSource = null;
                        PickeSamsaCity.ItemsSource = LookupCityList;
                    });

                }
            }
            else
            {
                LoderClass.closeloader(new MyPopupPage());
                await DisplayAlert(Messages.AlertMessage, Messages.UnexpectedError, Messages.OK);
            }
        }

        public async void BindPickUpPlace()
        {
            LoderClass.showloader(new MyPopupPage());

            Uri uri = new Uri(string.Concat(App.BaseUrl, "/api/Refill/getUser_Location?MASTER_LOC=0"));
            HttpResponseMessage response = await Apiclient.GetAsync(uri);
            LoderClass.closeloader(new MyPopupPage());
            if (response.IsSuccessStatusCode)
            {
                string content = await response.Content.ReadAsStringAsync();
                PrimarycareListAll = JsonConvert.DeserializeObject<List<MEDICATION_PICKUP_LOCATION>>(content);
                PrimarycareList = JsonConvert.DeserializeObject<List<MEDICATION_PICKUP_LOCATION>>(content);
                if (PrimarycareList.Count > 0)
                {
                    Device.BeginInvokeOnMainThread(() =>
                    {
                        if (Xamarin.Forms.Localization.Current.CurrentCultureInfo.ToString() != "en")
                        {
                            PickerPickupLocation.ItemDisplayBinding = new Binding("LOC_ARDESC");
                        }
                        PickerPickupLocation.ItemsSource = null;
                        PickerPickupLocation.ItemsSource = PrimarycareList;
                        BindPrimaryCare();
                    });

                }
            }
            else
            {
                LoderClass.closeloader(new MyPopupPage());
                await DisplayAlert(Messages.AlertMessage, Messages.UnexpectedError, Messages.OK);
            }

        }


        public async void BindPrimaryCare()
        {
            LoderClass.showloader(new MyPopupPage());

            Uri uri = new Uri(string.Concat(App.BaseUrl, "/api/Refill/getUser_Location?MASTER_LOC=2"));
            HttpResponseMessage response = await Apiclient.GetAsync(uri);
            LoderClass.closeloader(new MyPopupPage());
            if (response.IsSuccessStatusCode)
            {
                string content = await response.Content.ReadAsStringAsync();
                PickupLocationListAll = JsonConvert.DeserializeObject<List<MEDICATION_PICKUP_LOCATION>>(content);
                PickupLocationList = JsonConvert.DeserializeObject<List<MEDICATION_PICKUP_LOCATION>>(content);
                if (PickupLocationList.Count > 0)
                {
                    Device.BeginInvokeOnMainThread(() =>
                    {
                        if (Xamarin.Forms.Localization.Current.CurrentCultureInfo.ToString() != "en")
                        {
                            PickerPrimarycare.ItemDisplayBinding = new Binding("LOC_ARDESC");
                        }
                        PickerPrimarycare.ItemsSource = null;
                        PickerPrimarycare.ItemsSource = PickupLocationList;
                        Load_Refill(PATNO, "");
                    });

                }
            }
        }

        public async void BindCollectionDate()
        {
            LoderClass.showloader(new MyPopupPage());

            Uri uri = new Uri(string.Concat(App.BaseUrl, "/api/Common/ServerTimeDetails"));
            HttpResponseMessage response = await Apiclient.GetAsync(uri);
            LoderClass.closeloader(new MyPopupPage());
            if (response.IsSuccessStatusCode)
            {
                string content = await response.Content.ReadAsStringAsync();
                _ServerDatesandTime = JsonConvert.DeserializeObject<ServerDatesandTime>(content);
                if (_ServerDatesandTime != null)
                {
                    DateTime Mindate = _ServerDatesandTime.RefillStartDate.Value.Date.AddDays(1);
                    if (Mindate.DayOfWeek.ToString().ToUpper() == "FRIDAY")
                    {
                        Mindate = Mindate.AddDays(2);
                    }
                    else if (Mindate.DayOfWeek.ToString().ToUpper() == "SATURDAY")
                    {
                        Mindate = Mindate.AddDays(1);
                    }

                    DateTime MaxDate = Mindate;
                    MaxDate = MaxDate.AddDays(2);
                    if (MaxDate.DayOfWeek.ToString().ToUpper() == "FRIDAY")
                    {
                        MaxDate = MaxDate.AddDays(2);
                    }
                    else if (MaxDate.DayOfWeek.ToString().ToUpper() == "SATURDAY")
                    {
                        MaxDate = MaxDate.AddDays(1);
                    }

                    Device.BeginInvokeOnMainThread(() =>
                    {
                        CollectionDate.MinimumDate = Mindate;
                        CollectionDate.MaximumDate = MaxDate;
                    });
                }

            }
            else
            {
                LoderClass.closeloader(new MyPopupPage());
                await DisplayAlert(Messages.AlertMessage, Messages.UnexpectedError, Messages.OK);
            }
        }

        public async void Load_Refill(string PATNO, string LOCATION)
        {

            if (!NetworkCheckClass.NetworkStatus())
            {
                await DisplayAlert(Messages.AlertMessage, Messages.InternetConnection, Messages.OK);
                return;
            }
            try
            {
                LoderClass.showloader(new MyPopupPage());
                Uri uri = new Uri(string.Concat(App.BaseUrl, "/api/Common/RX_OP_DETL_REFILL_MATRIX?PATNO=" + PATNO + ""));

                HttpResponseMessage response = await Apiclient.GetAsync(uri);

                LoderClass.closeloader(new MyPopupPage());
                if (response.IsSuccessStatusCode)
                {
                    string content = await response.Content.ReadAsStringAsync();
                    Refill_Order_Detls = JsonConvert.DeserializeObject<REFILL_ORDERS_DETLS>(content);
                    LifeDemandList = new ObservableCollection<OP_RX_DETL>(Refill_Order_Detls.ALL_MEDICATION.OrderBy(x => x.ACTUAL_EXPIRY_FLAG).ToList());
                    if (LifeDemandList.Count > 0)
                    {
                        foreach (var item in LifeDemandList)
                        {
                            item.IsCheckboxEnabled = true;
                            item.IsChecked = false;
                            item.Color = "Black";
                            if (item.ACTUAL_EXPIRY_FLAG == "Y")
                            {
                                item.REFILLVALIDITY = "Expired";
                                item.IsCheckboxEnabled = false;
                                item.Color = "Red";
                            }
                            else
                            {
                                item.REFILLVALIDITY = "Valid";
                            }

                        }
                        Device.BeginInvokeOnMainThread(() =>
                        {
                            lDemandView.ItemsSource = null;
                            lDemandView.ItemsSource = LifeDemandList;
                            lDemandView.HeightRequest = 50 * LifeDemandList.Count;
                            FrameRefillHeader.IsVisible = true;
                            FrameNoMedication.IsVisible = false;
                            SetDropdownLIst(Refill_Order_Detls.MED_LOCATIONS, Refill_Order_Detls.PRIMARYCARERX_START_DISTINCT_CODE);
                        });

                    }
                    else
                    {
                        Device.BeginInvokeOnMainThread(() =>
                        {
                            lDemandView.ItemsSource = null;
                            lDemandView.ItemsSource = LifeDemandList;
                            FrameNoMedication.IsVisible = true;
                            FrameRefillHeader.IsVisible = false;
                        });
                    }
                }
            }
            catch (Exception ex)
            {
                string msg = ex.ToString();
                LoderClass.closeloader(new MyPopupPage());
                await DisplayAlert(Messages.AlertMessage, Messages.UnexpectedError, Messages.OK);
            }
        }

        private void PickerLocation_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (PickerLocation.Items[PickerLocation.SelectedIndex] == Messages.InSideRiyadh)
            {
                VisibilityInsideRiyadh();
            }
            else
            {
                VisibilityOutsideRiyadh();
            }
            EnableOrderButton();
        }

        private void PickerPickupLocation_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (PickerPickupLocation.SelectedIndex != -1)
            {
                PickerPrimarycare.IsVisible = false;
                if (PrimarycareList[PickerPickupLocation.SelectedIndex].LOC_ID == "2")
                {
                    PickerPrimarycare.IsVisible = true;
                    PickerPrimarycare.SelectedIndex = -1;
                }
                EnableOrderButton();
            }
        }

        private void PickerPrimarycare_SelectedIndexChanged(object sender, EventArgs e)
        {
            var index = PickerPrimarycare.SelectedIndex;
            EnableOrderButton();
        }

        private void PickeSamsaCity_SelectedIndexChanged(object sender, EventArgs e)
        {
            EnableOrderButton();
        }

        private async void CollectionDate_DateSelected(object sender, DateChangedEventArgs e)
        {
            if (e.NewDate.DayOfWeek.ToString().ToUpper() == "FRIDAY" || e.NewDate.DayOfWeek.ToString().ToUpper() == "SATURDAY")
            {
                CollectionDate.Date = e.OldDate;
                await DisplayAlert(Messages.AlertMessage, Messages.CollectionDateMsg, Messages.OK);
            }
            EnableOrderButton();
        }
    }
}
