// Stand-in for the Xamarin.Forms.Localization plug-in (not available here): the current UI culture and its flow direction.
using System.Globalization;
using System.Threading;

namespace Xamarin
{
    public interface ILocalizationService
    {
        CultureInfo CurrentCultureInfo { get; }
        Xamarin.Forms.FlowDirection FlowDirection { get; }
    }
}

namespace Xamarin.Forms
{
    public static class Localization
    {
        sealed class Service : ILocalizationService
        {
            public CultureInfo CurrentCultureInfo => Thread.CurrentThread.CurrentUICulture;

            public FlowDirection FlowDirection =>
                CurrentCultureInfo.TextInfo.IsRightToLeft ? FlowDirection.RightToLeft : FlowDirection.LeftToRight;
        }

        public static ILocalizationService Current { get; } = new Service();
    }
}
