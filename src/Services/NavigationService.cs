/*
 * Drives page navigation for a Xamarin.Forms app whose root is the NavigationPage in
 * Application.Current.MainPage. Each public call derives a view type from a view-model type by
 * naming convention, creates that view and places it on the navigation stack, on the modal stack,
 * in the popup layer or as the detail of a MasterDetailPage. When the new page's binding context
 * is an IViewModel, the call then runs its InitializeAsync with the given parameter, or with null.
 * CurrentPopupPage and CurrentDetailPage remember the last popup and detail shown, so later calls
 * can dispose the popup or skip re-presenting the detail. InitializeAsync creates MainPage when it
 * is null, which every other call needs because they all go through MainPage.Navigation.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Threading.Tasks;
using VALSANEX.CheckIn.Managers;
using VALSANEX.CheckIn.ViewModels;
using VALSANEX.CheckIn.Views;
using Rg.Plugins.Popup.Extensions;
using Rg.Plugins.Popup.Pages;
using Xamarin.Forms;

namespace VALSANEX.CheckIn.Services
{
    public class NavigationService : INavigationService
    {
        /// <summary>
        /// Read only by InitializeAsync, to choose between the signed-in flow and the sign-in page.
        /// </summary>
        private SessionManager SessionManager { get; set; }

        /// <summary>
        /// A new popup replaces this one, and PopPopupAsync disposes and removes it, so only one
        /// popup is tracked at a time.
        /// </summary>
        public PopupPage CurrentPopupPage { get; set; }

        /// <summary>
        /// Compared by type in InternalPresentDetailAsync to avoid rebuilding the detail that is
        /// already shown; it is set back to null whenever the root is replaced.
        /// </summary>
        public Page CurrentDetailPage { get; set; }

        /// <summary>
        /// Top of the main navigation stack only; modal pages and popups are not counted. It is
        /// null when the stack is empty.
        /// </summary>
        public Page CurrentPage => MainPage.Navigation.NavigationStack.LastOrDefault();

        /// <summary>
        /// Read afresh on every access, so it follows any root that InitializeAsync installs.
        /// </summary>
        public Page MainPage => Xamarin.Forms.Application.Current.MainPage;

        public NavigationService(
            SessionManager sessionManager)
        {
            SessionManager = sessionManager;
        }

        public async Task BackAsync()
        {
            // With only the root page left there is nothing to pop, so the call does nothing.
            if (!CanGoBack())
            {
                return;
            }

            // The view model is disposed before the page is popped, so nothing may use it
            // afterwards.
            if (CurrentPage.BindingContext is IDisposable bindingContext)
            {
                bindingContext.Dispose();
            }

            await MainPage.Navigation.PopAsync();
        }

        public bool CanGoBack()
        {
            return MainPage.Navigation.NavigationStack.Count() > 1;
        }

        public async Task InitializeAsync(bool reset = false)
        {
            // On first start, a blank page gives the stack a page that PopToRootAsync can insert
            // the real root in front of.
            if (Xamarin.Forms.Application.Current.MainPage == null)
            {
                Xamarin.Forms.Application.Current.MainPage = new NavigationPage(new BlankView());
            }

            if (reset)
            {
                await PresentBlank();
            }

            // Waits one second before choosing a flow; when reset is true, this happens after the
            // blank root is already showing.
            await Task.Delay(TimeSpan.FromSeconds(1));

            if (SessionManager.IsSessionValid)
            {
                await PopToRootAsync<MasterDetailViewModel>();
                // The new master-detail page has no detail yet, so the remembered one is gone too.
                CurrentDetailPage = null;
                await PresentDetailAsync<JournalsViewModel>();
            }
            else
            {
                // No master-detail page will exist on this path, so the remembered detail is
                // cleared before the sign-in page becomes the root.
                CurrentDetailPage = null;

                await PopToRootAsync<SignInviewModel>();
            }
        }

        public async Task PresentBlank()
        {
            await PopToRootAsync<BlankViewModel>();

            CurrentDetailPage = null;
        }

        public async Task PopPopupAsync()
        {
            // Returns quietly when no tracked popup exists, so calling this twice is harmless.
            var popupPage = CurrentPopupPage;

            if (popupPage == null)
            {
                return;
            }

            if (popupPage.BindingContext is IDisposable bindingContext)
            {
                bindingContext.Dispose();
            }

            await MainPage.Navigation.RemovePopupPageAsync(CurrentPopupPage);

            // Cleared only after the removal completes.
            CurrentPopupPage = null;
        }

        [SuppressMessage("Microsoft.Design", "CA1004:GenericMethodsShouldProvideTypeParameter", Justification = "View name will always match View Model names")]
        public async Task PushModalPageAsync<TViewModel>(bool clearStack = true)
            where TViewModel : IViewModel
        {
            // clearStack defaults to true here, so every open modal is popped before the new one
            // is pushed.
            var page = await InternalPushModalPageAsync(typeof(TViewModel), clearStack);

            var viewModel = page.BindingContext as IViewModel;

            if (viewModel != null)
            {
                // View models opened without a parameter receive null.
                await viewModel.InitializeAsync(null);
            }
        }

        [SuppressMessage("Microsoft.Design", "CA1004:GenericMethodsShouldProvideTypeParameter", Justification = "View name will always match View Model names")]
        public async Task PushModalPageAsync<TViewModel, TParameter>(TParameter parameter, bool clearStack = true)
           where TViewModel : IViewModel
        {
            var page = await InternalPushModalPageAsync(typeof(TViewModel), clearStack);

            var viewModel = page.BindingContext as IViewModel;

            if (viewModel != null)
            {
                await viewModel.InitializeAsync(parameter);
            }
        }

        /// <summary>
        /// TViewModel has no constraint here, but the view it maps to must be a Page or an
        /// InvalidCastException is thrown. For example, with the stack [Blank], the new page is
        /// inserted before Blank to give [New, Blank], and popping to root leaves [New].
        /// </summary>
        public async Task PopToRootAsync<TViewModel>()
        {
            var viewModelType = typeof(TViewModel);

            var view = CreateView(viewModelType);

            if (!(view is Page page))
            {
                throw new InvalidCastException("viewModel");
            }

            // Modal pages are closed first, so the page being replaced is the one on screen.
            while (MainPage.Navigation.ModalStack.Any())
            {
                await MainPage.Navigation.PopModalAsync();
            }

            var current = CurrentPage;

            MainPage.Navigation.InsertPageBefore(page, current);

            await MainPage.Navigation.PopToRootAsync();

            // Initialization runs only after the new page is in place.
            if (page.BindingContext is IViewModel viewmodel)
            {
                await viewmodel.InitializeAsync(null);
            }
        }

        [SuppressMessage("Microsoft.Design", "CA1004:GenericMethodsShouldProvideTypeParameter", Justification = "View name will always match View Model names")]
        public async Task PushPageAsync<TViewModel>(bool clearStack = false)
            where TViewModel : IViewModel
        {
            // clearStack defaults to false, so the new page stacks on top and Back returns to the
            // previous page.
            var page = await InternalPushPageAsync(typeof(TViewModel), clearStack);

            var viewModel = page.BindingContext as IViewModel;

            if (viewModel != null)
            {
                await viewModel.InitializeAsync(null);
            }
        }

        [SuppressMessage("Microsoft.Design", "CA1004:GenericMethodsShouldProvideTypeParameter", Justification = "View name will always match View Model names")]
        public async Task PushPageAsync<TViewModel, TParameter>(TParameter parameter, bool clearStack = false)
            where TViewModel : IViewModel
        {
            var page = await InternalPushPageAsync(typeof(TViewModel), clearStack);

            var viewModel = page.BindingContext as IViewModel;

            if (viewModel != null)
            {
                await viewModel.InitializeAsync(parameter);
            }
        }

        [SuppressMessage("Microsoft.Design", "CA1004:GenericMethodsShouldProvideTypeParameter", Justification = "View name will always match View Model names")]
        public async Task PushPopupPageAsync<TViewModel>(Action<object> @delegate = null)
            where TViewModel : IViewModel
        {
            // The delegate is handed to the popup's view model as its InitializeAsync parameter.
            var popup = await InternalPushPopupPageAsync(typeof(TViewModel));

            var viewModel = popup.BindingContext as IViewModel;

            if (viewModel != null)
            {
                await viewModel.InitializeAsync(@delegate);
            }
        }

        [SuppressMessage("Microsoft.Design", "CA1004:GenericMethodsShouldProvideTypeParameter", Justification = "View name will always match View Model names")]
        public async Task PushPopupPageAsync<TViewModel, TParameter>(TParameter parameter)
            where TViewModel : IViewModel
        {
            var popup = await InternalPushPopupPageAsync(typeof(TViewModel));

            var viewModel = popup.BindingContext as IViewModel;

            if (viewModel != null)
            {
                await viewModel.InitializeAsync(parameter);
            }
        }

        [SuppressMessage("Microsoft.Design", "CA1004:GenericMethodsShouldProvideTypeParameter", Justification = "View name will always match View Model names")]
        public async Task PresentDetailAsync<TViewModel>()
        {
            // A null result means this detail type is already shown, so its view model is not
            // initialized again.
            var detail = await InternalPresentDetailAsync(typeof(TViewModel));

            if (detail != null)
            {
                if (detail.BindingContext is IViewModel viewModel)
                {
                    await viewModel.InitializeAsync(null);
                }
            }
        }

        [SuppressMessage("Microsoft.Design", "CA1004:GenericMethodsShouldProvideTypeParameter", Justification = "View name will always match View Model names")]
        public async Task PresentDetailAsync<TViewModel, TParameter>(TParameter parameter)
        {
            var detail = await InternalPresentDetailAsync(typeof(TViewModel));

            if (detail != null)
            {
                if (detail.BindingContext is IViewModel viewModel)
                {
                    await viewModel.InitializeAsync(parameter);
                }
            }
        }

        private async Task<BindableObject> InternalPushModalPageAsync(Type viewModel, bool clearStack = true)
        {
            var view = CreateView(viewModel);

            if (!(view is Page page))
            {
                throw new InvalidCastException(nameof(viewModel));
            }

            if (clearStack)
            {
                while (MainPage.Navigation.ModalStack.Any())
                {
                    await MainPage.Navigation.PopModalAsync();
                }
            }

            await MainPage.Navigation.PushModalAsync(page);

            return page;
        }

        private async Task<BindableObject> InternalPushPageAsync(
            Type viewModel,
            bool clearStack = false)
        {
            var view = CreateView(viewModel);

            if (!(view is Page page))
            {
                throw new InvalidCastException(nameof(viewModel));
            }

            // Unlike the modal path, modal pages are always popped here, whatever clearStack is.
            while (MainPage.Navigation.ModalStack.Any())
            {
                await MainPage.Navigation.PopModalAsync();
            }

            // The old top is captured before the push so it can be removed afterwards. For
            // example, pushing C onto [A, B] with clearStack gives [A, C], and Back from C goes to
            // A.
            var currentPage = CurrentPage;

            await MainPage.Navigation.PushAsync(page);

            if (clearStack && currentPage != null)
            {
                MainPage.Navigation.RemovePage(currentPage);
            }

            return page;
        }

        private async Task<BindableObject> InternalPushPopupPageAsync(Type viewModel)
        {
            var view = CreateView(viewModel);

            if (!(view is PopupPage popupPage))
            {
                throw new InvalidCastException(nameof(viewModel));
            }

            // Closing the tracked popup first keeps at most one popup open through this service.
            await PopPopupAsync();

            // Set before the push, so the popup is already tracked while it appears.
            CurrentPopupPage = popupPage;

            await MainPage.Navigation.PushPopupAsync(popupPage);

            return popupPage;
        }

        private async Task<BindableObject> InternalPresentDetailAsync(Type viewModel)
        {
            var page = CurrentPage;

            // Detail calls throw unless the top of the stack is a MasterDetailPage, as set up by
            // the signed-in path of InitializeAsync.
            if (!(page is MasterDetailPage masterDetail))
            {
                throw new InvalidCastException(nameof(masterDetail));
            }

            var view = CreateView(viewModel);

            if (!(view is Page detail))
            {
                throw new InvalidCastException(nameof(viewModel));
            }

            while (MainPage.Navigation.ModalStack.Any())
            {
                await MainPage.Navigation.PopModalAsync();
            }

            // When the same detail type is already shown, the freshly created view is dropped and
            // only the master pane is closed, so the existing view model keeps its state.
            if (CurrentDetailPage != null && CurrentDetailPage.GetType() == detail.GetType())
            {
                masterDetail.IsPresented = false;

                return null;
            }

            CurrentDetailPage = detail;

            // Each detail gets its own NavigationPage. The bar colour comes from the "WhiteRed"
            // application resource, read as a hex string.
            var navigation = new NavigationPage(detail)
            {
                BarBackgroundColor = Color.FromHex($"{Xamarin.Forms.Application.Current.Resources["WhiteRed"]}"),
                BarTextColor = Color.Black
            };

            masterDetail.Detail = navigation;

            // On Android the code waits 100 ms after setting the detail and before closing the
            // master pane.
            if (Xamarin.Forms.Device.RuntimePlatform == Xamarin.Forms.Device.Android)
            {
                await Task.Delay(100);
            }

            masterDetail.IsPresented = false;

            return detail;
        }

        private object CreateView(Type viewModelType)
        {
            var viewType = ResolveViewTypeForViewModel(viewModelType);

            if (viewType == null)
            {
                throw new NullReferenceException($"Cannot locate view type for {viewModelType}");
            }

            // The view type needs a public parameterless constructor.
            return Activator.CreateInstance(viewType);
        }

        private Type ResolveViewTypeForViewModel(Type viewModelType)
        {
            // Every "Model" in the full name is removed. For example,
            // VALSANEX.CheckIn.ViewModels.SignInviewModel becomes
            // VALSANEX.CheckIn.Views.SignInview, so view and view-model names must match exactly.
            var viewName = viewModelType.FullName.Replace("Model", string.Empty);

            var viewAssemblyName = viewModelType.GetTypeInfo().Assembly.FullName;

            // The view is looked up in the view model's own assembly; Type.GetType returns null
            // when no type matches, and CreateView turns that into an exception.
            return Type.GetType(string.Format(CultureInfo.InvariantCulture, "{0}, {1}", viewName, viewAssemblyName));
        }
    }
}
