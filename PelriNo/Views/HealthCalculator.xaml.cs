/*
 * Computes body mass index and basal metabolic rate from a selected gender and the entered age,
 * height in centimetres and weight, then shows a weight-category comment. The constructor clears
 * the result labels, fills the gender list and makes the page its own binding context. The
 * calculate button reads the inputs and fills the labels, while any change to the gender or an
 * entry clears them again.
 */
using PelriNo.Models;
using System;
using System.Collections.Generic;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace PelriNo.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class HealthCalculator : ContentPage
    {
        public List<Genders> GenderList { get; private set; }
        public HealthCalculator()
        {
            InitializeComponent();
            FlowDirection = Xamarin.Forms.Localization.Current.FlowDirection;
            ClearControls();
            BindGender();
        }
        public void ClearControls()
        {
            lblBMIResult.Text = "";
            lblBMRResult.Text = "";
            lblCommentResult.Text = "";
        }
        public void BindGender()
        {
            GenderList = new List<Genders>
            {
                new Genders{Name=Messages.Text_Male,Value="1"},
                new Genders{Name=Messages.Text_Female,Value="2"}
            };
            // The list's setter raises no property change, so the context is set only after the
            // list exists.
            BindingContext = this;
        }
        private void BtnCalculate_Clicked(object sender, EventArgs e)
        {
            if (PickerGender.SelectedIndex == -1)
            {
                DisplayAlert(Messages.AlertMessage, Messages.Text_SelectGender, Messages.Lbl_Cancel);
                return;
            }
            // Value "1" selects the male formula below and any other value selects the female one.
            string Gender = GenderList[PickerGender.SelectedIndex].Value;
            // Unparsable entries end the calculation quietly, and a zero height is rejected
            // because the decimal division below would throw DivideByZeroException.
            if (!int.TryParse(TxtAge.Text, out int Age) || !int.TryParse(TxtHeight.Text, out int Height)
                || !int.TryParse(TxtWeight.Text, out int Weight) || Height == 0)
            {
                return;
            }
            // Rounding an integer leaves it unchanged, so this only converts centimetres to
            // metres: 175 becomes 1.75, squared 3.0625, and 70 kg gives 22.857…, shown as 22.86.
            decimal CalHeight = decimal.Round(Height, 2, MidpointRounding.AwayFromZero) / 100;
            decimal HeightSquare = (CalHeight * CalHeight);
            decimal BMIamt = Weight / HeightSquare;
            decimal RoundedBMI = decimal.Round(BMIamt, 2, MidpointRounding.AwayFromZero);
            // The category uses one decimal place, so 24.96 rounds to 25.0 and counts as
            // overweight.
            decimal finalBMI = decimal.Round(BMIamt, 1, MidpointRounding.AwayFromZero);
            double WomenBMR = (655 + (9.6 * Weight) + (1.8 * Height) - (4.7 * Age));
            double MenBMR = (66 + (13.7 * Weight) + (5 * Height) - (6.8 * Age));
            double finalBMR = (Gender == "1") ? MenBMR : WomenBMR;
            lblBMIResult.Text = RoundedBMI.ToString();
            lblBMRResult.Text = finalBMR.ToString();
            var message = "Result";
            // Because the value has one decimal place, the gaps between 24.9 and 25 and between
            // 29.9 and 30 hold no value, so exactly one band below matches.
            if (Convert.ToDouble(finalBMI) < 18.5)
            {
                message = Messages.UnderWeight;

            }
            if (Convert.ToDouble(finalBMI) >= 18.5 && Convert.ToDouble(finalBMI) <= 24.9)
            {
                message = Messages.NormalWeight;
            }
            if (finalBMI >= 25 && Convert.ToDouble(finalBMI) <= 29.9)
            {
                message = Messages.OverWeight;
            }
            if (finalBMI >= 30)
            {
                message = Messages.Obesity;
            }
            lblCommentResult.Text = message;
        }

        /// <summary>
        /// Each input handler clears the results so old figures never sit beside new inputs.
        /// </summary>
        private void PickerGender_SelectedIndexChanged(object sender, EventArgs e)
        {
            ClearControls();
        }

        private void TxtAge_TextChanged(object sender, TextChangedEventArgs e)
        {
            ClearControls();
        }

        private void TxtHeight_TextChanged(object sender, TextChangedEventArgs e)
        {
            ClearControls();
        }

        private void TxtWeight_TextChanged(object sender, TextChangedEventArgs e)
        {
            ClearControls();
        }
    }
}
