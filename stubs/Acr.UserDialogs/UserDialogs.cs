// Stand-in for the Acr.UserDialogs library (no registry here serves it): only the members the app calls.
// The default dialogs keep the loading text and announce each change so the phone stand-in can print it.
using System;

namespace Acr.UserDialogs
{
    public static class UserDialogs
    {
        // Raised with the loading text when it is shown, and with null when it is hidden.
        public static event Action<string> LoadingChanged;

        public static IUserDialogs Instance { get; set; } = new LoadingDialogs();

        internal static void RaiseLoadingChanged(string text)
        {
            LoadingChanged?.Invoke(text);
        }
    }

    public class LoadingDialogs : IUserDialogs
    {
        private readonly object sync = new object();
        private string loading;

        // The text of the loading indicator, or null while it is hidden.
        public string Loading
        {
            get
            {
                lock (sync)
                {
                    return loading;
                }
            }
        }

        public void ShowLoading(string title = null, MaskType? maskType = null)
        {
            var text = title ?? "Loading...";
            lock (sync)
            {
                loading = text;
            }
            UserDialogs.RaiseLoadingChanged(text);
        }

        public void HideLoading()
        {
            lock (sync)
            {
                if (loading == null)
                {
                    return;
                }
                loading = null;
            }
            UserDialogs.RaiseLoadingChanged(null);
        }
    }
}
