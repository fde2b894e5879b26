using System;
using VALSANEX.CheckIn.Localization;
using Newtonsoft.Json;

namespace VALSANEX.CheckIn.Models.Entities
{
    /// <summary>
    /// Journal entity
    /// </summary>
    public class Journal
    {
        /// <summary>
        /// Geofence
        /// </summary>
        [JsonProperty("geofence")]
        public string Geofence { get; set; }

        /// <summary>
        /// Kind
        /// </summary>
        [JsonProperty("type")]
        public JournalKind Kind { get; set; }

        /// <summary>
        /// Status
        /// </summary>
        [JsonProperty("status")]
        public JournalStatus Status { get; set; }

        /// <summary>
        /// Event date
        /// </summary>
        [JsonProperty("event_at")]
        public DateTime EventAt { get; set; }

        /// <summary>
        /// Date
        /// </summary>
        [JsonIgnore]
        public string Date => EventAt.ToString("dd/MM/yyyy h:mm tt");

        /// <summary>
        /// Kind localized
        /// </summary>
        [JsonIgnore]
        public string KindLocalized => Manager.Get(string.Format("JournalKind.{0}", Kind));

        /// <summary>
        /// Status localized
        /// </summary>
        [JsonIgnore]
        public string StatusLocalized => Manager.Get(string.Format("JournalStatus.{0}", Status));
    }
}
