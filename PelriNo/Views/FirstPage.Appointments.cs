/*
 * Runs the appointment-booking flows of FirstPage: general appointments, the all-centres and
 * online variants, dental appointments, and choosing a health centre. Each flow reads patient data
 * from the page's labels, such as lblMRN, lblRABET_LIVE, lblFileExpiry and lblHosptalCode. It runs
 * a series of early-return checks that show an alert, then issues one GET to App.BaseUrl through
 * Apiclient while a loader popup is shown. The JSON body goes into a page-level field
 * (AppointmentInfo, AppointmentInfoCerner, DentalPatientInfo or HealthCenterList), and each call
 * overwrites what the last one stored. The Status or flags of that object then decide whether
 * another page is pushed or an alert is shown.
 */
using Newtonsoft.Json;

using PelriNo.CommonClass;
using PelriNo.Models;
using PelriNo.ViewModels;

using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;

using Xamarin.Essentials;
using Xamarin.Forms;

namespace PelriNo.Views
{
    public partial class FirstPage : ContentPage
    {
        /// <summary>
        /// Fetches every health centre, shows them in an action sheet, and saves the one the user
        /// picks for PATNO. It then rebinds the patient list. Cancel, an empty choice, a failed
        /// request or a non-success status all leave things unchanged, with no alert for the
        /// non-success case.
        /// </summary>
        public async Task HealthCenterSelectionCerner(string PATNO)
        {
            // Checks connectivity first so that no request is sent while offline; the user only
            // sees the InternetConnection alert.
            if (!NetworkCheckClass.NetworkStatus())
            {
                await DisplayAlert(Messages.AlertMessage, Messages.InternetConnection, Messages.OK);
                return;
            }

            // This endpoint takes no patient argument, so the list is the same for every patient.
            var uri = new Uri(App.BaseUrl + "/api/Common/GetHealthCenter");
            HttpResponseMessage response;
            // Only the send is wrapped; any exception from GetAsync becomes the generic
            // UnexpectedError alert and the method returns.
            try
            {
                response = await Apiclient.GetAsync(uri);
            }
            catch (Exception)
            {
                await DisplayAlert(Messages.AlertMessage, Messages.UnexpectedError, Messages.OK);
                return;
            }
            // There is no else branch here, so a non-success status code ends the method with
            // nothing shown.
            if (response.IsSuccessStatusCode)
            {
                List<APS_HEALTH_CENTER_M_OM> healthCenters;
                string _content = await response.Content.ReadAsStringAsync();
                healthCenters = JsonConvert.DeserializeObject<List<APS_HEALTH_CENTER_M_OM>>(_content);
                var healthCenter = new APS_HEALTH_CENTER_M_OM();
                // Replaces the page's HealthCenterList field, so later lookups in this method
                // match against this fresh list and not an older one.
                HealthCenterList = new ObservableCollection<APS_HEALTH_CENTER_M_OM>(healthCenters);
                string healthCenterSelected = "";

                // Picks which name column the sheet shows: HEALTH_CNTR_NAME when Messages.Culture
                // prints as exactly "en", and HEALTH_CNTR_ARAB for any other culture. The lookup
                // below must use the same column, or the chosen text would match nothing.
                if (Messages.Culture.ToString() == "en")
                {
                    // The sheet lists one button per centre in list order and returns the text of
                    // the tapped button. Tapping "Cancel" returns "Cancel".
                    string action = await DisplayActionSheet(Messages.OneTimeHealthCenter, "Cancel", null, (from centre in HealthCenterList
                                                                                                            select centre.HEALTH_CNTR_NAME).ToArray());
                    // A null or empty result means the sheet was dismissed. "Cancel" passes this
                    // check but matches no centre unless one has that exact name, so the null
                    // check below stops it.
                    if (!string.IsNullOrEmpty(action))
                    {
                        // Matches the tapped text back to its record by display name.
                        // SingleOrDefault gives null when nothing matches and throws
                        // InvalidOperationException when two centres share the same
                        // HEALTH_CNTR_NAME.
                        healthCenter = (from x in HealthCenterList where x.HEALTH_CNTR_NAME == action select x).SingleOrDefault();
                        if (healthCenter != null)
                        {
                            healthCenterSelected = healthCenter.HEALTH_CENTER;
                            // The saved value is the HEALTH_CENTER code, not the display name. The
                            // update is awaited before BindPatientList runs, so the rebind happens
                            // only after the update call returns. The rebind uses App.PATNO, not
                            // the PATNO argument.
                            await UpdateHealthCenterCerner(PATNO, healthCenterSelected);
                            await BindPatientList(App.PATNO);
                        }
                    }
                }
                else
                {
                    // Same flow as the "en" branch, but it displays and matches on
                    // HEALTH_CNTR_ARAB.
                    string action = await DisplayActionSheet(Messages.OneTimeHealthCenter, "Cancel", null, (from centre in HealthCenterList
                                                                                                            select centre.HEALTH_CNTR_ARAB).ToArray());
                    if (!string.IsNullOrEmpty(action))
                    {
                        // Same lookup as the English branch, keyed on HEALTH_CNTR_ARAB; duplicate
                        // names throw here in the same way.
                        healthCenter = (from x in HealthCenterList where x.HEALTH_CNTR_ARAB == action select x).SingleOrDefault();
                        if (healthCenter != null)
                        {
                            healthCenterSelected = healthCenter.HEALTH_CENTER;
                            await UpdateHealthCenterCerner(PATNO, healthCenterSelected);
                            await BindPatientList(App.PATNO);
                        }


                    }
                }


            }
        }
        /// <summary>
        /// Loads general appointment slots for the patient in lblMRN. The endpoint and result model
        /// depend on lblRABET_LIVE. On "Success" it pushes the matching appointment page; for other
        /// known Status strings it shows an alert or offers health-centre selection. A Status that
        /// matches none of the compared values ends the method silently.
        /// </summary>
        public async Task GeneralAppointment()
        {
            if (!NetworkCheckClass.NetworkStatus())
            {
                await DisplayAlert(Messages.AlertMessage, Messages.InternetConnection, Messages.OK);
                return;
            }

            // Dummy patients are stopped before any request with the BlankApptSlots message.
            if (App.IsDummyPat == true)
            {
                await DisplayAlert(Messages.AlertMessage, Messages.BlankApptSlots, Messages.OK);
                return;
            }

            // Refuses the flow when lblHosptalCode.Text is exactly "54". The comparison is an
            // ordinal string match, so " 54" or "054" would pass.
            if (lblHosptalCode.Text == "54")
            {
                await DisplayAlert(Messages.AlertMessage, Messages.DentalAlkharjNotAllow, Messages.OK);
                return;
            }

            // The trimmed MRN is used in the query string and passed on to every page and helper
            // below.
            string PATNO = lblMRN.Text.Trim();
            // Without a primary health-centre code, no slot request is made. The user may pick a
            // centre through HealthCenterSelectionCerner, and the method returns either way, so
            // slots are not loaded in the same tap.
            if (string.IsNullOrEmpty(lblPRIME_HC_CODE.Text))
            {
                bool answer = await DisplayAlert(Messages.AlertMessage, Messages.UnRegisteredHealthCenter, Messages.dentalyes, Messages.dentalno);
                if (answer)
                {
                    await HealthCenterSelectionCerner(PATNO);
                }

                return;
            }

            // lblRABET_LIVE compared case-insensitively to "Y" selects the Rabet endpoint; any
            // other text, including empty, selects the Common "_New" endpoint. The same label is
            // read again below to choose the model, so both choices stay in step only while the
            // label keeps its value.
            var uriExtn = "/api/Rabet/Get_SCHEDULING_SLOTS_GENERAL_APPT?PATNO=" + PATNO;
            if (lblRABET_LIVE.Text.ToUpper() != "Y")
            {
                uriExtn = "/api/Common/Get_Available_ApptSlots_Mobile_New?PATNO=" + PATNO;
            }

            if (!NetworkCheckClass.NetworkStatus())
            {
                await DisplayAlert(Messages.AlertMessage, Messages.InternetConnection, Messages.OK);
                return;
            }

            // Blocks patients whose file expiry is today or earlier. If lblFileExpiry equals the
            // server date, the difference is 0 days and the flow stops; if expiry is one day
            // later, the difference is -1 and the flow continues. The label must be in dd/MM/yyyy
            // form for convertoDate.
            if ((App.TODAYSERVERDATE.Date.Subtract(HelperClass.convertoDate(lblFileExpiry.Text, "dd/MM/yyyy").Date).TotalDays) >= 0)
            {
                await DisplayAlert(Messages.AlertMessage, Messages.PatientFileExpiry, Messages.OK);
                return;
            }



            // The loader is shown just before the request. Both the exception path and the normal
            // path close it before any alert or navigation.
            LoderClass.showloader(new MyPopupPage());
            var uri = new Uri(App.BaseUrl + uriExtn);
            HttpResponseMessage response;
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
            // Closed before the body is read, so the spinner is gone while the response is parsed
            // and pages are pushed.
            LoderClass.closeloader(new MyPopupPage());
            if (response.IsSuccessStatusCode)
            {
                string _content = await response.Content.ReadAsStringAsync();

                // The body is deserialized into AppointmentInfoCerner when live and into
                // AppointmentInfo otherwise. The other field keeps whatever a previous call left
                // in it.
                if (lblRABET_LIVE.Text.ToUpper() == "Y")
                { AppointmentInfoCerner = JsonConvert.DeserializeObject<GeneralApptSlotsSechedule>(_content); }
                else
                { AppointmentInfo = JsonConvert.DeserializeObject<Get_Available_ApptSlots_Bussiness>(_content); }

                if (lblRABET_LIVE.Text.ToUpper() == "Y")
                {
                    // A null result, such as a body of "null", falls through with no alert.
                    if (AppointmentInfoCerner != null)
                    {
                        // Dispatches on exact Status strings sent by the server. Only "Success"
                        // leads to a page; the VIP, health-centre and timing values lead to their
                        // own alerts. Any Status containing "error" gets the generic alert, and
                        // any other Status ends silently.
                        if (AppointmentInfoCerner.Status == "Success")
                        {
                            // In the live model an empty slot list counts as having no slots, even
                            // when Status is "Success".
                            if (AppointmentInfoCerner.slot.Count > 0)
                            {
                                // Pushes only when the top page is not already a
                                // GenCernerAppointmentPage, so repeated taps do not stack
                                // duplicate pages. The Count == 0 test is evaluated first, so
                                // Last() is never called on an empty stack.
                                if (Navigation.NavigationStack.Count == 0 ||
                                    Navigation.NavigationStack.Last().GetType() !=
                                     typeof(GenCernerAppointmentPage))
                                {
                                    await Navigation.PushAsync(new GenCernerAppointmentPage(AppointmentInfoCerner, lblName.Text.Trim(), PATNO));
                                }
                            }
                            else
                            {
                                await DisplayAlert(Messages.AlertMessage, Messages.BlankApptSlots, Messages.OK);
                                return;
                            }
                        }
                        else if (AppointmentInfoCerner.Status == "Messages.ehealthcentermsg")
                        {
                            await DisplayAlert(Messages.AlertMessage, Messages.Lbl_GeneralApptTiming, Messages.OK);
                            return;
                        }
                        else if (AppointmentInfoCerner.Status == "You are a VIP PAtient")
                        {
                            await DisplayAlert(Messages.AlertMessage, Messages.VIPWalkin, Messages.OK);
                            return;
                        }
                        else if (AppointmentInfoCerner.Status == "Kindly Select your Health Center")
                        {
                            // After the user answers, the health-centre choice is handed to
                            // HealthCenterSelection with the live result object, and no slots are
                            // shown in this pass.
                            bool answer = await DisplayAlert(Messages.AlertMessage, Messages.UnRegisteredHealthCenter, Messages.dentalyes, Messages.dentalno);
                            if (answer)
                            {
                                await HealthCenterSelection(AppointmentInfoCerner, PATNO);
                            }
                        }
                        else if (AppointmentInfoCerner.Status.Contains("error"))
                        {
                            await DisplayAlert(Messages.AlertMessage, Messages.UnexpectedError, Messages.OK);
                            return;
                        }
                    }

                }
                else
                {

                    // The non-live branch has no slot-count check: any "Success" result opens
                    // GeneralAppointmentPage with the AppointmentInfo it received.
                    if (AppointmentInfo != null)
                    {
                        if (AppointmentInfo.Status == "Success")
                        {
                            // Same duplicate-page guard as in the live branch, here for
                            // GeneralAppointmentPage.
                            if (Navigation.NavigationStack.Count == 0 ||
                                Navigation.NavigationStack.Last().GetType() !=
                                 typeof(GeneralAppointmentPage))
                            {
                                await Navigation.PushAsync(new GeneralAppointmentPage(AppointmentInfo, lblName.Text.Trim(), PATNO));
                            }
                        }
                        else if (AppointmentInfo.Status == "Messages.ehealthcentermsg")
                        {
                            await DisplayAlert(Messages.AlertMessage, Messages.Lbl_GeneralApptTiming, Messages.OK);
                            return;
                        }
                        else if (AppointmentInfo.Status == "You are a VIP PAtient")
                        {
                            await DisplayAlert(Messages.AlertMessage, Messages.VIPWalkin, Messages.OK);
                            return;

                        }
                        else if (AppointmentInfo.Status == "Kindly Select your Health Center")
                        {
                            bool answer = await DisplayAlert(Messages.AlertMessage, Messages.UnRegisteredHealthCenter, Messages.dentalyes, Messages.dentalno);
                            if (answer)
                            {
                                await HealthCenterSelection(AppointmentInfo, PATNO);
                            }

                        }
                        else if (AppointmentInfo.Status.Contains("error"))
                        {
                            await DisplayAlert(Messages.AlertMessage, Messages.UnexpectedError, Messages.OK);
                            return;

                        }
                    }

                }
            }
            else
            {
                LoderClass.closeloader(new MyPopupPage());
                await DisplayAlert(Messages.AlertMessage, Messages.UnexpectedError, Messages.OK);
            }
        }
        /// <summary>
        /// Event handler for the older general-appointment path. It calls the Common
        /// "Get_Available_ApptSlots_Mobile" endpoint and always uses the non-live model. It skips
        /// the hospital-code and primary-centre checks, and it shows BlankData instead of
        /// BlankApptSlots for dummy patients.
        /// </summary>
        private async void BtnGeneralAppt_Clicked(object sender, EventArgs e)
        {

            if (!NetworkCheckClass.NetworkStatus())
            {
                await DisplayAlert(Messages.AlertMessage, Messages.InternetConnection, Messages.OK);
                return;
            }


            if (App.IsDummyPat == true)
            {
                await DisplayAlert(Messages.AlertMessage, Messages.BlankData, Messages.OK);
                return;
            }

            // Same expiry rule as in GeneralAppointment: an expiry date on or before the server
            // date stops the flow.
            if ((App.TODAYSERVERDATE.Date.Subtract(HelperClass.convertoDate(lblFileExpiry.Text, "dd/MM/yyyy").Date).TotalDays) >= 0)
            {
                await DisplayAlert(Messages.AlertMessage, Messages.PatientFileExpiry, Messages.OK);
                return;
            }

            string PATNO = lblMRN.Text.Trim();



            LoderClass.showloader(new MyPopupPage());
            // Unlike the other flows, this URL does not depend on lblRABET_LIVE.
            var uri = new Uri(App.BaseUrl + "/api/Common/Get_Available_ApptSlots_Mobile?PATNO=" + PATNO);
            // This GetAsync call has no try/catch around it.
            HttpResponseMessage response = await Apiclient.GetAsync(uri);
            LoderClass.closeloader(new MyPopupPage());
            if (response.IsSuccessStatusCode)
            {
                string _content = await response.Content.ReadAsStringAsync();

                AppointmentInfo = JsonConvert.DeserializeObject<Get_Available_ApptSlots_Bussiness>(_content);
                if (AppointmentInfo != null)
                {
                    if (AppointmentInfo.Status == "Success")
                    {
                        // Pushes on every "Success" without looking at the top of the navigation
                        // stack, so a second success pushes another page.
                        await Navigation.PushAsync(new GeneralAppointmentPage(AppointmentInfo, lblName.Text.Trim(), PATNO));
                    }
                    else if (AppointmentInfo.Status == "Messages.ehealthcentermsg")
                    {
                        await DisplayAlert(Messages.AlertMessage, Messages.Lbl_GeneralApptTiming, Messages.OK);
                        return;
                    }
                    else if (AppointmentInfo.Status == "You are a VIP PAtient")
                    {
                        await DisplayAlert(Messages.AlertMessage, Messages.VIPWalkin, Messages.OK);
                        return;

                    }
                    else if (AppointmentInfo.Status == "Kindly Select your Health Center")
                    {
                        bool answer = await DisplayAlert(Messages.AlertMessage, Messages.UnRegisteredHealthCenter, Messages.dentalyes, Messages.dentalno);
                        if (answer)
                        {
                            await HealthCenterSelection(AppointmentInfo, PATNO);
                        }

                    }
                    else if (AppointmentInfo.Status.Contains("error"))
                    {
                        await DisplayAlert(Messages.AlertMessage, Messages.UnexpectedError, Messages.OK);
                        return;

                    }
                }
            }
            else
            {
                LoderClass.closeloader(new MyPopupPage());
                await DisplayAlert(Messages.AlertMessage, Messages.UnexpectedError, Messages.OK);
            }
        }

