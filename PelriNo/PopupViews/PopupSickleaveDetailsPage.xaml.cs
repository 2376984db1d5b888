/*
 * Shows one sick-leave record in a popup and opens its PDF on request. The record passed to the
 * constructor is kept in Data; each time the popup appears, the labels are blanked and then filled
 * from it. Submit reads the patient number, leave ID and eligibility code back from the labels,
 * pushes the PDF page onto the master page's detail navigation, and then closes the open popups.
 * The back button and background taps are overridden.
 */
using PelriNo.CommonClass;
using PelriNo.Models;
using PelriNo.Views;
using Rg.Plugins.Popup.Services;
using System;
using System.Linq;
using System.Threading;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace PelriNo.PopupViews
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class PopupSickleaveDetailsPage : Rg.Plugins.Popup.Pages.PopupPage
    {
        public VIEW_PRINT_OM Data { get; private set; }
        public PopupSickleaveDetailsPage(VIEW_PRINT_OM View_Print_OM)
		{
			InitializeComponent ();
            // Sets the thread culture to en-GB, so the ToShortDateString calls in BindControl
            // format dates as day/month/year.
            Thread.CurrentThread.CurrentCulture = new System.Globalization.CultureInfo("en-GB");
            Data = View_Print_OM;
        }
        protected override void OnAppearing()
        {
            // Clearing before binding means that when Data is null, the cleared labels show empty
            // text.
            ClearControl();
            BindControl();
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
        public void BindControl()
        {
            if (Data != null)
            {
                this.LblHospitalName.Text = Data.HOSPITAL_CODE;
                this.LblClinicName.Text = Data.CLINIC_CODE;

                this.lblVisitedDoctor.Text = Data.DOCTORNAME;
                // Value throws an InvalidOperationException when the nullable field holds no
                // value.
                this.lblVisitDate.Text = Data.ENC_DATE.Value.ToShortDateString();
                this.lblStartDate.Text = Data.STARTDATE.Value.ToShortDateString();
                this.lblEndDate.Text = Data.ENDDATE.Value.ToShortDateString();
                this.lblLeaveDays.Text = Data.NOOFDAYS.Value.ToString();
                this.lblLeaveID.Text = Data.SICKLEAVEDETLS_ID.ToString();
                this.lblPatNo.Text = Data.PATNO;
                this.lblEligCode.Text = Data.ELIG_CODE;
                this.lblPatName.Text =Data.NAME;
            }
        }

        private async void BtnSubmit_Clicked(object sender, EventArgs e)
        {

            // Stops with an alert when there is no network, because the PDF page is opened only
            // after this check.
            if (!NetworkCheckClass.NetworkStatus())
            {
                await DisplayAlert(Messages.AlertMessage, Messages.InternetConnection, Messages.OK);
                return;
            }
            // Pushes only when the top detail page is not already ViewSickLeavePDF, so repeated
            // taps do not stack duplicate PDF pages.
            if ((Application.Current.MainPage as MasterPage).Detail.Navigation.NavigationStack.Last().GetType() != typeof(ViewSickLeavePDF))
            {
                // The arguments come from the label text, so they depend on BindControl having
                // run.
                await (Application.Current.MainPage as MasterPage).Detail.Navigation.PushAsync(new ViewSickLeavePDF(this.lblPatNo.Text, lblLeaveID.Text, lblEligCode.Text));
                try
                {
                    if (PopupNavigation.Instance.PopupStack.Count > 0)
                    {
                        await PopupNavigation.Instance.PopAllAsync();
                    }
                }
                catch (Exception g) { g.ToString(); }
            }
        }

        private void BtnCancel_Clicked(object sender, EventArgs e)
        {
            LoderClass.closeloader(new PopUpOtpPage(new AUTHENTICATION_RESPONSE()));
        }

        protected override bool OnBackButtonPressed()
        {
            // Returning true marks the back press as handled, so the hardware back button does not
            // dismiss the popup.
            return true;
        }

        protected override bool OnBackgroundClicked()
        {
            // Returning false keeps the popup open when the background is tapped.
            return false;
        }
    }
}
