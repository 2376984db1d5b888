/*
 * Shows one admission record in a popup and lets the user open its PDF view. The constructor
 * copies fields of the given ADMISSION_CVA into labels. Submit checks the network, pushes
 * ViewAdmissionPDF onto the main detail navigation stack using values read back from those labels,
 * then closes all open popups. The hardware back button and background taps do not close the
 * popup.
 */
using PelriNo.CommonClass;
using PelriNo.Models;
using PelriNo.Views;
using Rg.Plugins.Popup.Services;
using System;
using System.Collections.Generic;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace PelriNo.PopupViews
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class PopUpAdmissionDetailsPage : Rg.Plugins.Popup.Pages.PopupPage
    {
        public PopUpAdmissionDetailsPage(ADMISSION_CVA AdmissionDetls)
        {
            InitializeComponent();

            LblHospitalName.Text = "";
            LblLastLocation.Text = "";
            lblPatName.Text = "";
            lblMRN.Text = "";
            lbldoctorName.Text = "";
            lblDoctorCode.Text = "";
            lblAdmissionDate.Text = "";
            lblDischargeDate.Text = "";
            lblLOS.Text = "";
            lbltransactioncode.Text = "";
            lblADMIT_DATE.Text = "";


            LblHospitalName.Text = AdmissionDetls.HOSPITAL;
            LblLastLocation.Text = AdmissionDetls.LAST_LOCATION;
            lblPatName.Text = AdmissionDetls.PATNAME;
            lblMRN.Text = AdmissionDetls.PATNO;
            lbldoctorName.Text = AdmissionDetls.DOCTOR_NAME;
            lblDoctorCode.Text = AdmissionDetls.DOCTOR_CODE;
            lblAdmissionDate.Text = AdmissionDetls.AdmissionDate + " " + AdmissionDetls.AdmissionTime;
            // Trim drops the joining space when both discharge parts are empty, so "" + " " + ""
            // shows as an empty label; the admission date line is not trimmed.
            lblDischargeDate.Text = (AdmissionDetls.DischargeDate + " " + AdmissionDetls.DischargeTime).Trim();
            lblLOS.Text = AdmissionDetls.LOS;
            lbltransactioncode.Text = AdmissionDetls.TRANSACTION_CODE;
            lblADMIT_DATE.Text = AdmissionDetls.ADMIT_DATE;
        }

        private async void BtnSubmit_Clicked(object sender, EventArgs e)
        {
            bool status = NetworkCheckClass.NetworkStatus();
            if (!status)
            {
                await DisplayAlert(Messages.AlertMessage, Messages.InternetConnection, Messages.OK);
                return;
            }

            // Assumes the app's MainPage is a MasterPage; any other MainPage makes this cast
            // throw.
            IReadOnlyList<Page> pages = ((MasterPage)Application.Current.MainPage).Detail.Navigation.NavigationStack;
            // The last entry in the navigation stack is the page currently on top.
            Type topPageType = pages[pages.Count - 1].GetType();
            // Skipping the push when the PDF page is already on top stops repeated taps from
            // stacking duplicate PDF pages.
            if (topPageType != typeof(ViewAdmissionPDF))
            {
                // The MRN, admit date and transaction code come from the labels filled in the
                // constructor, so they match the record passed in.
                ViewAdmissionPDF admpdf = new ViewAdmissionPDF(lblMRN.Text, lblADMIT_DATE.Text, lbltransactioncode.Text);
                await ((MasterPage)Application.Current.MainPage).Detail.Navigation.PushAsync(admpdf, true);

                try
                {
                    // PopAllAsync runs only when at least one popup is on the stack.
                    if (PopupNavigation.Instance.PopupStack.Count > 0)
                    {
                        await PopupNavigation.Instance.PopAllAsync();
                    }
                }
                catch (Exception ex)
                {
                    ex.ToString();
                }
            }

        }

        private void BtnCancel_Clicked(object sender, EventArgs e)
        {
            LoderClass.closeloader(new PopUpOtpPage(new AUTHENTICATION_RESPONSE()));
        }
        /// <summary>
        /// Returning true marks the back press as handled.
        /// </summary>
        protected override bool OnBackButtonPressed()
        {
            // disable the hardware back-button
            return true;
        }
        protected override bool OnBackgroundClicked()
        {
            // prevents closing the page when the background is clicked
            return false;
        }
    }
}
