// Stand-in for the Rg.Plugins.Popup library (no registry here serves it): only the members the app calls.
// Keeps the stack of open popups in memory for the phone stand-in to show.
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Rg.Plugins.Popup.Pages;
using Xamarin.Forms;

namespace Rg.Plugins.Popup.Services
{
    public interface IPopupNavigation
    {
        IReadOnlyList<PopupPage> PopupStack { get; }

        Task PushAsync(PopupPage page, bool animate = true);

        Task RemovePageAsync(PopupPage page, bool animate = true);
    }

    public static class PopupNavigation
    {
        public static IPopupNavigation Instance { get; } = new PopupStackNavigation();

        private class PopupStackNavigation : IPopupNavigation
        {
            private readonly object sync = new object();
            private readonly List<PopupPage> pages = new List<PopupPage>();

            public IReadOnlyList<PopupPage> PopupStack
            {
                get
                {
                    lock (sync)
                    {
                        return pages.ToArray();
                    }
                }
            }

            public Task PushAsync(PopupPage page, bool animate = true)
            {
                if (page == null)
                {
                    throw new ArgumentNullException(nameof(page));
                }
                lock (sync)
                {
                    if (pages.Contains(page))
                    {
                        throw new InvalidOperationException("This popup page is already open.");
                    }
                    pages.Add(page);
                }
                // Like a pushed page, the popup gets a parent so alerts and resources reach it.
                page.Parent = Application.Current;
                return Task.CompletedTask;
            }

            public Task RemovePageAsync(PopupPage page, bool animate = true)
            {
                if (page == null)
                {
                    throw new ArgumentNullException(nameof(page));
                }
                bool removed;
                lock (sync)
                {
                    removed = pages.Remove(page);
                }
                if (removed)
                {
                    page.Parent = null;
                }
                return Task.CompletedTask;
            }
        }
    }
}
