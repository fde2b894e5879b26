/*
 * Realm-persisted user record keyed by a string Id; each new instance gets a fresh GUID Id and
 * sets both timestamps to the current UTC time.
 */
using System;
using Realms;

namespace VALSANEX.CheckIn.Database
{
    public class User : RealmObject
    {
        [PrimaryKey]
        [Preserve]
        public string Id { get; set; } = Guid.NewGuid().ToString();

        [Preserve]
        public string Code { get; set; }

        [Preserve]
        public string DeviceUID { get; set; }

        [Preserve]
        public string JournalKind { get; set; }

        [Preserve]
        public DateTimeOffset CreatedAt { get; set; } = DateTimeOffset.UtcNow;

        [Preserve]
        public DateTimeOffset UpdatedAt { get; set; } = DateTimeOffset.UtcNow;
    }
}
