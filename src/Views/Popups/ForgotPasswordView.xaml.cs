/*
 * Popup page whose constructor only loads its layout, which is compiled at build time because of
 * the XamlCompilation attribute.
 */
using Acr.UserDialogs;
using Autofac;
using VALSANEX.CheckIn.Controls;
using VALSANEX.CheckIn.ViewModels.Popups;
using Microsoft.Extensions.Caching.Memory;
using Xamarin.Forms.Xaml;

namespace VALSANEX.CheckIn.Views.Popups
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ForgotPasswordView: CustomPopupPage
    {
        public ForgotPasswordView()
        {
            InitializeComponent();
        }
    }
}
