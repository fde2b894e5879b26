// Stand-in for Xamarin.Essentials: it replaces the served Xamarin.Essentials package, which throws off a phone.
// Only the members the app uses, driven by environment variables.
namespace Xamarin.Essentials
{
    public static class AppInfo
    {
        public static string VersionString => "1.0.0";
    }

    public static class DeviceInfo
    {
        public static string Model => "Phone stand-in";
    }
}
