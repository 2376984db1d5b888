// Stands in for Rg.Plugins.Popup: PopupPage, its ScaleAnimation, and PopupNavigation keeping the popup stack.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Rg.Plugins.Popup.Contracts;
using Rg.Plugins.Popup.Enums;
using Rg.Plugins.Popup.Interfaces.Animations;
using Rg.Plugins.Popup.Pages;
using Xamarin.Forms;

namespace Rg.Plugins.Popup.Interfaces.Animations
{
    /// <summary>
    /// Empty in this stub; in Rg.Plugins.Popup the interface declares the Preparing, Disposing,
    /// Appearing and Disappearing steps that an animation carries out.
    /// </summary>
    public interface IPopupAnimation
    {
    }
}

namespace Rg.Plugins.Popup.Enums
{
    public enum MoveAnimationOptions
    {
        Center,
        Left,
        Right,
        Top,
        Bottom,
    }
}

namespace Rg.Plugins.Popup.Animations
{
    public class ScaleAnimation : IPopupAnimation
    {
        public MoveAnimationOptions PositionIn { get; set; }
        public MoveAnimationOptions PositionOut { get; set; }
        public double ScaleIn { get; set; } = 0.8;
        public double ScaleOut { get; set; } = 0.8;
        public uint DurationIn { get; set; } = 200;
        public uint DurationOut { get; set; } = 200;
        public Easing EasingIn { get; set; } = Easing.Linear;
        public Easing EasingOut { get; set; } = Easing.Linear;
        public bool HasBackgroundAnimation { get; set; } = true;
    }
}

namespace Rg.Plugins.Popup.Pages
{
    public class PopupPage : ContentPage
    {
        public IPopupAnimation Animation { get; set; } = new Animations.ScaleAnimation();

        public bool CloseWhenBackgroundIsClicked { get; set; } = true;

        // Returns whether a tap on the background closes the popup.
        protected virtual bool OnBackgroundClicked() => CloseWhenBackgroundIsClicked;

        // Host hook: a tap on the dimmed background; closes the popup when OnBackgroundClicked() says so.
        public async Task SendBackgroundClick()
        {
            if (OnBackgroundClicked() && Services.PopupNavigation.Instance.PopupStack.Contains(this))
                await Services.PopupNavigation.Instance.RemovePageAsync(this);
        }
    }
}

namespace Rg.Plugins.Popup.Contracts
{
    public interface IPopupNavigation
    {
        IReadOnlyList<PopupPage> PopupStack { get; }
        Task PushAsync(PopupPage page, bool animate = true);
        Task PopAsync(bool animate = true);
        Task PopAllAsync(bool animate = true);
        Task RemovePageAsync(PopupPage page, bool animate = true);
    }
}

namespace Rg.Plugins.Popup.Services
{
    public static class PopupNavigation
    {
        public static IPopupNavigation Instance { get; } = new PopupNavigationImpl();

        /// <summary>
        /// Every method here ignores animate and returns a task that is already complete, whereas
        /// Rg.Plugins.Popup animates the page with its Animation when animate is true and completes
        /// after the animation ends.
        /// </summary>
        sealed class PopupNavigationImpl : IPopupNavigation
        {
            readonly List<PopupPage> stack = new List<PopupPage>();

            public IReadOnlyList<PopupPage> PopupStack
            {
                get { lock (stack) return stack.ToArray(); }
            }

            public Task PushAsync(PopupPage page, bool animate = true)
            {
                if (page == null) throw new ArgumentNullException(nameof(page));
                lock (stack)
                {
                    if (stack.Contains(page)) throw new InvalidOperationException("The page has been pushed already. Pop or remove the page before to push it again");
                    stack.Add(page);
                }
                page.SendAppearing();
                return Task.CompletedTask;
            }

            public Task PopAsync(bool animate = true)
            {
                PopupPage page;
                lock (stack)
                {
                    if (stack.Count == 0) throw new IndexOutOfRangeException("No Page in PopupStack");
                    page = stack[stack.Count - 1];
                    stack.RemoveAt(stack.Count - 1);
                }
                page.SendDisappearing();
                return Task.CompletedTask;
            }

            public Task PopAllAsync(bool animate = true)
            {
                PopupPage[] pages;
                lock (stack)
                {
                    if (stack.Count == 0) throw new IndexOutOfRangeException("No Page in PopupStack");
                    pages = stack.ToArray();
                    stack.Clear();
                }
                foreach (var page in pages.Reverse()) page.SendDisappearing();
                return Task.CompletedTask;
            }

            public Task RemovePageAsync(PopupPage page, bool animate = true)
            {
                if (page == null) throw new ArgumentNullException(nameof(page));
                lock (stack)
                {
                    if (!stack.Remove(page)) throw new InvalidOperationException("The page has not been pushed yet or has been removed already");
                }
                page.SendDisappearing();
                return Task.CompletedTask;
            }
        }
    }
}

namespace Rg.Plugins.Popup.Extensions
{
    // The app imports this namespace but uses none of its navigation extensions.
    static class NamespacePlaceholder
    {
    }
}

namespace Rg.Plugins.Popup.Events
{
    // The app imports this namespace but uses none of its event arguments.
    static class NamespacePlaceholder
    {
    }
}
