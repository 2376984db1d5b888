using System;
using Rg.Plugins.Popup.Pages;
using Rg.Plugins.Popup.Services;

namespace PelriNo.CommonClass
{
    public class LoderClass
    {
        // Shows the given popup (the loader) on top.
        public static void showloader(PopupPage page)
        {
            // The push is not awaited, so the popup appears after this method has returned.
            PopupNavigation.Instance.PushAsync(page, true);
        }

        // Closes the popup on top, whichever it is; nothing to do when no popup is open.
        public static void closeloader(PopupPage page)
        {
            // The page argument is ignored. The count check avoids popping an empty stack, and the
            // catch blocks cover another call emptying it first.
            if (PopupNavigation.Instance.PopupStack.Count > 0)
            {
                try
                {
                    PopupNavigation.Instance.PopAsync(true);
                }
                catch (IndexOutOfRangeException)
                {
                    // closed meanwhile by another call
                }
                catch (InvalidOperationException)
                {
                    // closed meanwhile by another call
                }
            }
        }
    }
}
