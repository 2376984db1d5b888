// Stands in for Xamarin.Forms.Xaml's run-time loader entry points (Extensions.LoadFromXaml, XamlParseException).
using System;
using System.Xml;

namespace Xamarin.Forms.Xaml
{
    public static class Extensions
    {
        // Loads the embedded XAML whose x:Class is callingType into view (called by the generated InitializeComponent).
        public static TXaml LoadFromXaml<TXaml>(this TXaml view, Type callingType)
        {
            XamlLoader.Load(view, callingType);
            return view;
        }
    }

    public class XamlParseException : Exception
    {
        public XamlParseException(string message, IXmlLineInfo xmlInfo, Exception innerException = null)
            : base(message, innerException)
        {
            XmlInfo = xmlInfo;
        }

        public IXmlLineInfo XmlInfo { get; }
    }
}
