using System;
using Realms;

namespace VALSANEX.CheckIn.Database
{
    /// <summary>
    /// A check-in or check-out kept on the phone while offline, until Synchronize uploads it.
    /// </summary>
    public class Journal : RealmObject
    {
        [PrimaryKey]
        [Preserve]
        public string Id { get; set; } = Guid.NewGuid().ToString();

        [Preserve]
        public string Latitude { get; set; }

        [Preserve]
        public string Longitude { get; set; }

        [Preserve]
        public string DeviceId { get; set; }

        [Preserve]
        public string EventAt { get; set; }

        /// <summary>
        /// The JournalKind's name.
        /// </summary>
        [Preserve]
        public string Type { get; set; }

        [Preserve]
        public string EvidencePath { get; set; }
    }
}
