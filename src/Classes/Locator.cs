/*
 * Holds one ManagementViewModel for the whole app. It is created from the container and
 * initialized on first access, so every page bound through Shared sees the same instance and
 * state.
 */
using VALSANEX.CheckIn.ViewModels;

namespace VALSANEX.CheckIn.Classes
{
    /// <summary>
    /// View models shared by every page that shows them.
    /// </summary>
    public class Locator
    {
        private ManagementViewModel management;

        public static Locator Shared { get; } = new Locator();

        public ManagementViewModel Management
        {
            get
            {
                if (management == null)
                {
                    management = DependencyContainer.Resolve<ManagementViewModel>();
                    management.Initialize();
                }

                return management;
            }
        }
    }
}
