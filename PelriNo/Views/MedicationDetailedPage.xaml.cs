/*
 * Shows one medication record in a modal page, copying its fields into labels once when the page
 * is built; the toolbar button closes the page.
 */
using PelriNo.Models;
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace PelriNo.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class MedicationDetailedPage : ContentPage
    {
        public MedicationDetailedPage(V_PAHARMACY_DET SelectedMedication)
        {
            InitializeComponent();
            FlowDirection = Xamarin.Forms.Localization.Current.FlowDirection;
            // A null comment or order date becomes empty text; the date is shown as
            // day/month/year.
            lblDose.Text = SelectedMedication.COMMENTS == null ? "" : SelectedMedication.COMMENTS;
            lblFormularyName.Text = SelectedMedication.FORMULARY;
            lblPeriod.Text = SelectedMedication.PERIOD.ToString() ;
            lblStatus.Text = SelectedMedication.STATUS; //حالة الصرف
            lblDate.Text = SelectedMedication.ORD_DATE == null ? "" : SelectedMedication.ORD_DATE.Value.ToString("dd/MM/yyyy");
        }
        private async void ToolbarItem_Clicked(object sender, EventArgs e)
        {
            // Pops the modal stack, so this page must have been shown modally.
            await Navigation.PopModalAsync();
        }


    }
}
