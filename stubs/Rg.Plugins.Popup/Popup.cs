// Stand-in for the Rg.Plugins.Popup package (not served by any registry here): a popup page is shown as a
// modal page of Application.Current.MainPage, so Navigation inside a popup reaches the app's own stack.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Rg.Plugins.Popup.Contracts;
using Rg.Plugins.Popup.Enums;
using Rg.Plugins.Popup.Pages;
using Xamarin.Forms;

[assembly: XmlnsDefinition("http://rotorgames.com", "Rg.Plugins.Popup.Pages")]
[assembly: XmlnsDefinition("http://rotorgames.com", "Rg.Plugins.Popup.Animations")]

namespace Rg.Plugins.Popup.Enums
{
    public enum MoveAnimationOptions { Center, Left, Right, Top, Bottom }
}

namespace Rg.Plugins.Popup.Animations
{
    public class MoveAnimation
    {
        public MoveAnimationOptions PositionIn { get; set; }
        public MoveAnimationOptions PositionOut { get; set; }
        public uint DurationIn { get; set; }
        public uint DurationOut { get; set; }
    }
}

namespace Rg.Plugins.Popup.Pages
{
    public class PopupPage : ContentPage
    {
        public bool CloseWhenBackgroundIsClicked { get; set; } = true;
        public bool BackgroundInputTransparent { get; set; }
        public bool HasSystemPadding { get; set; } = true;
        public object Animation { get; set; }
        public event EventHandler BackgroundClicked;

        /// <summary>What a tap outside the popup does: raises BackgroundClicked and closes it when set to.</summary>
        public async Task SendBackgroundClick()
        {
            BackgroundClicked?.Invoke(this, EventArgs.Empty);
            if (CloseWhenBackgroundIsClicked && OnBackgroundClicked())
                await Services.PopupNavigation.Instance.RemovePageAsync(this);
        }

        protected virtual bool OnBackgroundClicked() => CloseWhenBackgroundIsClicked;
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
        public static IPopupNavigation Instance { get; } = new ModalPopupNavigation();
        public static IReadOnlyList<PopupPage> PopupStack => Instance.PopupStack;
        public static Task PushAsync(PopupPage page, bool animate = true) => Instance.PushAsync(page, animate);
        public static Task PopAsync(bool animate = true) => Instance.PopAsync(animate);
        public static Task PopAllAsync(bool animate = true) => Instance.PopAllAsync(animate);
    }

    class ModalPopupNavigation : IPopupNavigation
    {
        readonly List<PopupPage> stack = new List<PopupPage>();
        public IReadOnlyList<PopupPage> PopupStack => stack.ToList();

        static INavigation Navigation => Application.Current.MainPage.Navigation;

        public async Task PushAsync(PopupPage page, bool animate = true)
        {
            stack.Add(page);
            await Navigation.PushModalAsync(page, animate);
            // A popup lies over the main page: navigation from inside it reaches the app's own stack.
            page.NavigationProxy.Inner = Application.Current.MainPage.NavigationProxy;
        }

        public Task PopAsync(bool animate = true)
        {
            if (stack.Count == 0)
                throw new IndexOutOfRangeException("No Page in PopupStack");
            return RemovePageAsync(stack[stack.Count - 1], animate);
        }

        public async Task PopAllAsync(bool animate = true)
        {
            while (stack.Count > 0)
                await RemovePageAsync(stack[stack.Count - 1], animate);
        }

        readonly Dictionary<PopupPage, Task> removing = new Dictionary<PopupPage, Task>();

        /// <summary>As the plugin does: a page leaves the stack when its closing animation has run (after the
        /// handler that closed it); closing it again meanwhile joins that removal.</summary>
        public Task RemovePageAsync(PopupPage page, bool animate = true)
        {
            lock (removing)
            {
                if (removing.TryGetValue(page, out var running)) return running;
                if (!stack.Contains(page)) return Task.CompletedTask;
                return removing[page] = Remove(page, animate);
            }
        }

        async Task Remove(PopupPage page, bool animate)
        {
            await Task.Yield();
            stack.Remove(page);
            lock (removing) removing.Remove(page);
            var modals = Navigation.ModalStack;
            if (modals.Count > 0 && modals[modals.Count - 1] == page)
                await Navigation.PopModalAsync(animate);
            else if (modals is IList<Page> under)
                under.Remove(page);   // a popup closes wherever it lies, under a page pushed over it too
        }
    }
}

namespace Rg.Plugins.Popup.Extensions
{
    public static class NavigationExtensions
    {
        public static Task PushPopupAsync(this INavigation navigation, PopupPage page, bool animate = true)
            => Services.PopupNavigation.Instance.PushAsync(page, animate);
    }
}
