using System;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;

namespace VALSANEX.CheckIn.Models.Entities
{
    /// <summary>
    /// Shift change petition entity
    /// </summary>
    public class ShiftChangePetition
    {
        /// <summary>
        /// Model identifier
        /// </summary>
        [JsonProperty("id")]
        public int Id { get; set; }

        /// <summary>
        /// Shift identifier
        /// </summary>
        [JsonProperty("shift_id")]
        public int ShiftId { get; set; }

        /// <summary>
        /// Date
        /// </summary>
        [JsonProperty("date")]
        public DateTime Date { get; set; }

        /// <summary>
        /// Reason
        /// </summary>
        [JsonProperty("reason")]
        public string Reason { get; set; }

        /// <summary>
        /// Status
        /// </summary>
        [JsonProperty("status")]
        [JsonConverter(typeof(StringEnumConverter))]
        public ShiftChangePetitionStatus Status { get; set; }

        /// <summary>
        /// Date and Time of creation
        /// </summary>
        [JsonProperty("created_at")]
        public DateTime CreatedAt { get; set; }

        /// <summary>
        /// Date and Time of update
        /// </summary>
        [JsonProperty("updated_at")]
        public DateTime UpdatedAt { get; set; }
    }
}
