/*
 * Shows one pharmacy medication's details: the constructor copies its fields into labels once,
 * with flow direction from Localization.Current, and a toolbar item closes the page by popping it
 * off the modal stack.
 */
using PelriNo.Models;
using Rg.Plugins.Popup.Pages;
using Syncfusion.XForms.Buttons;
using System;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace PelriNo.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class MedicationDetailedPageCer : ContentPage
    {
        public MedicationDetailedPageCer(PharmacyMedication SelectedMedication)
        {
            // Must run first, because it creates the labels filled below.
            InitializeComponent();

            this.FlowDirection = Xamarin.Forms.Localization.Current.FlowDirection;

            // A null dose shows as empty text.
            lblDose.Text = SelectedMedication.DOS_DESC == null ? "" : SelectedMedication.DOS_DESC;
            lblFormularyName.Text = SelectedMedication.FORMULARY_NAME;
            lblPeriod.Text = SelectedMedication.PERIOD.ToString();
            lblStatus.Text = SelectedMedication.ORD_STATUS;
            // Dates show as day/month/year with two-digit day and month; no date gives empty text.
            lblDate.Text = SelectedMedication.ORDER_DATE == null ? "" : SelectedMedication.ORDER_DATE.Value.ToString("dd/MM/yyyy");
        }

        async void ToolbarItem_Clicked(object sender, EventArgs e)
        {
            await Navigation.PopModalAsync();
        }
    }
}
