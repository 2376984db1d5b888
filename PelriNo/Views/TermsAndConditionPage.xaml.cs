/*
 * Loads an HTML file embedded in the assembly into the page's web view, choosing the English file
 * only when the current culture string is exactly "en". The toolbar button closes the page.
 */
using System;
using System.IO;
using System.Reflection;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace PelriNo.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class TermsAndConditionPage : ContentPage
    {
        public TermsAndConditionPage()
        {
            InitializeComponent();
            HtmlWebViewSource htmlSource = new HtmlWebViewSource();
            string filename = "TncPageAR.html";

            // An exact string match, so a culture string such as "en-US" keeps the default file.
            if(Xamarin.Forms.Localization.Current.CurrentCultureInfo.ToString() == "en")
            {
                filename = "TncPageEN.html";
            }
            htmlSource.Html = GetFileContent(filename);
            Browser.Source = htmlSource;
        }

        public string GetFileContent(string fileName)
        {
            var assembly = typeof(TermsAndConditionPage).GetTypeInfo().Assembly;
            // The resource name is the assembly name, a dot, then the file name. A missing
            // resource returns null, leaving the HTML empty.
            var stream = assembly.GetManifestResourceStream(assembly.GetName().Name + "." + fileName);
            if (stream == null)
            {
                return null;
            }
            string text;
            using (var reader = new StreamReader(stream))
            {
                text = reader.ReadToEnd();
            }
            return text;
        }

        async void ToolbarItem_Clicked(object sender, EventArgs e)
        {
            // Pops the modal stack, so this page must have been pushed modally.
            await Navigation.PopModalAsync();
        }
    }
}
