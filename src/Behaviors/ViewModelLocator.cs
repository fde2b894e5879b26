using VALSANEX.CheckIn.ViewModels;
using Xamarin.Forms;

namespace VALSANEX.CheckIn.Behaviors
{
    /// <summary>
    /// Gives a view its view model by name: Views.XView gets ViewModels.XViewModel from the container,
    /// initialized before it becomes the binding context.
    /// </summary>
    public class ViewModelLocator : Behavior<Page>
    {
        protected override void OnAttachedTo(Page bindable)
        {
            base.OnAttachedTo(bindable);

            var viewType = bindable.GetType();
            var viewModelType = viewType.Assembly.GetType(viewType.FullName.Replace(".Views.", ".ViewModels.") + "Model");

            if (viewModelType == null)
            {
                return;
            }

            var viewModel = (IViewModel)DependencyContainer.Resolve(viewModelType);
            viewModel.Initialize();

            bindable.BindingContext = viewModel;
        }
    }
}
