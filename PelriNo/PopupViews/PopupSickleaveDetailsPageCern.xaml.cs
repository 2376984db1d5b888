/*
 * Shows the details of one sick leave record in a popup and, for approved records, opens a sick
 * leave PDF page. The constructor stores the record, and each time the popup appears its labels
 * are cleared and then filled from it. Submit checks the network and, for eligibility code "01",
 * two extra conditions. It then pushes one of two PDF pages onto the master page's detail
 * navigation and closes all open popups. The back button and background taps do not dismiss the
 * popup.
 */
using Newtonsoft.Json;
using PelriNo.CommonClass;
using PelriNo.Models;
using PelriNo.Views;
using Rg.Plugins.Popup.Extensions;
using Rg.Plugins.Popup.Pages;
using Rg.Plugins.Popup.Services;
using System;
using System.Globalization;
using System.Linq;
using System.Net.Http;
using Xamarin.Forms;
using Xamarin.Forms.Internals;
using Xamarin.Forms.Xaml;

namespace PelriNo.PopupViews
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class PopupSickleaveDetailsPageCern : PopupPage
    {
        /// <summary>
        /// Set only by the constructor; BindControl and the submit handler both read it, and it may
        /// be null.
        /// </summary>
        public SickLeave Data { get; private set; }
        public PopupSickleaveDetailsPageCern(SickLeave sickLeave)
        {
            InitializeComponent();
            // Changes the culture of the calling thread only, so later date and number formatting
            // on that thread uses day-month order, for example 03/04 reads as 3 April.
            System.Threading.Thread.CurrentThread.CurrentCulture = new CultureInfo("en-GB");

            Data = sickLeave;
        }
        protected override void OnAppearing()
        {
            // Clearing first means that a null Data shows blank labels rather than values left
            // from an earlier appearance.
            this.ClearControl();
            this.BindControl();
        }


        public void ClearControl()
        {
            this.LblHospitalName.Text = "";
            this.LblClinicName.Text = "";
            this.lblVisitedDoctor.Text = "";
            this.lblVisitDate.Text = "";
            this.lblStartDate.Text = "";
            this.lblEndDate.Text = "";
            this.lblLeaveDays.Text = "";
            this.lblLeaveID.Text = "";
            this.lblPatNo.Text = "";
            this.lblEligCode.Text = "";
        }

        /// <summary>
        /// Numeric fields are converted with ToString, and the IDs that submit later passes on are
        /// taken from these labels, so binding must run before submit.
        /// </summary>
        public void BindControl()
        {
            if (Data != null)
            {
                this.LblHospitalName.Text = Data.HOSPITAL;
                this.LblClinicName.Text = Data.CLINIC_CODE;
                this.lblVisitedDoctor.Text = Data.DR_NAME;
                this.lblVisitDate.Text = Data.ENC_DATE;
                this.lblStartDate.Text = Data.STARTDATE;
                this.lblEndDate.Text = Data.ENDDATE;
                this.lblLeaveDays.Text = Data.NOOFDAYS.ToString();
                this.lblLeaveID.Text = Data.SICKLEAVEDETLS_ID.ToString();
                this.lblPatNo.Text = Data.PATNO;
                this.lblEligCode.Text = Data.ELIG_CODE;
                this.lblPatName.Text = Data.PAT_NAME;
                this.lblStatusDesc.Text = Data.STATUS_DESC;
                // The button is switched off first, so any status other than the exact,
                // case-sensitive text "Approved" (for example "approved" or "Pending") leaves it
                // disabled.
                this.BtnSubmit.IsEnabled = false;

                if (Data.STATUS_DESC == "Approved")
                {
                    BtnSubmit.IsEnabled = true;
                }
            }

        }
        private async void BtnSubmit_Clicked(object sender, EventArgs e)
        {
            Boolean netcheck = NetworkCheckClass.NetworkStatus();
                  
            if (netcheck == false)
            {
                await DisplayAlert(Messages.AlertMessage, Messages.InternetConnection, Messages.OK);
            }
            else
            {
                // Eligibility code "01" adds two gates before any PDF is opened: more than 30
                // leave days, or an inpatient record that did not arrive as an emergency. With
                // NOOFDAYS 31 the message is shown and nothing opens, while 30 passes.
                if (lblEligCode.Text == "01")
                {
                    if (Data.NOOFDAYS > 30)
                    {
                        string msgvalue;
                        // Only a culture whose name is exactly "en" gets the English text; any
                        // other culture, including "en-GB", gets the alternate message.
                        if(Messages.Culture.ToString() == "en")
                        {
                            msgvalue = "Dear Patient,Kindly visit local committee for print.";
                        }
                        else
                        {
                            msgvalue = "الرجاء مراجعة اللجنة الطبية العسكرية المحلية ";
                        }
                        await DisplayAlert(Messages.AlertMessage, msgvalue, Messages.OK);
                        return;
                    }
                    // ToUpper makes the emergency check case-insensitive, so "emergency" and
                    // "Emergency" both pass on to the PDF step.
                    if (Data.PATIENT_TYPE == "I" && Data.ARRIVAL_CODE.ToUpper()!="EMERGENCY")
                    {
                        string msgvalue;
                        if (Messages.Culture.ToString() == "en")
                        {
                            msgvalue = "Dear Patient,Kindly visit local committee for print.";
                        }
                        else
                        {
                            msgvalue = "الرجاء مراجعة اللجنة الطبية العسكرية المحلية ";
                        }
                        await DisplayAlert(Messages.AlertMessage, msgvalue, Messages.OK);
                        return;
                    }

                    // A flag of "0" selects ViewSickLeavePDF, and any other value selects
                    // ViewSickLeavePDFCer.
                    if (Data.SICK_FALG == "0")
                    {
                        // Looks at the top of the detail navigation stack, so repeated taps while
                        // ViewSickLeavePDF is already shown do not push it a second time.
                        if (((MasterPage)Application.Current.MainPage).Detail.Navigation.NavigationStack.Last().GetType() != typeof(ViewSickLeavePDF))
                        {
                            // The push is awaited before the popups are closed, so the new page is
                            // on the stack before this popup disappears.
                            await ((MasterPage)Application.Current.MainPage).Detail.Navigation.PushAsync(new ViewSickLeavePDF(lblPatNo.Text, lblLeaveID.Text, lblEligCode.Text), true);
                            try
                            {
                                // The count check skips closing popups when none are open; when
                                // some are, all of them close, including this one.
                                if (Rg.Plugins.Popup.Services.PopupNavigation.Instance.PopupStack.Count > 0)
                                {

                                    await Rg.Plugins.Popup.Services.PopupNavigation.Instance.PopAllAsync(true);

                                }


                            }
                            catch (Exception ex)
                            {
                                // Any exception raised while closing popups is discarded, so the
                                // pushed PDF page stays shown.
                                ex.ToString();
                            }
                        }
                    }
                    else
                    {
                        // This branch has no top-of-stack check, so each tap pushes another
                        // ViewSickLeavePDFCer.
                        await ((MasterPage)Application.Current.MainPage).Detail.Navigation.PushAsync(new ViewSickLeavePDFCer(lblPatNo.Text, lblLeaveID.Text, lblEligCode.Text), true);
                        try
                        {
                            if (Rg.Plugins.Popup.Services.PopupNavigation.Instance.PopupStack.Count > 0)
                            {

                                await Rg.Plugins.Popup.Services.PopupNavigation.Instance.PopAllAsync(true);

                            }


                        }
                        catch (Exception ex)
                        {
                            ex.ToString();
                        }
                    }
                }
                else
                {
                    // Codes other than "01" skip the day-count and inpatient gates and go straight
                    // to choosing the PDF page by flag.
                    if (Data.SICK_FALG == "0")
                    {
                        if (((MasterPage)Application.Current.MainPage).Detail.Navigation.NavigationStack.Last().GetType() != typeof(ViewSickLeavePDF))
                        {
                            await ((MasterPage)Application.Current.MainPage).Detail.Navigation.PushAsync(new ViewSickLeavePDF(lblPatNo.Text, lblLeaveID.Text, lblEligCode.Text), true);
                            try
                            {
                                if (Rg.Plugins.Popup.Services.PopupNavigation.Instance.PopupStack.Count > 0)
                                {

                                    await Rg.Plugins.Popup.Services.PopupNavigation.Instance.PopAllAsync(true);

                                }


                            }
                            catch (Exception ex)
                            {
                                ex.ToString();
                            }
                        }

                    }
                    else
                    {
                        // As in the "01" branch, this push has no duplicate check, unlike the flag
                        // "0" case.
                        await ((MasterPage)Application.Current.MainPage).Detail.Navigation.PushAsync(new ViewSickLeavePDFCer(lblPatNo.Text, lblLeaveID.Text, lblEligCode.Text), true);
                        try
                        {
                            if (Rg.Plugins.Popup.Services.PopupNavigation.Instance.PopupStack.Count > 0)
                            {

                                await Rg.Plugins.Popup.Services.PopupNavigation.Instance.PopAllAsync(true);

                            }


                        }
                        catch (Exception ex)
                        {
                            ex.ToString();
                        }
                    }
                }

              
            }
        }

        private void BtnCancel_Clicked(object sender, EventArgs e)
        {
            LoderClass.closeloader(new PopUpOtpPage(new AUTHENTICATION_RESPONSE()));
        }

        /// <summary>
        /// Returning true marks the press as handled, so the popup stays open until one of its
        /// buttons leads away from it.
        /// </summary>
        protected override bool OnBackButtonPressed()
        {
            // Prevent hardware back button.
            return true;
        }

        protected override bool OnBackgroundClicked()
        {
            // Return false if you don't want to close this popup page when a background of the popup page is clicked
            return false;
        }
    }
}