        /// <summary>
        /// The handler is async void to match the Clicked signature. The work stays in the
        /// Task-returning GeneralAppointment, so other code can await it.
        /// </summary>
        private async void BtnGeneralApptCer_Clicked(object sender, EventArgs e)
        {
            await GeneralAppointment();
        }

        /// <summary>
        /// Opens the all-centres flow with Online left false, so a live "Success" leads to
        /// GeneralAppointmentPageAll.
        /// </summary>
        private async void BtnGeneralApptAll_Clicked(object sender, EventArgs e)
        {
            await GeneralAppointmentAll();
        }
        /// <summary>
        /// Same flow with Online set to true, so a live "Success" leads to
        /// GeneralAppointmentPageAllOnline instead.
        /// </summary>
        private async void BtnGeneralApptAllHCOnline_Clicked(object sender, EventArgs e)
        {
            await GeneralAppointmentAll(true);
        }
        /// <summary>
        /// Has the same checks, loader handling and status dispatch as GeneralAppointment, but the
        /// live endpoint is under /api/Cerner. On live "Success" the Online flag chooses between
        /// the all-online page and the all page. The flag has no effect in the non-live branch.
        /// </summary>
        public async Task GeneralAppointmentAll(bool Online = false)
        {
            if (!NetworkCheckClass.NetworkStatus())
            {
                await DisplayAlert(Messages.AlertMessage, Messages.InternetConnection, Messages.OK);
                return;
            }

            // Dummy patients get BlankApptSlots here, as in GeneralAppointment.
            if (App.IsDummyPat == true)
            {
                await DisplayAlert(Messages.AlertMessage, Messages.BlankApptSlots, Messages.OK);
                return;
            }

            if (lblHosptalCode.Text == "54")
            {
                await DisplayAlert(Messages.AlertMessage, Messages.DentalAlkharjNotAllow, Messages.OK);
                return;
            }

            string PATNO = lblMRN.Text.Trim();
            // With no primary centre the user is offered HealthCenterSelectionCerner, and the
            // method returns without loading slots.
            if (string.IsNullOrEmpty(lblPRIME_HC_CODE.Text))
            {
                bool answer = await DisplayAlert(Messages.AlertMessage, Messages.UnRegisteredHealthCenter, Messages.dentalyes, Messages.dentalno);
                if (answer)
                {
                    await HealthCenterSelectionCerner(PATNO);
                }

                return;
            }

            // Live patients go to the Cerner scheduling endpoint; others share the Common "_New"
            // endpoint used by GeneralAppointment.
            var uriExtn = "/api/Cerner/Get_SCHEDULING_SLOTS_GENERAL_APPT?PATNO=" + PATNO;
            if (lblRABET_LIVE.Text.ToUpper() != "Y")
            {
                uriExtn = "/api/Common/Get_Available_ApptSlots_Mobile_New?PATNO=" + PATNO;
            }

            if (!NetworkCheckClass.NetworkStatus())
            {
                await DisplayAlert(Messages.AlertMessage, Messages.InternetConnection, Messages.OK);
                return;
            }

            // Expiry on or before the server date stops the flow before the loader appears.
            if ((App.TODAYSERVERDATE.Date.Subtract(HelperClass.convertoDate(lblFileExpiry.Text, "dd/MM/yyyy").Date).TotalDays) >= 0)
            {
                await DisplayAlert(Messages.AlertMessage, Messages.PatientFileExpiry, Messages.OK);
                return;
            }



            // The loader wraps only the request; it is closed in the catch and again right after a
            // response arrives.
            LoderClass.showloader(new MyPopupPage());
            var uri = new Uri(App.BaseUrl + uriExtn);
            HttpResponseMessage response;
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
            if (response.IsSuccessStatusCode)
            {
                string _content = await response.Content.ReadAsStringAsync();

                // The model choice must match the endpoint chosen above; both use the same
                // upper-cased lblRABET_LIVE test.
                if (lblRABET_LIVE.Text.ToUpper() == "Y")
                { AppointmentInfoCerner = JsonConvert.DeserializeObject<GeneralApptSlotsSechedule>(_content); }
                else
                { AppointmentInfo = JsonConvert.DeserializeObject<Get_Available_ApptSlots_Bussiness>(_content); }

                if (lblRABET_LIVE.Text.ToUpper() == "Y")
                {
                    if (AppointmentInfoCerner != null)
                    {
                        // Order matters: the Online test comes first. If these branches were
                        // swapped, a plain "Success" check would catch every success and the
                        // online page would never open. This live branch has no empty-slot check,
                        // unlike GeneralAppointment.
                        if (AppointmentInfoCerner.Status == "Success" && Online)
                        {
                            // The online page also receives the trimmed lblAge text, which the
                            // other general pages do not.
                            if (Navigation.NavigationStack.Count == 0 || Navigation.NavigationStack.Last().GetType() != typeof(GeneralAppointmentPageAllOnline))
                            {
                                await Navigation.PushAsync(new GeneralAppointmentPageAllOnline(AppointmentInfoCerner, lblName.Text.Trim(), PATNO, lblAge.Text.Trim()));
                            }
                        }
                        else if (AppointmentInfoCerner.Status == "Success")
                        {
                            // Reached on "Success" when Online is false. The duplicate guard
                            // checks for GeneralAppointmentPageAll specifically.
                            if (Navigation.NavigationStack.Count == 0 ||
                                Navigation.NavigationStack.Last().GetType() !=
                                 typeof(GeneralAppointmentPageAll))
                            {
                                await Navigation.PushAsync(new GeneralAppointmentPageAll(AppointmentInfoCerner, lblName.Text.Trim(), PATNO));
                            }
                        }
                        else if (AppointmentInfoCerner.Status == "Messages.ehealthcentermsg")
                        {
                            await DisplayAlert(Messages.AlertMessage, Messages.Lbl_GeneralApptTiming, Messages.OK);
                            return;
                        }
                        else if (AppointmentInfoCerner.Status == "You are a VIP PAtient")
                        {
                            await DisplayAlert(Messages.AlertMessage, Messages.VIPWalkin, Messages.OK);
                            return;
                        }
                        else if (AppointmentInfoCerner.Status == "Kindly Select your Health Center")
                        {
                            // As elsewhere, a "Kindly Select your Health Center" status leads to
                            // HealthCenterSelection with the live result, not to
                            // HealthCenterSelectionCerner.
                            bool answer = await DisplayAlert(Messages.AlertMessage, Messages.UnRegisteredHealthCenter, Messages.dentalyes, Messages.dentalno);
                            if (answer)
                            {
                                await HealthCenterSelection(AppointmentInfoCerner, PATNO);
                            }
                        }
                        else if (AppointmentInfoCerner.Status.Contains("error"))
                        {
                            await DisplayAlert(Messages.AlertMessage, Messages.UnexpectedError, Messages.OK);
                            return;
                        }
                    }

                }
                else
                {

                    // Non-live patients get the same GeneralAppointmentPage as in
                    // GeneralAppointment, whatever the value of Online.
                    if (AppointmentInfo != null)
                    {
                        if (AppointmentInfo.Status == "Success")
                        {
                            if (Navigation.NavigationStack.Count == 0 ||
                                Navigation.NavigationStack.Last().GetType() !=
                                 typeof(GeneralAppointmentPage))
                            {
                                await Navigation.PushAsync(new GeneralAppointmentPage(AppointmentInfo, lblName.Text.Trim(), PATNO));
                            }
                        }
                        else if (AppointmentInfo.Status == "Messages.ehealthcentermsg")
                        {
                            await DisplayAlert(Messages.AlertMessage, Messages.Lbl_GeneralApptTiming, Messages.OK);
                            return;
                        }
                        else if (AppointmentInfo.Status == "You are a VIP PAtient")
                        {
                            await DisplayAlert(Messages.AlertMessage, Messages.VIPWalkin, Messages.OK);
                            return;

                        }
                        else if (AppointmentInfo.Status == "Kindly Select your Health Center")
                        {
                            bool answer = await DisplayAlert(Messages.AlertMessage, Messages.UnRegisteredHealthCenter, Messages.dentalyes, Messages.dentalno);
                            if (answer)
                            {
                                await HealthCenterSelection(AppointmentInfo, PATNO);
                            }

                        }
                        else if (AppointmentInfo.Status.Contains("error"))
                        {
                            await DisplayAlert(Messages.AlertMessage, Messages.UnexpectedError, Messages.OK);
                            return;

                        }
                    }

                }
            }
            else
            {
                LoderClass.closeloader(new MyPopupPage());
                await DisplayAlert(Messages.AlertMessage, Messages.UnexpectedError, Messages.OK);
            }
        }
        /// <summary>
        /// Starts a dental booking through the /api/Cerner dental-info endpoint. Dummy,
        /// expired-file, nationality and hospital checks run first. The returned flags then decide
        /// between a stop-service alert, an existing-appointment alert and one of two dental pages.
        /// </summary>
        private async void BtnDentalApptAll_Clicked(object sender, EventArgs e)
        {
            if (!NetworkCheckClass.NetworkStatus())
            {
                await DisplayAlert(Messages.AlertMessage, Messages.InternetConnection, Messages.OK);
                return;
            }

            if (App.IsDummyPat == true)
            {
                await DisplayAlert(Messages.AlertMessage, Messages.BlankData, Messages.OK);
                return;
            }

            // Same expiry rule as the general flows: an expiry equal to the server date already
            // blocks.
            if ((App.TODAYSERVERDATE.Date.Subtract(HelperClass.convertoDate(lblFileExpiry.Text, "dd/MM/yyyy").Date).TotalDays) >= 0)
            {
                await DisplayAlert(Messages.AlertMessage, Messages.PatientFileExpiry, Messages.OK);
                return;
            }

            // Only patients whose lblNationalityCode.Text is exactly "01" may continue.
            if (lblNationalityCode.Text != "01")
            {
                await DisplayAlert(Messages.AlertMessage, Messages.DentalSaudiOnly, Messages.OK);
                return;
            }

            // Allows lblHosptalCode.Text of "50" or "51"; every other value, including empty, gets
            // the DentalAlkharjNotAllow alert.
            if (lblHosptalCode.Text != "50" && lblHosptalCode.Text != "51")
                {
                await DisplayAlert(Messages.AlertMessage, Messages.DentalAlkharjNotAllow, Messages.OK);
                return;
            }

            string PATNO = lblMRN.Text.Trim();



            LoderClass.showloader(new MyPopupPage());
            // This handler reads dental info from the Cerner controller; BtnDentalApptCer_Clicked
            // reads it from the Common controller.
            var uri = new Uri(App.BaseUrl + "/api/Cerner/GetPatDentalInfo?PATNO=" + PATNO);
            HttpResponseMessage response;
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
            if (response.IsSuccessStatusCode)
            {
                string _content = await response.Content.ReadAsStringAsync();

                // The result goes into the DentalPatientInfo field, which the chosen dental page
                // then receives.
                DentalPatientInfo = JsonConvert.DeserializeObject<DentalPatient>(_content);

                // The checks run in a fixed order: a stopped service is reported first, then an
                // existing appointment, and only then is a page chosen.
                if (!DentalPatientInfo.DenatlServiceStopped)
                {
                    // A patient who already has a dental appointment sees apptexist and
                    // existmessage joined by a blank line, and no page opens.
                    if (DentalPatientInfo.HasAppointment)
                    {
                        await DisplayAlert(Messages.AlertMessage, Messages.apptexist + "\n\n" + Messages.existmessage, Messages.OK);
                        return;
                    }
                    // IsDentalRabetLive false opens DentalAppointmentPage; true opens
                    // DentalAppointmentPageCer. Each push is guarded against the same page already
                    // being on top.
                    if (DentalPatientInfo.IsDentalRabetLive == false)
                    {
                        if (
                            Navigation.NavigationStack.Count == 0 ||
                            Navigation.NavigationStack.Last().GetType() !=
                             typeof(DentalAppointmentPage))
                        {
                            await Navigation.PushAsync(new DentalAppointmentPage(DentalPatientInfo, lblMRN.Text.Trim(), lblName.Text.Trim(), lblAge.Text.Trim(), lblSex.Text.Trim(), lblHosptalCode.Text, lblRABET_CODE.Text));
                        }
                    }
                    else
                    {
                        if (
                        Navigation.NavigationStack.Count == 0 ||
                        Navigation.NavigationStack.Last().GetType() !=
                         typeof(DentalAppointmentPageCer))
                        {

                          // The Cer page gets lblHIS_CODE here, while the non-live page above gets
                          // lblHosptalCode.
                          await Navigation.PushAsync(new DentalAppointmentPageCer(DentalPatientInfo, lblMRN.Text.Trim(), lblName.Text.Trim(), lblAge.Text.Trim(), lblSex.Text.Trim(), lblHIS_CODE.Text, lblRABET_CODE.Text));
                        }
                    }
                }
                else
                {
                    await DisplayAlert(Messages.AlertMessage, Messages.dentalStopService, Messages.OK);
                    return;
                }
            }
            else
            {
                LoderClass.closeloader(new MyPopupPage());
                await DisplayAlert(Messages.AlertMessage, Messages.UnexpectedError, Messages.OK);
            }
        }
        /// <summary>
        /// A dental flow like BtnDentalApptAll_Clicked, but it reads dental info from /api/Common
        /// and admits only hospital code "50". It also blocks patients whose DNAInfo is Suspended
        /// before any page is chosen.
        /// </summary>
        private async void BtnDentalApptCer_Clicked(object sender, EventArgs e)
        {
            if (!NetworkCheckClass.NetworkStatus())
            {
                await DisplayAlert(Messages.AlertMessage, Messages.InternetConnection, Messages.OK);
                return;
            }

            if (App.IsDummyPat == true)
            {
                await DisplayAlert(Messages.AlertMessage, Messages.BlankData, Messages.OK);
                return;
            }

            // Expiry on or before the server date stops the flow before the nationality and
            // hospital checks.
            if ((App.TODAYSERVERDATE.Date.Subtract(HelperClass.convertoDate(lblFileExpiry.Text, "dd/MM/yyyy").Date).TotalDays) >= 0)
            {
                await DisplayAlert(Messages.AlertMessage, Messages.PatientFileExpiry, Messages.OK);
                return;
            }

            if (lblNationalityCode.Text != "01")
            {
                await DisplayAlert(Messages.AlertMessage, Messages.DentalSaudiOnly, Messages.OK);
                return;
            }

            // Only the exact string "50" passes; "51" is refused here, though the all-dental
            // handler accepts it.
            if (lblHosptalCode.Text != "50")
            {
                await DisplayAlert(Messages.AlertMessage, Messages.DentalAlkharjNotAllow, Messages.OK);
                return;
            }

            string PATNO = lblMRN.Text.Trim();



            LoderClass.showloader(new MyPopupPage());
            // Dental info comes from the Common controller in this handler, and the call is not
            // wrapped in try/catch.
            var uri = new Uri(App.BaseUrl + "/api/Common/GetPatDentalInfo?PATNO=" + PATNO);
            HttpResponseMessage response = await Apiclient.GetAsync(uri);
            LoderClass.closeloader(new MyPopupPage());
            if (response.IsSuccessStatusCode)
            {
                string _content = await response.Content.ReadAsStringAsync();

                DentalPatientInfo = JsonConvert.DeserializeObject<DentalPatient>(_content);

                StringBuilder sb = new StringBuilder();
                sb.Append(Messages.DentalTermsOne);
                sb.AppendLine(Messages.DentalTermsTwo);
                sb.AppendLine("");
                sb.AppendLine(Messages.DentalTermsThree);
                sb.AppendLine("");
                sb.AppendLine(Messages.DentalTermsFour);
                sb.AppendLine(Messages.DentalTermsFive);
                sb.AppendLine(Messages.DentalTermsSix);


                if (!DentalPatientInfo.DenatlServiceStopped)
                {
                    if (DentalPatientInfo.HasAppointment)
                    {
                        await DisplayAlert(Messages.AlertMessage, Messages.apptexist + "\n\n" + Messages.existmessage, Messages.OK);
                        return;
                    }
                    // A suspension is checked after the existing-appointment check and before the
                    // page choice, so a suspended patient with no appointment sees the block
                    // message and no page opens.
                    if (DentalPatientInfo.DNAInfo.Suspended)
                    {

                        // The block text joins DentalDNA and dentalDNA2 with a blank line. The
                        // placeholders [ApptDate] and [BlockedPeriod] are then replaced by exact,
                        // case-sensitive match; if a placeholder is absent, the text stays as it
                        // is.
                        string blockDNA = Messages.DentalDNA + "\n\n" + Messages.dentalDNA2;
                        blockDNA = blockDNA.Replace("[ApptDate]", DentalPatientInfo.DNAInfo.MessageMj);
                        // Maps DNAInfo.Message to a period text: "TwoMonths" gives
                        // Messages.TwoMonths, "ThreeMonths" gives Messages.ThreeMonths, and any
                        // other value, including null, gives Messages.OneMonth. For example,
                        // "ThreeMonths" fills [BlockedPeriod] with the ThreeMonths text.
                        if (DentalPatientInfo.DNAInfo.Message == "TwoMonths")
                        {
                            blockDNA = blockDNA.Replace("[BlockedPeriod]", Messages.TwoMonths);
                        }
                        else if (DentalPatientInfo.DNAInfo.Message == "ThreeMonths")
                        {
                            blockDNA = blockDNA.Replace("[BlockedPeriod]", Messages.ThreeMonths);
                        }
                        else
                            blockDNA = blockDNA.Replace("[BlockedPeriod]", Messages.OneMonth);
                        await DisplayAlert(Messages.AlertMessage, blockDNA , Messages.OK);
                        return;
                    }
                    // The page choice follows the same live flag as in the all-dental handler.
                    if (DentalPatientInfo.IsDentalRabetLive == false)
                    {
                        if (
                            Navigation.NavigationStack.Count == 0 ||
                            Navigation.NavigationStack.Last().GetType() !=
                             typeof(DentalAppointmentPage))
                        {
                            await Navigation.PushAsync(new DentalAppointmentPage(DentalPatientInfo, lblMRN.Text.Trim(), lblName.Text.Trim(), lblAge.Text.Trim(), lblSex.Text.Trim(), lblHosptalCode.Text, lblRABET_CODE.Text));
                        }
                    }
                    else
                    {
                        if (
                        Navigation.NavigationStack.Count == 0 ||
                        Navigation.NavigationStack.Last().GetType() !=
                         typeof(DentalAppointmentPageCer))
                        {
                            // Unlike the all-dental handler, this push gives
                            // DentalAppointmentPageCer lblHosptalCode instead of lblHIS_CODE.
                            await Navigation.PushAsync(new DentalAppointmentPageCer(DentalPatientInfo, lblMRN.Text.Trim(), lblName.Text.Trim(), lblAge.Text.Trim(), lblSex.Text.Trim(), lblHosptalCode.Text, lblRABET_CODE.Text));
                        }
                    }
                }
                else
                {
                    await DisplayAlert(Messages.AlertMessage, Messages.dentalStopService, Messages.OK);
                    return;
                }
            }
            else
            {
                LoderClass.closeloader(new MyPopupPage());
                await DisplayAlert(Messages.AlertMessage, Messages.UnexpectedError, Messages.OK);
            }
        }
    }
}
