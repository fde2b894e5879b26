// Stand-in for the Realm database library (no registry here serves it): only the members the app calls.
namespace Realms
{
    // Base class of the stored types; their public read/write properties are what gets saved.
    public abstract class RealmObject
    {
    }
}
