/*
 * Code-behind for a Xamarin.Forms page whose constructor only loads its compiled XAML layout.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace PelriNo.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class Test : ContentPage
    {
        public Test()
        {
            // Builds the XAML-declared controls; named elements are null before this runs.
            InitializeComponent();
        }
    }
}
