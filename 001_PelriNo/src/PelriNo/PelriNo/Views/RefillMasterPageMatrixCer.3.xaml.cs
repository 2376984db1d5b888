using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace PelriNo.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class RefillMasterPageMatrixCer : TabbedPage
    {
        public RefillMasterPageMatrixCer()
        {
            InitializeComponent();
        }
    }
}
