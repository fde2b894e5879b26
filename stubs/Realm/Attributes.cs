// Stand-in for the Realm database library (no registry here serves it): only the members the app calls.
using System;

namespace Realms
{
    // Marks the property whose value identifies a stored object; Add refuses a second object with the same value.
    [AttributeUsage(AttributeTargets.Property)]
    public sealed class PrimaryKeyAttribute : Attribute
    {
    }

    // Has no effect here (it keeps members from being trimmed on a phone).
    [AttributeUsage(AttributeTargets.All)]
    public sealed class PreserveAttribute : Attribute
    {
        public PreserveAttribute()
        {
        }
    }
}
