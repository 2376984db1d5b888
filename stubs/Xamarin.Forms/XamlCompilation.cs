// Stand-in for Xamarin.Forms (not available here): the [XamlCompilation] attribute of Xamarin.Forms.Xaml (the loader itself lives in Xaml/).
using System;

namespace Xamarin.Forms.Xaml
{
    [Flags]
    public enum XamlCompilationOptions
    {
        Skip = 1 << 0,
        Compile = 1 << 1,
    }

    [AttributeUsage(AttributeTargets.Assembly | AttributeTargets.Module | AttributeTargets.Class, Inherited = false)]
    public sealed class XamlCompilationAttribute : Attribute
    {
        public XamlCompilationAttribute(XamlCompilationOptions xamlCompilationOptions) { XamlCompilationOptions = xamlCompilationOptions; }
        public XamlCompilationOptions XamlCompilationOptions { get; set; }
    }
}
