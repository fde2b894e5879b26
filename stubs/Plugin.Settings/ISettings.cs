// Stand-in for the Plugin.Settings library, which no registry here serves: only the members the app calls.
// Keeps settings in <data folder>/settings.json (data folder: CHECKIN_DATA, read at each call).
namespace Plugin.Settings.Abstractions
{
    public interface ISettings
    {
        string GetValueOrDefault(string key, string defaultValue);

        // A null value removes the key.
        bool AddOrUpdateValue(string key, string value);
    }
}
